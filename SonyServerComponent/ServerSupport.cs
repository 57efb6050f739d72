/*
 * Declares three static entry points into a native library, marshaling strings as ANSI; Connect
 * returns an int and the other two a bool, and the private constructor leaves the class usable
 * only through these statics.
 */
using System.Runtime.InteropServices;
using SoftwareHouse.CrossFire.Server.VideoServerComponent;

namespace SonyServerComponent
{
	internal class ServerSupport
	{
		private const string SERVERSUPPORTDLL = "EvdelixSonyNSRVideo.ocx";

        [DllImport(SERVERSUPPORTDLL, CharSet = CharSet.Ansi)]
		internal static extern bool InitializeServer();
        [DllImport(SERVERSUPPORTDLL, CharSet = CharSet.Ansi)]
        internal static extern int Connect(string address, int port, string username, string password);
        [DllImport(SERVERSUPPORTDLL, CharSet = CharSet.Ansi)]
        internal static extern bool CallPreset(string server, int cameraId, int parm);

        private ServerSupport()
        {
        }
    }
}
