/*
 * Drives video playback through the Windows MCI string interface in winmm.dll, with each instance
 * owning one MCI device opened under its own alias. The constructor checks that the file exists,
 * converts its path to the short form, opens it with the command a subclass builds, and attaches
 * video output to a shared hidden form. Each control method sends an MCI command string for that
 * alias and turns a nonzero result into a MediaException carrying the MCI error text. Dispose,
 * which the finalizer also runs, sends CLOSE once and marks the instance closed.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.IO;
using System.Globalization;
using System.Drawing;
using WS4000.Org.Mentalis.Multimedia;

internal abstract class VideoPlayer : IDisposable
{
    /// <summary>
    /// Mode strings compared with the status reply; they have the same capacity of 10 as
    /// statusBuffer, which matters where StringBuilder.Equals also compares Capacity.
    /// </summary>
    private static StringBuilder playingText;
    private static StringBuilder stoppedText;
    private static StringBuilder pausedText;
    /// <summary>
    /// Shared hidden window that receives the video output of every player; the static constructor
    /// creates it once.
    /// </summary>
    private static Form hostForm;
    /// <summary>
    /// Reused by every GetStatus call; MCI writes the mode text into it.
    /// </summary>
    private StringBuilder statusBuffer = new StringBuilder(10);
    private string statusCommand;
    private int lastResult;
    private int speed = 100;
    private IWin32Window owner;
    private string shortPath;
    private string alias;
    private bool closed;
    private string timeFormat;
    private bool repeat;
    [DllImport("winmm.dll", EntryPoint="mciSendStringA", CharSet=CharSet.Ansi)]
    protected static extern int mciSendStringA(string command, StringBuilder returnBuffer, int returnLength, IntPtr callbackHandle);
    [DllImport("winmm.dll", EntryPoint="mciGetErrorStringA", CharSet=CharSet.Ansi)]
    protected static extern int mciGetErrorStringA(int errorCode, StringBuilder errorText, int errorTextLength);
    [DllImport("kernel32.dll", EntryPoint="GetShortPathNameA", CharSet=CharSet.Ansi)]
    protected static extern int GetShortPathNameA(string longPath, StringBuilder shortPathBuffer, int bufferLength);
    /// <summary>
    /// Supplies the MCI open command; it is called after the short path and alias are set, so it
    /// can use GetShortPath and GetAlias.
    /// </summary>
    protected abstract string BuildOpenCommand();
    public VideoPlayer(string file) : this(file, null)
    {
    }

    static VideoPlayer()
    {
        pausedText = new StringBuilder("paused", 10);
        playingText = new StringBuilder("playing", 10);
        stoppedText = new StringBuilder("stopped", 10);
        EnsureHostForm();
    }

    public VideoPlayer(string file, IWin32Window ownerWindow)
    {
        if (file == null) throw new ArgumentNullException("Parameter 'file' cannot be null!");
        // The check runs before opening, so a missing file fails with FileNotFoundException rather
        // than an MCI error.
        if (!File.Exists(file)) throw new FileNotFoundException();
        this.SetOwner(ownerWindow);
        this.Open(file);
    }

    public static void EnsureHostForm()
    {
        if (hostForm == null)
        {
            hostForm = new Form();
            hostForm.ShowInTaskbar = false;
            hostForm.Opacity = 0.0;
            // Showing the form creates its window handle for the WINDOW command; zero opacity and
            // no taskbar entry keep this brief showing out of sight, and the form is then moved
            // off screen and hidden.
            hostForm.Show();
            hostForm.Location = new Point(-1000, -1000);
            hostForm.Hide();
        }
    }

    protected string ToShortPath(string path)
    {

        // The buffer holds the long path's length plus a terminator; the API returns 0 on failure,
        // and that case becomes an empty string.
        StringBuilder buffer = new StringBuilder(path.Length + 1);
        if (GetShortPathNameA(path, buffer, buffer.Capacity) == 0)
        {
            return string.Empty;
        }
        return buffer.ToString();
    }

    public string GetFilePath()
    {
        return this.shortPath;
    }

    protected void Open(string file)
    {
        this.shortPath = this.ToShortPath(file);
        // A GUID in N format is 32 hex digits with no hyphens, so each instance gets its own MCI
        // device name.
        this.SetAlias(Guid.NewGuid().ToString("N"));
        // The status query is built once per open, and GetStatus reuses it.
        this.statusCommand = "STATUS " + this.GetAlias() + " MODE";
        // No return buffer is needed because only the error code is checked.
        int num = VideoPlayer.mciSendStringA(this.BuildOpenCommand(), null, 0, IntPtr.Zero);
        if (num != 0)
        {
            throw new MediaException(this.GetErrorMessage(num));
        }
        if (VideoPlayer.mciSendStringA(string.Intern("WINDOW ") + this.GetAlias() + string.Intern(" HANDLE ") + hostForm.Handle.ToString(), null, 0, IntPtr.Zero) == 0)
        {
            this.Dispose();
            throw new MediaException("Cannot play video files.");
        }
    }

    protected string GetErrorMessage(int errorCode)
    {
        // mciGetErrorString returns zero when it cannot describe the code, which gives an empty
        // message.
        StringBuilder buffer = new StringBuilder(0xff);
        if (VideoPlayer.mciGetErrorStringA(errorCode, buffer, buffer.Capacity) == 0)
        {
            return string.Empty;
        }
        return buffer.ToString();
    }


    public void Dispose()
    {
        // The closed flag makes repeated calls, including the one from the finalizer, send CLOSE
        // only once.
        if (!this.IsClosed())
        {
            VideoPlayer.mciSendStringA(string.Intern("CLOSE ") + this.GetAlias(), null, 0, IntPtr.Zero);
            this.closed = true;
        }
    }

    protected string BuildPlayCommand(int from, int length)
    {
        // For alias A, from 10 and length 50, this gives PLAY A FROM 10 TO 60, in the units of the
        // current MCI time format.
        string strCommand = String.Intern("PLAY ") + GetAlias() + string.Intern(" FROM ") + from.ToString(CultureInfo.InvariantCulture) + string.Intern(" TO ") + (from + length).ToString(CultureInfo.InvariantCulture);
        if (IsRepeating())
        {
            strCommand += String.Intern(" REPEAT");
        }

        return strCommand;
    }

    public void Play()
    {
        PlayFrom(0);
    }

    public void PlayFrom(int from)
    {
        // Plays to the end, because the length passed is what remains after from.
        PlayRange(from, GetLength() - from);
    }

    public void PlayRange(int from, int length)
    {
        // With a length of 100, from 20 with length 80 passes, but length 90 fails because 20 + 90
        // is more than 100; each GetLength call is a separate MCI query.
        if (from >= 0 && length <= GetLength() && GetLength() >= 0 && from + length <= GetLength())
        {
            int num = VideoPlayer.mciSendStringA(BuildPlayCommand(from, length), null, 0, IntPtr.Zero);
            if (num != 0)
            {
                throw new MediaException(GetErrorMessage(num));
            }
            hostForm.Hide();
        }
        else
        {
            throw new ArgumentException("Invalid parameter(s) specified.");
        }
    }

    public void Stop()
    {
        int num = VideoPlayer.mciSendStringA(string.Intern("STOP ") + this.GetAlias(), null, 0, IntPtr.Zero);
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
        return this.GetStatus() == StatusInfo.Paused;
    }

    public void SetPaused(bool paused)
    {
        // The status is checked first; stopped or unknown counts as not paused, so
        // SetPaused(false) then sends nothing and SetPaused(true) sends PAUSE.
        if (paused != this.IsPaused())
        {
            if (paused)
            {
                int num = VideoPlayer.mciSendStringA(string.Intern("PAUSE ") + this.GetAlias(), null, 0, IntPtr.Zero);
                if (num != 0)
                {
                    throw new MediaException(this.GetErrorMessage(num));
                }
            }
            else
            {
                int num2 = VideoPlayer.mciSendStringA(string.Intern("RESUME ") + this.GetAlias(), null, 0, IntPtr.Zero);
                if (num2 != 0)
                {
                    throw new MediaException(this.GetErrorMessage(num2));
                }
            }
        }
    }

    public StatusInfo GetStatus()
    {
        // Clearing the length lets MCI write new text into the shared buffer.
        this.statusBuffer.Length = 0;
        this.lastResult = VideoPlayer.mciSendStringA(this.statusCommand, this.statusBuffer, this.statusBuffer.Capacity, IntPtr.Zero);
        if (this.lastResult != 0)
        {
            // A failed query is reported as Unknown rather than thrown, and the error code is kept
            // in lastResult.
            return StatusInfo.Unknown;
        }
        if (this.statusBuffer.Equals(playingText))
        {
            return StatusInfo.Playing;
        }
        if (this.statusBuffer.Equals(VideoPlayer.pausedText))
        {
            return StatusInfo.Paused;
        }
        if (this.statusBuffer.Equals(VideoPlayer.stoppedText))
        {
            return StatusInfo.Stopped;
        }
        // Any mode other than the three known strings is also reported as Unknown.
        return StatusInfo.Unknown;
    }

    protected string GetTimeFormat()
    {
        return this.timeFormat;
    }

    protected void SetTimeFormat(string format)
    {
        if (format == null)
        {
            throw new ArgumentNullException();
        }
        int num = VideoPlayer.mciSendStringA(string.Intern("SET ") + this.GetAlias() + string.Intern(" TIME FORMAT ") + format, null, 0, IntPtr.Zero);
        if (num != 0)
        {
            throw new MediaException(this.GetErrorMessage(num));
        }
        // Stored only after MCI accepts it, so GetTimeFormat reports the device's setting.
        this.timeFormat = format;
    }

    public int GetLength()
    {
        StringBuilder stringBuilder = new StringBuilder(260);
        int num = VideoPlayer.mciSendStringA(string.Intern("STATUS ") + this.GetAlias() + string.Intern(" LENGTH"), stringBuilder, stringBuilder.Capacity, IntPtr.Zero);
        if (num != 0)
        {
            throw new MediaException(this.GetErrorMessage(num));
        }
        // Parsed with the invariant culture; a reply that is not a number makes int.Parse throw
        // FormatException.
        return int.Parse(stringBuilder.ToString(), CultureInfo.InvariantCulture);
    }

    public int GetPosition()
    {
        StringBuilder stringBuilder = new StringBuilder(260);
        int num = VideoPlayer.mciSendStringA(string.Intern("STATUS ") + this.GetAlias() + string.Intern(" POSITION"), stringBuilder, stringBuilder.Capacity, IntPtr.Zero);
        if (num != 0)
        {
            throw new MediaException(this.GetErrorMessage(num));
        }
        return int.Parse(stringBuilder.ToString(), CultureInfo.InvariantCulture);
    }

    public void Seek(int position)
    {
        // The playing state is read before seeking; if the video was playing, a plain PLAY starts
        // it again from the new position.
        bool flag = this.GetStatus() == StatusInfo.Playing;
        int num = VideoPlayer.mciSendStringA(string.Intern("SEEK ") + this.GetAlias() + string.Intern(" TO ") + position.ToString(CultureInfo.InvariantCulture), null, 0, IntPtr.Zero);
        if (num != 0)
        {
            throw new MediaException(this.GetErrorMessage(num));
        }
        if (flag)
        {
            num = VideoPlayer.mciSendStringA(string.Intern("PLAY ") + this.GetAlias(), null, 0, IntPtr.Zero);
            if (num != 0)
            {
                throw new MediaException(this.GetErrorMessage(num));
            }
        }
    }

    public int GetVolume()
    {
        StringBuilder stringBuilder = new StringBuilder(260);
        int num = VideoPlayer.mciSendStringA(string.Intern("STATUS ") + this.GetAlias() + string.Intern(" VOLUME"), stringBuilder, stringBuilder.Capacity, IntPtr.Zero);
        if (num != 0)
        {
            throw new MediaException(this.GetErrorMessage(num));
        }
        return int.Parse(stringBuilder.ToString(), CultureInfo.InvariantCulture);
    }

    public void SetVolume(int volume)
    {
        int num = VideoPlayer.mciSendStringA(string.Intern("SETAUDIO ") + this.GetAlias() + string.Intern(" VOLUME TO ") + volume.ToString(CultureInfo.InvariantCulture), null, 0, IntPtr.Zero);
        if (num != 0)
        {
            throw new MediaException(this.GetErrorMessage(num));
        }
    }

    public int GetSpeed()
    {
        return this.speed;
    }

    public void SetSpeed(int newSpeed)
    {
        int num = VideoPlayer.mciSendStringA(string.Intern("SET ") + this.GetAlias() + string.Intern(" SPEED ") + newSpeed.ToString(CultureInfo.InvariantCulture), null, 0, IntPtr.Zero);
        if (num != 0)
        {
            throw new MediaException(this.GetErrorMessage(num));
        }
        // Stored only on success; GetSpeed returns this value without asking MCI, and it starts at
        // 100.
        this.speed = newSpeed;
    }

    protected string GetAlias()
    {
        return alias;
    }

    protected void SetAlias(string newAlias)
    {
        this.alias = newAlias;
    }

    public string GetShortPath()
    {
        return this.shortPath;
    }

    protected IWin32Window GetOwner()
    {
        return this.owner;
    }

    protected void SetOwner(IWin32Window ownerWindow)
    {
        this.owner = ownerWindow;
    }

    public bool IsRepeating()
    {
        return this.repeat;
    }

    public void SetRepeat(bool value)
    {
        this.repeat = value;
    }

    ~VideoPlayer()
    {
        // Finalization closes the MCI device if Dispose was never called.
        Dispose();
    }
}
