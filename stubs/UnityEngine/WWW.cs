// Stand-in for UnityEngine.WWW and WWWForm (Unity engine): reads local paths and file:// URLs; an http(s) request fails as on a device with no network.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly string m_Url;
        byte[] m_Bytes;
        string m_Error;

        public WWW(string url) { m_Url = url; Fetch(); }
        /// <summary>
        /// The form is ignored here, while Unity sends it as a POST body.
        /// </summary>
        public WWW(string url, WWWForm form) { m_Url = url; Fetch(); }

        internal static string LocalPath(string url)
        {
            if (url == null) return null;
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) return Uri.UnescapeDataString(url.Substring(7));
            if (url.Contains("://")) return null;
            return url;
        }

        internal const string NoNetwork = "Cannot resolve destination host";

        void Fetch()
        {
            string path = LocalPath(m_Url);
            if (path == null) { m_Error = NoNetwork; return; }
            if (!File.Exists(path)) { m_Error = "Couldn't open file " + path; return; }
            m_Bytes = File.ReadAllBytes(path);
        }

        public override bool keepWaiting => false;
        public bool isDone => true;
        public float progress => 1f;
        public string error => m_Error;
        public byte[] bytes => m_Bytes ?? new byte[0];
        public int size => m_Bytes?.Length ?? 0;
        public AssetBundle assetBundle
        {
            get
            {
                string path = LocalPath(m_Url);
                return m_Error == null && path != null ? AssetBundle.Open(path) : null;
            }
        }
        public void Dispose() { }
    }

    public class WWWForm
    {
        /// <summary>
        /// This stub drops the field, while Unity's WWWForm keeps it for the request body.
        /// </summary>
        public void AddField(string fieldName, string value) { }
    }
}
