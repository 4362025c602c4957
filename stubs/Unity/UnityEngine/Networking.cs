// Stand-in for Unity's UnityEngine.Networking: real HTTP requests through HttpClient. With the
// setting UNITY_WEB_ORIGIN (such as http://127.0.0.1:5080) every request goes to that origin with
// its own path and query.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        readonly HttpRequestMessage request;

        public DownloadHandler downloadHandler { get; } = new DownloadHandler();
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        public string error { get; private set; }

        UnityWebRequest(HttpMethod method, string uri, HttpContent content)
        {
            string origin = Environment.GetEnvironmentVariable("UNITY_WEB_ORIGIN");
            if (!string.IsNullOrEmpty(origin))
            {
                uri = origin.TrimEnd('/') + new Uri(uri).PathAndQuery;
            }
            request = new HttpRequestMessage(method, uri) { Content = content };
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(HttpMethod.Get, uri, null);
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            return new UnityWebRequest(HttpMethod.Post, uri, formData.Content());
        }

        public static UnityWebRequest Post(string uri, string postData)
        {
            return new UnityWebRequest(HttpMethod.Post, uri, new StringContent(postData, Encoding.UTF8, "application/x-www-form-urlencoded"));
        }

        public void SetRequestHeader(string name, string value)
        {
            // A header that belongs to the content, such as Content-Type, is refused by
            // request.Headers and dropped without notice here, whereas Unity's SetRequestHeader
            // sets it on the request.
            request.Headers.TryAddWithoutValidation(name, value);
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            Engine.requestsSent++;
            Interlocked.Increment(ref Engine.requestsInFlight);
            return new UnityWebRequestAsyncOperation(Send());
        }

        async Task Send()
        {
            try
            {
                using (HttpResponseMessage response = await client.SendAsync(request))
                {
                    downloadHandler.text = await response.Content.ReadAsStringAsync();
                    if ((int)response.StatusCode >= 400)
                    {
                        isHttpError = true;
                        error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = e.Message;
            }
            finally
            {
                Interlocked.Decrement(ref Engine.requestsInFlight);
            }
        }

        public void Dispose()
        {
            request.Dispose();
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        readonly Task sending;

        internal UnityWebRequestAsyncOperation(Task sending)
        {
            this.sending = sending;
        }

        public override bool isDone
        {
            get { return sending.IsCompleted; }
        }
    }

    public class DownloadHandler
    {
        public string text { get; internal set; }
    }
}

namespace UnityEngine
{
    /// <summary>
    /// Url-encoded fields, or multipart form data once binary data is added.
    /// </summary>
    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        readonly List<(string field, byte[] contents, string fileName)> files = new List<(string, byte[], string)>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName)
        {
            files.Add((fieldName, contents, fileName));
        }

        internal HttpContent Content()
        {
            if (files.Count == 0)
            {
                return new FormUrlEncodedContent(fields);
            }

            var multipart = new MultipartFormDataContent();
            foreach (KeyValuePair<string, string> field in fields)
            {
                multipart.Add(new StringContent(field.Value), field.Key);
            }
            foreach (var file in files)
            {
                multipart.Add(new ByteArrayContent(file.contents), file.field, file.fileName);
            }
            return multipart;
        }
    }
}
