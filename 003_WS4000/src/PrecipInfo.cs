/*
 * Fetches a station's monthly precipitation total as one number, keeps it for an hour, and reports
 * it as bad when it is missing, below 0.01 or from an earlier month.
 */
using Microsoft.VisualBasic;
using System;
using System.Globalization;

namespace WS4000
{
    [Serializable]
    public class PrecipInfo
    {
        DateTime nextDL;
        DateTime lastDL;
        double _precipValue;
        string station;

        public double PrecipValue 
        {
            get 
            { 
                return _precipValue; 
            }
        }

        public string Month
        {
            get
            {
                // Takes the second space-separated word of the long date, so the result follows
                // the current culture's date format.
                return lastDL.ToLongDateString().Split(new char[] { ' ' })[1];
            }
        }

        public PrecipInfo(string station)
        {
            this.station = station;
            updateData();
        }

        void updateData()
        {
            // Set before downloading so a failed request leaves -1, which badData treats as bad
            // because it is below 0.01.
            _precipValue = -1;    // -1 = error
           
            WebDownload wd = new WebDownload("https://weather-feed.example/v3/monthlyPrecip/" + station.ToUpper());
            wd.download(false);

            if (!wd.succeeded())
                return;

            // Set only on success, so after a failure shouldUpdate stays true and the next update
            // call downloads again.
            nextDL = DateAndTime.Now.AddHours(1);
            lastDL = DateAndTime.Now;
            _precipValue = Convert.ToDouble(wd.Reply, CultureInfo.InvariantCulture);
        }

        public void update()
        {
            if (Startup.forceUpdate || shouldUpdate())
            {
                updateData();
            }
        }

        public bool badData()
        {
            if (DateTime.Compare(lastDL, DateTime.MinValue) != 0)
                if (DateAndTime.Now.Month == lastDL.Month && !(_precipValue < 0.01))
                    return false;
                else
                    return true;
            return true;
        }

        bool shouldUpdate()
        {
            if (DateTime.Compare(nextDL, DateTime.MinValue) != 0 && DateTime.Compare(DateAndTime.Now, nextDL) <= 0)
                return false;
            else
                return true;
        }
    }
}
