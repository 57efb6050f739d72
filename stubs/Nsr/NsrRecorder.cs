// Stand-in for the Sony NSR network security recorder, which cannot be had here. A loopback HTTP
// server: /iobox/status asks for RFC 2617 digest sign-in, then keeps an alarm stream open (a
// heartbeat at once and every few seconds, and each alarm line given to SendAlarm); /cameras gives
// the camera list to the video control stand-in; /ptz and /preset commands are recorded and
// printed. It never invents cameras or alarms.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace Nsr
{
	public class NsrRecorder
	{
		private const string Realm = "NSR";
		private const string Opaque = "5ccc069c403ebaf9f0171e9517f40e41";
		private static readonly byte[] Heartbeat = Encoding.ASCII.GetBytes("<heartbeat/>\r\n");

		private readonly TcpListener _listener;
		private readonly string _username;
		private readonly string _password;
		private readonly List<string> _cameras;
		private readonly HashSet<string> _nonces = new HashSet<string>();
		private readonly List<Stream> _streams = new List<Stream>();
		private readonly Queue<string> _waiting = new Queue<string>();
		private readonly List<string> _commands = new List<string>();
		private readonly Timer _heartbeat;

		/// <param name="cameras">one "number:name:type" a camera</param>
		public NsrRecorder(string address, int port, string username, string password, IEnumerable<string> cameras)
		{
			_listener = new TcpListener(IPAddress.Parse(address), port);
			_username = username;
			_password = password;
			_cameras = new List<string>(cameras);
			_heartbeat = new Timer(state => Send(Heartbeat));
		}

		public int Port { get { return ((IPEndPoint)_listener.LocalEndpoint).Port; } }

		/// <summary>
		/// The PTZ and preset commands received, as printed.
		/// </summary>
		public string[] Commands { get { lock (_commands) { return _commands.ToArray(); } } }

		public void Start()
		{
			_listener.Start();
			_heartbeat.Change(5000, 5000);
			Thread accept = new Thread(Accept) { IsBackground = true };
			accept.Start();
		}

		public void Stop()
		{
			_heartbeat.Change(Timeout.Infinite, Timeout.Infinite);
			_listener.Stop();
			lock (_streams)
			{
				_streams.ForEach(stream => stream.Close());
				_streams.Clear();
			}
		}

		/// <summary>
		/// Sends one alarm line to each open alarm stream, or keeps it for the next stream to open.
		/// </summary>
		public void SendAlarm(string line)
		{
			lock (_streams)
			{
				if (_streams.Count == 0)
				{
					_waiting.Enqueue(line);
					return;
				}
				Send(Encoding.ASCII.GetBytes(line + "\r\n"));
			}
		}

		private void Send(byte[] data)
		{
			lock (_streams)
			{
				foreach (Stream stream in _streams.ToArray())
				{
					try
					{
						stream.Write(data, 0, data.Length);
						stream.Flush();
					}
					catch (IOException)
					{
						Console.WriteLine("alarm stream closed");
						_streams.Remove(stream);
						stream.Close();
					}
					catch (ObjectDisposedException)
					{
						_streams.Remove(stream);
					}
				}
			}
		}

		private void Accept()
		{
			try
			{
				while (true)
				{
					TcpClient client = _listener.AcceptTcpClient();
					Thread serve = new Thread(() => Serve(client)) { IsBackground = true };
					serve.Start();
				}
			}
			catch (SocketException)
			{
				// Stopped.
			}
			catch (ObjectDisposedException)
			{
				// Stopped.
			}
		}

		private void Serve(TcpClient client)
		{
			NetworkStream stream = client.GetStream();
			try
			{
				StreamReader reader = new StreamReader(stream, Encoding.ASCII);
				string[] requestLine = (reader.ReadLine() ?? "").Split(' ');
				Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
				for (string line = reader.ReadLine(); !string.IsNullOrEmpty(line); line = reader.ReadLine())
				{
					int colon = line.IndexOf(':');
					headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
				}
				string target = requestLine.Length > 1 ? requestLine[1] : "";
				string path = target.Split('?')[0];
				if (path == "/iobox/status")
				{
					string authorization;
					if (!headers.TryGetValue("Authorization", out authorization) || !SignedIn(authorization, target))
					{
						Respond(stream, "401 Unauthorized", "WWW-Authenticate: Digest realm=\"" + Realm + "\", qop=\"auth\", nonce=\"" + NewNonce() + "\", opaque=\"" + Opaque + "\"\r\n", "");
						return;
					}
					OpenAlarmStream(stream);
					return;
				}
				if (path == "/cameras")
				{
					StringBuilder list = new StringBuilder();
					foreach (string camera in _cameras)
					{
						list.Append(string.Join("\t", camera.Split(new char[] { ':' }, 3))).Append('\n');
					}
					Respond(stream, "200 OK", "", list.ToString());
					return;
				}
				if (path == "/ptz" || path == "/preset")
				{
					string command = path.Substring(1) + " " + target.Substring(path.Length + 1).Replace('&', ' ');
					lock (_commands)
					{
						_commands.Add(command);
					}
					Console.WriteLine(command);
					Respond(stream, "200 OK", "", "OK");
					return;
				}
				Respond(stream, "404 Not Found", "", "");
			}
			catch (IOException)
			{
				stream.Close();
			}
		}

		private void OpenAlarmStream(Stream stream)
		{
			byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/xml\r\nConnection: close\r\n\r\n");
			stream.Write(head, 0, head.Length);
			stream.Write(Heartbeat, 0, Heartbeat.Length);
			stream.Flush();
			lock (_streams)
			{
				_streams.Add(stream);
				Console.WriteLine("alarm stream open");
				while (_waiting.Count > 0)
				{
					Send(Encoding.ASCII.GetBytes(_waiting.Dequeue() + "\r\n"));
				}
			}
		}

		private static void Respond(Stream stream, string status, string headers, string body)
		{
			byte[] data = Encoding.ASCII.GetBytes(string.Format(CultureInfo.InvariantCulture, "HTTP/1.1 {0}\r\n{1}Content-Length: {2}\r\nConnection: close\r\n\r\n{3}", status, headers, body.Length, body));
			stream.Write(data, 0, data.Length);
			stream.Close();
		}

		private string NewNonce()
		{
			string nonce = Convert.ToBase64String(Guid.NewGuid().ToByteArray());
			lock (_nonces)
			{
				_nonces.Add(nonce);
			}
			return nonce;
		}

		/// <summary>
		/// Checks an RFC 2617 digest response (qop auth) against the user name and password.
		/// </summary>
		private bool SignedIn(string authorization, string target)
		{
			Dictionary<string, string> fields = new Dictionary<string, string>();
			foreach (Match match in Regex.Matches(authorization, "(\\w+)=(?:\"([^\"]*)\"|([^,\\s]*))"))
			{
				fields[match.Groups[1].Value] = match.Groups[2].Success ? match.Groups[2].Value : match.Groups[3].Value;
			}
			string[] names = { "username", "realm", "nonce", "uri", "response", "qop", "nc", "cnonce" };
			if (!authorization.StartsWith("Digest ", StringComparison.Ordinal) || Array.Exists(names, name => !fields.ContainsKey(name)))
			{
				return false;
			}
			lock (_nonces)
			{
				if (!_nonces.Contains(fields["nonce"]))
				{
					return false;
				}
			}
			string ha1 = Md5(_username + ":" + Realm + ":" + _password);
			string ha2 = Md5("GET:" + fields["uri"]);
			string expected = Md5(string.Join(":", new string[] { ha1, fields["nonce"], fields["nc"], fields["cnonce"], fields["qop"], ha2 }));
			bool signedIn = fields["username"] == _username && fields["realm"] == Realm && fields["uri"] == target && fields["response"] == expected;
			if (!signedIn)
			{
				Console.WriteLine("sign-in refused for " + fields["username"]);
			}
			return signedIn;
		}

		private static string Md5(string text)
		{
			using (MD5 md5 = MD5.Create())
			{
				return BitConverter.ToString(md5.ComputeHash(Encoding.ASCII.GetBytes(text))).Replace("-", "").ToLowerInvariant();
			}
		}
	}
}
