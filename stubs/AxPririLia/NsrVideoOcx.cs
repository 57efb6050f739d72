// Stand-in for the recorder's video ActiveX control (EvdelixSonyNSRVideo.ocx), which cannot be had
// here. It gets its cameras from the recorder stand-in, paints what it shows (camera, live or
// playback time, last PTZ command), plays a searched range back by raising NewFrame, and sends PTZ
// commands to the recorder stand-in.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Net;
using System.Windows.Forms;

namespace AxPririLia
{
	internal sealed class NsrVideoOcx : PririLia.EvdelixSonyNSRVideo
	{
		private sealed class Camera
		{
			public int DeviceId;
			public string Name;
			public string Type;
		}

		private sealed class Connection
		{
			public string Address;
			public int Port;
			public List<Camera> Cameras = new List<Camera>();
		}

		private static readonly string[] CommandNames = { "pan", "tilt", "zoom", "center", "stop", "preset" };

		// Connection numbers are shared by every control in the process, as the control's are.
		private static readonly Dictionary<int, Connection> Connections = new Dictionary<int, Connection>();
		private static int _lastConnection;

		private readonly Control _host;
		private readonly Timer _timer = new Timer();
		private Connection _connection;
		private Camera _camera;
		private bool _live;
		private bool _playback;
		private bool _playing;
		private float _speed = 1;
		private DateTime _begin;
		private DateTime _end;
		private DateTime _position;
		private string _lastCommand = "";

		public NsrVideoOcx(Control host)
		{
			_host = host;
			_host.Paint += new PaintEventHandler(Paint);
			_host.Disposed += (sender, e) => _timer.Dispose();
			_timer.Interval = 250;
			_timer.Tick += new EventHandler(Tick);
			Show();
		}

		public event PririLia._DEvdelixSonyNSRVideoEvents_NewFrameEventHandler NewFrame;

		public void AboutBox()
		{
			MessageBox.Show("Sony NSR video control stand-in");
		}

		public bool Initialize()
		{
			return true;
		}

		public void Uninitialize()
		{
			StopVideo();
		}

		/// <summary>
		/// Reads the recorder's camera list; -1 when the recorder cannot be reached.
		/// </summary>
		public int Connect(string address, int port)
		{
			string list = Get(address, port, "/cameras");
			if (list == null)
			{
				return -1;
			}
			Connection connection = new Connection { Address = address, Port = port };
			foreach (string line in list.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
			{
				string[] fields = line.TrimEnd('\r').Split('\t');
				connection.Cameras.Add(new Camera { DeviceId = int.Parse(fields[0], CultureInfo.InvariantCulture), Name = fields[1], Type = fields[2] });
			}
			lock (Connections)
			{
				Connections[++_lastConnection] = connection;
				return _lastConnection;
			}
		}

		public int GetNumberOfCameras(int serverId)
		{
			Connection connection = Find(serverId);
			return connection == null ? 0 : connection.Cameras.Count;
		}

		public bool GetCameraInfo(int serverId, int index, ref string name, ref string type, ref int deviceId)
		{
			Connection connection = Find(serverId);
			if (connection == null || index < 0 || index >= connection.Cameras.Count)
			{
				return false;
			}
			Camera camera = connection.Cameras[index];
			name = camera.Name;
			type = camera.Type;
			deviceId = camera.DeviceId;
			return true;
		}

		public bool StartVideo(int serverId, int cameraId)
		{
			if (!Select(serverId, cameraId))
			{
				return false;
			}
			_live = true;
			_playback = false;
			_timer.Start();
			Show();
			return true;
		}

		public bool StopVideo()
		{
			_live = false;
			Show();
			return true;
		}

		public bool ControlPTZ(short command, short parm)
		{
			if (_camera == null)
			{
				return false;
			}
			_lastCommand = (command >= 0 && command < CommandNames.Length ? CommandNames[command] : command.ToString(CultureInfo.InvariantCulture)) + " " + parm;
			Show();
			return Get(_connection.Address, _connection.Port, string.Format(CultureInfo.InvariantCulture, "/ptz?camera={0}&command={1}&parm={2}", _camera.DeviceId, command, parm)) != null;
		}

		/// <summary>
		/// Plays the camera's recording from begin at the set speed; fails for an unknown camera or
		/// an empty range.
		/// </summary>
		public bool VideoSearch(int serverId, int cameraId, DateTime begin, DateTime end)
		{
			if (end <= begin || !Select(serverId, cameraId))
			{
				return false;
			}
			_live = false;
			_playback = true;
			_playing = true;
			_begin = begin;
			_end = end;
			_position = begin;
			_timer.Start();
			RaiseNewFrame();
			return true;
		}

		public bool VideoPause()
		{
			_playing = false;
			return _playback;
		}

		public bool VideoPlay()
		{
			_playing = _playback;
			return _playback;
		}

		public bool VideoStop()
		{
			_playing = false;
			_playback = false;
			Show();
			return true;
		}

		public bool CuePlayback(DateTime cueTime)
		{
			if (!_playback || cueTime < _begin || cueTime > _end)
			{
				return false;
			}
			_position = cueTime;
			RaiseNewFrame();
			return true;
		}

		/// <summary>
		/// Sets the speed (negative plays backward) and goes on playing.
		/// </summary>
		public bool PlaybackSpeed(float speed)
		{
			_speed = speed;
			_playing = _playback;
			Show();
			return _playback;
		}

		private bool Select(int serverId, int cameraId)
		{
			Connection connection = Find(serverId);
			Camera camera = connection == null ? null : connection.Cameras.Find(c => c.DeviceId == cameraId);
			if (camera == null)
			{
				return false;
			}
			_connection = connection;
			_camera = camera;
			return true;
		}

		private void Tick(object sender, EventArgs e)
		{
			if (_playback && _playing)
			{
				_position = _position.AddMilliseconds(_timer.Interval * _speed);
				if (_position >= _end || _position <= _begin)
				{
					_position = _position >= _end ? _end : _begin;
					_playing = false;
				}
				RaiseNewFrame();
				return;
			}
			Show();
		}

		private void RaiseNewFrame()
		{
			Show();
			PririLia._DEvdelixSonyNSRVideoEvents_NewFrameEventHandler handler = NewFrame;
			if (handler != null)
			{
				handler(_position);
			}
		}

		/// <summary>
		/// Shows what the control shows as the host control's text, and paints it.
		/// </summary>
		private void Paint(object sender, PaintEventArgs e)
		{
			e.Graphics.Clear(Color.Black);
			using (Brush brush = new SolidBrush(Color.LightGreen))
			{
				e.Graphics.DrawString(_host.Text, _host.Font, brush, 8, _host.Height - 56);
			}
		}

		private void Show()
		{
			if (_camera == null || !(_live || _playback))
			{
				_host.Text = "No video";
			}
			else
			{
				_host.Text = string.Format(CultureInfo.CurrentCulture, "Camera {0}: {1}\n{2} {3}\n{4}", _camera.DeviceId, _camera.Name,
					_live ? "Live" : "Playback x" + _speed.ToString(CultureInfo.CurrentCulture), _live ? DateTime.Now : _position,
					_lastCommand.Length == 0 ? "" : "PTZ " + _lastCommand);
			}
			_host.Invalidate();
		}

		private static Connection Find(int serverId)
		{
			lock (Connections)
			{
				Connection connection;
				return Connections.TryGetValue(serverId, out connection) ? connection : null;
			}
		}

		/// <summary>
		/// The body of a GET to the recorder stand-in, or null when it cannot be reached.
		/// </summary>
		private static string Get(string address, int port, string path)
		{
			try
			{
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(string.Format(CultureInfo.InvariantCulture, "http://{0}:{1}{2}", address, port, path));
				request.Timeout = 3000;
				request.KeepAlive = false;
				using (WebResponse response = request.GetResponse())
				using (StreamReader reader = new StreamReader(response.GetResponseStream()))
				{
					return reader.ReadToEnd();
				}
			}
			catch (WebException)
			{
				return null;
			}
		}
	}
}
