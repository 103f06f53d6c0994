/*
 * Downloads one URL into memory as text or raw bytes. Any failure is recorded and either rethrown
 * or left for HasError, GetException and IsNotFound to report. Execute must run before GetText,
 * GetBytes or GetImage return anything.
 */
using System;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Drawing;

internal sealed class WebFetcher
{
	private string url;

	private string text;

	private bool hasError;

	private Exception exception;

	private bool throwOnError;

	private int timeout;

	private byte[] data;

	public WebFetcher(string url)
	{
		this.url = url;
		this.hasError = false;
		this.throwOnError = true;
		// By default, errors are rethrown and requests time out after 10,000 ms.
		this.timeout = 10000;
	}

	public WebFetcher(string url, bool throwOnError)
		: this(url)
	{
		this.throwOnError = throwOnError;
	}

	public void Execute(bool binary)
	{
		// This setting is process-wide, so it applies to every later request made through this API
		// in the application.
		ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
		WebResponse webResponse = null;
		try
		{
			// FeedBaseUrl in the app config, when set, takes the place of scheme and host (stubs/feed).
			string feedBaseUrl = System.Configuration.ConfigurationManager.AppSettings["FeedBaseUrl"];
			HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(feedBaseUrl == null ? this.url : feedBaseUrl + new Uri(this.url).PathAndQuery);
			httpWebRequest.UserAgent = "Mozilla/5.0 (Windows; U; Windows NT 6.1; en-US) AppleWebKit/534.10 (KHTML, like Gecko) Chrome/7.0.540.0 Safari/534.10";
			httpWebRequest.Timeout = this.timeout;
			httpWebRequest.AllowAutoRedirect = true;
			webResponse = httpWebRequest.GetResponse();
		}
		catch (Exception requestException)
		{
			this.hasError = true;
			this.exception = requestException;
			if (webResponse != null)
			{
				webResponse.Close();
			}
			WebException webException = requestException as WebException;
			// A failing HTTP status still carries a response, and it is closed here before
			// rethrowing or returning.
			if (webException != null && webException.Response != null)
			{
				webException.Response.Close();
			}
			if (this.throwOnError)
			{
				throw;
			}
			// Without a throw, text and data keep their earlier values, which are null for a fresh
			// instance.
			return;
		}
		if (binary)
		{
			try
			{
				MemoryStream memoryStream = new MemoryStream();
				try
				{
					// Binary mode keeps the whole body as a byte array for GetBytes and GetImage.
					WebFetcher.CopyStream(webResponse.GetResponseStream(), memoryStream);
					this.data = memoryStream.ToArray();
				}
				finally
				{
					memoryStream.Dispose();
				}
			}
			catch (Exception readException)
			{
				this.hasError = true;
				this.exception = readException;
				if (webResponse != null)
				{
					webResponse.Close();
				}
				if (this.throwOnError)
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
				// Text mode reads the whole body into one string for GetText.
				this.text = streamReader.ReadToEnd();
			}
			catch (Exception readException)
			{
				this.hasError = true;
				this.exception = readException;
				if (webResponse != null)
				{
					webResponse.Close();
				}
				if (this.throwOnError)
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
		// Copies in 32 KB chunks until Read returns 0, which marks the end of the stream.
		byte[] array = new byte[32768];
		while (true)
		{
			int num = source.Read(array, 0, array.Length);
			if (num > 0)
			{
				destination.Write(array, 0, num);
				continue;
			}
			break;
		}
	}

	public string GetText()
	{
		return text;
	}

	public int GetTimeout()
	{
		return timeout;
	}

	public void SetTimeout(int value)
	{
		timeout = value;
	}

	public Image GetImage()
	{
		MemoryStream memoryStream = new MemoryStream(data);
		try
		{
			memoryStream.Position = 0L;
			return Image.FromStream(memoryStream);
		}
		catch
		{
			// The image keeps using the stream, so it is released here only when loading fails.
			memoryStream.Dispose();
			throw;
		}
	}

	public byte[] GetBytes()
	{
		return data;
	}

	public string GetUrl()
	{
		return url;
	}

	public Exception GetException()
	{
		return exception;
	}

	public bool HasError()
	{
		return hasError;
	}

	public bool IsNotFound()
	{
		// True only when an exception was recorded and its message contains "(404)", as
		// WebException messages for a not-found status do.
		return exception != null && Regex.Match(exception.Message, "\\(404\\)").Success;
	}
}
