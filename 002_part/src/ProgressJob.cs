using System;
using System.ComponentModel;

/// <summary>
/// Common functionality for background jobs which report their progress.
/// </summary>
[Serializable()]
internal abstract class ProgressJob
{
    /// <summary>
    /// The maximum age of the data before it needs to be refreshed.
    /// </summary>
    protected TimeSpan MaxAge = new TimeSpan(0, 5, 0);
    /// <summary>
    /// The fraction of a task which has been completed.
    /// </summary>
    protected double Progress;

    /// <summary>
    /// The fraction of all tasks which have been completed.
    /// </summary>
    protected static double GlobalProgress;

    /// <summary>
    /// The time at which the files included in this task was created.
    /// </summary>
    protected DateTime StartTime;

    /// <summary>
    /// The time at which the files included in this task will expire.
    /// </summary>
    protected DateTime ExpireTime;

    /// <summary>
    /// Background worker used for progress bars in the main form.
    /// </summary>
    [NonSerialized()]
    protected BackgroundWorker Worker;

    /// <summary>
    /// BackgroundWorker
    /// </summary>
    [NonSerialized()]
    protected static BackgroundWorker GlobalWorker;

    /// <summary>
    /// Progress update interface
    /// </summary>
    [NonSerialized()]
    public static IIntSink ProgressSink;

    /// <summary>
    /// The total number of tasks which must be completed.
    /// </summary>
    protected int TotalSteps = 1;

    /// <summary>
    /// Number of tasks completed so far.
    /// </summary>
    protected int CompletedSteps;

    /// <summary>
    /// Task progess denominator.
    /// </summary>
    protected static int GlobalTotalSteps = 1;

    /// <summary>
    /// Task progess numerator.
    /// </summary>
    protected static int GlobalCompletedSteps = 0;

    /// <summary>
    /// Status text.
    /// </summary>
    protected string Note;

    /// <summary>
    /// Performs the job.
    /// </summary>
    public abstract void Execute();

    /// <summary>
    /// Serializes the job settings into a string.
    /// </summary>
    /// <param name="separator">Separator placed between the entries.</param>
    /// <returns></returns>
    protected virtual string Serialize(string separator)
    {
        // Entries are numbered key=value pairs so Deserialize can accept them in any order; Note
        // goes last because it is free text and may itself contain "=".
        return "1=" + MaxAge.TotalSeconds.ToString(DrawHelper.Culture)
            + separator + "2=" + DrawHelper.FormatDateTime(StartTime)
            + separator + "3=" + DrawHelper.FormatDateTime(ExpireTime)
            + separator + "4=" + TotalSteps.ToString(DrawHelper.Culture)
            + separator + "5=" + Note;
    }

    /// <summary>
    /// Deserisalize a string into this class. Classes which inherit from this one may perform additional actions or override.
    /// </summary>
    /// <param name="data"></param>
    /// <param name="separator"></param>
    protected virtual void Deserialize(string data, string separator)
    {
        // Unknown keys are ignored and missing keys leave the field unchanged, so a shorter string
        // only overwrites the settings it carries.
        foreach (string entry in DrawHelper.Split(data, separator))
        {
            // The split is limited to two parts so a value containing "=" (such as Note) is kept
            // whole in pair[1].
            string[] pair = DrawHelper.SplitLimited(entry, "=", 2);
            switch (pair[0])
            {
                case "1":
                    // MaxAge was written as total seconds, so a five-minute age round-trips as
                    // "300".
                    MaxAge = TimeSpan.FromSeconds(double.Parse(pair[1], DrawHelper.Culture));
                    break;
                case "2":
                    StartTime = DrawHelper.ParseDateTime(pair[1]);
                    break;
                case "3":
                    ExpireTime = DrawHelper.ParseDateTime(pair[1]);
                    break;
                case "4":
                    TotalSteps = int.Parse(pair[1], DrawHelper.Culture);
                    break;
                case "5":
                    Note = pair[1];
                    break;
            }
        }
    }

    /// <summary>
    /// True when the current UTC time falls outside the span from StartTime to ExpireTime, on
    /// either side.
    /// </summary>
    public virtual bool IsOutOfWindow()
    {
        return DateTime.UtcNow > ExpireTime || DateTime.UtcNow < StartTime;
    }

    public virtual bool NeedsRefresh()
    {
        if (!IsOutOfWindow())
        {
            // Inside the window, data is stale once it is older than MaxAge; with the default of
            // five minutes, a StartTime of 12:00 becomes stale after 12:05 UTC.
            return DateTime.UtcNow.Subtract(MaxAge) > StartTime;
        }
        return true;
    }

    /// <summary>
    /// Returns the number of tasks which must be completed.
    /// </summary>
    /// <returns></returns>
    public int GetTotalSteps()
    {
        return TotalSteps;
    }

    public static int GetGlobalTotalSteps()
    {
        return ProgressJob.GlobalTotalSteps;
    }

    public BackgroundWorker GetWorker()
    {
        return Worker;
    }

    public void SetWorker(BackgroundWorker worker)
    {
        Worker = worker;
    }

    public static BackgroundWorker GetGlobalWorker()
    {
        return ProgressJob.GlobalWorker;
    }

    public static void SetGlobalWorker(BackgroundWorker worker)
    {
        ProgressJob.GlobalWorker = worker;
    }

    public virtual string GetNote()
    {
        return Note;
    }

    public virtual void SetNote(string note)
    {
        Note = note;
    }

    /// <summary>
    /// Returns false when the worker has a pending cancellation, so the caller should stop.
    /// </summary>
    protected bool Advance()
    {
        return AdvanceBy(1);
    }

    protected bool AdvanceBy(int steps)
    {
        bool flag = true;
        // Progress is recomputed from the running count each time, so steps past TotalSteps push
        // the percentage above 100.
        CompletedSteps += steps;
        Progress = CompletedSteps / (double)TotalSteps;
        if (Worker != null)
        {
            // The fraction is scaled to a whole percentage and truncated; 2 of 3 steps reports 66.
            Worker.ReportProgress((int)(Progress * 100.0));
            // Without a worker there is nothing to cancel, so the job always continues.
            flag = !Worker.CancellationPending;
        }
        if (ProgressSink != null)
        {
            ProgressSink.SetIntValue((int)(Progress * 100.0));
        }
        return flag;
    }

    /// <summary>
    /// The global count only advances while a global worker is set, so steps taken without one are
    /// not counted.
    /// </summary>
    protected static bool AdvanceGlobal()
    {
        if (ProgressJob.GlobalWorker != null)
        {
            ProgressJob.GlobalCompletedSteps++;
            // GlobalTotalSteps starts at 1, so a single global job goes from 0 to 100 in one step.
            ProgressJob.GlobalProgress = ProgressJob.GlobalCompletedSteps / (double)ProgressJob.GlobalTotalSteps;
            ProgressJob.GlobalWorker.ReportProgress((int)(ProgressJob.GlobalProgress * 100.0));
            return !ProgressJob.GlobalWorker.CancellationPending;
        }
        return true;
    }
}
