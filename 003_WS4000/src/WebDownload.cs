/*
 * Fetches one URL as text or as an image and records whether it worked. Callers build it with a
 * URL, call download once, then check succeeded before reading Reply or Image; on failure FailEx
 * holds the exception and notFound tests it for a 404.
 */
using System;

namespace WS4000
{
    internal class WebDownload
    {
        private string url;
        private string response;
        private bool failed;
        private Exception failedException;
        private System.Drawing.Image _image;
        public string Reply
        {
            get { return (response); }
        }

        public System.Drawing.Image Image
        {
            get { return (_image); }
        }

        public Exception FailEx
        {
            get { return (failedException); }
        }

        public WebDownload(string url)
        {
            this.url = url;
            failed = false;
        }

        public void download(bool isImage)
        {
            // This setting is process-wide, so it also applies to every later HTTPS request made
            // anywhere in the program.
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
            System.Net.WebResponse resp;
            try
            {
                // FeedBaseUrl in the app config, when set, takes the place of scheme and host (stubs/feed).
                string feedBaseUrl = System.Configuration.ConfigurationManager.AppSettings["FeedBaseUrl"];
                // With FeedBaseUrl set to B and a URL whose path and query are "/a/b?x=1", the
                // request goes to "B/a/b?x=1"; without the setting the URL is used unchanged.
                var request = (System.Net.HttpWebRequest)System.Net.HttpWebRequest.Create(feedBaseUrl == null ? url : feedBaseUrl + new Uri(url).PathAndQuery);
                // Timeout is in milliseconds, so the request waits 10 seconds at most.
                request.Timeout = 10000;
                resp = request.GetResponse();
            }
            catch (Exception e)
            {
                failed = true;
                failedException = e;
                var webException = e as System.Net.WebException;
                // A 404 or 500 reply arrives as a WebException carrying a response, which is
                // closed so its connection is released.
                if (webException != null && webException.Response != null)
                {
                    webException.Response.Close();
                }
                return;
            }

            if (isImage == false)
            {

                // The body is decoded as text and kept in Reply.
                System.IO.StreamReader sr = new System.IO.StreamReader(resp.GetResponseStream());
                response = sr.ReadToEnd();

            }
            else
            {
                try
                {
                    // Decoding reads straight from the response stream, so the image is built
                    // before the response is closed below.
                    _image = System.Drawing.Image.FromStream(resp.GetResponseStream());
                }
                catch (ArgumentException e)
                {
                    // Image.FromStream throws ArgumentException when the bytes are not a valid
                    // image; this counts as a failed download.
                    failed = true;
                    failedException = e;
                }
            }

            resp.Close();
            resp = null;
        }

        public bool succeeded()
        {
            return (!failed);
        }

        /// <summary>
        /// Call only after a failure, since failedException is set only then; the parentheses in
        /// the pattern form a group, so any "404" in the message matches, as in "(404) Not Found".
        /// </summary>
        public bool notFound()
        {
            return (System.Text.RegularExpressions.Regex.Match(failedException.Message, "(404)").Success);
        }


    }
}
