/*
 * Downloads one URL with TLS 1.2, a fixed browser user agent, following redirects within a timeout
 * that defaults to 10000 ms, and stores the body as text or bytes. Failures are recorded in failed
 * and error, then rethrown or swallowed according to throwOnError. An optional FeedBaseUrl setting
 * swaps the scheme and host while keeping the path and query. Callers construct it, call Fetch
 * once, then read the body or the error state.
 */
using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;

internal sealed class WebTextFetcher
{
	public WebTextFetcher(string url)
	{
		this.url = url;
		failed = false;
		throwOnError = true;
		timeout = 10000;
	}

	public WebTextFetcher(string url, bool throwOnError) : this(url)
	{
		this.throwOnError = throwOnError;
	}

	public void Fetch(bool asBytes)
	{
		// Assigns the process-wide protocol setting, replacing any earlier value for later
		// requests.
		ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
		WebResponse webResponse = null;
		try
		{
			// FeedBaseUrl in the app config, when set, takes the place of scheme and host (stubs/feed).
			string feedBaseUrl = System.Configuration.ConfigurationManager.AppSettings["FeedBaseUrl"];
			// With a base B, a url whose path and query are /a/b.txt?x=1 is requested as
			// B/a/b.txt?x=1.
			HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(feedBaseUrl == null ? url : feedBaseUrl + new Uri(url).PathAndQuery);
			httpWebRequest.UserAgent = "Mozilla/5.0 (Windows; U; Windows NT 6.1; en-US) AppleWebKit/534.10 (KHTML, like Gecko) Chrome/7.0.540.0 Safari/534.10";
			httpWebRequest.Timeout = timeout;
			httpWebRequest.AllowAutoRedirect = true;
			// Non-success statuses surface here as WebException, whose message includes the status
			// such as (404), which IsNotFound looks for.
			webResponse = httpWebRequest.GetResponse();
		}
		catch (Exception ex)
		{
			failed = true;
			error = ex;
			if (webResponse != null)
			{
				webResponse.Close();
			}
			WebException webException = ex as WebException;
			// The error response is closed so its connection is released before rethrowing or
			// returning.
			if (webException != null && webException.Response != null)
			{
				webException.Response.Close();
			}
			if (throwOnError)
			{
				throw;
			}
			return;
		}
		if (asBytes)
		{
			try
			{
				using (MemoryStream memoryStream = new MemoryStream())
				{
					CopyStream(webResponse.GetResponseStream(), memoryStream);
					responseBytes = memoryStream.ToArray();
				}
			}
			catch (Exception ex2)
			{
				failed = true;
				error = ex2;
				if (webResponse != null)
				{
					webResponse.Close();
				}
				if (throwOnError)
				{
					throw;
				}
				return;
			}
		}
		else
		{
			try
			{
				StreamReader streamReader = new StreamReader(webResponse.GetResponseStream());
				responseText = streamReader.ReadToEnd();
			}
			catch (Exception ex3)
			{
				failed = true;
				error = ex3;
				if (webResponse != null)
				{
					webResponse.Close();
				}
				if (throwOnError)
				{
					throw;
				}
				return;
			}
		}
		webResponse.Close();
	}

	private static void CopyStream(Stream source, Stream destination)
	{
		// Copies in 32 KB chunks until Read returns 0.
		byte[] array = new byte[32768];
		checked
		{
			int count;
			while ((count = source.Read(array, 0, array.Length)) > 0)
			{
				destination.Write(array, 0, count);
			}
		}
	}

	public string GetResponseText()
	{
		return responseText;
	}

	public int GetTimeout()
	{
		return timeout;
	}

	public void SetTimeout(int value)
	{
		timeout = value;
	}

	/// <summary>
	/// Needs a prior Fetch(true); without bytes the MemoryStream constructor throws
	/// ArgumentNullException.
	/// </summary>
	public Image ToImage()
	{
		// The stream is left open, because GDI+ may still need that stream for the image's lifetime.
		MemoryStream memoryStream = new MemoryStream(responseBytes);
		memoryStream.Position = 0L;
		return Image.FromStream(memoryStream);
	}

	public byte[] GetResponseBytes()
	{
		return responseBytes;
	}

	public string GetUrl()
	{
		return url;
	}

	public Exception GetError()
	{
		return error;
	}

	public bool HasFailed()
	{
		return failed;
	}

	public bool IsNotFound()
	{
		return error != null && Regex.Match(error.Message, "\\(404\\)").Success;
	}

	private string url;

	private string responseText;

	private bool failed;

	private Exception error;

	private bool throwOnError;

	private int timeout;

	private byte[] responseBytes;
}
