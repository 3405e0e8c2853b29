// Stand-in for UnityEngine.Networking.UnityWebRequest (Unity engine): real requests through System.Net.WebRequest (http, https, file) on a worker thread; the operation completes on the main thread.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace UnityEngine.Networking
{
    public partial class UnityWebRequest : IDisposable
    {
        public enum Result
        {
            InProgress,
            Success,
            ConnectionError,
            ProtocolError,
            DataProcessingError
        }

        readonly object m_Lock = new object();
        string m_Method;
        WebRequest m_Request;
        UnityWebRequestAsyncOperation m_Operation;
        bool m_Finished;          // the worker is done (set under m_Lock)
        Result m_PendingResult;   // its outcome, handed over on the main thread
        Result m_Result = Result.InProgress;
        string m_Error;
        byte[] m_Data;
        bool m_Disposed;

        internal UnityWebRequest(string url, string method)
        {
            this.url = url;
            m_Method = method;
            downloadHandler = new DownloadHandler();
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, "GET");
        }

        /// <summary>
        /// The setter is private here, so the URL is fixed when the request is made; Unity's url
        /// can be set until the request is sent.
        /// </summary>
        public string url { get; private set; }
        /// <summary>
        /// Each request keeps the plain DownloadHandler from its constructor, because the setter is
        /// private; Unity's downloadHandler has a public setter.
        /// </summary>
        public DownloadHandler downloadHandler { get; private set; }

        public bool isDone
        {
            get
            {
                Poll();
                return m_Result != Result.InProgress;
            }
        }

        public Result result
        {
            get
            {
                Poll();
                return m_Result;
            }
        }

        public string error
        {
            get
            {
                Poll();
                return m_Error;
            }
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (m_Operation != null)
            {
                throw new InvalidOperationException("UnityWebRequest has already been sent; its request cannot be sent again");
            }
            m_Operation = new UnityWebRequestAsyncOperation(this);
            try
            {
                m_Request = WebRequest.Create(url);
                m_Request.Method = m_Method;
            }
            catch (Exception e)
            {
                Finish(Result.ConnectionError, e.Message, null);
                Poll();
                return m_Operation;
            }
            var worker = new Thread(Run) { IsBackground = true, Name = "UnityWebRequest " + url };
            worker.Start();
            m_Operation.Track();
            return m_Operation;
        }

        /// <summary>
        /// This is private in the stub, so Dispose is the only way to abort a request here; Unity's
        /// Abort is public.
        /// </summary>
        void Abort()
        {
            WebRequest request = m_Request;
            if (request != null && !m_Finished)
            {
                request.Abort();
                Finish(Result.ConnectionError, "Request aborted", null);
            }
        }

        public void Dispose()
        {
            if (m_Disposed)
            {
                return;
            }
            m_Disposed = true;
            Abort();
        }

        void Run()
        {
            try
            {
                using (WebResponse response = m_Request.GetResponse())
                {
                    Finish(Result.Success, null, ReadAll(response));
                }
            }
            catch (WebException e) when (e.Response is HttpWebResponse http)
            {
                byte[] body = null;
                try
                {
                    body = ReadAll(http);
                }
                catch (Exception)
                {
                }
                Finish(Result.ProtocolError, "HTTP/1.1 " + (int)http.StatusCode + " " + http.StatusDescription, body);
                http.Close();
            }
            catch (Exception e)
            {
                Finish(Result.ConnectionError, e.Message, null);
            }
        }

        static byte[] ReadAll(WebResponse response)
        {
            using (Stream stream = response.GetResponseStream())
            using (var memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                return memory.ToArray();
            }
        }

        void Finish(Result result, string error, byte[] data)
        {
            lock (m_Lock)
            {
                if (m_Finished)
                {
                    return;
                }
                m_Finished = true;
                m_Data = data;
                m_Error = error;
                m_PendingResult = result;
            }
        }

        // Main thread: hands the worker's outcome to the request and completes the operation.
        internal void Poll()
        {
            if (m_Result != Result.InProgress)
            {
                return;
            }
            lock (m_Lock)
            {
                if (!m_Finished)
                {
                    return;
                }
                downloadHandler?.SetData(m_Data);
                m_Result = m_PendingResult;
            }
            m_Operation?.SetDone();
        }
    }

    public partial class UnityWebRequestAsyncOperation : AsyncOperation
    {
        readonly UnityWebRequest m_Request;

        internal UnityWebRequestAsyncOperation(UnityWebRequest request)
        {
            m_Request = request;
        }

        internal override void PollCompletion()
        {
            m_Request.Poll();
        }
    }

    public partial class DownloadHandler
    {
        byte[] m_Data;
        string m_Text;

        internal DownloadHandler()
        {
        }

        // UTF-8 unless a byte order mark says otherwise; the mark is not part of the text.
        public string text
        {
            get
            {
                if (m_Text == null && m_Data != null)
                {
                    using (var reader = new StreamReader(new MemoryStream(m_Data), Encoding.UTF8, true))
                    {
                        m_Text = reader.ReadToEnd();
                    }
                }
                return m_Text;
            }
        }

        internal void SetData(byte[] data)
        {
            m_Data = data;
            m_Text = null;
        }
    }
}
