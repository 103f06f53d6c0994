/*
 * Plays one media file per instance through the Windows MCI string interface in winmm.dll. The
 * constructor checks that the file exists and stores the owner. Open then converts the path to a
 * short path, gives the device a random alias and sends the subclass's open command. Every later
 * command addresses the device by that alias. A single hidden, fully transparent form, created by
 * the static constructor, supplies the window handle given to the device. Status queries parse the
 * text MCI writes into a StringBuilder. A non-zero MCI result becomes a MediaException carrying
 * the text from mciGetErrorStringA.
 */
using System;
using System.Drawing;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.IO;
using System.Globalization;
using WS4000.Org.Mentalis.Multimedia;

internal abstract class MediaPlayer : IDisposable
{
	#region Fields

	/// <summary>
	/// Mode replies that GetMode compares the device's answer against; the static constructor sets
	/// them, together with the two below.
	/// </summary>
	private static StringBuilder PlayingText;

	private static StringBuilder StoppedText;

	private static StringBuilder PausedText;

	private static Form hostForm;

	/// <summary>
	/// Built once in Open, so GetMode can repeat the same query without rebuilding the string.
	/// </summary>
	private string statusCommand;

	/// <summary>
	/// Result code of the latest GetMode query; it is kept even when GetMode reports Unknown.
	/// </summary>
	private int lastResult;

	private IWin32Window owner;

	private string fileName;

	private string alias;

	private bool closed;

	private string timeFormat;

	private bool repeat;

	/// <summary>
	/// Reused by every GetMode call and emptied before each query.
	/// </summary>
	private StringBuilder modeBuffer = new StringBuilder(10);

	/// <summary>
	/// Last value accepted by SetSpeed; it starts at 100 and is never read back from the device.
	/// </summary>
	private int speed = 100;

	#endregion

	#region Constructors

	public MediaPlayer(string file) : this(file, null)
	{
	}

	/// <summary>
	/// Runs before any instance exists, so the mode texts and the host form are ready before the
	/// first Open.
	/// </summary>
	static MediaPlayer()
	{
		MediaPlayer.PausedText = new StringBuilder("paused", 10);
		MediaPlayer.PlayingText = new StringBuilder("playing", 10);
		MediaPlayer.StoppedText = new StringBuilder("stopped", 10);
		MediaPlayer.EnsureHostForm();
	}

	public MediaPlayer(string file, IWin32Window window)
	{
		if (file == null)
		{
			throw new ArgumentNullException("Parameter 'file' cannot be null!");
		}
		if (!File.Exists(file))
		{
			throw new FileNotFoundException();
		}
		this.SetOwner(window);
		this.Open(file);
	}

	#endregion

	#region Destructors

	~MediaPlayer()
	{
		this.Dispose();
	}

	#endregion

	#region Methods

	/// <summary>
	/// The null check keeps one form for all players. The form is shown with zero opacity and no
	/// taskbar entry, moved off screen, then hidden.
	/// </summary>
	public static void EnsureHostForm()
	{
		if (MediaPlayer.hostForm == null)
		{
			MediaPlayer.hostForm = new Form();
			MediaPlayer.hostForm.ShowInTaskbar = false;
			MediaPlayer.hostForm.Opacity = 0.0;
			MediaPlayer.hostForm.Show();
			MediaPlayer.hostForm.Location = new Point(-1000, -1000);
			MediaPlayer.hostForm.Hide();
		}
	}

	/// <summary>
	/// Sizes the buffer one character longer than the input path. Returns empty when the API
	/// reports failure by returning 0.
	/// </summary>
	protected string ToShortPath(string path)
	{
		var stringBuilder = new StringBuilder(path.Length + 1);
		if (MediaPlayer.GetShortPathNameA(path, stringBuilder, stringBuilder.Capacity) == 0)
		{
			return string.Empty;
		}
		return stringBuilder.ToString();
	}

	public string GetFileName()
	{
		return this.fileName;
	}

	protected void Open(string file)
	{
		this.fileName = this.ToShortPath(file);
		// The "N" format gives 32 hex digits without dashes, so the alias has no spaces and
		// differs for each instance.
		this.SetAlias(Guid.NewGuid().ToString("N"));
		this.statusCommand = "STATUS " + this.GetAlias() + " MODE";
		// GetOpenCommand is called only after the alias is set, so a subclass can build its
		// command with GetAlias().
		var num = MediaPlayer.mciSendStringA(this.GetOpenCommand(), null, 0, IntPtr.Zero);
		if (num != 0)
		{
			throw new MediaException(this.GetErrorMessage(num));
		}
		// Sends the shared hidden form's handle to the device as its output window.
		if (MediaPlayer.mciSendStringA(string.Concat(new string[]
		{
			"WINDOW ",
			this.GetAlias(),
			" HANDLE ",
			MediaPlayer.hostForm.Handle.ToString()
		}), null, 0, IntPtr.Zero) == 0)
		{
			this.Dispose();
			throw new MediaException("Cannot play video files.");
		}
	}

	/// <summary>
	/// Looks up the text for an MCI error code in a 255-character buffer; returns empty if the
	/// lookup fails.
	/// </summary>
	protected string GetErrorMessage(int errorCode)
	{
		var stringBuilder = new StringBuilder(255);
		if (MediaPlayer.mciGetErrorStringA(errorCode, stringBuilder, stringBuilder.Capacity) == 0)
		{
			return string.Empty;
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// The closed flag makes repeated calls harmless: only the first call sends CLOSE.
	/// </summary>
	public void Dispose()
	{
		if (!this.IsClosed())
		{
			MediaPlayer.mciSendStringA("CLOSE " + this.GetAlias(), null, 0, IntPtr.Zero);
			this.closed = true;
		}
	}

	/// <summary>
	/// For example, start 500 and length 1000 give "PLAY &lt;alias&gt; FROM 500 TO 1500", with "
	/// REPEAT" added when repeat is on. The numbers are in the device's current time format.
	/// </summary>
	protected string BuildPlayCommand(int start, int length)
	{
		string text = string.Concat(new string[]
		{
			"PLAY ",
			this.GetAlias(),
			" FROM ",
			start.ToString(CultureInfo.InvariantCulture),
			" TO ",
			(start + length).ToString(CultureInfo.InvariantCulture)
		});
		if (this.IsRepeat())
		{
			text += " REPEAT";
		}
		return text;
	}

	public void Play()
	{
		this.PlayFrom(0);
	}

	/// <summary>
	/// Plays from start to the end. With length 3000 and start 1000, PlayRange gets 1000 and 2000.
	/// </summary>
	public void PlayFrom(int start)
	{
		this.PlayRange(start, this.GetLength() - start);
	}

	public void PlayRange(int start, int length)
	{
		// The range must lie inside 0 to GetLength(). Each GetLength call here sends its own
		// STATUS query to the device.
		if (start < 0 || length > this.GetLength() || this.GetLength() < 0 || start + length > this.GetLength())
		{
			throw new ArgumentException("Invalid parameter(s) specified.");
		}
		var num = MediaPlayer.mciSendStringA(this.BuildPlayCommand(start, length), null, 0, IntPtr.Zero);
		if (num != 0)
		{
			throw new MediaException(this.GetErrorMessage(num));
		}
		MediaPlayer.hostForm.Hide();
	}

	public void Stop()
	{
		var num = MediaPlayer.mciSendStringA("STOP " + this.GetAlias(), null, 0, IntPtr.Zero);
		if (num != 0)
		{
			throw new MediaException(this.GetErrorMessage(num));
		}
	}

	public bool IsClosed()
	{
		return this.closed;
	}

	public bool IsPaused()
	{
		return this.GetMode() == StatusInfo.Paused;
	}

	/// <summary>
	/// Does nothing if the device is already in the requested state. An Unknown mode counts as not
	/// paused, so passing false then sends RESUME.
	/// </summary>
	public void SetPaused(bool paused)
	{
		if (paused == this.IsPaused())
		{
			return;
		}
		if (paused)
		{
			var num = MediaPlayer.mciSendStringA("PAUSE " + this.GetAlias(), null, 0, IntPtr.Zero);
			if (num != 0)
			{
				throw new MediaException(this.GetErrorMessage(num));
			}
		}
		else
		{
			var num2 = MediaPlayer.mciSendStringA("RESUME " + this.GetAlias(), null, 0, IntPtr.Zero);
			if (num2 != 0)
			{
				throw new MediaException(this.GetErrorMessage(num2));
			}
		}
	}

	/// <summary>
	/// A failed query or an unrecognised reply gives Unknown instead of an exception.
	/// </summary>
	public StatusInfo GetMode()
	{
		this.modeBuffer.Length = 0;
		this.lastResult = MediaPlayer.mciSendStringA(this.statusCommand, this.modeBuffer, this.modeBuffer.Capacity, IntPtr.Zero);
		if (this.lastResult != 0)
		{
			return StatusInfo.Unknown;
		}
		if (this.modeBuffer.Equals(MediaPlayer.PlayingText))
		{
			return StatusInfo.Playing;
		}
		if (this.modeBuffer.Equals(MediaPlayer.PausedText))
		{
			return StatusInfo.Paused;
		}
		if (this.modeBuffer.Equals(MediaPlayer.StoppedText))
		{
			return StatusInfo.Stopped;
		}
		return StatusInfo.Unknown;
	}

	protected string GetTimeFormat()
	{
		return this.timeFormat;
	}

	/// <summary>
	/// The format is stored only after the device accepts it, so GetTimeFormat never reports a
	/// format that was refused.
	/// </summary>
	protected void SetTimeFormat(string format)
	{
		if (format == null)
		{
			throw new ArgumentNullException();
		}
		var num = MediaPlayer.mciSendStringA("SET " + this.GetAlias() + " TIME FORMAT " + format, null, 0, IntPtr.Zero);
		if (num != 0)
		{
			throw new MediaException(this.GetErrorMessage(num));
		}
		this.timeFormat = format;
	}

	/// <summary>
	/// Asks the device each time and parses the reply as an invariant integer. int.Parse throws if
	/// the reply is not a number.
	/// </summary>
	public int GetLength()
	{
		var stringBuilder = new StringBuilder(260);
		var num = MediaPlayer.mciSendStringA("STATUS " + this.GetAlias() + " LENGTH", stringBuilder, stringBuilder.Capacity, IntPtr.Zero);
		if (num != 0)
		{
			throw new MediaException(this.GetErrorMessage(num));
		}
		return int.Parse(stringBuilder.ToString(), CultureInfo.InvariantCulture);
	}

	public int GetPosition()
	{
		var stringBuilder = new StringBuilder(260);
		var num = MediaPlayer.mciSendStringA("STATUS " + this.GetAlias() + " POSITION", stringBuilder, stringBuilder.Capacity, IntPtr.Zero);
		if (num != 0)
		{
			throw new MediaException(this.GetErrorMessage(num));
		}
		return int.Parse(stringBuilder.ToString(), CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Records before seeking whether the device was playing. If it was, playback restarts with
	/// PLAY from the new position.
	/// </summary>
	public void Seek(int position)
	{
		var flag = this.GetMode() == StatusInfo.Playing;
		var num = MediaPlayer.mciSendStringA("SEEK " + this.GetAlias() + " TO " + position.ToString(CultureInfo.InvariantCulture), null, 0, IntPtr.Zero);
		if (num != 0)
		{
			throw new MediaException(this.GetErrorMessage(num));
		}
		if (flag)
		{
			num = MediaPlayer.mciSendStringA("PLAY " + this.GetAlias(), null, 0, IntPtr.Zero);
			if (num != 0)
			{
				throw new MediaException(this.GetErrorMessage(num));
			}
		}
	}

	public int GetVolume()
	{
		var stringBuilder = new StringBuilder(260);
		var num = MediaPlayer.mciSendStringA("STATUS " + this.GetAlias() + " VOLUME", stringBuilder, stringBuilder.Capacity, IntPtr.Zero);
		if (num != 0)
		{
			throw new MediaException(this.GetErrorMessage(num));
		}
		return int.Parse(stringBuilder.ToString(), CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Passes the value to the device unchanged; it is neither checked nor stored here.
	/// </summary>
	public void SetVolume(int volume)
	{
		var num = MediaPlayer.mciSendStringA("SETAUDIO " + this.GetAlias() + " VOLUME TO " + volume.ToString(CultureInfo.InvariantCulture), null, 0, IntPtr.Zero);
		if (num != 0)
		{
			throw new MediaException(this.GetErrorMessage(num));
		}
	}

	public int GetSpeed()
	{
		return this.speed;
	}

	/// <summary>
	/// Updates the cached speed only after the device accepts the new value.
	/// </summary>
	public void SetSpeed(int value)
	{
		var num = MediaPlayer.mciSendStringA("SET " + this.GetAlias() + " SPEED " + value.ToString(CultureInfo.InvariantCulture), null, 0, IntPtr.Zero);
		if (num != 0)
		{
			throw new MediaException(this.GetErrorMessage(num));
		}
		this.speed = value;
	}

	protected string GetAlias()
	{
		return this.alias;
	}

	protected void SetAlias(string value)
	{
		this.alias = value;
	}

	/// <summary>
	/// Returns the same stored short path as GetFileName.
	/// </summary>
	public string GetFilePath()
	{
		return this.fileName;
	}

	protected IWin32Window GetOwner()
	{
		return this.owner;
	}

	protected void SetOwner(IWin32Window window)
	{
		this.owner = window;
	}

	public bool IsRepeat()
	{
		return this.repeat;
	}

	public void SetRepeat(bool value)
	{
		this.repeat = value;
	}

	/// <summary>
	/// The ANSI entry points are used, so the strings are marshalled in the ANSI code page.
	/// </summary>
	[DllImport("winmm.dll", CharSet = CharSet.Ansi, EntryPoint = "mciSendStringA")]
	protected static extern int mciSendStringA(string command, StringBuilder returnBuffer, int bufferSize, IntPtr callbackHandle);

	[DllImport("winmm.dll", CharSet = CharSet.Ansi, EntryPoint = "mciGetErrorStringA")]
	protected static extern int mciGetErrorStringA(int errorCode, StringBuilder buffer, int bufferSize);

	[DllImport("kernel32.dll", CharSet = CharSet.Ansi, EntryPoint = "GetShortPathNameA")]
	protected static extern int GetShortPathNameA(string longPath, StringBuilder shortPath, int bufferSize);

	/// <summary>
	/// Must return the full MCI open command for the file; Open sends it once the alias is set.
	/// </summary>
	protected abstract string GetOpenCommand();

	#endregion
}
