/*
 * Entry point that passes the command-line arguments straight to Startup.RunApplication on an STA
 * thread.
 */
using System;
using System.Runtime.CompilerServices;

internal static class ProgramEntry {
	// Methods
	[STAThread]
	private static void Main(string[] args) {
		Startup.RunApplication(args);
	}
}
