// Stand-in for the Unity engine's web requests: real HTTP through .NET's HttpClient, which honours
// the standard proxy setting (http_proxy). The frame loop waits for the answer (up to 30 s), so a
// request ends in the frame after it was sent whatever the wall-clock time.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal string m_Text = "";
        public string text { get { return m_Text; } }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal Task m_Task;

        protected internal override bool KeepWaiting
        {
            get
            {
                if (!m_Done && (m_Task.IsCompleted || m_Task.Wait(TimeSpan.FromSeconds(30)))) Finish();
                return !m_Done;
            }
        }
    }

    public class UnityWebRequest : IDisposable
    {
        static HttpClient s_Client;

        public enum Result { InProgress, Success, ConnectionError, ProtocolError }

        public string url { get; }
        public string method { get; } = "GET";
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public Result result { get; private set; } = Result.InProgress;
        public bool isDone { get; private set; }

        UnityWebRequest(string url) { this.url = url; }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri); }

        /// <summary>
        /// Calling this a second time sends the request again in this stub, unlike Unity, which
        /// throws an InvalidOperationException for a request that was already sent.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (s_Client == null) s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
            return new UnityWebRequestAsyncOperation { m_Task = Send() };
        }

        async Task Send()
        {
            try
            {
                using (HttpResponseMessage response = await s_Client.GetAsync(url).ConfigureAwait(false))
                {
                    responseCode = (long)response.StatusCode;
                    downloadHandler.m_Text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    if (response.IsSuccessStatusCode) result = Result.Success;
                    else { result = Result.ProtocolError; error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase; }
                }
            }
            catch (Exception e)
            {
                result = Result.ConnectionError;
                error = e.InnerException != null ? e.InnerException.Message : e.Message;
            }
            isDone = true;
        }

        /// <summary>
        /// Dispose does nothing in this stub, unlike Unity, where it releases the resources the
        /// request holds.
        /// </summary>
        public void Dispose() { }
    }
}
