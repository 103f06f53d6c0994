using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Text.RegularExpressions;

namespace WS4000
{
    [Serializable]
    public class NowCastData
    {
        /*********************************
         * NowCastData - holds NWS NWWS-DD NowCast data
         *********************************/

        /*
         * all times are given in UTC and converted with localTimeFromUTC
         */
        string     _data;
        DateTime   _expireTime;
        DateTime   downloadedAt;

        public string nowCastText { get { return _data; } }

        //time to read official nowcast
        public NowCastData(string state,string zone)
        {
            _data = null;
            state = state.ToLower();
            string filename = state + "/" + state + "z" + zone + ".txt";
            var sProcess = new WebDownload("https://weather-feed.example/v3/nowcast/" + filename);

            sProcess.download(false);
            if (sProcess.succeeded())
            {
                var forecastText = sProcess.Reply;
                downloadedAt = DateAndTime.Now;
                _data = forecastText;
                // The Expires line is read as yyyyMMddHHmm, so "Expires:202403151830;" gives the
                // 15th at 18:30 UTC. If no such line exists the groups are empty and the
                // conversion throws.
                Match numbers = Regex.Match(forecastText, @"^Expires:(\d{4})(\d{2})(\d{2})(\d{2})(\d{2});", RegexOptions.Multiline);
                _expireTime = new DateTime(
                    Conversions.ToInteger(numbers.Groups[1].ToString()),   // year
                    Conversions.ToInteger(numbers.Groups[2].ToString()),   // month
                    Conversions.ToInteger(numbers.Groups[3].ToString()),   // day
                    Conversions.ToInteger(numbers.Groups[4].ToString()),   // hour
                    Conversions.ToInteger(numbers.Groups[5].ToString()),   // min
                    00);                                                      // sec
                // Captures the text after ".NOW..." up to a line starting "&&" or a "$$" line,
                // skipping any leading non-capital text such as a time stamp.
                Regex re = new Regex(@"^\.NOW\.{3}(?:[^A-Z]+?)?(.+?)(?:(?=^^&&)|(?=\n+? ?\$\$))", RegexOptions.Multiline | RegexOptions.Singleline);
                _data = re.Match(forecastText).Groups[1].ToString();
                // Line breaks become spaces so the forecast reads as one paragraph; Trim runs
                // before "\r" removal, so a trailing "\r" can leave one space at the end.
                _data = _data.Replace("\n", " ");
                _data = _data.Trim();
                _data = _data.Replace("\r", "");
            }
            else if (sProcess.notFound())
            {
                // _data stays null here, so nowcastIsCurrent returns false and the caller falls
                // back to the regular forecast.
                return; // switch to default forecast if no nowcast exists
            }
            else    // error != 404 not found (timeout, dns, etc)
            {
                // Any failure other than 404 reaches the caller; only "no nowcast exists" is
                // treated as normal.
                throw sProcess.FailEx;
            }
        }

        public bool nowcastIsCurrent()
        {
            //return true if DateTime.now is before modified NowCast's expiration date, or if debug mode is active
            if ((_data == null) || (DateTime.Compare(DateAndTime.Now, Startup.localTimeFromUTC(_expireTime)) >= 0 && !Startup.debug))
                return false;

            return true;
        }

        public bool shouldReCheck()
        {
            // True once more than 5 minutes have passed since the last successful download; if no
            // download ever succeeded, downloadedAt is DateTime.MinValue and this is always true.
            return DateTime.Compare(DateAndTime.Now, downloadedAt.AddMinutes(5)) > 0;
        }
    }
}
