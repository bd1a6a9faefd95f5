// Stand-in for the Unity engine (UnityEngine): plain .NET replacement, see README.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

namespace UnityEngine
{
    /// <summary>
    /// Download: http/https through one shared HttpClient (asynchronous; isDone flips on a worker thread),
    /// file:// URLs and plain paths read from disk at once. A coroutine yielding it waits until isDone.
    /// </summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient http = new HttpClient();
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        volatile bool done;
        byte[] data;
        string err;
        AssetBundle bundle;
        Texture2D tex;
        Dictionary<string, string> headers = new Dictionary<string, string>();

        public WWW(string url) : this(url, (byte[])null, null) { }
        public WWW(string url, WWWForm form) : this(url, form?.data, form?.headers) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url ?? "";
            if (this.url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || this.url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                _ = Download(postData, headers);
            else ReadLocal();
        }

        void ReadLocal()
        {
            string path = url;
            if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
            {
                try { path = new Uri(url).LocalPath; } catch (UriFormatException) { path = url.Substring(url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? 7 : 5); }
            }
            else if (url.Contains("://")) { Finish(null, "Unsupported URL: " + url); return; }
            try
            {
                if (File.Exists(path)) Finish(File.ReadAllBytes(path), null);
                else Finish(null, "Couldn't open file " + path);
            }
            catch (Exception e) { Finish(null, e.Message); }
        }

        async Task Download(byte[] postData, Dictionary<string, string> requestHeaders)
        {
            try
            {
                using var req = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url);
                string contentType = "application/x-www-form-urlencoded";
                if (requestHeaders != null)
                    foreach (var kv in requestHeaders)
                    {
                        if (kv.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = kv.Value;
                        else req.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
                    }
                if (postData != null)
                {
                    req.Content = new ByteArrayContent(postData);
                    req.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                }
                using var resp = await http.SendAsync(req, cancel.Token).ConfigureAwait(false);
                var body = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                var h = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) { ["STATUS"] = "HTTP/1.1 " + (int)resp.StatusCode + " " + resp.ReasonPhrase };
                foreach (var kv in resp.Headers.Concat(resp.Content.Headers)) h[kv.Key.ToUpperInvariant()] = string.Join(", ", kv.Value);
                headers = h;
                if (resp.IsSuccessStatusCode) Finish(body, null);
                else Finish(null, (int)resp.StatusCode + " " + resp.ReasonPhrase);
            }
            catch (Exception e) { Finish(null, e is OperationCanceledException ? "aborted" : e.Message); }
        }

        void Finish(byte[] bytes, string error) { data = bytes; err = error; done = true; }

        public string url { get; }
        public bool isDone => done;
        public override bool keepWaiting => !done;
        /// <summary>
        /// Jumps from 0 straight to 1 when the request ends, while Unity's progress climbs during
        /// the download.
        /// </summary>
        public float progress => done ? 1f : 0f;
        public float uploadProgress => done ? 1f : 0f;
        /// <summary>
        /// Stays 0 until the request ends and then gives the whole length, whereas Unity counts
        /// bytes as they arrive.
        /// </summary>
        public int bytesDownloaded => done && data != null ? data.Length : 0;
        /// <summary>Error message (null on success).</summary>
        public string error => done ? err : null;
        /// <summary>Raw bytes (null while loading or on error).</summary>
        public byte[] bytes => done ? data : null;
        public int size => bytes?.Length ?? 0;
        public string text => bytes == null ? "" : new StreamReader(new MemoryStream(bytes), Encoding.UTF8, true).ReadToEnd();
        public Dictionary<string, string> responseHeaders => headers;
        public ThreadPriority threadPriority { get; set; } = ThreadPriority.Normal;
        /// <summary>The bytes parsed with the stand-in bundle format (see AssetBundle).</summary>
        public AssetBundle assetBundle => bundle ??= done && data != null ? AssetBundle.FromBytes(data, Path.GetFileNameWithoutExtension(url)) : null;
        public Texture2D texture { get { if (tex == null) { tex = new Texture2D(2, 2); if (bytes != null) tex.LoadImage(bytes); } return tex; } }
        /// <summary>
        /// Returns the same readable texture as texture, where Unity gives a separate texture whose
        /// pixels cannot be read back.
        /// </summary>
        public Texture2D textureNonReadable => texture;
        public AudioClip audioClip => GetAudioClip(true);
        /// <summary>
        /// Builds an empty clip with no samples, named after the URL, and never decodes the
        /// downloaded bytes, unlike Unity, which makes the clip from the downloaded audio.
        /// </summary>
        public AudioClip GetAudioClip(bool threeD) => AudioClip.Create(Path.GetFileNameWithoutExtension(url), 0, 1, 44100, threeD, false);
        /// <summary>
        /// The stream flag is ignored here, and so is the audio type in the next overload.
        /// </summary>
        public AudioClip GetAudioClip(bool threeD, bool stream) => GetAudioClip(threeD);
        public AudioClip GetAudioClip(bool threeD, bool stream, AudioType audioType) => GetAudioClip(threeD);
        public void LoadImageIntoTexture(Texture2D texture) { if (bytes != null) texture.LoadImage(bytes); }
        public void Dispose() { if (!done) cancel.Cancel(); }

        public static string EscapeURL(string s) => EscapeURL(s, Encoding.UTF8);
        public static string EscapeURL(string s, Encoding e) => s == null ? null : HttpUtility.UrlEncode(s, e);
        public static string UnEscapeURL(string s) => UnEscapeURL(s, Encoding.UTF8);
        public static string UnEscapeURL(string s, Encoding e) => s == null ? null : HttpUtility.UrlDecode(s, e);
        /// <summary>No cache in the stand-in: simply downloads.</summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url);
        /// <summary>
        /// The version and crc are ignored, whereas Unity fails to load an asset bundle whose CRC
        /// does not match.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) => new WWW(url);
    }

    /// <summary>Form data for WWW posts: url-encoded, or multipart when binary data was added.</summary>
    public class WWWForm
    {
        readonly List<(string name, byte[] value, string fileName, string mime)> fields = new List<(string, byte[], string, string)>();
        readonly string boundary = "----UnityStub" + Guid.NewGuid().ToString("N");
        bool multipart;

        public void AddField(string fieldName, string value) => AddField(fieldName, value, Encoding.UTF8);
        public void AddField(string fieldName, string value, Encoding e) => fields.Add((fieldName, (e ?? Encoding.UTF8).GetBytes(value ?? ""), null, null));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture));
        public void AddBinaryData(string fieldName, byte[] contents) => AddBinaryData(fieldName, contents, null, null);
        public void AddBinaryData(string fieldName, byte[] contents, string fileName) => AddBinaryData(fieldName, contents, fileName, null);
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            multipart = true;
            fields.Add((fieldName, contents ?? new byte[0], fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));
        }
        public Dictionary<string, string> headers => new Dictionary<string, string>
        {
            ["Content-Type"] = multipart ? "multipart/form-data; boundary=\"" + boundary + "\"" : "application/x-www-form-urlencoded"
        };
        public byte[] data
        {
            get
            {
                var ms = new MemoryStream();
                void W(string s) { var b = Encoding.UTF8.GetBytes(s); ms.Write(b, 0, b.Length); }
                if (!multipart)
                {
                    W(string.Join("&", fields.Select(f => WWW.EscapeURL(f.name) + "=" + HttpUtility.UrlEncode(f.value))));
                    return ms.ToArray();
                }
                foreach (var f in fields)
                {
                    W("--" + boundary + "\r\n");
                    W("Content-Disposition: form-data; name=\"" + f.name + "\"" + (f.fileName != null ? "; filename=\"" + f.fileName + "\"" : "") + "\r\n");
                    W("Content-Type: " + (f.mime ?? "text/plain; charset=utf-8") + "\r\n\r\n");
                    ms.Write(f.value, 0, f.value.Length);
                    W("\r\n");
                }
                W("--" + boundary + "--\r\n");
                return ms.ToArray();
            }
        }
    }

    /// <summary>No download cache in the stand-in.</summary>
    public static class Caching
    {
        public static bool enabled { get; set; } = true;
        public static bool ready => true;
        public static long spaceFree => long.MaxValue;
        public static long spaceOccupied => 0;
        public static long maximumAvailableDiskSpace { get; set; } = long.MaxValue;
        public static int expirationDelay { get; set; } = 150 * 24 * 3600;
        public static bool CleanCache() => true;
        /// <summary>
        /// Always false, even right after a download, because nothing is stored; Unity answers true
        /// once that version of the URL is cached.
        /// </summary>
        public static bool IsVersionCached(string url, int version) => false;
        public static bool MarkAsUsed(string url, int version) => false;
    }
}
