// Stand-in for the Unity engine, written for this project: WWW, a real HTTP GET of its url that
// honours the http_proxy setting. A coroutine that yields it resumes once the answer is in.
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        private readonly Task task;
        private byte[] _bytes = new byte[0];
        private string _error;

        public WWW(string url)
        {
            this.url = url;
            // Unity's WWW sends its request whatever internetReachability says; this stub fails at
            // once, with no request, when it is NotReachable.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                _error = "Cannot resolve destination host";
                task = Task.CompletedTask;
                return;
            }
            task = Fetch();
        }

        public string url { get; private set; }

        private async Task Fetch()
        {
            try
            {
                HttpClientHandler handler = new HttpClientHandler();
                string proxy = Environment.GetEnvironmentVariable("http_proxy") ?? Environment.GetEnvironmentVariable("HTTP_PROXY");
                if (!string.IsNullOrEmpty(proxy))
                {
                    handler.Proxy = new WebProxy(proxy);
                    handler.UseProxy = true;
                }
                using (HttpClient client = new HttpClient(handler))
                {
                    client.Timeout = TimeSpan.FromSeconds(10);
                    HttpResponseMessage response = await client.GetAsync(url).ConfigureAwait(false);
                    _bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode)
                    {
                        _error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                _error = e.GetBaseException().Message;
            }
        }

        /// <summary>Blocks until the answer is in; the frame loop calls it for a waiting coroutine.</summary>
        internal bool WaitDone()
        {
            task.Wait(TimeSpan.FromSeconds(15));
            if (!task.IsCompleted)
            {
                _error = "Request timeout";
            }
            return true;
        }

        public bool isDone
        {
            get { return task.IsCompleted; }
        }

        public string error
        {
            get { return task.IsCompleted ? _error : null; }
        }

        public byte[] bytes
        {
            get { return _bytes; }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(_bytes); }
        }

        /// <summary>
        /// Does nothing here, so the fetch runs on; Unity's Dispose stops the download.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
