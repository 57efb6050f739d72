// The host's part, in short (the host itself is not here). Server mode stores a SonyServer and its
// SonyCameras, connects the driver and prints what it changes, journals and traces; it takes
// "preset <camera number> <preset>" and "quit". Client mode finds the client components by their
// attributes and shows the server editor, camera editor and camera viewer in one window.
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SoftwareHouse.CrossFire.Client.Core;
using SoftwareHouse.CrossFire.Client.VideoClientComponents;
using SoftwareHouse.CrossFire.Common.ClientInterfaceLayer;
using SoftwareHouse.CrossFire.Common.DataServiceLayer;
using SoftwareHouse.CrossFire.Common.Objects;
using SonyObjects;

namespace Example
{
	public static class Program
	{
		/// <summary>
		/// Prints each trace message on a line of its own.
		/// </summary>
		private sealed class LineTraceListener : TraceListener
		{
			/// <summary>
			/// Every piece of text goes to its own console line with a "trace: " prefix, so
			/// separate writes are never joined on one line.
			/// </summary>
			public override void Write(string message) { Console.WriteLine("trace: " + message); }
			public override void WriteLine(string message) { Write(message); }
		}

		[STAThread]
		public static int Main(string[] args)
		{
			// Six arguments are the least that either mode needs, so a server with no camera
			// arguments passes this check.
			if (args.Length < 6 || (args[0] != "server" && args[0] != "client"))
			{
				Console.Error.WriteLine("usage: Example.exe server <address> <port> <user> <password> <poll seconds> <number>:<name> ...");
				Console.Error.WriteLine("       Example.exe client <address> <port> <user> <password> <camera number>");
				return 2;
			}
			ClientServerConnection store = ClientServerConnection.Instance;
			// int.Parse throws on a port that is not a whole number, which ends the program before
			// anything is stored.
			SonyServer server = new SonyServer { Name = "NSR " + args[1], IPAddress = args[1], RemotePort = int.Parse(args[2]), UserID = args[3], Password = args[4], Enabled = true };
			if (args[0] == "client")
			{
				// PersistObject gives the server its ObjectID, so it must run before the camera
				// copies server.ObjectID into ServerID.
				store.PersistObject(server);
				SonyCamera camera = new SonyCamera { Name = "Camera " + args[5], Number = int.Parse(args[5]), ServerID = server.ObjectID, Enabled = true };
				store.PersistObject(camera);
				Application.Run(ClientWindow(server, camera));
				return 0;
			}

			// In server mode the sixth argument is the poll period in seconds; in client mode the
			// same slot holds the camera number.
			server.PollPeriod = int.Parse(args[5]);
			store.PersistObject(server);
			// The schedule is stored before the cameras so that its ObjectID is already set when
			// each camera's action refers to it.
			ScheduleItem schedule = new ScheduleItem { Name = "Always", Active = true };
			store.PersistObject(schedule);
			foreach (string cameraArg in args.Skip(6))
			{
				// The split stops at the first colon, so "3:Gate:North" gives number 3 and name
				// "Gate:North". An argument without a colon leaves one field, and fields[1]
				// throws.
				string[] fields = cameraArg.Split(new char[] { ':' }, 2);
				SonyCamera camera = new SonyCamera { Name = fields[1], Number = int.Parse(fields[0]), ServerID = server.ObjectID, Enabled = true };
				// The action goes into the container before PersistObject, whose stored copy takes
				// the container's items along.
				camera.Container.Add(new ActionItem { PropertyName = "VideoCameraAlarm", PropertyValue = "2", ScheduleID = schedule.ObjectID });
				store.PersistObject(camera);
			}
			// The handler is subscribed after setup, so the objects stored above print nothing. An
			// update that changes no property also gives an empty list and is skipped.
			store.ObjectChanged += (changed, names) =>
			{
				if (names.Length > 0)
				{
					// A property whose value was removed reads as null and prints as "Name = "
					// with nothing after it.
					Console.WriteLine("{0} ({1}): {2}", changed.ObjectKey, changed.Name, string.Join(", ", names.Select(name => name + " = " + changed[name])));
				}
			};
			// The listener is added before Connect, so traces from connecting onward reach the
			// console.
			Trace.Listeners.Add(new LineTraceListener());

			SonyServerComponent.SonyServerComponent component = new SonyServerComponent.SonyServerComponent();
			component.Connect();
			// The loop ends at end of input, or at "quit" with any surrounding spaces ignored.
			for (string line = Console.ReadLine(); line != null && line.Trim() != "quit"; line = Console.ReadLine())
			{
				string[] words = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				int number, preset;
				// Any failed test, or no camera of this server with that number, leaves camera
				// null and prints the help. For example, "preset 4 2" looks up camera 4 of this
				// server, without loading its container.
				SonyCamera camera = words.Length == 3 && words[0] == "preset" && int.TryParse(words[1], out number) && int.TryParse(words[2], out preset)
					? store.FindObject(typeof(SonyCamera), "ServerID = ? AND Number = ?", new object[] { server.ObjectID, number }, false) as SonyCamera : null;
				if (camera == null)
				{
					Console.WriteLine("commands: preset <camera number> <preset>, quit");
					continue;
				}
				// words[2] already passed TryParse, so parsing it again here cannot throw.
				component.VideoPorcessor.CallCameraPreset(camera, int.Parse(words[2]));
			}
			component.VideoPorcessor.Shutdown();
			return 0;
		}

		/// <summary>
		/// One window with the edit and view controls of each client component, as its executors
		/// allow, for the object of its type.
		/// </summary>
		private static Form ClientWindow(SonyServer server, SonyCamera camera)
		{
			Form form = new Form { Text = "Sony NSR: " + server.Name, Width = 1560, Height = 560 };
			FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, WrapContents = false, AutoScroll = true };
			form.Controls.Add(panel);
			// Sorting by name from Z to A fixes the panel order, whatever order GetTypes returns.
			foreach (Type type in typeof(SonyVideoClient.SonyServerClientComponent).Assembly.GetTypes().OrderByDescending(type => type.Name))
			{
				ClientComponentAttribute component = (ClientComponentAttribute)Attribute.GetCustomAttribute(type, typeof(ClientComponentAttribute));
				if (component == null)
				{
					continue;
				}
				ClientComponentBase instance = (ClientComponentBase)Activator.CreateInstance(type);
				// Executors stays empty until RegisterExecutors runs, and then no control would
				// pass the checks below.
				instance.RegisterExecutors();
				// A component whose ObjectType does not accept the server gets the camera.
				DataServiceObject dataObject = component.ObjectType.IsInstanceOfType(server) ? (DataServiceObject)server : camera;
				foreach (PropertyInfo property in type.GetProperties())
				{
					bool edit = Attribute.IsDefined(property, typeof(ClientComponentEditUIAttribute)) && instance.Executors.Contains(ClientComponentBase.EditExecutor);
					bool view = Attribute.IsDefined(property, typeof(ClientComponentViewUIAttribute)) && instance.Executors.Contains(ClientComponentBase.ViewExecutor);
					if (edit || view)
					{
						Control control = (Control)property.GetValue(instance, null);
						// DataObject is set through reflection because the controls share no type
						// that declares it. For a control without a public DataObject, GetProperty
						// returns null and this line throws.
						control.GetType().GetProperty("DataObject").SetValue(control, dataObject, null);
						panel.Controls.Add(control);
					}
				}
			}
			return form;
		}
	}
}
