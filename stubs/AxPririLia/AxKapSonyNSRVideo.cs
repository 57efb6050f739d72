// Stand-in for the generated ActiveX wrapper of the recorder's video control. Mono's AxHost cannot
// host ActiveX, so this is a plain Control: each method forwards to the control's object (here
// the NsrVideoOcx stand-in, through the interop's PririLia.EvdelixSonyNSRVideo), and NewFrame is
// raised from the object's NewFrame.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace AxPririLia
{
	public delegate void _DKapSonyNSRVideoEvents_NewFrameEventHandler(object sender, _DKapSonyNSRVideoEvents_NewFrameEvent e);

	public class _DKapSonyNSRVideoEvents_NewFrameEvent
	{
		public DateTime timeStamp;

		public _DKapSonyNSRVideoEvents_NewFrameEvent(DateTime timeStamp)
		{
			this.timeStamp = timeStamp;
		}
	}

	public class AxKapSonyNSRVideo : Control, ISupportInitialize
	{
		private readonly PririLia.EvdelixSonyNSRVideo ocx;

		public AxKapSonyNSRVideo()
		{
			this.DoubleBuffered = true;
			// The object exists from construction, so calls work at once. A generated AxHost
			// wrapper throws InvalidActiveXStateException until its control is created.
			this.ocx = new NsrVideoOcx(this);
			this.ocx.NewFrame += new PririLia._DEvdelixSonyNSRVideoEvents_NewFrameEventHandler(this.RaiseOnNewFrame);
		}

		public event _DKapSonyNSRVideoEvents_NewFrameEventHandler NewFrame;

		/// <summary>
		/// This state is only stored and never applied, unlike an AxHost wrapper, where it restores
		/// the ActiveX control's saved settings.
		/// </summary>
		public AxHost.State OcxState { get; set; }

		void ISupportInitialize.BeginInit()
		{
			this.SuspendLayout();
		}

		void ISupportInitialize.EndInit()
		{
			this.ResumeLayout();
		}

		public virtual bool Initialize()
		{
			return this.ocx.Initialize();
		}

		public virtual int Connect(string address, int port)
		{
			return this.ocx.Connect(address, port);
		}

		public virtual int GetNumberOfCameras(int serverId)
		{
			return this.ocx.GetNumberOfCameras(serverId);
		}

		public virtual bool GetCameraInfo(int serverId, int index, ref string name, ref string type, ref int deviceId)
		{
			return this.ocx.GetCameraInfo(serverId, index, ref name, ref type, ref deviceId);
		}

		public virtual bool StartVideo(int serverId, int cameraId)
		{
			return this.ocx.StartVideo(serverId, cameraId);
		}

		public virtual bool StopVideo()
		{
			return this.ocx.StopVideo();
		}

		public virtual bool ControlPTZ(short command, short parm)
		{
			return this.ocx.ControlPTZ(command, parm);
		}

		public virtual bool VideoSearch(int serverId, int cameraId, DateTime begin, DateTime end)
		{
			return this.ocx.VideoSearch(serverId, cameraId, begin, end);
		}

		public virtual bool VideoPause()
		{
			return this.ocx.VideoPause();
		}

		public virtual bool CuePlayback(DateTime cueTime)
		{
			return this.ocx.CuePlayback(cueTime);
		}

		public virtual bool PlaybackSpeed(float speed)
		{
			return this.ocx.PlaybackSpeed(speed);
		}

		private void RaiseOnNewFrame(DateTime timeStamp)
		{
			_DKapSonyNSRVideoEvents_NewFrameEventHandler handler = this.NewFrame;
			if (handler != null)
			{
				handler(this, new _DKapSonyNSRVideoEvents_NewFrameEvent(timeStamp));
			}
		}
	}
}
