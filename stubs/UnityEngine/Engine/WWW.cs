// Stand-in for the Unity engine: WWW and WWWForm over real HTTP. URLs are mapped by Player.BaseUrl; the answer is
// handed to the frame loop, so isDone and the results change between frames, never on another thread.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// Sends the request on a pool thread, as a POST when postData is given and a GET otherwise,
    /// then hands the body, the error and isDone to Player.Post, where Completed fires. WWWForm
    /// builds a multipart body with its own boundary for it.
    /// </summary>
    public class WWW : IDisposable
    {
        static readonly HttpClient s_http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        byte[] m_bytes = new byte[0];
        internal event Action Completed;
        AssetBundle m_bundle;

        public string url { get; private set; }
        public bool isDone { get; private set; }
        public string error { get; private set; }
        /// <summary>
        /// Jumps straight from 0 to 1, while Unity's progress also reports the values in between as
        /// the download runs.
        /// </summary>
        public float progress { get { return isDone ? 1 : 0; } }
        public byte[] bytes { get { return m_bytes; } }
        public string text { get { return Encoding.UTF8.GetString(m_bytes); } }
        public AssetBundle assetBundle { get { return m_bundle ?? (m_bundle = AssetBundle.LoadFromMemory(m_bytes)); } }

        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(2, 2);
                t.LoadImage(m_bytes);
                return t;
            }
        }

        public WWW(string url) : this(url, null, null)
        {
        }

        public WWW(string url, WWWForm form) : this(url, form.data, form.headers)
        {
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, Player.MapUrl(url));
            if (postData != null)
            {
                req.Content = new ByteArrayContent(postData);
            }
            if (headers != null)
            {
                foreach (var h in headers)
                {
                    if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value))
                    {
                        req.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                }
            }
            Task.Run(async () =>
            {
                byte[] body = new byte[0];
                string err = null;
                try
                {
                    using (HttpResponseMessage res = await s_http.SendAsync(req))
                    {
                        body = await res.Content.ReadAsByteArrayAsync();
                        if (!res.IsSuccessStatusCode)
                        {
                            err = (int)res.StatusCode + " " + res.ReasonPhrase;
                        }
                    }
                }
                catch (Exception e)
                {
                    err = e is TaskCanceledException ? "Request timeout" : "Cannot connect to destination host";
                }
                Player.Post(() =>
                {
                    m_bytes = body;
                    error = err;
                    isDone = true;
                    Completed?.Invoke();
                });
            });
        }

        /// <summary>
        /// Does nothing here, while Unity's Dispose aborts a running request and frees it.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class WWWForm
    {
        readonly string m_boundary = "----form" + Guid.NewGuid().ToString("N");
        readonly List<byte> m_data = new List<byte>();

        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "multipart/form-data; boundary=" + m_boundary } }; }
        }

        public byte[] data
        {
            get
            {
                List<byte> all = new List<byte>(m_data);
                all.AddRange(Encoding.UTF8.GetBytes("--" + m_boundary + "--\r\n"));
                return all.ToArray();
            }
        }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName)
        {
            m_data.AddRange(Encoding.UTF8.GetBytes("--" + m_boundary + "\r\nContent-Disposition: form-data; name=\"" + fieldName
                + "\"; filename=\"" + fileName + "\"\r\nContent-Type: application/octet-stream\r\n\r\n"));
            m_data.AddRange(contents);
            m_data.AddRange(Encoding.UTF8.GetBytes("\r\n"));
        }
    }
}
