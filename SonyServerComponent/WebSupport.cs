/*
 * Fetches an HTTP resource protected by digest authentication and, in streaming mode, pushes its
 * body to a callback. Request first sends an unauthenticated GET to obtain the WWW-Authenticate
 * challenge. It stores realm, nonce, opaque and qop in the shared EncryptionData, hashes them with
 * the credentials in CalculateDigest, and sends a second GET with an Authorization header. With
 * KeepConnectionOpen false that response is only checked and closed. With it true,
 * AsynchronousRequests starts the request, arms a timeout that aborts it, and blocks on allDone
 * until GetResponseCompleteCallback has opened the stream or failed; StreamReadReadyCallback then
 * keeps reading chunks, decoding each as ASCII for HTTPData until the stream ends.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Linq;
using System.Net;
using System.IO;
using System.Threading;
using System.Diagnostics;
using static SonyServerComponent.SonyServerComponent;
using System.Globalization;
using System.Security.Cryptography;
using System.Xml;
using System.Net.NetworkInformation;
using System.Xml.Serialization;
using SoftwareHouse.CrossFire.Common.VideoObjects;


namespace SonyServerComponent
{
	/// <summary>
	/// Receives one read's worth of body text, so a single call may hold part of a message or
	/// several messages.
	/// </summary>
	public delegate void HTTPData(string data);

    /// <summary>
    /// Held in one field per WebSupport and overwritten piecemeal, so a value that a later
    /// challenge omits (for example opaque) keeps what the previous challenge supplied.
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

    public class WebSupport
    {
        EncryptionData _EncryptionData = new EncryptionData();
        ASCIIEncoding _enc = new ASCIIEncoding();

        private HttpWebRequest _AuthorizedRequest;
        private HttpWebResponse _HttpWebResponse;


        private HTTPData _HTTPData;
        private WebResponse _response;
        private int _PollPeriod;
        private string _Name;
        /// <summary>
        /// Gate between Request's calling thread and the response callbacks: it is reset before
        /// each asynchronous start and set once the response has been handled.
        /// </summary>
        private ManualResetEvent allDone = new ManualResetEvent(false);
        private string _Username = "";
        private string _Password = "";
        private string _ServerAddress = "";
        private string _ServerPort = "8081";
        private bool _KeepConnectionOpen = false;
        private Stream _ResponseStream;
        // Number of bytes to buffer for one read
        private int _MaxBytesToRead = 4098;
        // Actual number of bytes available to read
        private int _BytesToRead;
        // Actual number of bytes read.
        private int _bytesToReadCount;

        /// <summary>
        /// Returns false when either GET fails at the transport level or the authorized GET is
        /// rejected; true means the authorized GET succeeded or, in streaming mode, that a response
        /// stream was opened.
        /// </summary>
        public bool Request(string URI, string address, int port)
        {
            HttpWebResponse webResponse = null;
            string[] values;
            string auth;
            int j;
            string calculatedDigest;
            string authString;

            // Setup _encryptionData
            _EncryptionData.URI = URI;
            // The client nonce and nonce count are the same for every request. Both enter the hash
            // and the header, and the header below writes nc literally, so NC and that literal
            // must stay equal.
            _EncryptionData.CNonce = "8742a30663789574a";
            _EncryptionData.NC = "00000001";
            _EncryptionData.Username = _Username;
            _EncryptionData.Password = _Password;
            _EncryptionData.Method = "GET";

            // base URL for the request
            string url = String.Format("http://{0}:{1}{2}", address, port, URI);
			ServicePoint servicePoint = ServicePointManager.FindServicePoint(new Uri(url));
			// These ServicePointManager settings are process-wide and affect every other HTTP
			// request in the application; idle connections are dropped after 10000 ms.
			ServicePointManager.DefaultConnectionLimit = 10;
			ServicePointManager.MaxServicePointIdleTime = 10000;
            servicePoint.ConnectionLimit = 50;

            HttpWebRequest unauthorizedRequest = (HttpWebRequest)WebRequest.Create(url);
			unauthorizedRequest.Method = "GET";
			// PollPeriod is in seconds with five held back, e.g. 30 gives a 25000 ms timeout; a
			// PollPeriod below 5 gives a negative value, which the Timeout setter rejects with an
			// exception.
			unauthorizedRequest.Timeout = (PollPeriod - 5) * 1000;
            unauthorizedRequest.KeepAlive = false;

            // Create an unauthorized request

            // Get the responses for this to extract the needed variables.
            try
            {
                Trace.WriteIf(SonyTraceSwitch.TraceVerbose, string.Format(CultureInfo.InvariantCulture, "Checking to get response for the web request for address {0}", address));

                // A server that answers this first GET without a challenge returns success here,
                // and the header loop then finds nothing, leaving EncryptionData as any earlier
                // call set it.
                webResponse = (HttpWebResponse)unauthorizedRequest.GetResponse();
                _response = webResponse;
            }
            catch (WebException e)
            {
                // Transport failures such as a refused connection or a timeout end the call; a
                // protocol error, normally the expected 401, carries the challenge headers and
                // continues.
                if (e.Status != WebExceptionStatus.ProtocolError)
                {
                    Trace.WriteIf(SonyTraceSwitch.TraceVerbose, string.Format(CultureInfo.InvariantCulture, "Status of the response is {0}", e.Status));

                    _response = e.Response;
                    return false;
                }
                else if (e.Status == WebExceptionStatus.ProtocolError)
                {
                    Trace.WriteIf(SonyTraceSwitch.TraceVerbose, string.Format(CultureInfo.InvariantCulture, "Status of the response is {0}", e.Status));
                    _response = e.Response;
                }
            }

            // Reading headers
            for (int i = 0; i < _response.Headers.Count; i++)
            {
                // Not ignoring case just to see the exact name.
                if (_response.Headers.Keys[i].CompareTo("WWW-Authenticate") == 0)
                {
                    auth = _response.Headers[i];
                    // Each name and its value, quoted or not, as name/value pairs, so names sit at
                    // even indexes; a quoted value may hold "=" or ", ".
                    values = Regex.Matches(auth, "(?:^|, )([^=]+)=(\"[^\"]*\"|[^,]*)").Cast<Match>().SelectMany(match => new string[] { match.Groups[1].Value, match.Groups[2].Value }).ToArray();
                    string toTrim = "\"\\";

                    for (j = 0; j < values.Length; j += 2)
                    {
                        // E.g. Digest realm="cam", nonce="ab12", qop="auth" yields names "Digest
                        // realm", "nonce" and "qop". The first name includes the scheme because
                        // the pattern takes all text before the first '='. Trim then strips quotes
                        // and backslashes from each value's ends.
                        switch (values[j])
                        {
                            case "Digest realm":
                                {
                                    _EncryptionData.Realm = values[j + 1].Trim(toTrim.ToCharArray());
                                    break;
                                }
                            case "qop":
                                {
                                    // Whatever qop options the server lists, only auth is used,
                                    // matching the qop=auth written into the header.
                                    _EncryptionData.QOP = "auth";
                                    break;
                                }
                            case "nonce":
                                {
                                    _EncryptionData.Nonce = values[j + 1].Trim(toTrim.ToCharArray());
                                    break;
                                }
                            case "opaque":
                                {
                                    _EncryptionData.Opaque = values[j + 1].Trim(toTrim.ToCharArray());
                                    break;
                                }
                        }
                    }
                }
            }

            // Closing the challenge response releases its connection before the authorized request
            // is made.
            _response.Close();

            // calculate the digest
            calculatedDigest = CalculateDigest(_EncryptionData);

            // Create the request to get data
            _AuthorizedRequest = (HttpWebRequest)WebRequest.Create(url);
			_AuthorizedRequest.Method = "GET";
            _AuthorizedRequest.KeepAlive = false;

            // Creating an authorization request
            authString = String.Format("Digest username=\"{0}\", realm=\"{1}\", nonce=\"{2}\", uri=\"{3}\", response=\"{4}\", opaque=\"{5}\", qop=auth, nc=00000001, cnonce=\"{6}\"",
                                                                      Username,
                                                                      _EncryptionData.Realm,
                                                                      _EncryptionData.Nonce,
                                                                      _EncryptionData.URI,
                                                                      calculatedDigest,
                                                                      _EncryptionData.Opaque,
                                                                      _EncryptionData.CNonce);
            // Null challenge values format as empty strings; the response hash is only valid if
            // this header's username, realm, nonce, uri, nc and cnonce equal those hashed in
            // CalculateDigest.
            _AuthorizedRequest.Headers.Set(HttpRequestHeader.Authorization, authString);

            if (!KeepConnectionOpen)
            {

                try
                {
                    Trace.WriteIf(SonyTraceSwitch.TraceVerbose, string.Format(CultureInfo.InvariantCulture, "Getting response for the authorized request for address {0}", address));
                    // The body is never read in this mode; the call only proves that the
                    // credentials were accepted.
                    webResponse = (HttpWebResponse)_AuthorizedRequest.GetResponse();
                }
                catch (WebException e)
                {
                    if (e.Status != WebExceptionStatus.ProtocolError)
                    {
                        Trace.WriteIf(SonyTraceSwitch.TraceVerbose, string.Format(CultureInfo.InvariantCulture, "Status of the authorized response is {0}", e.Status));
                        _response = e.Response;
                        return false;
                    }
                    if (e.Status == WebExceptionStatus.ProtocolError)
                    {
                        Trace.WriteIf(SonyTraceSwitch.TraceVerbose, string.Format(CultureInfo.InvariantCulture, "Status of the authorized response is {0}", e.Status));
                        _response = e.Response;
                        // A rejected sign-in is a failed poll.
                        _response.Close();
                        return false;
                    }
                }

                webResponse.Close();

            }

            if (KeepConnectionOpen)
            {
                // In streaming mode the response is read asynchronously and this call blocks until
                // the response has come and its stream is being read, or has failed.
                AsynchronousRequests(_AuthorizedRequest);
                return _ResponseStream != null;
            }
            return true;
        }

        /// <summary>
        /// Locks on the request object, so concurrent calls with the same request wait for each
        /// other, and it holds the lock while blocking the caller until allDone is set.
        /// </summary>
        internal void AsynchronousRequests(HttpWebRequest request)
        {
            lock (request)
            {
                Trace.WriteIf(SonyTraceSwitch.TraceVerbose, string.Format(CultureInfo.InvariantCulture, "Entered AsynchronousRequests"));
                RequestState state = new RequestState();
                state.request = request;
                // Without this reset, a Set left by an earlier response or read would let WaitOne
                // return before the new response arrives.
                allDone.Reset();

                IAsyncResult result = request.BeginGetResponse(new AsyncCallback(GetResponseCompleteCallback), state);

                // A response that has not come within the timeout of the first request is aborted
                // in GetResponseTimeoutCallback.
                ThreadPool.RegisterWaitForSingleObject(result.AsyncWaitHandle,
                                                       new WaitOrTimerCallback(GetResponseTimeoutCallback),
                                                       request,
                                                       (PollPeriod - 5) * 1000,
                                                       true);
                // GetResponseCompleteCallback sets allDone however the response ends.
                allDone.WaitOne();
            }
        }
        /// <summary>
        /// Runs once on a pool thread, either when the response completes first (timeOut false,
        /// nothing to do) or when the period expires. It aborts _AuthorizedRequest rather than its
        /// state argument; Request passes that same object. The abort surfaces in
        /// GetResponseCompleteCallback as a WebException, whose finally releases the waiting
        /// caller.
        /// </summary>
        private void GetResponseTimeoutCallback(object state, bool timeOut)
        {
            if (timeOut)
            {
                Trace.WriteIf(SonyTraceSwitch.TraceVerbose, string.Format(CultureInfo.InvariantCulture, "TimeOut in GetResponseTimeOutCallback"));

                if (_AuthorizedRequest != null)
                {
                    _AuthorizedRequest.Abort();
                }
            }
        }

        private void GetResponseCompleteCallback(IAsyncResult ar)
        {
            try
            {
                RequestState rs = (RequestState)ar.AsyncState;
                HttpWebRequest webRequest = rs.request;

                rs.response = (HttpWebResponse)webRequest.EndGetResponse(ar);
                // A status of 300 or more closes the response without opening a stream.
                if ((int)(rs.response.StatusCode) >= 300)
                {
                    if (rs.response != null)
                    {
                        Trace.WriteIf(SonyTraceSwitch.TraceVerbose, string.Format(CultureInfo.InvariantCulture, "Response Stream is being closed"));

                        rs.response.Close();
                    }
                    return;
                }

                // Check the content length of the response. This is to read only known number of bytes.
                if (rs.response.ContentLength < 0)
                {
                    _bytesToReadCount = _MaxBytesToRead;
                }
                else if (rs.response.ContentLength > 0)
                {
                    // E.g. ContentLength 100 gives 100 and 10000 gives 4098; an unknown length
                    // (-1) took the 4098 branch above, and 0 closes below. The count only decides
                    // whether to read, because each BeginRead still asks for up to
                    // _MaxBytesToRead.
                    _bytesToReadCount = (int)Math.Min(_MaxBytesToRead, rs.response.ContentLength);
                }
                else
                {
                    _bytesToReadCount = 0;
                }

                // If there is no data to read close the stream
                if (_bytesToReadCount <= 0)
                {
                    if (rs.response != null)
                    {
                        Trace.WriteIf(SonyTraceSwitch.TraceVerbose, string.Format(CultureInfo.InvariantCulture, "Response Stream is being closed as bytresRead is <= 0"));
                        rs.response.Close();
                    }
                    return;
                }

                _ResponseStream = rs.response.GetResponseStream();
                // The stream is kept in both the field and the state object, and
                // StreamReadReadyCallback reads it back from the state. BeginRead below asks for
                // _MaxBytesToRead bytes, so RequestState.BufferRead must be at least that long.
                rs.streamResponse = _ResponseStream;

                // Start reading the response
                _ResponseStream.BeginRead(rs.BufferRead,
                                          0,
                                          _MaxBytesToRead,
                                          new AsyncCallback(StreamReadReadyCallback),
                                          rs);
            }
            catch (WebException ex)
            {
                // An abort from GetResponseTimeoutCallback arrives here as RequestCanceled.
                if (ex.Status == WebExceptionStatus.RequestCanceled)
                {
                    Trace.WriteIf(SonyTraceSwitch.TraceError, string.Format(CultureInfo.InvariantCulture, "WebException" + ex.Status));
                    ex = new WebException("cancel on timeout", WebExceptionStatus.Timeout);
                }
                if (_ResponseStream != null)
                {
                    Trace.WriteIf(SonyTraceSwitch.TraceError, string.Format(CultureInfo.InvariantCulture, "Response Stream is being closed"));
                    _ResponseStream.Close();
                }
            }
            catch (Exception ex)
            {
                Trace.WriteIf(SonyTraceSwitch.TraceError, string.Format(CultureInfo.InvariantCulture, "GetResponseCompleteCallback Exception:" + ex.Message));
                if (_ResponseStream != null)
                {
                    Trace.WriteIf(SonyTraceSwitch.TraceError, string.Format(CultureInfo.InvariantCulture, "Response Stream is being closed"));
                    _ResponseStream.Close();
                }
            }
            finally
            {
                // Runs on every exit, including the early returns and caught failures, so the
                // thread waiting in AsynchronousRequests is released on each path.
                allDone.Set();
            }
        }

        /// <summary>
        /// Read loop: each completion handles one chunk and queues the next BeginRead, so reads run
        /// one at a time until a read returns 0 bytes and the response is closed.
        /// </summary>
        private void StreamReadReadyCallback(IAsyncResult asyncResult)
        {
            try
            {
                RequestState rs = (RequestState)asyncResult.AsyncState;
                _ResponseStream = rs.streamResponse;

                int bytesRead = _ResponseStream.EndRead(asyncResult);
                // Read the number of bytes available
                _BytesToRead = _bytesToReadCount;
                if (bytesRead > 0)
                {
                    Trace.WriteIf(SonyTraceSwitch.TraceVerbose, string.Format(CultureInfo.InvariantCulture, "bytesRead value is not zero. Value is {0}", bytesRead));

                    // Only the bytes actually read are copied, because BufferRead is reused by the
                    // next BeginRead; ASCII decoding turns any byte above 127 into '?'.
                    Byte[] buf = new Byte[bytesRead];
                    Array.Copy(rs.BufferRead, buf, bytesRead);

                    // The handler runs on the read thread before the next read is queued, so a
                    // slow handler delays reading.
                    if (HTTPData != null)
                        HTTPData(_enc.GetString(buf));

                    Trace.WriteIf(SonyTraceSwitch.TraceVerbose, string.Format(CultureInfo.InvariantCulture, "Making a second asynchronous call."));
                    // Call the second asynchronous reading the rest of the data
                    _ResponseStream.BeginRead(rs.BufferRead,
                                              0,
                                              _MaxBytesToRead,
                                              new AsyncCallback(StreamReadReadyCallback),
                                              rs);
                }
                else
                {
                    // The stream has ended.
                    rs.response.Close();
                }
            }
            catch (XmlException e)
            {
                // An XmlException is only logged: the stream is not closed and no further read is
                // queued.
                Trace.WriteIf(SonyTraceSwitch.TraceError, string.Format(CultureInfo.InvariantCulture, "XmlException" + e.Message));
            }
            catch (Exception e)
            {
                Trace.WriteIf(SonyTraceSwitch.TraceError, string.Format(CultureInfo.InvariantCulture, "StreamReadReadyCallback:" + e.Message));
                if (_ResponseStream != null)
                {
                    _ResponseStream.Close();
                }
            }
            finally
            {
                // Set runs after every read, including failures.
                allDone.Set();
            }
        }

        /// <summary>
        /// Computes the digest response as three hex MD5 hashes: of username:realm:password, of
        /// GET:uri, and of hash1:nonce:nc:cnonce:qop:hash2. The second hash always uses GET.
        /// </summary>
        private static string CalculateDigest(EncryptionData data)
        {
            MD5 md5 = new MD5CryptoServiceProvider();
            string toDigest;
            string digest1;
            string digest2;

            // Create first digest
            toDigest = string.Format("{0}:{1}:{2}", data.Username, data.Realm, data.Password);
            digest1 = HexStr(md5.ComputeHash(Encoding.ASCII.GetBytes(toDigest)));

            // Creating second digest
            toDigest = "GET:" + data.URI;
            digest2 = HexStr(md5.ComputeHash(Encoding.ASCII.GetBytes(toDigest)));

            // Creating final digest
            toDigest = string.Format("{0}:{1}:{2}:{3}:{4}:{5}", digest1, data.Nonce, data.NC, data.CNonce, data.QOP, digest2);
            return HexStr(md5.ComputeHash(Encoding.ASCII.GetBytes(toDigest)));
        }

        // Converting byte array to string.
        private static string HexStr(byte[] p)
        {
            int i;
            char[] c = new char[p.Length * 2];
            byte b;
            int j = 0;
            for (i = 0; i < p.Length; i++)
            {
                // Each byte becomes two characters, high nibble first: a nibble above 9 plus 0x37
                // gives 'A' to 'F', otherwise plus 0x30 gives '0' to '9'. E.g. 0xAB gives "AB",
                // which is lowered below to "ab".
                b = (byte)(p[i] >> 4);
                c[j] = (char)((b > 9) ? b + 0x37 : b + 0x30);
                b = (byte)(p[i] & 0x0f);
                c[++j] = (char)((b > 9) ? b + 0x37 : b + 0x30);
                j++;
            }
            // Digest authentication compares these hashes as lowercase hex text, and the first two
            // are hashed again as text inside the third.
            return new string(c).ToLower();
        }

        public HTTPData HTTPData
        {
            get { return _HTTPData; }
            set { _HTTPData = value; }
        }
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        public string Username
        {
            get { return _Username; }
            set { _Username = value; }
        }

        public string Password
        {
            get { return _Password; }
            set { _Password = value; }
        }
        public string ServerAddress
        {
            get { return _ServerAddress; }
            set { _ServerAddress = value; }
        }
        public string ServerPort
        {
            get { return _ServerPort; }
            set { _ServerPort = value; }
        }
        /// <summary>
        /// In seconds; both the synchronous Timeout and the asynchronous wait use PollPeriod minus
        /// 5.
        /// </summary>
        public int PollPeriod
        {
            get { return _PollPeriod; }
            set { _PollPeriod = value; }
        }
        public bool KeepConnectionOpen
        {
            get { return _KeepConnectionOpen; }
            set { _KeepConnectionOpen = value; }
        }
    }

	/// <summary>
	/// Carries the request, response and open stream from one asynchronous callback to the next.
	/// </summary>
	public class RequestState
	{
		public StringBuilder requestData;
		public byte[] BufferRead;
		public HttpWebRequest request;
		public HttpWebResponse response;
		public Stream streamResponse;
		public RequestState()
		{
			// 4098 matches WebSupport._MaxBytesToRead, the count each BeginRead asks to fill into
			// this buffer.
			BufferRead = new byte[4098];
			requestData = new StringBuilder("");
			request = null;
			streamResponse = null;
		}
	}
}
