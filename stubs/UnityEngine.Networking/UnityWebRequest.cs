// Stand-in for UnityEngine.Networking.UnityWebRequest, handing the request on to HttpClient. The
// body is fetched for real; its progress then runs on the engine clock at a fixed simulated rate,
// so a download takes frames as it would on a device and runs repeat exactly.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal byte[] bytes;
        public byte[] data => bytes;
        public string text => bytes == null ? null : System.Text.Encoding.UTF8.GetString(bytes);
    }

    public class UnityWebRequestAsyncOperation { }

    public class UnityWebRequest : IDisposable
    {
        /// <summary>Simulated transfer rate in bytes per second of engine time.</summary>
        public const double BytesPerSecond = 1024;
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        Task<byte[]> task;
        double startedAt;
        public string url { get; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        UnityWebRequest(string url) { this.url = url; }

        public static UnityWebRequest Get(string url) => new UnityWebRequest(url);

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            task = client.GetByteArrayAsync(url);
            startedAt = PlayerLoop.time;
            return new UnityWebRequestAsyncOperation();
        }

        bool Fetched()
        {
            try { task.Wait(); } catch (AggregateException) { }
            if (task.IsCompletedSuccessfully) downloadHandler.bytes = task.Result;
            return task.IsCompletedSuccessfully;
        }

        public float downloadProgress =>
            !Fetched() ? 0f : (float)Math.Min(1, (PlayerLoop.time - startedAt) * BytesPerSecond / Math.Max(1, task.Result.Length));

        public bool isDone => !Fetched() || downloadProgress >= 1f;

        public string error => Fetched() ? null : task.Exception?.GetBaseException().Message ?? "request failed";

        public void Dispose() { }
    }
}
