// Stand-in for UnityEngine.Networking (Unity engine): UnityWebRequest reads local files and file:// URLs; http(s) ends in a network error.
using System;
using System.IO;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        readonly string m_Url;
        AsyncOperation m_Op;
        bool m_Aborted;

        public UnityWebRequest(string url) { m_Url = url; }
        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri);

        public DownloadHandler downloadHandler { get; set; }
        public string error { get; private set; }
        public long responseCode { get; private set; }
        public bool isDone => m_Op != null && m_Op.isDone;

        public AsyncOperation Send()
        {
            m_Op = new AsyncOperation();
            string path = WWW.LocalPath(m_Url);
            if (path == null) error = WWW.NoNetwork;
            else if (!File.Exists(path)) { error = "HTTP/1.1 404 Not Found"; responseCode = 404; }
            else
            {
                // The whole file reaches ReceiveData in one call, where Unity hands the body over
                // in chunks as it arrives.
                byte[] data = File.ReadAllBytes(path);
                responseCode = 200;
                DownloadHandler h = downloadHandler;
                if (h != null && !m_Aborted)
                {
                    h.ReceiveContentLength(data.Length);
                    if (!h.ReceiveData(data, data.Length)) { error = "Request aborted"; responseCode = 0; }
                    else h.CompleteContent();
                }
            }
            // The operation is already finished when Send returns, unlike Unity, where it
            // completes on later frames.
            m_Op.Finish();
            return m_Op;
        }

        public void Abort() { m_Aborted = true; if (error == null && !isDone) error = "Request aborted"; }
        public void Dispose() { downloadHandler?.Dispose(); }
    }

    public abstract class DownloadHandler : IDisposable
    {
        protected internal virtual bool ReceiveData(byte[] data, int dataLength) => true;
        protected internal virtual void CompleteContent() { }
        protected internal virtual void ReceiveContentLength(int contentLength) { }
        public virtual void Dispose() { }
    }

    public class DownloadHandlerScript : DownloadHandler
    {
        public DownloadHandlerScript(byte[] preallocatedBuffer) { }
    }
}
