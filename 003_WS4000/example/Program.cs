// Example caller of WS4000.dll: builds a city and a config, saves and reloads them as an old
// config file, and fetches moon phases, a nowcast, monthly precipitation and radar frames from
// the address the FeedBaseUrl setting names (stubs/feed serving example/data).
using System;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using WS4000;

namespace WS4000Example
{
    internal static class Program
    {
        private static void Main()
        {
            // The constructor with a station fetches the station's monthly precipitation.
            CityClass city = new CityClass("Springfield", "IL", "KSPI", "051");
            ConfigData config = new ConfigData();
            config.extTitle = "Central Illinois";
            config.homeCity = city;
            config.ccCity = city;
            config.obsCities.addCity(city);
            config.radarStation = "kilx";

            config.moon = new MoonData();
            config.localUpdate = new NowCastData(city.State, city.Zone);
            config.localRadar = fetchFrames(config.radarStation);

            // An old config file: the whole ConfigData through a BinaryFormatter.
            using (FileStream file = new FileStream("config.dat", FileMode.Create))
                new BinaryFormatter().Serialize(file, config);
            using (FileStream file = new FileStream("config.dat", FileMode.Open))
                config = (ConfigData)new BinaryFormatter().Deserialize(file);

            city = config.homeCity;
            Console.WriteLine("City: " + city.listBoxText() + ", station " + city.ASOS_ID + ", zone " + city.Zone);
            Console.WriteLine("Precipitation in " + city.PrecipInfo.Month + ": " + city.PrecipInfo.PrecipValue + " in");
            foreach (MoonPhase phase in config.moon.getPhases())
                Console.WriteLine("Moon " + phase.phase + ": " + phase.time);
            Console.WriteLine("Nowcast (current: " + config.localUpdate.nowcastIsCurrent() + "): "
                + config.localUpdate.nowCastText);
            ObjCollection frames = config.localRadar.imageCollection();
            for (int x = 0; x <= frames.last(); x++)
            {
                Image frame = (Image)frames.getObj(x);
                Console.WriteLine("Radar frame " + (x + 1) + ": " + frame.Width + "x" + frame.Height);
            }
        }

        private static RadarData fetchFrames(string station)
        {
            ThreadMarshalForm form = new StatusForm();
            IntPtr handle = form.Handle; // BeginInvoke needs the window handle
            RadarData radar = new RadarJob(station, ref form).fetch();
            Application.DoEvents(); // delivers the status lines
            return radar;
        }
    }

    /// <summary>
    /// Prints the status lines a WorkerThread posts.
    /// </summary>
    internal class StatusForm : ThreadMarshalForm
    {
        public override void processThreadMsg(ref object[] parms)
        {
            if ((string)parms[0] == "statusmsg")
                Console.WriteLine("Radar: " + parms[1]);
        }
    }

    /// <summary>
    /// Fetches one station's radar frames; RadarData reports its progress through the job.
    /// </summary>
    internal class RadarJob : WorkerThread
    {
        private string station;
        private RadarData radar;

        public RadarJob(string station, ref ThreadMarshalForm form) : base("radar", ref form)
        {
            this.station = station;
        }

        protected override void beginwork()
        {
            WorkerThread job = this;
            radar = new RadarData(station, ref job);
        }

        /// <summary>
        /// Runs the work on the caller's thread: StartThread locks Startup.config, which only the
        /// WS4000 program itself sets.
        /// </summary>
        public RadarData fetch()
        {
            beginwork();
            return radar;
        }
    }
}
