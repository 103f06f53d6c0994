/*
 * Runs the configuration utility. After a single-instance check and crash handlers, it loads the
 * config list and profile, offering to create empty ones when they are missing or unreadable, and
 * selects the default page. It then alternates between the configuration window and the map picker
 * game: Application.Run blocks until the window closes, and if the window asked for the picker,
 * the picker runs and a new ConfigWindow built from the old one is shown. Any exception reaching
 * the outer catch or either global handler is written to the crash log and shown in a Bomb form.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Threading;
using System.Windows.Forms;
using WS4000;

internal static class Startup {
	// Methods
	private static bool VerifyDependencies() {
		foreach (KeyValuePair<string, string> dependency in dependencyHashes) {
			FileInfo file = new FileInfo(dependency.Key);
			if (!file.Exists) {
				return false;
			}
			FileStream stream = file.OpenRead();
			bool matches = TextUtil.smethod_53(new MD5CryptoServiceProvider().ComputeHash(stream)).Equals(dependency.Value);
			stream.Close();
			stream.Dispose();
			if (!matches) {
				return false;
			}
		}
		return true;
	}

	[STAThread]
	internal static void RunApplication(string[] args) {
		dependencyHashes = new List<KeyValuePair<string, string>>();
		dependencyHashes.Add(new KeyValuePair<string, string>("WS4000.dll", "B394E66D6C15C4FC1B3E5A85B076C621"));
		TextUtil.SetIsSimulator(false);
		try {
			if (!TextUtil.CheckSingleInstance()) {
				return;
			}
			// The instance mutex stays held for the whole run and is released when this block
			// exits.
			using (TextUtil.GetInstanceMutex()) {
				Application.EnableVisualStyles();
				Application.SetCompatibleTextRenderingDefault(false);
				// Outside a debugger, UI-thread exceptions are thrown out of Application.Run
				// instead of going to Application.ThreadException, so they reach the outer catch
				// here.
				if (!Debugger.IsAttached) {
					Application.SetUnhandledExceptionMode(UnhandledExceptionMode.ThrowException);
				}
				Application.ThreadException += new ThreadExceptionEventHandler(Startup.OnThreadException);
				AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(Startup.OnUnhandledException);
				if (!TextUtil.CheckXnaFramework()) {
					return;
				}
				string fileDescription = string.Empty;
				bool loaded = false;
				bool configMissing = false;
				// Retries until both are loaded. A missing file is the config list if Configs is
				// still null, otherwise the profile; the blank replacement lets the next pass go
				// on to the profile. For other read errors the user may decline, which ends the
				// program.
				while (!loaded) {
					try {
						if (TextUtil.Configs == null) {
							TextUtil.Configs = TextUtil.LoadConfigList();
						}
						if (TextUtil.Config == null) {
							TextUtil.Config = TextUtil.LoadProfile();
						}
						loaded = true;
					} catch (FileNotFoundException) {
						fileDescription = ((configMissing = TextUtil.Configs == null) ? "configuration file (main.cfglist). " : "profile file (profile.dat). ");
						MessageBox.Show("Unable to find a " + fileDescription + "If you haven't run the configuration utility before, this is normal. An empty one will now be created.", "Config/profile information not found", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
						if (configMissing) {
							CreateDefaultConfigList();
						}
						else {
							TextUtil.Config = new Slideshow();
						}
					} catch (Exception exception) {
						fileDescription = ((configMissing = TextUtil.Configs == null) ? "config file" : "profile file");
						if (MessageBox.Show("Failure reading " + fileDescription + ".\n\n" + exception.Message + "\n\nThe configuration utility cannot be run without a readable configuration and profile in memory. Would you like to create a new " + fileDescription + "?", "Fatal error reading config/profile", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.No) {
							return;
						}
						if (configMissing) {
							CreateDefaultConfigList();
						}
						else {
							TextUtil.Config = new Slideshow();
						}
					}
				}
				// Uses the page flagged IsDefault; its map viewport sets the radar bounds before
				// any window opens.
				TextUtil.Settings = TextUtil.Configs.Find(new Predicate<PageConfig>(Startup.IsDefaultPage));
				RadarLayer.SetBounds(TextUtil.Settings.MapViewport);
				TextUtil.Settings.NormalizeTravelCities();
				EmbeddedTextureLoader.SetAssembly(Assembly.GetExecutingAssembly());
				EmbeddedTextureLoader.SetResourceName("v3Config.Resources.Sun.png");
				TextUtil.Config.EnsureDefaults();
				ConfigWindow configWindow = new ConfigWindow();
				// A screen under 800 pixels high requires the user's confirmation before
				// continuing.
				if (TextUtil.GetScreenHeight() < 800) {
					if (MessageBox.Show("Your display resolution is set to an abnormally low value. This program is unable to fit on the screen at this low a resolution. It is STRONGLY ADVISABLE that you increase your resolution to at least " + 800.ToString() + " pixels in height before using this program.\n\nIf you are SURE THAT YOU KNOW WHAT YOU'RE DOING, you can attempt to run this program anyway, however it may not be completely usable because of inaccessible controls off the edge of your screen. Do you want to run this program anyway?", "Resolution too low", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.No) {
						return;
					}
				}
				while (true) {
					Application.DoEvents();
					// Blocks until the window closes; IsOpeningMapPicker tells a close meant to
					// open the picker apart from a normal exit.
					Application.Run(configWindow);
					if (!configWindow.IsOpeningMapPicker()) {
						return;
					}
					// The picker is disposed after each run. Only exceptions whose text
					// TextUtil.IsGraphicsFailure recognises end with a message; all others are
					// rethrown to the outer catch.
					using (RegionPickerGame picker = configWindow.GetMapPickerRequest()) {
						try {
							picker.Run();
						} catch (Exception renderException) {
							if (!TextUtil.IsGraphicsFailure(renderException.ToString())) {
								throw;
							}
							MessageBox.Show("There was a fatal error encountered with your graphics card while attempting to render to the screen. If the problem persists, your video card might not support running this application.", "Graphics device rendering failure", MessageBoxButtons.OK, MessageBoxIcon.Hand);
							return;
						}
					}
					// Shows a new window built from the previous one, then loops.
					configWindow = new ConfigWindow(configWindow);
				}
			}
		} catch (Exception fatalException) {
			Bomb bomb = new Bomb();
			bomb.AppendDetails(fatalException.ToString());
			TextUtil.WriteCrashLog(fatalException.ToString());
			Application.Run(bomb);
		}
	}

	/// <summary>
	/// Both global handlers repeat the outer catch: show the details, write the crash log and run a
	/// Bomb form.
	/// </summary>
	private static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e) {
		Bomb bomb = new Bomb();
		bomb.AppendDetails(e.ExceptionObject.ToString());
		TextUtil.WriteCrashLog(e.ExceptionObject.ToString());
		Application.Run(bomb);
	}

	private static void OnThreadException(object sender, ThreadExceptionEventArgs e) {
		Bomb bomb = new Bomb();
		bomb.AppendDetails(e.Exception.ToString());
		TextUtil.WriteCrashLog(e.Exception.ToString());
		Application.Run(bomb);
	}

	private static void CreateDefaultConfigList() {
		TextUtil.Configs = new List<PageConfig>();
		TextUtil.Configs.Add(PageConfig.CreateDefault());
	}

	private static bool IsDefaultPage(PageConfig page) {
		return page.IsDefault;
	}

	// Fields
	private static List<KeyValuePair<string, string>> dependencyHashes;
}
