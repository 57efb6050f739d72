namespace SonyVideoClient
{
    partial class SonyCameraViewer
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (this.axKapSonyNSRVideolive2 != null)
            {
                this.axKapSonyNSRVideolive2 = null;
            }
            if (this.axKapSonyNSRVideorec1 != null)
            {
                this.axKapSonyNSRVideorec1 = null;
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SonyCameraViewer));
            this.axKapSonyNSRVideorec1 = new AxPririLia.AxKapSonyNSRVideo();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.reverse = new System.Windows.Forms.Button();
            this.Forward = new System.Windows.Forms.Button();
            this.axKapSonyNSRVideolive2 = new AxPririLia.AxKapSonyNSRVideo();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.axKapSonyNSRVideo1 = new AxPririLia.AxKapSonyNSRVideo();
            this.recordedPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.recordedVideoTrack)).BeginInit();
            this.recordedVideoGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.axKapSonyNSRVideorec1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.axKapSonyNSRVideolive2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.axKapSonyNSRVideo1)).BeginInit();
            this.SuspendLayout();
            // 
            // recordedPanel
            // 
            resources.ApplyResources(this.recordedPanel, "recordedPanel");
            // 
            // recordedVideoTrack
            // 
            resources.ApplyResources(this.recordedVideoTrack, "recordedVideoTrack");
            // 
            // recordedVideoGroupBox
            // 
            this.recordedVideoGroupBox.Controls.Add(this.reverse);
            this.recordedVideoGroupBox.Controls.Add(this.Forward);
            resources.ApplyResources(this.recordedVideoGroupBox, "recordedVideoGroupBox");
            this.recordedVideoGroupBox.Controls.SetChildIndex(this.recordedVideoTrack, 0);
            this.recordedVideoGroupBox.Controls.SetChildIndex(this.Forward, 0);
            this.recordedVideoGroupBox.Controls.SetChildIndex(this.reverse, 0);
            this.recordedVideoGroupBox.Controls.SetChildIndex(this.recordedVideoTotalTime, 0);
            this.recordedVideoGroupBox.Controls.SetChildIndex(this.recordedVideoCurrentTime, 0);
            this.recordedVideoGroupBox.Controls.SetChildIndex(this.rateDropDown, 0);
            this.recordedVideoGroupBox.Controls.SetChildIndex(this.pauseBtn, 0);
            this.recordedVideoGroupBox.Controls.SetChildIndex(this.stopBtn, 0);
            this.recordedVideoGroupBox.Controls.SetChildIndex(this.playBtn, 0);
            this.recordedVideoGroupBox.Controls.SetChildIndex(this.rate, 0);
            this.recordedVideoGroupBox.Controls.SetChildIndex(this.timeRange, 0);
            // 
            // axKapSonyNSRVideorec1
            // 
            resources.ApplyResources(this.axKapSonyNSRVideorec1, "axKapSonyNSRVideorec1");
            this.axKapSonyNSRVideorec1.Name = "axKapSonyNSRVideorec1";
            this.axKapSonyNSRVideorec1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axKapSonyNSRVideorec1.OcxState")));
            this.axKapSonyNSRVideorec1.NewFrame += new AxPririLia._DKapSonyNSRVideoEvents_NewFrameEventHandler(this.axKapSonyNSRVideorec1_NewFrame);
            // 
            // reverse
            // 
            resources.ApplyResources(this.reverse, "reverse");
            this.reverse.Name = "reverse";
            this.reverse.UseVisualStyleBackColor = true;
            this.reverse.Click += new System.EventHandler(this.reverse_Click);
            // 
            // Forward
            // 
            resources.ApplyResources(this.Forward, "Forward");
            this.Forward.Name = "Forward";
            this.Forward.UseVisualStyleBackColor = true;
            this.Forward.Click += new System.EventHandler(this.Forward_Click);
            // 
            // axKapSonyNSRVideolive2
            // 
            resources.ApplyResources(this.axKapSonyNSRVideolive2, "axKapSonyNSRVideolive2");
            this.axKapSonyNSRVideolive2.Name = "axKapSonyNSRVideolive2";
            this.axKapSonyNSRVideolive2.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axKapSonyNSRVideolive2.OcxState")));
            // 
            // timer1
            // 
            this.timer1.Interval = 1000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // axKapSonyNSRVideo1
            // 
            resources.ApplyResources(this.axKapSonyNSRVideo1, "axKapSonyNSRVideo1");
            this.axKapSonyNSRVideo1.Name = "axKapSonyNSRVideo1";
            this.axKapSonyNSRVideo1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axKapSonyNSRVideo1.OcxState")));
            // 
            // SonyCameraViewer
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.axKapSonyNSRVideorec1);
            this.Controls.Add(this.axKapSonyNSRVideo1);
            this.Controls.Add(this.axKapSonyNSRVideolive2);
            this.Name = "SonyCameraViewer";
            this.Controls.SetChildIndex(this.axKapSonyNSRVideolive2, 0);
            this.Controls.SetChildIndex(this.axKapSonyNSRVideo1, 0);
            this.Controls.SetChildIndex(this.axKapSonyNSRVideorec1, 0);
            this.Controls.SetChildIndex(this.recordedPanel, 0);
            this.recordedPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.recordedVideoTrack)).EndInit();
            this.recordedVideoGroupBox.ResumeLayout(false);
            this.recordedVideoGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.axKapSonyNSRVideorec1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.axKapSonyNSRVideolive2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.axKapSonyNSRVideo1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private AxPririLia.AxKapSonyNSRVideo axKapSonyNSRVideorec1;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.Button Forward;
        private System.Windows.Forms.Button reverse;
        private AxPririLia.AxKapSonyNSRVideo axKapSonyNSRVideolive2;
        private System.Windows.Forms.Timer timer1;
        private AxPririLia.AxKapSonyNSRVideo axKapSonyNSRVideo1;
    }
}
