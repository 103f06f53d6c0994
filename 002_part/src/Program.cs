/*
 * Starts the simulator. It first runs single-instance and framework checks, then loads the config
 * list and profile, picks the active page and runs a ScreenHost window while holding the instance
 * mutex. Exceptions from Main, the UI thread and the app domain all go to HandleFatalException,
 * which logs them and then either shows a message or an error form before exiting. Once the host
 * window exists, mainForm holds it, and the fatal handler parents its dialog to it. Two helpers
 * compare SHA-256 digests against a fixed list of path and digest pairs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Threading;
using System.Windows.Forms;

internal static class Launcher
{
    /// <summary>
    /// Relative paths paired with expected digest strings; AddRequiredFileHashes fills it and
    /// VerifyFileHashes reads it.
    /// </summary>
    private static List<KeyValuePair<string, string>> requiredFileHashes;
    /// <summary>
    /// CollectFileHashes appends to this list, so the list has to exist before that call.
    /// </summary>
    private static List<KeyValuePair<string, string>> collectedFileHashes;
    /// <summary>
    /// HandleFatalException checks this for null or disposal to choose between a child dialog and a
    /// standalone message loop.
    /// </summary>
    private static Form mainForm;

    /// <summary>
    /// Walks depth-first, handling subdirectories before this directory's own files. Each key is
    /// only the immediate folder name plus the file name, so a.dll under C:\x\bin becomes
    /// "bin\a.dll". Two folders named bin at different depths give equal keys, and the list keeps
    /// both entries.
    /// </summary>
    private static void CollectFileHashes(DirectoryInfo directory)
    {
        foreach (DirectoryInfo subDirectory in directory.GetDirectories())
        {
            CollectFileHashes(subDirectory);
        }
        foreach (FileInfo file in directory.GetFiles())
        {
            FileStream inputStream = file.OpenRead();
            // The digest is turned into a string by smethod_53, the same call VerifyFileHashes
            // uses, so both sides compare in the same form.
            collectedFileHashes.Add(new KeyValuePair<string, string>(directory.Name + @"\" + file.Name, DrawHelper.smethod_53(new SHA256CryptoServiceProvider().ComputeHash(inputStream))));
            inputStream.Close();
            inputStream.Dispose();
        }
    }

    /// <summary>
    /// Returns false at the first missing file or mismatched digest, and true when the list is
    /// empty. The paths resolve against the current working directory.
    /// </summary>
    private static bool VerifyFileHashes()
    {
        foreach (KeyValuePair<string, string> pair in requiredFileHashes)
        {
            FileInfo info = new FileInfo(pair.Key);
            if (!info.Exists)
            {
                return false;
            }
            FileStream inputStream = info.OpenRead();
            // string.Equals is ordinal and case-sensitive, so a stored digest must match the
            // casing that smethod_53 produces.
            bool flag = DrawHelper.smethod_53(new SHA256CryptoServiceProvider().ComputeHash(inputStream)).Equals(pair.Value);
            inputStream.Close();
            inputStream.Dispose();
            if (!flag)
            {
                return false;
            }
        }
        return true;
    }

    [STAThread]
    internal static void Main(string[] args)
    {
        try
        {
            DrawHelper.SetIsSimulator(true);
            // PRINTVERSION writes the version to a text file and returns without any UI or
            // single-instance check.
            if ((args.Length != 0) && args[0].Equals("PRINTVERSION"))
            {
                string str = "latestWSVersion.txt";
                DrawHelper.WriteTextFile(DrawHelper.GetProgramVersion(), str);
            }
            else if (DrawHelper.EnsureSingleInstance())
            {
                // The mutex object is disposed when this block ends, including on early returns.
                using (DrawHelper.GetInstanceMutex())
                {
                    Application.EnableVisualStyles();
                    // CatchException sends UI-thread exceptions to ThreadException instead of
                    // ending the process; the AppDomain handler covers other threads.
                    Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
                    Application.ThreadException += new ThreadExceptionEventHandler(Launcher.OnThreadException);
                    AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(Launcher.OnUnhandledException);
                    // Validate fills this through ref, and it becomes the message box text when
                    // validation fails.
                    string empty = null;
                    if (DrawHelper.CheckXnaFramework())
                    {
                        requiredFileHashes = new List<KeyValuePair<string, string>>();
                        AddRequiredFileHashes();
                        if (DrawHelper.IsNormalPriority())
                        {
                            // Compares the culture's English name exactly, so other English
                            // cultures such as English (United Kingdom) go to the else branch.
                            if (Thread.CurrentThread.CurrentCulture.EnglishName.Equals("English (United States)"))
                            {
                                try
                                {
                                    DrawHelper.Pages = DrawHelper.ReadConfigList();
                                    DrawHelper.Settings = DrawHelper.ReadProfile();
                                }
                                catch (Exception exception)
                                {
                                    MessageBox.Show(exception.Message, "Fatal error attempting to read simulator config", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                    return;
                                }
                                // Find returns null when no page is active; the next line then
                                // throws, and the outer catch hands that to HandleFatalException.
                                DrawHelper.Data = DrawHelper.Pages.Find(p => p.IsActive);
                                RadarLayer.SetViewport(DrawHelper.Data.ViewBounds);
                                VideoPlayer.EnsureHostForm();
                                if (DrawHelper.Settings.AllowEdits)
                                {
                                    Application.DoEvents();
                                    // 0xfa0 is 4000 milliseconds. DoEvents first processes pending
                                    // window messages so the UI isn't left stale during the pause.
                                    Thread.Sleep(0xfa0);
                                }
                                // Runs after the optional pause and before Validate, so validation
                                // sees the normalized settings.
                                DrawHelper.Settings.Normalize();
                                if (DrawHelper.Data.Validate(ref empty))
                                {
                                    PackedTextures.SetResourceAssembly(Assembly.GetExecutingAssembly());
                                    PackedTextures.SetResourceName("v3Simulator.Resources.Data.000");
                                    using (ScreenHost host = new ScreenHost(args))
                                    {
                                        // Set before host.Run so that a crash while running can
                                        // parent the error dialog to this window.
                                        mainForm = (Form) Control.FromHandle(host.Window.Handle);
                                        // Resets a saved position lying past the virtual screen.
                                        // For example, a width of 1920 and an X of 2500 moves the
                                        // window to (0,0). The check is skipped when AllowEdits is
                                        // set.
                                        if (!DrawHelper.Settings.AllowEdits && ((SystemInformation.VirtualScreen.Width < DrawHelper.Settings.WindowLocation.X) || (SystemInformation.VirtualScreen.Height < DrawHelper.Settings.WindowLocation.Y)))
                                        {
                                            DrawHelper.Settings.WindowLocation = new Point(0, 0);
                                        }
                                        host.Run();
                                    }
                                }
                                else
                                {
                                    MessageBox.Show(empty, "Configuration is incomplete", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                }
                            }
                            else
                            {
                                MessageBox.Show("The current formatting standards this machine is set to is not supported. As the 4000 was a US only based unit, the simulator only supports the date and time formats of the US. Please ensure your Region and Language format is set to 'English (United States).", "Unsupported Region and Language format", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            }
                        }
                        else
                        {
                            MessageBox.Show("Due to a bug in the XNA framework, this program can only be run in NORMAL process priority, which it is not currently set to. Please ensure the application's startup parameters are not setting a different process priority mode. The simulator will now exit.", "Bad process priority", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        }
                    }
                }
            }
        }
        catch (Exception exception2)
        {
            HandleFatalException(exception2);
        }
    }

    private static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
    {
        HandleFatalException((Exception) e.ExceptionObject);
    }

    /// <summary>
    /// Sets the flag and writes the crash log before any branch, so every path records the
    /// exception text.
    /// </summary>
    private static void HandleFatalException(Exception exception)
    {
        DrawHelper.HandlingFatalError = true;
        Bomb bomb = new Bomb();
        ErrorDialogContext context = new ErrorDialogContext();
        bomb.SetErrorDetails(exception.ToString());
        DrawHelper.WriteCrashLog(exception.ToString());
        StackTrace trace = new StackTrace(exception);
        context.errorDialog = bomb;
        // GetFrame(0) is the innermost frame, so this matches a NullReferenceException thrown
        // directly inside a method named Draw.
        if (exception is NullReferenceException && trace.GetFrame(0).GetMethod().Name.Equals("Draw"))
        {
            MessageBox.Show("Sorry, the XNA framework encountered a fatal problem and crashed. This is NOT a bug in the simulator, but an issue in XNA itself. You will have to restart the program. Please do NOT post this on the forum as a bug report.", "Fatal XNA error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            return;
        }
        else if (DrawHelper.IsGraphicsFailure(exception.ToString()))
        {
            MessageBox.Show("There was a fatal error encountered with your graphics card while attempting to render to the screen. Try re running the program. If the problem persists, your video card might not support running this application.", "Graphics device rendering failure", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            return;
        }
        else
        {
            // A live window lets the error form open as a modal child centered on it.
            if ((mainForm != null) && !mainForm.IsDisposed && !mainForm.Disposing)
            {
                bomb.StartPosition = FormStartPosition.CenterParent;
                if (mainForm.InvokeRequired)
                {
                    MethodInvoker method = new MethodInvoker(context.ShowErrorDialog);
                    // Invoke runs ShowErrorDialog on the form's own thread when the caller is on
                    // another thread.
                    mainForm.Invoke(method, new object[] { mainForm });
                }
                else
                {
                    bomb.ShowDialog(mainForm);
                }
            }
            else
            {
                // With no usable window, a new message loop runs the error form until it closes.
                Application.Run(bomb);
            }
        }
        // Only the third branch reaches this point; the XNA and graphics branches return without
        // flushing or forcing exit code 1.
        DrawHelper.FlushTrace();
        Environment.Exit(1);
    }

    private static void OnThreadException(object sender, ThreadExceptionEventArgs e)
    {
        HandleFatalException(e.Exception);
    }

    private static void AddRequiredFileHashes()
    {
        requiredFileHashes.Add(new KeyValuePair<string, string>(@"v3Config.exe", "641DDB6BEC1100689DFD6C4F8EA4CC9A97AF2C538D4F14C1B86150ED86B49BFC"));
        requiredFileHashes.Add(new KeyValuePair<string, string>(@"WS4000.dll", "D97D4CDC5037E5C1D7E477BBB52FDF400D95442F6242F739BD812DC5F275D51B"));
    }

    /// <summary>
    /// Holds the error form so that a parameterless MethodInvoker can show it on the UI thread.
    /// </summary>
    private sealed class ErrorDialogContext
    {
        public Bomb errorDialog;

        public void ShowErrorDialog()
        {
            errorDialog.ShowDialog(Launcher.mainForm);
        }
    }
}
