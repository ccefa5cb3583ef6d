// Stands in for the Unity engine: WWW and WWWForm. A WWW with a form sends a real HTTP POST of the
// form (application/x-www-form-urlencoded) to the URL, without a form a GET; `yield return www` in a
// coroutine resumes once the request has finished (Host.cs waits for it, so the frame loop stays
// deterministic). error is null on success, else the HTTP status line or the connection failure.
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        readonly StringBuilder m_Data = new StringBuilder();
        public void AddField(string fieldName, string value)
        {
            if (m_Data.Length > 0) m_Data.Append('&');
            m_Data.Append(WebUtility.UrlEncode(fieldName)).Append('=').Append(WebUtility.UrlEncode(value ?? ""));
        }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public byte[] data { get { return Encoding.UTF8.GetBytes(m_Data.ToString()); } }
    }

    public sealed class WWW : IDisposable
    {
        static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly Task m_Task;
        byte[] m_Bytes = new byte[0];
        string m_Error;

        public WWW(string url, WWWForm form)
        {
            m_Task = Send(url, form);
        }

        async Task Send(string url, WWWForm form)
        {
            try
            {
                HttpResponseMessage r;
                if (form == null) r = await s_Client.GetAsync(url).ConfigureAwait(false);
                else
                {
                    var content = new ByteArrayContent(form.data);
                    content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded");
                    r = await s_Client.PostAsync(url, content).ConfigureAwait(false);
                }
                m_Bytes = await r.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                if (!r.IsSuccessStatusCode) m_Error = (int)r.StatusCode + " " + r.ReasonPhrase;
            }
            catch (Exception e) { m_Error = e.InnerException?.Message ?? e.Message; }
        }

        public bool isDone { get { return m_Task.IsCompleted; } }
        public string error { get { return isDone ? m_Error : null; } }
        public string text { get { return isDone ? Encoding.UTF8.GetString(m_Bytes) : ""; } }
        public void Dispose() { }

        /// <summary>Blocks until the request has finished (the coroutine runner's wait).</summary>
        internal bool WaitDone() { m_Task.Wait(); return true; }

        public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
    }
}
