/*
 * Downloads moon phase tables for the current year and the five following years. For each of the
 * four phases, it keeps a sorted array of phase times converted to local time. Each yearly reply
 * is scanned line by line. regPlain picks out lines with four fixed-width columns, and regSeparate
 * splits a filled column into month, day, hour and minute. getPhases and upToDate then take, for
 * each phase, the earliest stored time not before now. A failed download throws its exception,
 * while a reply with too few rows ends loading early and keeps what was already read.
 */
using System;
using System.Text.RegularExpressions;
using Microsoft.VisualBasic;

namespace WS4000
{
    [Serializable()]
    public class MoonData
    {
        private DateTime[] _new;
        private DateTime[] _first;
        private DateTime[] _full;
        private DateTime[] _last;

        public MoonData()
        {
            int newcounter = 0;
            int firstcounter = 0;
            int fullcounter = 0;
            int lastcounter = 0;
            int yearCounter;
            Regex regPlain;
            Regex regSeparate;
            int loopvar;

            yearCounter = DateAndTime.Now.Year;

            // Each array holds up to 75 times. Unused slots stay DateTime.MinValue, which lies in
            // the past and so is never returned by getNextPhaseTime.
            _new = new DateTime[75];
            _first = new DateTime[75];
            _full = new DateTime[75];
            _last = new DateTime[75];

            // Matches a whole line (Multiline makes ^ and $ work per line): four spaces, then four
            // columns separated by four spaces. Each column is either twelve spaces or three
            // letters followed by any nine characters. Filled columns become groups 1 to 4, stored
            // below as new, first quarter, full and last quarter.
            regPlain = new Regex("^ {4}(?:(?: {12})|([a-z]{3}.{9})) {4}" +
                "(?:(?: {12})|([a-z]{3}.{9})) {4}(?:(?: {12})|([a-z]{3}.{9})) " +
                "{4}(?:(?: {12})|([a-z]{3}.{9}))$", RegexOptions.Multiline | RegexOptions.IgnoreCase);
            // Splits a 12-character entry such as "Jan  5 13 42" into month Jan, day 5, hour 13
            // and minute 42, allowing one or two spaces before the day and before the hour.
            regSeparate = new Regex(@"^([a-z]{3}) {1,2}(\d{1,2}) {1,2}(\d{1,2}) (\d{2})$", RegexOptions.IgnoreCase);

            // Runs six times, for offsets 0 through 5 from the current year; the offset also
            // supplies the year in every parsed date.
            for (loopvar = 0; loopvar <= 5; loopvar++)
            {
                WebDownload download = new WebDownload("https://moonphases.example/v3/astro/aa_moonphases.pl?year="
                    + Convert.ToString(yearCounter + loopvar) + "&ZZZ=END");

                download.download(false);

                if (!download.succeeded())
                    throw download.FailEx;

                string reply = download.Reply;

                MatchCollection matchCol = regPlain.Matches(reply);

                // With fewer than 10 matching lines, loading stops without an error and later
                // years are skipped. The return also bypasses the Array.Sort calls below, so the
                // arrays stay in download order.
                if (matchCol.Count < 10)
                    return;

                int yearvar;
                for (yearvar = 0; yearvar <= (matchCol.Count - 1); yearvar++)
                {
                    if (matchCol[yearvar].Groups[1].Success)
                    {
                        // If the entry does not fit regSeparate, its groups are empty and
                        // DateTime.Parse below throws FormatException.
                        Match subMatch = regSeparate.Match(matchCol[yearvar].Groups[1].ToString());

                        string month = subMatch.Groups[1].ToString();
                        string day = subMatch.Groups[2].ToString();
                        string hour = subMatch.Groups[3].ToString();
                        string minute = subMatch.Groups[4].ToString();

                        // Builds text like "Jan 5, <year> 13:42:00" and parses it with the current
                        // culture. The parsed value has Unspecified kind, so ToLocalTime treats it
                        // as UTC when converting.
                        _new[newcounter] = DateTime.Parse(month + " " + day + ", "
                            + Convert.ToString(yearCounter + loopvar) + " " + hour + ":" + minute + ":00").ToLocalTime();

                        newcounter++;
                    }

                    if (matchCol[yearvar].Groups[2].Success)
                    {
                        Match subMatch = regSeparate.Match(matchCol[yearvar].Groups[2].ToString());

                        string month = subMatch.Groups[1].ToString();
                        string day = subMatch.Groups[2].ToString();
                        string hour = subMatch.Groups[3].ToString();
                        string minute = subMatch.Groups[4].ToString();

                        _first[firstcounter] = DateTime.Parse(month + " " + day + ", "
                            + Convert.ToString(yearCounter + loopvar) + " " + hour + ":" + minute + ":00").ToLocalTime();

                        firstcounter++;
                    }

                    if (matchCol[yearvar].Groups[3].Success)
                    {
                        Match subMatch = regSeparate.Match(matchCol[yearvar].Groups[3].ToString());

                        string month = subMatch.Groups[1].ToString();
                        string day = subMatch.Groups[2].ToString();
                        string hour = subMatch.Groups[3].ToString();
                        string minute = subMatch.Groups[4].ToString();

                        _full[fullcounter] = DateTime.Parse(month + " " + day + ", "
                            + Convert.ToString(yearCounter + loopvar) + " " + hour + ":" + minute + ":00").ToLocalTime();

                        fullcounter++;
                    }

                    if (matchCol[yearvar].Groups[4].Success)
                    {
                        Match subMatch = regSeparate.Match(matchCol[yearvar].Groups[4].ToString());

                        string month = subMatch.Groups[1].ToString();
                        string day = subMatch.Groups[2].ToString();
                        string hour = subMatch.Groups[3].ToString();
                        string minute = subMatch.Groups[4].ToString();

                        _last[lastcounter] = DateTime.Parse(month + " " + day + ", "
                            + Convert.ToString(yearCounter + loopvar) + " " + hour + ":" + minute + ":00").ToLocalTime();

                        lastcounter++;
                    }
                }
            }

            // Sorting moves the unused MinValue slots to the front and puts real times in
            // ascending order. getNextPhaseTime relies on that order to return the nearest
            // upcoming time.
            Array.Sort(_new);
            Array.Sort(_first);
            Array.Sort(_full);
            Array.Sort(_last);
        }

        public MoonPhase[] getPhases()
        {
            MoonPhase[] tmpAry = new MoonPhase[4];

            MoonPhase newMoon = new MoonPhase("New", getNextPhaseTime(ref _new));
            MoonPhase firstQuarter = new MoonPhase("First", getNextPhaseTime(ref _first));
            MoonPhase fullMoon = new MoonPhase("Full", getNextPhaseTime(ref _full));
            MoonPhase lastQuarter = new MoonPhase("Last", getNextPhaseTime(ref _last));

            tmpAry[0] = newMoon;
            tmpAry[1] = firstQuarter;
            tmpAry[2] = fullMoon;
            tmpAry[3] = lastQuarter;

            // Sorting uses MoonPhase.CompareTo, so the next phase to occur comes first. A phase
            // with no future time carries MinValue and sorts to the front.
            Array.Sort(tmpAry);

            return tmpAry;
        }

        public bool upToDate()
        {
            // Returns false as soon as any one phase has no stored time at or after now.
            if ((DateTime.Compare(getNextPhaseTime(ref _new), DateTime.MinValue) == 0)
                   || (DateTime.Compare(getNextPhaseTime(ref _first), DateTime.MinValue) == 0) 
                   || (DateTime.Compare(getNextPhaseTime(ref _full), DateTime.MinValue) == 0) 
                   || (DateTime.Compare(getNextPhaseTime(ref _last), DateTime.MinValue) == 0))
                return false;
            else
                return true;
        }

        /// <summary>
        /// Scans linearly and returns the first element at or after now. On a sorted array this is
        /// the next occurrence, and MinValue means none remains.
        /// </summary>
        private DateTime getNextPhaseTime(ref DateTime[] pa)
        {
            int last = pa.GetUpperBound(0);
            int x;

            for (x = 0; x <= last; x++)
            {
                if (DateTime.Compare(pa[x], DateAndTime.Now) >= 0)
                {
                    return pa[x];
                }
            }

            return DateTime.MinValue;
        }
    }
}
