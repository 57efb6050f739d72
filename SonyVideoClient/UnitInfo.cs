/*
 * A form hosts a video ActiveX control and initializes it in the constructor. GetResult connects
 * to a unit and keeps the returned value in _result, and GetCameras passes that value to the
 * control to read each camera into a CameraInfo. GetResult must therefore be called before
 * GetCameras.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SonyVideoClient
{
    public class UnitInfo : Form
    {
        private IContainer components = null;
        /// <summary>
        /// Value from the latest Connect call, reused for every camera query and each CameraInfo;
        /// it stays zero until GetResult runs.
        /// </summary>
        private int _result;
        private AxPririLia.AxKapSonyNSRVideo axKapSonyNSRVideo1;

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
            ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UnitInfo));
            this.axKapSonyNSRVideo1 = new AxPririLia.AxKapSonyNSRVideo();
            ((System.ComponentModel.ISupportInitialize)(this.axKapSonyNSRVideo1)).BeginInit();
            this.SuspendLayout();
            // 
            // axKapSonyNSRVideo1
            // 
            resources.ApplyResources(this.axKapSonyNSRVideo1, "axKapSonyNSRVideo1");
            this.axKapSonyNSRVideo1.Name = "axKapSonyNSRVideo1";
            this.axKapSonyNSRVideo1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axKapSonyNSRVideo1.OcxState")));
            // 
            // UnitInfo
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.axKapSonyNSRVideo1);
            this.Name = "UnitInfo";
            ((System.ComponentModel.ISupportInitialize)(this.axKapSonyNSRVideo1)).EndInit();
            this.ResumeLayout(false);

        }

        public UnitInfo()
        {
            // Initialize must follow InitializeComponent, because the control field is only
            // created there.
            InitializeComponent();
            
            //必ず初期化処理を行って下さい
            this.axKapSonyNSRVideo1.Initialize();
        }

        /// <summary>
        /// ユニットへ接続
        /// (正常に接続すると引数resultに正の整数で処理番号が返ってきます)
        /// </summary>
        /// <param name="ipaddress">IPアドレス</param>
        /// <param name="port">ポート番号</param>
        public int GetResult(string ipaddress, int port)
        {
            _result = this.axKapSonyNSRVideo1.Connect(ipaddress, port);
            return _result;
        }

        /// <summary>
        /// ユニットに登録しているカメラの情報を取得
        /// </summary>
        public List<CameraInfo> GetCameras()
        {
            List<CameraInfo> cameras = new List<CameraInfo>();

            int cameraCount = this.axKapSonyNSRVideo1.GetNumberOfCameras(_result);
            // Camera indexes run from 0 to cameraCount - 1; a count of zero or less gives an
            // empty list.
            for (int i = 0; i < cameraCount; i++)
            {
                string name = "";
                string type = "";
                int deviceId = -1;
                // The control fills these ref variables; any it leaves unset keep their defaults
                // of empty strings and -1.
                this.axKapSonyNSRVideo1.GetCameraInfo(_result, i, ref name, ref type, ref deviceId);

                cameras.Add(new CameraInfo(_result, name, type, deviceId));
            }
            
            return cameras;
        }
    }
}
