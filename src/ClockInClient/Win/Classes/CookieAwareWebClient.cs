/*
 * WebClient that gives every HTTP request the same CookieContainer, so cookies a server sets, such
 * as a login session, are sent again on later calls through this instance.
 */
namespace ClockInClient.Win.Classes
{
    using System;
    using System.Net;
    using System.Text;

    /// <summary>
    /// The CookieAwareWebClient class.
    /// </summary>
    public class CookieAwareWebclient : WebClient
    {
        private CookieContainer _cookieContainer = new CookieContainer();

        public CookieContainer CookieContainer { get => _cookieContainer; set => _cookieContainer = value; }

        protected override WebRequest GetWebRequest(Uri address)
        {
            WebRequest request = base.GetWebRequest(address);

            // Non-HTTP requests, such as file URIs, get no container.
            if (request is HttpWebRequest)
            {
                (request as HttpWebRequest).CookieContainer = _cookieContainer;
            }

            return request;
        }

        public string PostData(string theUrl, string data)
        {
            // The body is sent as UTF-8 with POST, and the response bytes are decoded as UTF-8
            // whatever charset the server declares.
            byte[] dataBytes = new UTF8Encoding().GetBytes(data);
            byte[] responseBytes = UploadData(theUrl, "POST", dataBytes);
            return new UTF8Encoding().GetString(responseBytes);
        }
    }
}
