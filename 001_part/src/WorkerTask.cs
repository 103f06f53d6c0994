/*
 * Base for background jobs that run inside a time window and report step-based progress. Each
 * instance counts its own steps against TotalSteps and reports percentages to its BackgroundWorker
 * and to the shared ProgressNotifier. The static Global fields keep one overall count, which is
 * reported to GlobalWorker. BuildString and ParseString save and restore the window, the start and
 * end times, the step total and the payload as numbered fields. Subclasses implement Run and step
 * progress with Advance or AdvanceBy, whose false result signals a pending cancellation.
 */
using System;
using System.ComponentModel;

internal abstract class WorkerTask
{
	protected double Progress;
	/// <summary>
	/// The longest time after StartTime before IsExpired reports true; the default is five minutes.
	/// </summary>
	protected TimeSpan Window = new TimeSpan(0, 5, 0);
	protected DateTime StartTime;
	protected DateTime EndTime;
	[NonSerialized]
	protected BackgroundWorker Worker;
	[NonSerialized]
	protected static BackgroundWorker GlobalWorker;
	[NonSerialized]
	public static IIndexNotifier ProgressNotifier;
	/// <summary>
	/// Starts at 1 so the progress division has a nonzero divisor before a total is set.
	/// </summary>
	protected int TotalSteps = 1;
	protected int CompletedSteps;
	protected string Payload;
	protected static int GlobalTotalSteps = 1;
	protected static int GlobalCompletedSteps = 0;
	protected static double GlobalProgress;
	public abstract void Run();
	protected virtual string BuildString(string separator)
	{
		// The window is stored in total seconds, so the default five minutes writes "1=300".
		return "1=" + this.Window.TotalSeconds.ToString(TextUtil.Culture) + separator + "2=" + TextUtil.FormatDate(this.StartTime) + separator + "3=" + TextUtil.FormatDate(this.EndTime) + separator + "4=" + this.TotalSteps.ToString(TextUtil.Culture) + separator + "5=" + this.Payload;
	}
	protected virtual void ParseString(string text, string separator)
	{
		string[] array = TextUtil.Split(text, separator);
		for (int i = 0; i < array.Length; i++)
		{
			string entry = array[i];
			string[] array2 = TextUtil.Split(entry, "=", 2);
			// Fields may come in any order, and unknown keys are ignored. A field that is absent
			// keeps its current value.
			switch (array2[0])
			{
			case "5":
				this.Payload = array2[1];
				break;
			case "4":
				this.TotalSteps = int.Parse(array2[1], TextUtil.Culture);
				break;
			case "3":
				this.EndTime = TextUtil.ParseDate(array2[1]);
				break;
			case "2":
				this.StartTime = TextUtil.ParseDate(array2[1]);
				break;
			case "1":
				this.Window = TimeSpan.FromSeconds(double.Parse(array2[1], TextUtil.Culture));
				break;
			}
		}
	}
	public virtual bool IsOutsideWindow()
	{
		return DateTime.UtcNow > this.EndTime || DateTime.UtcNow < this.StartTime;
	}
	public virtual bool IsExpired()
	{
		// The job also expires once the window has passed since StartTime. With a five-minute
		// window and StartTime 12:00 UTC, a check at 12:06 compares 12:01 > 12:00 and returns
		// true.
		return this.IsOutsideWindow() || DateTime.UtcNow.Subtract(this.Window) > this.StartTime;
	}
	public int GetTotalSteps()
	{
		return this.TotalSteps;
	}
	public static int GetGlobalTotalSteps()
	{
		return WorkerTask.GlobalTotalSteps;
	}
	public BackgroundWorker GetWorker()
	{
		return this.Worker;
	}
	public void SetWorker(BackgroundWorker worker)
	{
		this.Worker = worker;
	}
	public static BackgroundWorker GetGlobalWorker()
	{
		return WorkerTask.GlobalWorker;
	}
	public static void SetGlobalWorker(BackgroundWorker worker)
	{
		WorkerTask.GlobalWorker = worker;
	}
	public virtual string GetPayload()
	{
		return this.Payload;
	}
	public virtual void SetPayload(string payload)
	{
		this.Payload = payload;
	}
	protected bool Advance()
	{
		return this.AdvanceBy(1);
	}
	protected bool AdvanceBy(int steps)
	{
		bool result = true;
		this.CompletedSteps += steps;
		// Progress is the completed fraction, sent as a truncated percentage: 2 of 3 steps gives
		// 0.666, reported as 66.
		this.Progress = (double)this.CompletedSteps / (double)this.TotalSteps;
		bool flag = this.Worker != null;
		if (flag)
		{
			this.Worker.ReportProgress((int)(this.Progress * 100.0));
			// False when the worker has a pending cancellation; without a worker the result stays
			// true.
			result = !this.Worker.CancellationPending;
		}
		bool flag2 = WorkerTask.ProgressNotifier != null;
		if (flag2)
		{
			WorkerTask.ProgressNotifier.SetIndex((int)(this.Progress * 100.0));
		}
		return result;
	}
	protected static bool AdvanceGlobal()
	{
		bool result = true;
		// Global steps are counted only while a global worker is set, so calls without one leave
		// GlobalCompletedSteps unchanged.
		bool flag = WorkerTask.GlobalWorker != null;
		if (flag)
		{
			WorkerTask.GlobalCompletedSteps++;
			WorkerTask.GlobalProgress = (double)WorkerTask.GlobalCompletedSteps / (double)WorkerTask.GlobalTotalSteps;
			WorkerTask.GlobalWorker.ReportProgress((int)(WorkerTask.GlobalProgress * 100.0));
			result = !WorkerTask.GlobalWorker.CancellationPending;
		}
		return result;
	}
}
