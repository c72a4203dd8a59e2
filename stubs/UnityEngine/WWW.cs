// Stand-in of the Unity engine (UnityEngine.WWW): written for this project's headless build, not the engine itself.
// file:// urls and plain paths read the file; http(s):// urls go through .NET's HttpClient (POST when there is
// post data). The transfer runs as a Task, and isDone turns true once it ends; a coroutine that yields the WWW
// waits for that (keepWaiting).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient s_Http = new HttpClient();

        readonly string m_strUrl;
        readonly Task m_Task;
        volatile bool m_bDone;
        byte[] m_Bytes;
        string m_strError;
        Texture2D m_Texture;
        AssetBundle m_Bundle;

        // A form value with "&", "=" or non-ASCII characters, escaped as UTF-8 for an url or a form body.
        public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }

        public WWW(string url) : this(url, (byte[])null, null) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            m_strUrl = url;
            m_Task = Task.Run(() => Fetch(url, postData, headers));
        }

        async Task Fetch(string url, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                {
                    using (HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url))
                    {
                        if (postData != null)
                        {
                            req.Content = new ByteArrayContent(postData);
                            req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                        }
                        if (headers != null)
                            foreach (KeyValuePair<string, string> kv in headers)
                                if (!req.Headers.TryAddWithoutValidation(kv.Key, kv.Value) && req.Content != null)
                                {
                                    req.Content.Headers.Remove(kv.Key);
                                    req.Content.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
                                }
                        using (HttpResponseMessage resp = await s_Http.SendAsync(req).ConfigureAwait(false))
                        {
                            m_Bytes = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                            if (!resp.IsSuccessStatusCode) m_strError = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                        }
                    }
                }
                else
                {
                    string strPath = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? Uri.UnescapeDataString(url.Substring(7)) : url;
                    if (strPath.StartsWith("/") && strPath.Length > 2 && strPath[2] == ':') strPath = strPath.Substring(1); // file:///C:/...
                    m_Bytes = File.ReadAllBytes(strPath);
                }
            }
            catch (Exception e)
            {
                m_strError = e.Message;
                if (m_Bytes == null) m_Bytes = new byte[0];
            }
            finally
            {
                m_bDone = true;
            }
        }

        /// <summary>
        /// The version and crc are ignored and nothing is cached, so each call downloads again,
        /// unlike Unity, which keeps bundles in its cache by version.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) { return new WWW(url); }

        public override bool keepWaiting { get { return !m_bDone; } }

        public string url { get { return m_strUrl; } }
        public bool isDone { get { return m_bDone; } }
        /// <summary>
        /// Gives only 0 before the transfer ends and 1 after, unlike Unity, which reports the
        /// fraction downloaded so far.
        /// </summary>
        public float progress { get { return m_bDone ? 1f : 0f; } }
        public string error { get { return m_bDone ? m_strError : null; } }
        public byte[] bytes { get { return m_bDone ? m_Bytes : null; } }
        public string text
        {
            get
            {
                if (!m_bDone || m_Bytes == null) return "";
                int iStart = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_Bytes, iStart, m_Bytes.Length - iStart);
            }
        }

        public Texture2D texture
        {
            get
            {
                if (m_Texture == null)
                {
                    m_Texture = new Texture2D(2, 2);
                    if (m_bDone && m_Bytes != null) m_Texture.LoadImage(m_Bytes);
                }
                return m_Texture;
            }
        }

        // No real bundle format: the bundle holds the downloaded bytes as one TextAsset.
        public AssetBundle assetBundle
        {
            get
            {
                if (m_Bundle == null && m_bDone && m_strError == null && m_Bytes != null)
                    m_Bundle = AssetBundle.CreateFromMemoryImmediate(m_Bytes, System.IO.Path.GetFileNameWithoutExtension(m_strUrl));
                return m_Bundle;
            }
        }

        /// <summary>
        /// Only drops the held bytes and texture while the transfer Task keeps running, unlike
        /// Unity, whose Dispose aborts a download still in progress.
        /// </summary>
        public void Dispose()
        {
            m_Bytes = null;
            m_Texture = null;
        }
    }
}
