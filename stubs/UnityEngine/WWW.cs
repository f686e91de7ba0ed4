// Part of the stand-in for the Unity engine: WWW and WWWForm over real HTTP (HttpClient).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseCookies = false });
        volatile bool done;

        public string url { get; }
        public string text { get; private set; } = "";
        public string error { get; private set; }
        /// <summary>Keys upper-case, as the engine gives them; STATUS holds the status line.</summary>
        public Dictionary<string, string> responseHeaders { get; private set; } = new Dictionary<string, string>();
        /// <summary>
        /// A new blank Texture2D on every read; the body is never decoded, while Unity builds the
        /// texture from the downloaded image.
        /// </summary>
        public Texture2D texture => new Texture2D();
        public bool isDone => done;
        public override bool keepWaiting => !done;

        public WWW(string url) : this(url, null, null) { }

        /// <summary>POST of postData with the headers (GET when postData is null).</summary>
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
            if (postData != null)
            {
                req.Content = new ByteArrayContent(postData);
                req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
            }
            if (headers != null)
                foreach (var h in headers)
                    if (req.Content != null && h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
                    {
                        req.Content.Headers.Remove("Content-Type");
                        req.Content.Headers.TryAddWithoutValidation("Content-Type", h.Value);
                    }
                    else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
            Interlocked.Increment(ref Engine.pending);
            _ = Run(req);
        }

        async Task Run(HttpRequestMessage req)
        {
            try
            {
                using var resp = await client.SendAsync(req).ConfigureAwait(false);
                byte[] body = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                var h = new Dictionary<string, string> { ["STATUS"] = $"HTTP/{resp.Version} {(int)resp.StatusCode} {resp.ReasonPhrase}" };
                foreach (var kv in resp.Headers) h[kv.Key.ToUpperInvariant()] = string.Join(", ", kv.Value);
                foreach (var kv in resp.Content.Headers) h[kv.Key.ToUpperInvariant()] = string.Join(", ", kv.Value);
                responseHeaders = h;
                text = Encoding.UTF8.GetString(body);
                if (!resp.IsSuccessStatusCode) error = $"{(int)resp.StatusCode} {resp.ReasonPhrase}";
            }
            catch (Exception ex) { error = ex.InnerException?.Message ?? ex.Message; }
            finally
            {
                done = true;
                Interlocked.Decrement(ref Engine.pending);
            }
        }

        public static string UnEscapeURL(string s) => Uri.UnescapeDataString(s.Replace('+', ' '));

        /// <summary>
        /// Does nothing, so the request runs on; Unity's Dispose aborts a download still in flight.
        /// </summary>
        public void Dispose() { }
    }

    /// <summary>Fields encoded as application/x-www-form-urlencoded.</summary>
    public class WWWForm
    {
        readonly List<string> fields = new List<string>();
        public void AddField(string fieldName, string value) => fields.Add(Uri.EscapeDataString(fieldName) + "=" + Uri.EscapeDataString(value ?? ""));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
        public byte[] data => Encoding.UTF8.GetBytes(string.Join("&", fields));
    }
}
