// Stand-in for Unity's WWW: a real HTTP GET or POST that finishes in the background; a coroutine
// may yield it until it is done.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };

        volatile bool done;
        byte[] body = new byte[0];
        string failure;
        bool image;

        public WWW(string url) : this(url, null, null)
        {
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                failure = "Cannot connect to destination host";
                done = true;
                return;
            }
            var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
            if (postData != null) request.Content = new ByteArrayContent(postData);
            if (headers != null)
            {
                foreach (var h in headers)
                {
                    if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
                    {
                        request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                }
            }
            Task.Run(async () =>
            {
                try
                {
                    using (var response = await client.SendAsync(request))
                    {
                        body = await response.Content.ReadAsByteArrayAsync();
                        var type = response.Content.Headers.ContentType;
                        image = type != null && type.MediaType.StartsWith("image/");
                        if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
                catch (Exception e)
                {
                    failure = e.Message;
                }
                done = true;
            });
        }

        public string url { get; }

        public bool isDone
        {
            get { return done; }
        }

        public string error
        {
            get { return done ? failure : null; }
        }

        public byte[] bytes
        {
            get { return done ? body : new byte[0]; }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(bytes); }
        }

        /// <summary>
        /// A blank texture when the reply is an image, else null.
        /// </summary>
        public Texture2D texture
        {
            get { return done && image && failure == null ? new Texture2D(1, 1) { name = url } : null; }
        }

        public void Dispose()
        {
            body = new byte[0];
        }
    }
}
