// Stand-in for Unity's WWW and WWWForm: real HTTP through .NET's HttpClient (GET, or POST of the
// given bytes), running in the background; isDone turns true when the answer is in, and a
// coroutine that yields the WWW waits for it.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// Offers only the two constructors plus url, isDone, error, bytes, text and keepWaiting.
    /// Unity's WWW also has members such as progress, responseHeaders and texture, which this stub
    /// lacks.
    /// </summary>
    public class WWW : CustomYieldInstruction
    {
        private static readonly HttpClient s_pClient = new HttpClient();

        private readonly string m_sUrl;
        private volatile bool m_bDone;
        private byte[] m_vBytes = new byte[0];
        private string m_sError;

        public WWW(string url)
        {
            m_sUrl = url;
            Send(new HttpRequestMessage(HttpMethod.Get, url));
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            m_sUrl = url;
            HttpRequestMessage pMessage = new HttpRequestMessage(HttpMethod.Post, url);
            pMessage.Content = new ByteArrayContent(postData ?? new byte[0]);
            bool bHasType = false;
            if (headers != null)
            {
                foreach (KeyValuePair<string, string> pHeader in headers)
                {
                    if (string.Equals(pHeader.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                    {
                        pMessage.Content.Headers.TryAddWithoutValidation(pHeader.Key, pHeader.Value);
                        bHasType = true;
                    }
                    else
                    {
                        pMessage.Headers.TryAddWithoutValidation(pHeader.Key, pHeader.Value);
                    }
                }
            }
            if (!bHasType)
            {
                pMessage.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
            }
            Send(pMessage);
        }

        private void Send(HttpRequestMessage pMessage)
        {
            Task.Run(async () =>
            {
                try
                {
                    using (HttpResponseMessage pResponse = await s_pClient.SendAsync(pMessage))
                    {
                        m_vBytes = await pResponse.Content.ReadAsByteArrayAsync();
                        if (!pResponse.IsSuccessStatusCode)
                        {
                            m_sError = (int)pResponse.StatusCode + " " + pResponse.ReasonPhrase;
                        }
                    }
                }
                catch (Exception e)
                {
                    m_sError = e.Message;
                }
                finally
                {
                    m_bDone = true;
                }
            });
        }

        public string url
        {
            get { return m_sUrl; }
        }

        public bool isDone
        {
            get { return m_bDone; }
        }

        /// <summary>Null when the request succeeded, else the failure text.</summary>
        public string error
        {
            get { return m_bDone ? m_sError : null; }
        }

        public byte[] bytes
        {
            get { return m_bDone ? m_vBytes : new byte[0]; }
        }

        public string text
        {
            get { return m_bDone ? Encoding.UTF8.GetString(m_vBytes) : string.Empty; }
        }

        public override bool keepWaiting
        {
            get { return !m_bDone; }
        }
    }

    /// <summary>
    /// Only AddField with a string value is offered here. Unity's WWWForm also has AddBinaryData,
    /// an int overload of AddField and a headers property.
    /// </summary>
    public class WWWForm
    {
        private readonly List<KeyValuePair<string, string>> m_lFields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            m_lFields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty));
        }

        /// <summary>The fields URL-encoded, in the order they were added.</summary>
        public byte[] data
        {
            get
            {
                StringBuilder pBuilder = new StringBuilder();
                foreach (KeyValuePair<string, string> pField in m_lFields)
                {
                    if (pBuilder.Length > 0)
                    {
                        pBuilder.Append('&');
                    }
                    pBuilder.Append(Uri.EscapeDataString(pField.Key)).Append('=').Append(Uri.EscapeDataString(pField.Value));
                }
                return Encoding.UTF8.GetBytes(pBuilder.ToString());
            }
        }
    }
}
