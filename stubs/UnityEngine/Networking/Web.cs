// Stand-in for the Unity engine (UnityEngine.Networking.UnityWebRequest, UnityEngine.WWW, WWWForm): real HTTP through
// one shared HttpClient, run on the thread pool; the frame loop only polls the finished result.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine.Networking
{
    // One request in flight; its fields are set on the thread pool and published by done.
    internal sealed class WebExchange
    {
        static readonly HttpClient s_Client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
        readonly CancellationTokenSource m_Cts = new CancellationTokenSource();
        volatile bool m_Done;
        public bool networkError;
        public long code;
        public string reason, error;
        public byte[] data = new byte[0];
        public bool done => m_Done;

        public static WebExchange Start(string method, string url, WWWForm form, int timeoutSeconds)
        {
            var ex = new WebExchange();
            if (timeoutSeconds > 0) ex.m_Cts.CancelAfter(TimeSpan.FromSeconds(timeoutSeconds));
            Task.Run(() => ex.Run(method, url, form));
            return ex;
        }

        async Task Run(string method, string url, WWWForm form)
        {
            try
            {
                var req = new HttpRequestMessage(new HttpMethod(method), url);
                if (form != null)
                {
                    req.Content = new ByteArrayContent(form.data);
                    req.Content.Headers.TryAddWithoutValidation("Content-Type", form.headers["Content-Type"]);
                }
                using var resp = await s_Client.SendAsync(req, m_Cts.Token);
                data = await resp.Content.ReadAsByteArrayAsync(m_Cts.Token);
                code = (long)resp.StatusCode;
                reason = resp.ReasonPhrase;
            }
            catch (OperationCanceledException) { networkError = true; error = "Request timeout"; }
            catch (HttpRequestException e) when (e.HttpRequestError == HttpRequestError.NameResolutionError) { networkError = true; error = "Cannot resolve destination host"; }
            catch (HttpRequestException) { networkError = true; error = "Cannot connect to destination host"; }
            catch (Exception e) { networkError = true; error = e.Message; }
            m_Done = true;
        }
    }

    public class DownloadHandler
    {
        internal WebExchange m_Ex;
        public byte[] data => m_Ex != null && m_Ex.done ? m_Ex.data : null;
        public string text => data != null ? Encoding.UTF8.GetString(data) : "";
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; }
        internal UnityWebRequestAsyncOperation(UnityWebRequest request) { webRequest = request; }
        public override bool isDone => webRequest.isDone;
    }

    public class UnityWebRequest : IDisposable
    {
        WebExchange m_Ex;
        WWWForm m_Form;
        public string url { get; set; }
        public string method { get; set; }
        /// <summary>Seconds; 0 = no timeout.</summary>
        public int timeout { get; set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        public static UnityWebRequest Get(string uri) => new UnityWebRequest { url = uri, method = "GET" };
        public static UnityWebRequest Post(string uri, WWWForm formData) => new UnityWebRequest { url = uri, method = "POST", m_Form = formData };

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // Sending again starts a new exchange here; Unity throws when a request is sent a
            // second time.
            m_Ex = downloadHandler.m_Ex = WebExchange.Start(method, url, m_Form, timeout);
            return new UnityWebRequestAsyncOperation(this);
        }

        public bool isDone => m_Ex != null && m_Ex.done;
        public bool isNetworkError => isDone && m_Ex.networkError;
        public bool isHttpError => isDone && !m_Ex.networkError && m_Ex.code >= 400;
        public string error => isNetworkError ? m_Ex.error : isHttpError ? "HTTP/1.1 " + m_Ex.code + " " + m_Ex.reason : null;
        /// <summary>
        /// Releases nothing here; Unity frees the request's native resources.
        /// </summary>
        public void Dispose() { }
    }
}

namespace UnityEngine
{
    /// <summary>Legacy request; GET, or POST with a form. Yielding it waits until it is done.</summary>
    public class WWW : IEnumerator, IDisposable
    {
        readonly WebExchange m_Ex;
        public WWW(string url, WWWForm form) { m_Ex = WebExchange.Start("POST", url, form, 0); }

        public bool isDone => m_Ex.done;
        public string error => !isDone ? null : m_Ex.networkError ? m_Ex.error : m_Ex.code >= 400 ? m_Ex.code + " " + m_Ex.reason : null;
        public byte[] bytes => isDone ? m_Ex.data : new byte[0];
        public string text => Encoding.UTF8.GetString(bytes);
        public void Dispose() { }

        object IEnumerator.Current => null;
        bool IEnumerator.MoveNext() => !isDone;
        void IEnumerator.Reset() { }
    }

    /// <summary>Form data as Unity sends it: urlencoded fields, or multipart/form-data once it holds binary data.</summary>
    public class WWWForm
    {
        readonly List<(string name, byte[] value, string fileName, string mimeType)> m_Parts = new List<(string, byte[], string, string)>();
        readonly string m_Boundary = Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N").Substring(0, 8);
        bool m_Multipart;

        public void AddField(string fieldName, string value) => m_Parts.Add((fieldName, Encoding.UTF8.GetBytes(value ?? ""), null, null));
        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            m_Multipart = true;
            m_Parts.Add((fieldName, contents ?? new byte[0], fileName ?? "file.dat", mimeType ?? "application/octet-stream"));
        }

        public Dictionary<string, string> headers => new Dictionary<string, string>
            { ["Content-Type"] = m_Multipart ? "multipart/form-data; boundary=" + m_Boundary : "application/x-www-form-urlencoded" };

        public byte[] data
        {
            get
            {
                var ms = new MemoryStream();
                void W(string s) { var b = Encoding.UTF8.GetBytes(s); ms.Write(b, 0, b.Length); }
                if (!m_Multipart)
                {
                    for (int i = 0; i < m_Parts.Count; i++)
                        W((i > 0 ? "&" : "") + Uri.EscapeDataString(m_Parts[i].name) + "=" + Uri.EscapeDataString(Encoding.UTF8.GetString(m_Parts[i].value)));
                    return ms.ToArray();
                }
                foreach (var p in m_Parts)
                {
                    W("--" + m_Boundary + "\r\n");
                    if (p.fileName == null)
                        W("Content-Type: text/plain; charset=\"utf-8\"\r\nContent-disposition: form-data; name=\"" + p.name + "\"\r\n\r\n");
                    else
                        W("Content-Type: " + p.mimeType + "\r\nContent-disposition: form-data; name=\"" + p.name + "\"; filename=\"" + p.fileName + "\"\r\n\r\n");
                    ms.Write(p.value, 0, p.value.Length);
                    W("\r\n");
                }
                W("--" + m_Boundary + "--\r\n");
                return ms.ToArray();
            }
        }
    }
}
