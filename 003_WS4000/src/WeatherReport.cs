/*
 * Holds one weather observation: temperature, dewpoint, wind, ceiling, conditions, barometer,
 * visibility and the report and download times. Clone returns a new instance filled field by
 * field, so a caller can keep a snapshot while the original changes.
 */
using System;

namespace WS4000
{
    /// <summary>
    /// Serializable so whole reports can be written out and read back with the .NET serializers.
    /// </summary>
    [Serializable()]
    public class WeatherReport : ICloneable
    {
        private double tempVar;
	    private double dewpointVar;
	    private string stationVar;
		private double windDirVar;
		private int windSpeedVar;
		private int windGustVar;
		private int ceilingVar;
		private string conditionsVar;
        private string currentConditionsVar;
		private string fileNameVar;
		private string abrvConds;
        private string barometerVar;
        private string visibilityVar;
	    private DateTime reportTime;
	    private DateTime downloadedTime;
        private string debugVar;
        private string remarks;
        private string bIndVar;

        /// <summary>
        /// Bit flags: ALL is 31 = 1 + 2 + 4 + 8 + 16, the union of every flag.
        /// </summary>
        private enum Data
	    {
		    NONE = 0, TIME = 1, WIND = 2, VIS = 4,
		    TEMP = 8, BAROMETER = 16, ALL = 31
	    }

        /// <summary>
        /// Returns the result of the private MemberwiseClone below, which is also what the
        /// ICloneable.Clone path gets.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }

        object ICloneable.Clone()
        {
            return this.Clone();
        }
        /// <summary>
        /// Copies every field by assignment into a new instance; strings are immutable and the rest
        /// are value types, so the copy shares no mutable state.
        /// </summary>
        private object MemberwiseClone()
        {
            WeatherReport tWR = new WeatherReport();
            tWR.currentConditionsVar = currentConditionsVar;
            tWR.visibilityVar = visibilityVar;
            tWR.ceilingVar = ceilingVar;
            tWR.barometerVar = barometerVar;
            tWR.bIndVar = bIndVar;
            tWR.tempVar = tempVar;
            tWR.dewpointVar = dewpointVar;
            tWR.stationVar = stationVar;
            tWR.windDirVar = windDirVar;
            tWR.windSpeedVar = windSpeedVar;
            tWR.windGustVar = windGustVar;
            tWR.conditionsVar = conditionsVar;
            tWR.fileNameVar = fileNameVar;
            tWR.abrvConds = abrvConds;
            tWR.reportTime = reportTime;
            tWR.downloadedTime = downloadedTime;
            tWR.debugVar = debugVar;
            tWR.remarks = remarks;
            return (tWR);
        }

        /// <summary>
        /// Fields keep their CLR defaults here (0, null, DateTime.MinValue); the sentinel values
        /// come only from initVars.
        /// </summary>
        public WeatherReport()
        {
        }

        /// <summary>
        /// Resets every field except the station, times and debug text to its "no data" value.
        /// </summary>
        private void initVars()
        {
            // -100 for ceiling, temperature and dewpoint and -1 for wind speed and direction mark
            // missing readings, while a gust of 0 reads as no gust.
            ceilingVar = -100;
            tempVar = -100; dewpointVar = -100;
            windSpeedVar = -1; windDirVar = -1;
            windGustVar = 0; conditionsVar = string.Empty;
            currentConditionsVar = string.Empty;
            fileNameVar = string.Empty; abrvConds = string.Empty;
            barometerVar = string.Empty; visibilityVar = string.Empty;
            bIndVar = string.Empty; remarks = string.Empty;
        }
    }
}
