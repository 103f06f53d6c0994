/*
 * Validates a stored setup of locations, maps and radar on a background thread and reports the
 * outcome through an IItemHandler. Start launches a BackgroundWorker whose DoWork runs
 * ValidateAll. ValidateAll first runs the quick checks in ValidateConfiguration, which on success
 * also sizes progress with ComputeTotalSteps, and then runs each city's jobs in a fixed order
 * through ValidateJob. ProgressChanged turns completedSteps, currentJobSteps and the running job's
 * percent into an overall percent. RunWorkerCompleted either rethrows an unexpected failure or
 * hands this instance to the handler, whose getters then expose passed, statusMessage and
 * exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Threading;

/// <summary>
/// This class is used to validate that all configured city information is correct.
/// </summary>
sealed class ConfigurationValidator {
	/// <summary>
	/// Set to true only at the end of ValidateAll, after every job has run without cancellation; a
	/// failed check, a cancel or a caught exception leaves it false.
	/// </summary>
	private bool passed;
	private string statusMessage; //Message describing why the validation failed.
	private CloneableList<Location> regionalCities;
	private CloneableList<Location> observationCities;
	private CloneableList<Location> travelCities;
	private Location primaryCity;
	private Location backupCity;
	private Location homeCity;
	private BackgroundWorker worker;
	/// <summary>
	/// Holds only exceptions outside the types caught in worker_DoWork; worker_RunWorkerCompleted
	/// rethrows it wrapped in an ApplicationException.
	/// </summary>
	private Exception exception;
	private IItemHandler handler;
	/// <summary>
	/// Sum of the steps of jobs already finished or skipped; progress is this over totalSteps.
	/// </summary>
	private int completedSteps;
	private int totalSteps;
	/// <summary>
	/// Step count of the job now running, used to weight that job's own percent in
	/// worker_ProgressChanged.
	/// </summary>
	private int currentJobSteps;
	/// <summary>
	/// Both traces feed only the message of the completed-exceeds-total exception in
	/// worker_ProgressChanged.
	/// </summary>
	private string totalsTrace;
	private string jobsTrace;

	public ConfigurationValidator(Location primary, Location backup, Location home, CloneableList<Location> regional, CloneableList<Location> observations, CloneableList<Location> travel, IItemHandler itemHandler) {
		primaryCity = primary;
		backupCity = backup;
		homeCity = home;
		regionalCities = regional;
		observationCities = observations;
		travelCities = travel;
		handler = itemHandler;
		statusMessage = String.Empty;
	}

	/// <summary>
	/// Computes the total number of steps of all jobs, used for progress reporting, and keeps the running totals in totalsTrace.
	/// </summary>
	private void ComputeTotalSteps() {
		// The sum must follow the same jobs as ValidateAll, or completedSteps can pass totalSteps
		// and throw during progress. Each list adds Count times the first element's step count, so
		// every element's job is taken to have the same steps. The [0] lookups rely on
		// ValidateConfiguration having already required at least one regional city, 7 observation
		// cities and 24 travel cities. For example, 7 observation cities at 3 steps each add 21.
		totalSteps = 0;
		totalsTrace = totalSteps.ToString(DrawHelper.Culture) + ",";
		totalSteps += primaryCity.GetAstroData().GetTotalSteps();
		totalsTrace = totalsTrace + totalSteps.ToString(DrawHelper.Culture) + ",";
		totalSteps += primaryCity.GetObservation().GetTotalSteps();
		totalsTrace = totalsTrace + totalSteps.ToString(DrawHelper.Culture) + ",";
		totalSteps += backupCity.GetAstroData().GetTotalSteps();
		totalsTrace = totalsTrace + totalSteps.ToString(DrawHelper.Culture) + ",";
		totalSteps += backupCity.GetObservation().GetTotalSteps();
		totalsTrace = totalsTrace + totalSteps.ToString(DrawHelper.Culture) + ",";
		totalSteps += homeCity.GetAstroData().GetTotalSteps();
		totalsTrace = totalsTrace + totalSteps.ToString(DrawHelper.Culture) + ",";
		totalSteps += homeCity.GetZoneForecast().GetTotalSteps();
		totalsTrace = totalsTrace + totalSteps.ToString(DrawHelper.Culture) + ",";
		totalSteps += observationCities.Count*observationCities[0].GetObservation().GetTotalSteps();
		totalsTrace = totalsTrace + totalSteps.ToString(DrawHelper.Culture) + ",";
		totalSteps += regionalCities.Count*(regionalCities[0].GetAstroData().GetTotalSteps() + regionalCities[0].GetObservation().GetTotalSteps());
		totalsTrace = totalsTrace + totalSteps.ToString(DrawHelper.Culture) + ",";
		// Only regional cities without astro enabled run a zone forecast job, which matches the
		// continue in ValidateAll; the Count check keeps group2List[0] from failing on an empty
		// list.
		List<Location> group2List = regionalCities.FindAll(item => !item.GetAstroEnabled());
		if (group2List.Count > 0) {
			totalSteps += group2List.Count*group2List[0].GetZoneForecast().GetTotalSteps();
			totalsTrace = totalsTrace + totalSteps.ToString(DrawHelper.Culture) + ",";
		}
		totalSteps += travelCities.Count*travelCities[0].GetZoneForecast().GetTotalSteps();
		totalsTrace = totalsTrace + totalSteps.ToString(DrawHelper.Culture);
	}

	/// <summary>
	/// Calls asynchronously to the ValidateAll function to validate city information
	/// </summary>
	public void Start() {
		worker = new BackgroundWorker();
		worker.WorkerSupportsCancellation = true;
		worker.WorkerReportsProgress = true;
		worker.ProgressChanged += new ProgressChangedEventHandler(worker_ProgressChanged);
		worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);
		worker.DoWork += new DoWorkEventHandler(worker_DoWork);
		worker.RunWorkerAsync();
	}

	/// <summary>
	/// Runs the given job for the given city if the handler accepts the city. Returns false if the validation was cancelled.
	/// </summary>
	/// <param name="job"></param>
	/// <param name="city"></param>
	/// <returns></returns>
	private bool ValidateJob(ProgressJob job, Location city) {
		// The steps are recorded before the handler is asked, so a city the handler declines still
		// counts as complete and progress still reaches the total.
		currentJobSteps = job.GetTotalSteps();
           string a = jobsTrace;
		jobsTrace = a + job.GetNote() + " " + city.GetName() + ":" + currentJobSteps.ToString(DrawHelper.Culture) + "--";
           // When TryProcess returns false the job is skipped, not failed.
           if (this.handler.TryProcess(city))
           {
               job.SetWorker(this.worker);
               job.Execute();
               Thread.Sleep(100);
           }
		completedSteps += currentJobSteps;
		// A false result makes ValidateAll return at once and leaves passed false.
		return !worker.CancellationPending;
	}

	/// <summary>
	/// This validates that the set of cities is complete, and that each city has all its required information entered. It also validates that the radar and maps have been configured. If the radar has not been configured, or has been configured but not applied, it will return false. No data is downloaded here.
	/// </summary>
	/// <returns></returns>
       private bool ValidateConfiguration()
       {
           // Checks run in this order and the first failure sets statusMessage and stops
           // validation, so the user sees one problem at a time.
           if (!RadarLayer.HasViewportSize())
           {
           statusMessage = "Radar has not been configured yet.";
           return false;
           }
           if (RadarLayer.GetViewport() != DrawHelper.Data.ViewBounds)
           {
			statusMessage = "Radar map location was changed but not applied. The \"Apply Radar Changes\" button in the radar section needs to be clicked.";
			return false;
           }
           if (DrawHelper.Data.RegionalMap == null)
           {
           statusMessage = "Regional map has not been configured yet.";
           return false;
           }
           if (DrawHelper.Data.OutlookMap == null)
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
		if (primaryCity.GetStationCode().Equals(backupCity.GetStationCode()))
		{
			statusMessage = "Primary Current Conditions City cannot have the same ASOS ID as the backup Current Conditions City.";
			return false;
		}
		if (homeCity.IsEmpty())
           {
           statusMessage = "Home City has not been configured yet.";
           return false;
           }
           if ((homeCity.GetTimeZone() == null) || homeCity.GetTimeZone().Equals(String.Empty))
           {
			statusMessage = "The home city (in the 'Almanac/36 hour forecast segments' section) must have an NWS office code entered.";
			return false;
           }
           if ((homeCity.GetCountyCode() == null) || homeCity.GetCountyCode().Equals(String.Empty))
           {
			statusMessage = "The home city (in the 'Almanac/36 hour forecast segments' section) must have a warn county code entered.";
			return false;
           }
           if (regionalCities.Count < 1)
           {
           statusMessage = "There must be at least one regional city.";
           return false;
           }

       	if (regionalCities.Exists(item => item.IsNewCity()))
		{
			statusMessage = "There is at least one unconfigured Regional city. Make sure all Regional cities have been filled out with valid information.";
			return false;
		}
		if (observationCities.Count != 7)
		{
			statusMessage = "There must be exactly seven Latest Observation cities.";
			return false;
		}
		// Observation cities are detected as unconfigured by their placeholder name, whereas
		// regional and travel cities use IsNewCity.
		if (observationCities.Exists(item => item.GetName().Equals("<New City>")))
		{
			statusMessage = "There is at least one unconfigured Latest Observation city. Make sure all Latest Observation cities have been filled out with valid information.";
			return false;
		}
		if (travelCities.Count != 24)
		{
			statusMessage = "There must be exactly twenty-four Travel cities.";
			return false;
		}
		if (travelCities.Exists(item => item.IsNewCity()))
		{
			statusMessage = "At least one Travel city has not been configured yet.";
			return false;
		}
		// Runs only after the count checks above, so the [0] lookups inside it have elements.
		ComputeTotalSteps();
		return true;
	}

	/// <summary>
	/// The function that does the actual validation work. It must run asynchronously since this can take a while.
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	private void worker_DoWork(object sender, DoWorkEventArgs e) {
		// The priority is restored in worker_RunWorkerCompleted.
		Thread.CurrentThread.Priority = ThreadPriority.BelowNormal;
		try
		{
			// Any of the exception types caught below becomes the statusMessage shown to the user,
			// and passed stays false.
			ValidateAll();
		}
		catch (System.Net.WebException webException)
		{
			statusMessage = webException.Message;
		}
		catch (NetworkException networkException)
		{
			statusMessage = networkException.Message;
		}
		catch (ContentException contentException)
		{
			statusMessage = contentException.Message;
		}
		catch (ValidationException validationException)
		{
			statusMessage = validationException.Message;
		}
		catch (GameException gameException)
		{
			statusMessage = gameException.Message;
		}
		catch (Exception otherException)
		{
			// No message is set here; the failure surfaces when worker_RunWorkerCompleted throws.
			exception = otherException;
		}
	}

	/// <summary>
	/// This function validates the configuration and then runs every city's jobs, calling the ValidateJob function for each one.
	/// </summary>
	private void ValidateAll() {
		// Reset so that a second run starts its progress from zero.
		completedSteps = 0;
		if (!ValidateConfiguration()) {
			return;
		}

		handler.SetCaption("Validating Current Conditions City " + primaryCity.GetDisplayLocation());
		if (!ValidateJob(primaryCity.GetAstroData(), primaryCity)) {
			return;
		}
		if (!ValidateJob(primaryCity.GetObservation(), primaryCity)) {
			return;
		}

		handler.SetCaption("Validating Current Conditions Backup City " + backupCity.GetDisplayLocation());
		if (!ValidateJob(backupCity.GetAstroData(), backupCity)) {
			return;
		}
		if (!ValidateJob(backupCity.GetObservation(), backupCity)) {
			return;
		}

		handler.SetCaption("Validating Home City " + homeCity.GetDisplayLocation());
		if (!ValidateJob(homeCity.GetAstroData(), homeCity)) {
			return;
		}
		if (!ValidateJob(homeCity.GetZoneForecast(), homeCity)) {
			return;
		}

		foreach (Location city in observationCities) {
			handler.SetCaption("Validating Latest Observations City " + city.GetName());
			if (!ValidateJob(city.GetObservation(), city)) {
				return;
			}
		}

		foreach (Location city in regionalCities) {
			handler.SetCaption("Validating Regional City " + city.GetDisplayLocation());
			if (!ValidateJob(city.GetAstroData(), city)) {
				return;
			}
			if (!ValidateJob(city.GetObservation(), city)) {
				return;
			}
			// Astro-enabled regional cities skip the zone forecast job, matching group2List in
			// ComputeTotalSteps.
			if (city.GetAstroEnabled()) {
				continue;
			}
			if (!ValidateJob(city.GetZoneForecast(), city)) {
				return;
			}
		}

		foreach (Location city in travelCities) {
			handler.SetCaption("Validating Travel City " + city.GetName());
			if (!ValidateJob(city.GetZoneForecast(), city)) {
				return;
			}
		}

		// Reached only when every job in every group finished without a cancel.
		passed = true;
	}

	public void Cancel() {
		// Needs Start to have run first, because Start creates worker. The cancel takes effect
		// only when the next ValidateJob returns, not in the middle of a job.
		worker.CancelAsync();
	}

	public string GetStatusMessage() {
		return statusMessage;
	}

	public Exception GetException() {
		return exception;
	}

	public bool PassedValidation() {
		return passed;
	}

	private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
		Thread.CurrentThread.Priority = ThreadPriority.Normal;

		handler.SetCaption(string.Empty);
		if (exception != null) {
			// Thrown from the completion handler, so the handler is not given the result in this
			// case.
			throw new ApplicationException("Exception occurred during the validation process", exception);
		}
		// The handler gets this instance; its PassedValidation, GetStatusMessage and GetException
		// hold the outcome. A cancelled run has passed false and an empty statusMessage.
		handler.SetItem(this);
	}

	private void worker_ProgressChanged(object sender, ProgressChangedEventArgs e) {
		if (!worker.CancellationPending) {
			// A sum that goes past the total means ComputeTotalSteps and ValidateAll disagree on
			// the jobs, and both traces show where.
			if (completedSteps > totalSteps) {
				throw new ApplicationException("Completed exceeds total: {" + jobsTrace + "}, {" + totalsTrace + "}");
			}

			// Example: totalSteps 100, completedSteps 40, and a 10-step job at 50 percent give
			// 0.40 + 10*0.5/100 = 0.45, so the index is set to 45.
			double progress = ((double)completedSteps)/((double)totalSteps);
			progress += ((((double)currentJobSteps)*(((double)e.ProgressPercentage)/100))/((double)totalSteps));
			handler.SetSelectedIndex((int)(100*progress));
		}
	}
}
