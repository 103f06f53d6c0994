/*
 * Downloads radar imagery for one lower-cased station code, either the single latest image or
 * every frame named in a remote list, and records when the download finished. The frame
 * constructor reports progress through the worker thread and keeps the frames in an ObjCollection
 * sized to the list. isCurrent uses the recorded time and whichever images exist to decide whether
 * the data may still be shown.
 */
using Microsoft.VisualBasic;
using System;
using System.Drawing;
using System.Linq;

namespace WS4000
{
    [Serializable]
    public class RadarData
    {
        DateTime _imageDate;
        ObjCollection _images;
        Image _latestImage;
        string _station;

        public string radarStation { get { return _station; } }

        //only want to download current radar for radar*.png
        public RadarData(string radarCode)
        {
            radarCode = radarCode.ToLower();
            _station = radarCode;
            downloadCurrent();
        }

        public RadarData(string radarCode, ref WorkerThread workThd)
        {
            radarCode = radarCode.ToLower();
            _station = radarCode;
            downloadFrames(ref workThd);
        }

        void downloadCurrent()
        {
            var radarDL = new WebDownload("https://weather-feed.example/v3/radar/" + _station + "/latest.gif");

            // Failure throws RadarException carrying the download's error message, so construction
            // fails instead of leaving no image.
            radarDL.download(true);
            if (radarDL.succeeded())
            {
                _latestImage = radarDL.Image;
                _imageDate = DateAndTime.Now;
            }
            else
                throw new RadarException("Radar download failed: " + radarDL.FailEx.Message);
        }

        void downloadFrames(ref WorkerThread workThd)
        {
            var currentRadar = new WebDownload("https://weather-feed.example/v3/radar/" + _station + "/frames.txt");

            workThd.updateStatus("Attempting to fetch the radar list from the NWS server...");
            currentRadar.download(false);
            if (currentRadar.succeeded())
            {
                // One frame path per line; the capacity equals the line count, so blank lines,
                // which are skipped, only leave spare slots.
                var images = currentRadar.Reply.Split('\n');
                _images = new ObjCollection(images.GetUpperBound(0) + 1); // max possible frame collection
                workThd.updateStatus("Successfully obtained the radar list, now attempting to download the frames...");
                var loopTo = images.GetUpperBound(0);
                for (int x = 0, loopTo1 = loopTo; x <= loopTo1; x++)
                {
                    if ((images[x]) != "")
                    {
                        workThd.updateStatus("Downloading frame " + (x + 1) + " of " + (images.GetUpperBound(0)) + "...");
                        var radarFrame = new WebDownload("https://weather-feed.example/v3/radar/" + images[x]);
                        radarFrame.download(true);
                        // One failed frame discards the frames already fetched and aborts with
                        // RadarException.
                        if (!radarFrame.succeeded())
                        {
                            _images = null;
                            throw new RadarException("Radar download failed: " + radarFrame.FailEx.Message);
                        }
                        _images.add(radarFrame.Image);
                    }
                }
                // Any null frame in the stored range also discards the whole set, but returns
                // without throwing and without setting _imageDate.
                var lastLoop = _images.last();
                var loopTo2 = lastLoop;
                for (int x = 0, loopTo3 = loopTo2; x <= loopTo3; x++)
                {
                    if (_images.getObj(x) == null)
                    {
                        _images = null;
                        return;
                    }
                }
                // Recorded only after every frame is in place, so isCurrent stays false for an
                // incomplete set.
                _imageDate = DateAndTime.Now;
            }
            else
            {
                // A failed list download is only reported as status; _images stays null and no
                // exception is thrown.
                workThd.updateStatus("Download failed: " + currentRadar.FailEx.Message);
            }
        }

        public ObjCollection imageCollection()
        {
            return _images;
        }

        public Image lastestRadar()
        {
            return _latestImage;
        }

        // both current and non-current should be deleted before next download
        public bool isCurrent()
        {
            //return false if radar is older than 20 minutes or no image has been downloaded
            if (DateTime.Compare(_imageDate, DateTime.MinValue) == 0 || (_latestImage == null && _images == null) || (DateTime.Compare(_imageDate.AddMinutes(20), DateAndTime.Now) <= 0 && !Startup.debug))
                return false;

            // With images fetched exactly 20 minutes ago the comparison gives zero, so the radar
            // already counts as stale; debug mode skips only this age check.
            return true; //return true if radar is current
        }
    }
    class RadarException : ApplicationException
    {
        public RadarException(string msg) : base(msg)
        {
        }
    }
}
