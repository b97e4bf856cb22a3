// Stand-in for the program's outside HTTP library (HTTP.WebRequest, HTTP.WebResponse), which no
// registry serves: it hands the work to HttpWebRequest. Work done in the background raises its
// event on the thread that created the object, as {object, event name} with null args.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace HTTP
{
    internal static class Events
    {
        public static void Raise(SynchronizationContext context, Func<EventHandler> handler, object[] sender)
        {
            SendOrPostCallback call = delegate
            {
                EventHandler h = handler();
                if (h != null)
                    h(sender, null);
            };
            if (context != null)
                context.Post(call, null);
            else
                call(null);
        }
    }

    public class WebRequest
    {
        private HttpWebRequest req;
        private Stream body;
        private SynchronizationContext context = SynchronizationContext.Current;
        public event EventHandler Response;

        public WebRequest(string Url)
        {
            req = (HttpWebRequest)System.Net.WebRequest.Create(Url);
        }

        public string Method { get { return req.Method; } set { req.Method = value; } }
        public string UserAgent { get { return req.UserAgent; } set { req.UserAgent = value; } }
        public string ContentType { get { return req.ContentType; } set { req.ContentType = value; } }
        public long ContentLength { get { return req.ContentLength; } set { req.ContentLength = value; } }

        public int TimeOut
        {
            get { return req.Timeout; }
            set { req.Timeout = value; req.ReadWriteTimeout = value; }
        }

        public void SetProxy(string Host, int Port, bool BypassOnLocal)
        {
            req.Proxy = new WebProxy(Host, Port) { BypassProxyOnLocal = BypassOnLocal };
        }

        public void SetProxy2(string Host, int Port, bool BypassOnLocal, string Login, string Password)
        {
            req.Proxy = new WebProxy(Host, Port) { BypassProxyOnLocal = BypassOnLocal, Credentials = new NetworkCredential(Login, Password) };
        }

        public Stream GetStream()
        {
            body = req.GetRequestStream();
            return body;
        }

        public int ResponseCode { get; private set; }
        public string ErrorMessage { get; private set; }
        public HttpWebResponse AsyncResponse { get; private set; }

        public void GetAsyncResponse()
        {
            if (body != null)
                body.Close();
            ThreadPool.QueueUserWorkItem(delegate
            {
                try
                {
                    AsyncResponse = (HttpWebResponse)req.GetResponse();
                    ResponseCode = (int)AsyncResponse.StatusCode;
                    ErrorMessage = "";
                }
                catch (WebException e)
                {
                    ErrorMessage = e.Message;
                    AsyncResponse = e.Response as HttpWebResponse;
                    ResponseCode = AsyncResponse == null ? 0 : (int)AsyncResponse.StatusCode;
                }
                Events.Raise(context, () => Response, new object[] { this, "Response" });
            });
        }
    }

    public class WebResponse
    {
        private SynchronizationContext context = SynchronizationContext.Current;
        public event EventHandler Stream;

        public HttpWebResponse Value { get; set; }
        public string AsyncString { get; private set; }
        public long DownloadedBytes { get; private set; }
        public bool CancelStream { get; set; }

        public long ContentLength
        {
            get { return Value.ContentLength; }
        }

        public void GetAsyncString()
        {
            ThreadPool.QueueUserWorkItem(delegate
            {
                using (StreamReader reader = new StreamReader(Value.GetResponseStream(), Encoding.UTF8))
                    AsyncString = reader.ReadToEnd();
                Events.Raise(context, () => Stream, new object[] { this, "Stream" });
            });
        }

        public void GetAsyncStream(string Path)
        {
            ThreadPool.QueueUserWorkItem(delegate
            {
                using (Stream from = Value.GetResponseStream())
                using (FileStream to = File.Create(Path))
                {
                    byte[] buffer = new byte[4096];
                    int n;
                    while ((n = from.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        if (CancelStream)
                            return;
                        to.Write(buffer, 0, n);
                        DownloadedBytes += n;
                    }
                }
                Events.Raise(context, () => Stream, new object[] { this, "Stream" });
            });
        }

        public void Close()
        {
            if (Value != null)
                Value.Close();
        }
    }
}
