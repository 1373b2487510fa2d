// Stand-in for UnityEngine's WWW download (engine not available here).
// Local files (file:// URLs and plain paths) are read at once; there is no network, so http(s) URLs fail with error "no network".
using System;
using System.Collections;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>A download that is finished when created; `yield return www` goes on at once.</summary>
    public class WWW : IEnumerator, IDisposable
    {
        private readonly byte[] m_Bytes;
        private Texture2D m_Texture;

        public string url { get; }
        public string error { get; }
        public bool isDone => true;
        public float progress => 1f;

        public WWW(string url)
        {
            this.url = url;
            string path = url ?? "";
            if (path.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || path.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                error = "no network";
                return;
            }
            if (path.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                path = Uri.UnescapeDataString(path.Substring("file://".Length));
            }
            try
            {
                m_Bytes = File.ReadAllBytes(path);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
            {
                error = "Couldn't open file " + path;
            }
        }

        public string text => m_Bytes != null ? Encoding.UTF8.GetString(m_Bytes) : "";

        /// <summary>The downloaded image, or a blank 8x8 texture if the data is not an image.</summary>
        public Texture2D texture
        {
            get
            {
                if (m_Texture == null)
                {
                    m_Texture = new Texture2D(8, 8);
                    m_Texture.LoadImage(m_Bytes);
                    m_Texture.name = Path.GetFileName(url ?? "");
                }
                return m_Texture;
            }
        }

        public void Dispose() { }

        object IEnumerator.Current => null;
        bool IEnumerator.MoveNext() => false;
        void IEnumerator.Reset() { }
    }
}
