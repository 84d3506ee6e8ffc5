/*
 * Loads one URL with an HTTP GET. Run load as a coroutine; when the request ends, LoadComplete
 * gets the body as content, or the failure as error (empty when the request succeeded).
 */
using System.Collections;
using UnityEngine.Networking;

namespace SelbeRio.Data
{
    public class HTTPLoader
    {
        public class HTTPResult
        {
            public string content;
            public string error;
            public UnityWebRequest request;

            public HTTPResult(string content, string error, UnityWebRequest request)
            {
                this.content = content;
                this.error = error;
                this.request = request;
            }
        }

        public delegate void HTTPLoaderDelegate(HTTPLoader target, HTTPResult result);

        public event HTTPLoaderDelegate LoadComplete;

        private string url;

        public HTTPLoader(string url)
        {
            this.url = url;
        }

        public IEnumerator load()
        {
            UnityWebRequest request = UnityWebRequest.Get(url);
            yield return request.SendWebRequest();

            HTTPResult result = new HTTPResult(request.error == null ? request.downloadHandler.text : string.Empty, request.error, request);
            if (LoadComplete != null)
            {
                LoadComplete(this, result);
            }
        }
    }
}
