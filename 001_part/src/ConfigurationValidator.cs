/*
 * Checks a forecast-display configuration, then runs each configured city's data tasks on a
 * BackgroundWorker and reports overall progress and a pass/fail result. StartValidation starts the
 * worker, which calls ValidateAll. ValidateAll first runs the synchronous checks in
 * CheckConfiguration, then runs tasks in a fixed order: primary, backup and home city, then the
 * observation, regional and travel cities. The step counters are shared between the task loop and
 * the ProgressChanged handler, which turns each task's percentage into an overall one. On
 * completion the editor receives this instance through LoadRecord and reads the outcome from
 * HasPassed, GetStatusMessage and GetFailure.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using System.Threading;

internal sealed class ConfigurationValidator
{
	/// <summary>
	/// Only assigned at the very end of ValidateAll, so any failed check, cancellation or exception
	/// leaves it false.
	/// </summary>
	private bool isValid;

	/// <summary>
	/// Holds the text of the first failing configuration check, or the message of one of the
	/// exception types caught in Worker_DoWork; it is empty after construction.
	/// </summary>
	private string statusMessage;

	/// <summary>
	/// Comma-separated running totals written by ComputeTotalSteps, used only in the overflow error
	/// in Worker_ProgressChanged.
	/// </summary>
	private string stepSummary;

	/// <summary>
	/// Grows by one "payload name:steps--" entry per task in ValidateTask, used alongside
	/// stepSummary in the overflow error.
	/// </summary>
	private string progressLog;

	private CloneableList<LocationInfo> regionalCities;

	private CloneableList<LocationInfo> observationCities;

	private CloneableList<LocationInfo> travelCities;

	private LocationInfo primaryCity;

	private LocationInfo backupCity;

	private LocationInfo homeCity;

	private BackgroundWorker worker;

	/// <summary>
	/// Set only for exceptions outside the expected types, and rethrown wrapped once the worker
	/// completes.
	/// </summary>
	private Exception failure;

	private ICityEditor editor;

	/// <summary>
	/// Sum of the step counts of tasks already handled; currentSteps is the count for the task now
	/// running.
	/// </summary>
	private int completedSteps;

	private int totalSteps;

	private int currentSteps;

	public ConfigurationValidator(LocationInfo primary, LocationInfo backup, LocationInfo home, CloneableList<LocationInfo> regional, CloneableList<LocationInfo> observations, CloneableList<LocationInfo> travel, ICityEditor cityEditor)
	{
		primaryCity = primary;
		backupCity = backup;
		homeCity = home;
		regionalCities = regional;
		observationCities = observations;
		travelCities = travel;
		editor = cityEditor;
		statusMessage = string.Empty;
	}

	/// <summary>
	/// Sums the steps of every task ValidateAll will run, in the same order, so progress ends at
	/// 100%. Each list contributes its count times its first city's steps, which assumes every city
	/// in a list has equal counts; the [0] indexing relies on CheckConfiguration having already
	/// required non-empty lists. Example: astronomy 2, observation 3, zone 4, 7 observation, 2
	/// regional (one without coordinates), 24 travel: 16, then 37, 47, 51, 147.
	/// </summary>
	private void ComputeTotalSteps()
	{
		totalSteps = 0;
		stepSummary = totalSteps.ToString(TextUtil.Culture) + ",";
		totalSteps += primaryCity.GetAstronomyData().GetTotalSteps();
		stepSummary = stepSummary + totalSteps.ToString(TextUtil.Culture) + ",";
		totalSteps += primaryCity.GetObservationData().GetTotalSteps();
		stepSummary = stepSummary + totalSteps.ToString(TextUtil.Culture) + ",";
		totalSteps += backupCity.GetAstronomyData().GetTotalSteps();
		stepSummary = stepSummary + totalSteps.ToString(TextUtil.Culture) + ",";
		totalSteps += backupCity.GetObservationData().GetTotalSteps();
		stepSummary = stepSummary + totalSteps.ToString(TextUtil.Culture) + ",";
		totalSteps += homeCity.GetAstronomyData().GetTotalSteps();
		stepSummary = stepSummary + totalSteps.ToString(TextUtil.Culture) + ",";
		totalSteps += homeCity.GetZoneForecast().GetTotalSteps();
		stepSummary = stepSummary + totalSteps.ToString(TextUtil.Culture) + ",";
		totalSteps += observationCities.Count * observationCities[0].GetObservationData().GetTotalSteps();
		stepSummary = stepSummary + totalSteps.ToString(TextUtil.Culture) + ",";
		totalSteps += regionalCities.Count * (regionalCities[0].GetAstronomyData().GetTotalSteps() + regionalCities[0].GetObservationData().GetTotalSteps());
		stepSummary = stepSummary + totalSteps.ToString(TextUtil.Culture) + ",";
		// Only regional cities lacking astro coordinates get a zone-forecast task, matching the
		// condition in ValidateAll.
		List<LocationInfo> withoutAstro = regionalCities.FindAll(IsMissingAstroCoordinates);
		if (withoutAstro.Count > 0)
		{
			totalSteps += withoutAstro.Count * withoutAstro[0].GetZoneForecast().GetTotalSteps();
			stepSummary = stepSummary + totalSteps.ToString(TextUtil.Culture) + ",";
		}
		totalSteps += travelCities.Count * travelCities[0].GetZoneForecast().GetTotalSteps();
		stepSummary += totalSteps.ToString(TextUtil.Culture);
	}

	/// <summary>
	/// A new worker is created per call, with its handlers attached before RunWorkerAsync starts
	/// Worker_DoWork.
	/// </summary>
	public void StartValidation()
	{
		worker = new BackgroundWorker();
		worker.WorkerSupportsCancellation = true;
		worker.WorkerReportsProgress = true;
		worker.ProgressChanged += Worker_ProgressChanged;
		worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
		worker.DoWork += Worker_DoWork;
		worker.RunWorkerAsync();
	}

	/// <summary>
	/// The task's steps are added to completedSteps even when TrySaveCity fails and the task is
	/// skipped, so the totals stay aligned with ComputeTotalSteps. Returning false after a cancel
	/// request makes ValidateAll stop at the next check.
	/// </summary>
	private bool ValidateTask(WorkerTask task, LocationInfo city)
	{
		currentSteps = task.GetTotalSteps();
		progressLog = progressLog + task.GetPayload() + " " + city.GetAlternateName() + ":" + currentSteps.ToString(TextUtil.Culture) + "--";
		if (editor.TrySaveCity(city))
		{
			task.SetWorker(worker);
			task.Run();
			Thread.Sleep(100);
		}
		completedSteps += currentSteps;
		return !worker.CancellationPending;
	}

	/// <summary>
	/// Stops at the first failing rule and leaves its message in statusMessage; the step total is
	/// computed only once every rule passes.
	/// </summary>
	private bool CheckConfiguration()
	{
		if (!RadarLayer.HasBounds())
		{
			statusMessage = "Radar has not been configured yet.";
			return false;
		}
		if (RadarLayer.GetBounds() != TextUtil.Settings.MapViewport)
		{
			statusMessage = "Radar map location was changed but not applied. The \"Apply Radar Changes\" button in the radar section needs to be clicked.";
			return false;
		}
		if (TextUtil.Settings.RegionalMap == null)
		{
			statusMessage = "Regional map has not been configured yet.";
			return false;
		}
		if (TextUtil.Settings.Outlook == null)
		{
			statusMessage = "Outlook map has not been configured yet.";
			return false;
		}
		if (primaryCity.IsEmpty())
		{
			statusMessage = "Primary Current Conditions City has not been configured yet.";
			return false;
		}
		if (backupCity.IsEmpty())
		{
			statusMessage = "Backup Current Conditions City has not been configured yet.";
			return false;
		}
		// The two current-conditions cities are rejected when their station IDs match.
		if (primaryCity.GetStationId().Equals(backupCity.GetStationId()))
		{
			statusMessage = "Primary Current Conditions City cannot have the same ASOS ID as the backup Current Conditions City.";
			return false;
		}
		if (homeCity.IsEmpty())
		{
			statusMessage = "Home City has not been configured yet.";
			return false;
		}
		if (homeCity.GetDistrictCode() == null || homeCity.GetDistrictCode().Equals(string.Empty))
		{
			statusMessage = "The home city (in the 'Almanac/36 hour forecast segments' section) must have an NWS office code entered.";
			return false;
		}
		if (homeCity.GetCountyId() == null || homeCity.GetCountyId().Equals(string.Empty))
		{
			statusMessage = "The home city (in the 'Almanac/36 hour forecast segments' section) must have a warn county code entered.";
			return false;
		}
		if (regionalCities.Count < 1)
		{
			statusMessage = "There must be at least one regional city.";
			return false;
		}
		if (regionalCities.Exists(IsNewRegionalCity))
		{
			statusMessage = "There is at least one unconfigured Regional city. Make sure all Regional cities have been filled out with valid information.";
			return false;
		}
		// These exact counts, together with the regional minimum above, keep the [0] lookups in
		// ComputeTotalSteps in range.
		if (observationCities.Count != 7)
		{
			statusMessage = "There must be exactly seven Latest Observation cities.";
			return false;
		}
		if (observationCities.Exists(IsUnnamedCity))
		{
			statusMessage = "There is at least one unconfigured Latest Observation city. Make sure all Latest Observation cities have been filled out with valid information.";
			return false;
		}
		if (travelCities.Count != 24)
		{
			statusMessage = "There must be exactly twenty-four Travel cities.";
			return false;
		}
		if (travelCities.Exists(IsNewTravelCity))
		{
			statusMessage = "At least one Travel city has not been configured yet.";
			return false;
		}
		ComputeTotalSteps();
		return true;
	}

	/// <summary>
	/// The expected exception types become a user message with isValid left false; anything else is
	/// kept in failure for Worker_RunWorkerCompleted.
	/// </summary>
	private void Worker_DoWork(object sender, DoWorkEventArgs e)
	{
		Thread.CurrentThread.Priority = ThreadPriority.BelowNormal;
		try
		{
			ValidateAll();
		}
		catch (WebException ex)
		{
			statusMessage = ex.Message;
		}
		catch (NetworkException ex2)
		{
			statusMessage = ex2.Message;
		}
		catch (ContentException ex3)
		{
			statusMessage = ex3.Message;
		}
		catch (ValidationException ex4)
		{
			statusMessage = ex4.Message;
		}
		catch (GameException ex5)
		{
			statusMessage = ex5.Message;
		}
		catch (Exception ex6)
		{
			failure = ex6;
		}
	}

	private void ValidateAll()
	{
		completedSteps = 0;
		if (!CheckConfiguration())
		{
			return;
		}
		editor.SetTitle("Validating Current Conditions City " + primaryCity.GetDisplayName());
		if (!ValidateTask(primaryCity.GetAstronomyData(), primaryCity) || !ValidateTask(primaryCity.GetObservationData(), primaryCity))
		{
			return;
		}
		editor.SetTitle("Validating Current Conditions Backup City " + backupCity.GetDisplayName());
		if (!ValidateTask(backupCity.GetAstronomyData(), backupCity) || !ValidateTask(backupCity.GetObservationData(), backupCity))
		{
			return;
		}
		editor.SetTitle("Validating Home City " + homeCity.GetDisplayName());
		if (!ValidateTask(homeCity.GetAstronomyData(), homeCity) || !ValidateTask(homeCity.GetZoneForecast(), homeCity))
		{
			return;
		}
		foreach (LocationInfo observationCity in observationCities)
		{
			editor.SetTitle("Validating Latest Observations City " + observationCity.GetAlternateName());
			if (!ValidateTask(observationCity.GetObservationData(), observationCity))
			{
				return;
			}
		}
		foreach (LocationInfo regionalCity in regionalCities)
		{
			editor.SetTitle("Validating Regional City " + regionalCity.GetDisplayName());
			// Short-circuiting means the zone-forecast task runs only for regional cities without
			// astro coordinates, and only after their first two tasks succeed.
			if (!ValidateTask(regionalCity.GetAstronomyData(), regionalCity) || !ValidateTask(regionalCity.GetObservationData(), regionalCity) || (!regionalCity.GetHasAstroCoordinates() && !ValidateTask(regionalCity.GetZoneForecast(), regionalCity)))
			{
				return;
			}
		}
		foreach (LocationInfo travelCity in travelCities)
		{
			editor.SetTitle("Validating Travel City " + travelCity.GetAlternateName());
			if (!ValidateTask(travelCity.GetZoneForecast(), travelCity))
			{
				return;
			}
		}
		isValid = true;
	}

	/// <summary>
	/// Only requests cancellation; the running task still completes before ValidateTask sees the
	/// flag. StartValidation must have run first so that worker is set.
	/// </summary>
	public void CancelValidation()
	{
		worker.CancelAsync();
	}

	public string GetStatusMessage()
	{
		return statusMessage;
	}

	public Exception GetFailure()
	{
		return failure;
	}

	public bool HasPassed()
	{
		return isValid;
	}

	/// <summary>
	/// A stored failure is thrown from this handler, so LoadRecord is not called in that case.
	/// </summary>
	private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
	{
		Thread.CurrentThread.Priority = ThreadPriority.Normal;
		editor.SetTitle(string.Empty);
		if (failure != null)
		{
			throw new ApplicationException("Exception occurred during the validation process", failure);
		}
		editor.LoadRecord(this);
	}

	/// <summary>
	/// Adds the running task's share to the finished fraction. Example: total 147, completed 37,
	/// current 5, ProgressPercentage 40: 37/147 ≈ 0.2517 plus 5×0.40/147 ≈ 0.0136 gives 0.2653,
	/// shown as 26.
	/// </summary>
	private void Worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
	{
		if (!worker.CancellationPending)
		{
			// Fires when the per-task counts disagree with ComputeTotalSteps, carrying both logs
			// for comparison.
			if (completedSteps > totalSteps)
			{
				throw new ApplicationException("Completed exceeds total: {" + progressLog + "}, {" + stepSummary + "}");
			}
			double num = (double)completedSteps / (double)totalSteps;
			num += (double)currentSteps * ((double)e.ProgressPercentage / 100.0) / (double)totalSteps;
			editor.SetScreenIndex((int)(100.0 * num));
		}
	}

	private static bool IsMissingAstroCoordinates(LocationInfo city)
	{
		return !city.GetHasAstroCoordinates();
	}

	private static bool IsNewRegionalCity(LocationInfo city)
	{
		return city.IsNewCity();
	}

	/// <summary>
	/// Observation cities count as unconfigured by the placeholder name, while regional and travel
	/// cities use IsNewCity.
	/// </summary>
	private static bool IsUnnamedCity(LocationInfo city)
	{
		return city.GetAlternateName().Equals("<New City>");
	}

	private static bool IsNewTravelCity(LocationInfo city)
	{
		return city.IsNewCity();
	}
}
