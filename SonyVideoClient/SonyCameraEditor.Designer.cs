namespace SonyVideoClient
{
    partial class SonyCameraEditor
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SonyCameraEditor));
            this.axKapSonyNSRVideo1 = new AxPririLia.AxKapSonyNSRVideo();
            ((System.ComponentModel.ISupportInitialize)(this.videoCameraErrorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numberNUpDn)).BeginInit();
            this.videoCameraTabControl.SuspendLayout();
            this.generalTabPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.axKapSonyNSRVideo1)).BeginInit();
            this.SuspendLayout();
            // 
            // generalTabPage
            // 
            this.generalTabPage.Controls.Add(this.axKapSonyNSRVideo1);
            this.generalTabPage.Controls.SetChildIndex(this.axKapSonyNSRVideo1, 0);
            this.generalTabPage.Controls.SetChildIndex(this.cameraTypeLbl, 0);
            this.generalTabPage.Controls.SetChildIndex(this.numberLbl, 0);
            this.generalTabPage.Controls.SetChildIndex(this.cameraTypeCboBox, 0);
            this.generalTabPage.Controls.SetChildIndex(this.numberNUpDn, 0);
            // 
            // axKapSonyNSRVideo1
            // 
            resources.ApplyResources(this.axKapSonyNSRVideo1, "axKapSonyNSRVideo1");
            this.axKapSonyNSRVideo1.Name = "axKapSonyNSRVideo1";
            this.axKapSonyNSRVideo1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axKapSonyNSRVideo1.OcxState")));
            // 
            // SonyCameraEditor
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "SonyCameraEditor";
            this.videoCameraHelpProvider.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
            this.Load += new System.EventHandler(this.SonyCameraEditor_Load);
            ((System.ComponentModel.ISupportInitialize)(this.videoCameraErrorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numberNUpDn)).EndInit();
            this.videoCameraTabControl.ResumeLayout(false);
            this.generalTabPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.axKapSonyNSRVideo1)).EndInit();
            this.ResumeLayout(false);

        }

        private AxPririLia.AxKapSonyNSRVideo axKapSonyNSRVideo1;
    }
}
