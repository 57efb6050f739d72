/*
 * Logs in to an HTTP camera server using Digest authentication, and holds a small record
 * describing a camera. Request makes two GET round trips. The first, sent without credentials,
 * gets the server's WWW-Authenticate challenge and parses realm, nonce and opaque into the shared
 * EncryptionData. CalculateDigest then hashes those values with the credentials, a fresh client
 * nonce from NewCNonce and the request URI, and the result goes into the Authorization header of a
 * second GET. Username and Password must be set before Request is called.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Linq;
using System.Security.Cryptography;
using System.Net;
using System.Windows.Forms;

namespace SonyVideoClient
{
    public class CameraInfo
    {
        public readonly int    ServerId;
        public readonly int    CameraId;
        public readonly string CameraName;
        public readonly string CameraType;
        /// <summary>
        /// The parameter order (serverId, name, type, cameraId) differs from the field order, so
        /// callers must put cameraId last.
        /// </summary>
        public CameraInfo(int serverId, string name, string type, int cameraId)
        {
            ServerId = serverId;
            CameraName = name;
            CameraType = type;
            CameraId = cameraId;
        }
    }

    public class WebClientSupport
    {
        /// <summary>
        /// Holds the last authorized request built by Request, and is replaced on each call.
        /// </summary>
        private HttpWebRequest _AuthorizedRequest;

        /// <summary>
        /// Returns true only when the authorized second GET succeeds. An unreachable host, a
        /// timeout or any error status on the second GET returns false.
        /// </summary>
        public bool Request(string URI, string address, int port)
        {
            if (string.IsNullOrEmpty(Username) || string.IsNullOrEmpty(Password))
            {
                MessageBox.Show("Username and password must be set before making a request");
                return false;
            }

            // _EncryptionData is reused across calls. These fields are reset here, but a realm,
            // nonce or opaque that a new challenge omits keeps its value from the previous call.
            _EncryptionData.URI = URI;
            _EncryptionData.CNonce = NewCNonce();
            _EncryptionData.NC = "00000001";
            _EncryptionData.Username = _Username;
            _EncryptionData.Password = _Password;
            _EncryptionData.Method = "GET";

            string uri = String.Format("http://{0}:{1}{2}", address, port, URI);
            HttpWebRequest httpRequest = (HttpWebRequest)WebRequest.Create(uri);

            httpRequest.Method = "GET";
            // This 8000 ms limit applies only to the challenge request; the authorized request
            // keeps the default timeout.
            httpRequest.Timeout = 8000;
            httpRequest.KeepAlive = false;

            WebResponse webResponse = null;
            HttpWebResponse httpResponse = null;

            try
            {
                // A 401 challenge makes GetResponse throw, so the challenge arrives through the
                // ProtocolError branch below.
                httpResponse = (HttpWebResponse)httpRequest.GetResponse();
                webResponse = httpResponse;
            }
            catch (WebException e)
            {
                if (e.Status != WebExceptionStatus.ProtocolError)
                {
                    webResponse = e.Response;
                    return false;
                }
                else if (e.Status == WebExceptionStatus.ProtocolError)
                {
                    webResponse = e.Response;
                }
            }

            // The challenge, or an answer that needed none, reaches this loop; any other failure
            // has returned.
            for (int i = 0; i < webResponse.Headers.Count; i++)
            {
                if (webResponse.Headers.Keys[i].CompareTo("WWW-Authenticate") == 0)
                {
                    string auth = webResponse.Headers[i];
                    // Each name and its value, quoted or not, so names and values alternate; a
                    // quoted value may hold "=" or ", ".
                    string[] values = Regex.Matches(auth, "(?:^|, )([^=]+)=(\"[^\"]*\"|[^,]*)").Cast<Match>().SelectMany(match => new string[] { match.Groups[1].Value, match.Groups[2].Value }).ToArray();
                    // Holds a double quote and a backslash, which Trim strips from both ends of
                    // each value.
                    string toTrim = @"""\";
                    // For a header like Digest realm="cam", nonce="abc", qop="auth", values is
                    // ["Digest realm", "\"cam\"", "nonce", "\"abc\"", "qop", "\"auth\""], so even
                    // indexes hold names and the next index holds the value.
                    for (int j = 0; j < values.Length; j = j + 2)
                    {
                        switch (values[j])
                        {
                            // The first name still carries the scheme prefix, because the pattern
                            // takes everything from the start of the header up to "=".
                            case "Digest realm":
                                _EncryptionData.Realm = values[j + 1].Trim(toTrim.ToCharArray());
                                break;
                            case "qop":
                                // "auth" is set whatever qop list the server offers, since both
                                // the digest and the header use qop=auth.
                                _EncryptionData.QOP = "auth";
                                break;
                            case "nonce":
                                _EncryptionData.Nonce = values[j + 1].Trim(toTrim.ToCharArray());
                                break;
                            case "opaque":
                                _EncryptionData.Opaque = values[j + 1].Trim(toTrim.ToCharArray());
                                break;
                        }
                    }
                }
            }
            webResponse.Close();

            string digest = CalculateDigest(_EncryptionData);

            _AuthorizedRequest = (HttpWebRequest)WebRequest.Create(uri);
            _AuthorizedRequest.Method = "GET";
            _AuthorizedRequest.KeepAlive = false;

            // The nc here must equal _EncryptionData.NC, because the server recomputes the
            // response from the header's own nc and cnonce.
            string authString = string.Format("Digest username=\"{0}\", realm=\"{1}\", nonce=\"{2}\", uri=\"{3}\", response=\"{4}\", opaque=\"{5}\", qop=auth, nc=00000001, cnonce=\"{6}\"",
                                            Username, _EncryptionData.Realm, _EncryptionData.Nonce, _EncryptionData.URI, digest, _EncryptionData.Opaque, _EncryptionData.CNonce);

            _AuthorizedRequest.Headers.Set(HttpRequestHeader.Authorization, authString);

            try
            {
                httpResponse = (HttpWebResponse)_AuthorizedRequest.GetResponse();
            }
            catch (WebException e)
            {
                if (e.Status != WebExceptionStatus.ProtocolError)
                {
                    webResponse = e.Response;
                    return false;
                }
                else if (e.Status == WebExceptionStatus.ProtocolError)
                {
                    // Closing the error response releases its connection before reporting failure.
                    webResponse = e.Response;
                    webResponse.Close();
                    return false;
                }
            }
            // Every failure has returned above.
            httpResponse.Close();

            return true;
        }

        /// <summary>
        /// Follows HTTP Digest with qop=auth. It computes HA1 = MD5(username:realm:password) and
        /// HA2 = MD5("GET:" + URI), then returns MD5(HA1:nonce:nc:cnonce:qop:HA2), each hash
        /// written as lowercase hex.
        /// </summary>
        private static string CalculateDigest(EncryptionData data)
        {
            MD5 md5 = new MD5CryptoServiceProvider();
            string HA1 = string.Format("{0}:{1}:{2}", data.Username, data.Realm, data.Password);
            HA1 = HexStr(md5.ComputeHash(Encoding.ASCII.GetBytes(HA1)));

            // The method is the literal "GET" rather than data.Method, matching the only method
            // Request sends.
            string HA2 = "GET" + ":" + data.URI;
            string HA2_hex = HexStr(md5.ComputeHash(Encoding.ASCII.GetBytes(HA2)));

            string toDigest = string.Format("{0}:{1}:{2}:{3}:{4}:{5}", HA1, data.Nonce, data.NC, data.CNonce, data.QOP, HA2_hex);

            return HexStr(md5.ComputeHash(Encoding.ASCII.GetBytes(toDigest)));
        }

        /// <summary>
        /// Eight random bytes become a 16-character lowercase hex client nonce, new for each
        /// Request.
        /// </summary>
        private static string NewCNonce()
        {
            byte[] bytes = new byte[8];
            using (RandomNumberGenerator rng = new RNGCryptoServiceProvider())
            {
                rng.GetBytes(bytes);
            }
            return HexStr(bytes);
        }

        /// <summary>
        /// Writes two characters per byte, high nibble first, so the output is twice the input
        /// length.
        /// </summary>
        private static string HexStr(byte[] p)
        {
            char[] charData = new char[p.Length*2];
            int j=0; int i=0;
            while ( j < p.Length )
            {
                byte b = (byte) (p[j]>>4);
                // '7' plus 10 is 'A', so nibbles 10 to 15 map to 'A' to 'F'. For example, 0xAF
                // gives "AF" here and "af" after ToLower.
                charData[i] = (char) ((b>9) ? b+'7' : b+'0');
                b = (byte) (p[j] & 0x0F);
                charData[++i] = (char) ((b>9) ? b+'7' : b+'0');
                j++; i++;
            }
            return new string(charData).ToLower();
        }

        #region Properties

        public string Username
        {
            get { return _Username;  }
            set { _Username = value; }
        }

        public string Password
        {
            get { return _Password;  }
            set { _Password = value; }
        }

        public string ServerAddress
        {
            get { return _ServerAddress;  }
            set { _ServerAddress = value; }
        }

        public string ServerPort
        {
            get { return _ServerPort; }
            set { _ServerPort = value; }
        }

        #endregion

        #region Private members

        /// <summary>
        /// This single instance is shared by every Request call on this object.
        /// </summary>
        private EncryptionData  _EncryptionData = new EncryptionData();
        private string          _Username       = "";
        private string          _Password       = "";
        private string          _ServerAddress  = "";
        /// <summary>
        /// The port is kept as a string with a default of "8081", while Request takes its own
        /// integer port argument.
        /// </summary>
        private string          _ServerPort     = "8081";

        #endregion
    }

    /// <summary>
    /// Mutable holder for the challenge values from the server and the client-side inputs that
    /// CalculateDigest reads.
    /// </summary>
    internal class EncryptionData
    {
        public string Realm;
        public string QOP;
        public string Nonce;
        public string Opaque;

        public string Username;
        public string Password;
        public string Method;
        public string URI;

        public string NC;
        public string CNonce;
    }
}
