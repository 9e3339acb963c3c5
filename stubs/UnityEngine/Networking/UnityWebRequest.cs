// Engine stand-in: UnityWebRequest doing real HTTP through HttpClient; UNITY_WEB_HOST_MAP sends a mapped host elsewhere.
using System;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public partial class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        static readonly HttpClient client = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };
        readonly CancellationTokenSource abort = new CancellationTokenSource();
        HttpContent content;

        public string url { get; set; }
        public string method { get; set; }
        /// <summary>Seconds; 0 waits without limit.</summary>
        public int timeout { get; set; }
        public Result result { get; private set; } = Result.InProgress;
        public string error { get; private set; }
        public long responseCode { get; private set; }
        /// <summary>
        /// Every request has a download handler here, even one from the constructor, which in Unity
        /// starts with none.
        /// </summary>
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

        public static UnityWebRequest Post(string uri, string postData, string contentType)
        {
            return new UnityWebRequest(uri, "POST") { content = new StringContent(postData ?? "", Encoding.UTF8, contentType) };
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation(this);
            // isDone turns true on whichever thread ends the task, at any point of a frame, and
            // the result fields are written there too; Unity reports completion on the main
            // thread.
            Run().ContinueWith(_ => op.isDone = true);
            return op;
        }

        async Task Run()
        {
            using var cts = CancellationTokenSource.CreateLinkedTokenSource(abort.Token);
            if (timeout > 0) cts.CancelAfter(TimeSpan.FromSeconds(timeout));
            try
            {
                using var message = new HttpRequestMessage(new HttpMethod(method), MapHost(url)) { Content = content };
                using var answer = await client.SendAsync(message, cts.Token);
                responseCode = (long)answer.StatusCode;
                downloadHandler.data = await answer.Content.ReadAsByteArrayAsync(cts.Token);
                if (answer.IsSuccessStatusCode) result = Result.Success;
                else { error = $"HTTP/1.1 {responseCode} {answer.ReasonPhrase}"; result = Result.ProtocolError; }
            }
            catch (OperationCanceledException) { error = abort.IsCancellationRequested ? "Request aborted" : "Request timeout"; result = Result.ConnectionError; }
            catch (HttpRequestException) { error = "Cannot connect to destination host"; result = Result.ConnectionError; }
        }

        /// <summary>UNITY_WEB_HOST_MAP = "host=http://127.0.0.1:port;…": a mapped host's requests go to its address (path and query kept, appended to the address's path).</summary>
        static string MapHost(string url)
        {
            var uri = new Uri(url);
            foreach (var entry in (Environment.GetEnvironmentVariable("UNITY_WEB_HOST_MAP") ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries))
            {
                var pair = entry.Split('=', 2);
                if (pair.Length == 2 && string.Equals(pair[0].Trim(), uri.Host, StringComparison.OrdinalIgnoreCase))
                    return pair[1].Trim().TrimEnd('/') + uri.PathAndQuery;
            }
            return url;
        }

        public void Dispose() { if (result == Result.InProgress) abort.Cancel(); }
    }

    public partial class DownloadHandler
    {
        public byte[] data { get; internal set; }
        public string text => data == null ? null : Encoding.UTF8.GetString(data);
    }

    public partial class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; }
        internal UnityWebRequestAsyncOperation(UnityWebRequest request) { webRequest = request; }
    }
}
