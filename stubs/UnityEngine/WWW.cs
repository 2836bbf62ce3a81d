// Engine stand-in: WWW fetches file:// paths and http:// addresses in the background; yield on it to wait.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient s_http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        private readonly Task m_task;
        private byte[] m_bytes;
        private string m_error;

        public WWW(string url) : this(url, (byte[])null) { }
        public WWW(string url, WWWForm form) : this(url, form != null ? form.data : null) { }
        public WWW(string url, byte[] postData)
        {
            this.url = url;
            m_task = Task.Run(() => Fetch(url, postData));
        }

        private async Task Fetch(string address, byte[] postData)
        {
            try
            {
                if (address.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || address.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                {
                    HttpResponseMessage resp = postData != null
                        ? await s_http.PostAsync(address, new ByteArrayContent(postData))
                        : await s_http.GetAsync(address);
                    m_bytes = await resp.Content.ReadAsByteArrayAsync();
                    if (!resp.IsSuccessStatusCode) m_error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                    return;
                }
                string path = address.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? address.Substring(7) : address;
                path = AssetFiles.MapPackagePath(path);
                if (!File.Exists(path))
                {
                    m_error = "Couldn't open file " + path;
                    return;
                }
                m_bytes = File.ReadAllBytes(path);
            }
            catch (Exception e)
            {
                m_error = e.GetBaseException().Message;
            }
        }

        public string url { get; private set; }
        public bool isDone { get { return m_task.IsCompleted; } }
        /// <summary>
        /// Only 0 or 1 in this stub, unlike Unity, which reports the share of the download done so
        /// far.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
        public override bool keepWaiting { get { return !isDone; } }
        public string error { get { Wait(); return m_error; } }
        public byte[] bytes { get { Wait(); return m_bytes ?? new byte[0]; } }
        public string text
        {
            get
            {
                var b = bytes;
                int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return System.Text.Encoding.UTF8.GetString(b, skip, b.Length - skip);
            }
        }
        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(4, 4);
                t.LoadImage(bytes);
                return t;
            }
        }
        public AssetBundle assetBundle { get { return m_error == null && url != null ? AssetBundle.LoadFromFile(url.StartsWith("file://") ? url.Substring(7) : url) : null; } }
        /// <summary>
        /// Always empty in this stub, unlike Unity, which fills it from the headers of the
        /// response.
        /// </summary>
        public Dictionary<string, string> responseHeaders { get { return new Dictionary<string, string>(); } }

        private void Wait() { if (!m_task.IsCompleted) m_task.Wait(); }
        /// <summary>
        /// Does nothing in this stub, unlike Unity, whose Dispose aborts the request and frees its
        /// resources.
        /// </summary>
        public void Dispose() { }

        public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
        public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s); }
    }

    public class WWWForm
    {
        private readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { m_fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public byte[] data
        {
            get
            {
                var parts = new List<string>();
                foreach (var kv in m_fields) parts.Add(Uri.EscapeDataString(kv.Key) + "=" + Uri.EscapeDataString(kv.Value));
                return System.Text.Encoding.UTF8.GetBytes(string.Join("&", parts));
            }
        }
        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }
    }
}
