// Stand-in for Unity's UnityEngine.Networking (UnityWebRequest, DownloadHandler,
// UnityWebRequestAsyncOperation): real HTTP GET. The environment variable UNITY_WEB_HOST
// (default http://127.0.0.1:5080) replaces the scheme and host of every request, so the game's
// fixed hosts are never contacted and its requests go to the server stand-in on this machine.
// The request is made when SendWebRequest is called; the coroutine that yields it resumes on the
// next frame, so runs stay repeatable.
using System;
using System.Net.Http;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public enum Result
        {
            InProgress,
            Success,
            ConnectionError,
            ProtocolError,
        }

        private static readonly HttpClient _client = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

        private readonly string _url;

        public int timeout { get; set; }
        public long responseCode { get; private set; }
        public Result result { get; private set; }
        public string error { get; private set; }
        public DownloadHandler downloadHandler { get; set; }

        private UnityWebRequest(string url)
        {
            _url = url;
            result = Result.InProgress;
            downloadHandler = new DownloadHandler();
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri);
        }

        private static string Redirect(string url)
        {
            string host = Environment.GetEnvironmentVariable("UNITY_WEB_HOST");
            if (string.IsNullOrEmpty(host))
                host = "http://127.0.0.1:5080";
            Uri uri = new Uri(url);
            return host.TrimEnd('/') + uri.PathAndQuery;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            try
            {
                using (var cts = new System.Threading.CancellationTokenSource())
                {
                    if (timeout > 0)
                        cts.CancelAfter(TimeSpan.FromSeconds(timeout));
                    using (HttpResponseMessage resp = _client.GetAsync(Redirect(_url), cts.Token).GetAwaiter().GetResult())
                    {
                        responseCode = (long)resp.StatusCode;
                        downloadHandler.text = resp.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                        if (resp.IsSuccessStatusCode)
                        {
                            result = Result.Success;
                        }
                        else
                        {
                            result = Result.ProtocolError;
                            error = "HTTP/1.1 " + responseCode + " " + resp.ReasonPhrase;
                        }
                    }
                }
            }
            catch (OperationCanceledException)
            {
                result = Result.ConnectionError;
                error = "Request timeout";
            }
            catch (Exception ex)
            {
                result = Result.ConnectionError;
                error = "Cannot connect to destination host: " + ex.Message;
            }
            return new UnityWebRequestAsyncOperation();
        }

        public void Dispose()
        {
        }
    }

    public class DownloadHandler
    {
        public string text { get; internal set; } = string.Empty;
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }
}
