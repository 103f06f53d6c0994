/*
 * Turns a configured weather product into its display scene by matching the product's name. It
 * attaches the data jobs the scene depends on and sets the scene's sound asset from the product's
 * selected item. Most branches take the scene duration from the product's poll interval. Products
 * built from a list add one job per configured location, in list order.
 */
using System.Collections.Generic;

internal static class ForecastBuilder {
    public static BannerScene CreateSection(this WeatherProduct product) {
        BannerScene scene = null;
        switch (product.GetName()) {
        // Current conditions depends on astro data for both the conditions location and the nearby
        // location.
        case "Current Conditions":
            scene = new CurrentConditionsScreen2();
            scene.SetDuration(product.GetPollInterval());
            scene.GetItems().Add(DrawHelper.Data.ConditionsLocation.GetAstroData());
            scene.GetItems().Add(DrawHelper.Data.NearbyLocation.GetAstroData());
            break;
        case "Almanac":
            // The almanac scene gets the shared almanac data followed by the primary location's
            // astro data.
            scene = new AlmanacPanel();
            scene.SetDuration(product.GetPollInterval());
            scene.GetItems().Add(DrawHelper.Data.AlmanacData);
            scene.GetItems().Add(DrawHelper.Data.PrimaryLocation.GetAstroData());
            break;
        case "Extended Forecast":
            scene = new ExtendedForecastScreen();
            scene.SetDuration(product.GetPollInterval());
            scene.GetItems().Add(DrawHelper.Data.PrimaryLocation.GetZoneForecast());
            break;
        // Adds one observation job for each observation location.
        case "Latest Observations":
            scene = new LatestObservationsScreen();
            scene.SetDuration(product.GetPollInterval());
            List<ProgressJob> observationItems = scene.GetItems();
            CloneableList<Location> observationLocations = DrawHelper.Data.ObservationLocations;
            observationItems.AddRange(observationLocations.ConvertAll<ProgressJob>(location => location.GetObservation()));
            break;
        case "Local Forecast":
            scene = new LocalForecastScreen();
            scene.SetDuration(product.GetPollInterval());
            scene.GetItems().Add(DrawHelper.Data.PrimaryLocation.GetZoneForecast());
            break;
        case "Local Update":
            scene = new LocalUpdateScreen();
            scene.SetDuration(product.GetPollInterval());
            scene.GetItems().Add(DrawHelper.Data.LocalUpdate);
            break;
        case "Outlook":
            scene = new OutlookScreen();
            scene.SetDuration(product.GetPollInterval());
            scene.GetItems().Add(DrawHelper.Data.Outlook);
            break;
        // Current radar and local radar share RadarLayer2 and are told apart by the constructor
        // flag.
        case "Current Radar":
            scene = new RadarLayer2(true);
            scene.SetDuration(product.GetPollInterval());
            scene.GetItems().Add(DrawHelper.Data.CurrentRadar);
            break;
        case "Local Radar":
            scene = new RadarLayer2(false);
            scene.SetDuration(product.GetPollInterval());
            scene.GetItems().Add(DrawHelper.Data.LocalRadar);
            break;
        case "Regional Forecast":
            scene = new RegionalForecastScreen(true);
            scene.SetDuration(product.GetPollInterval());
            List<ProgressJob> forecastItems = scene.GetItems();
            List<Location> regionalLocations = DrawHelper.Data.RegionalLocations.AsList();
            // Only locations whose astro flag is off contribute zone forecasts to the regional
            // forecast.
            List<Location> forecastLocations = regionalLocations.FindAll(location => !location.GetAstroEnabled());
            forecastItems.AddRange(forecastLocations.ConvertAll<ProgressJob>(location => location.GetZoneForecast()));
            break;
        case "Regional Observations":
            scene = new RegionalForecastScreen(false);
            scene.SetDuration(product.GetPollInterval());
            // Astro data for every regional location is added first and their observations after,
            // so the items list holds all astro jobs before any observation job.
            List<ProgressJob> astroItems = scene.GetItems();
            CloneableList<Location> astroLocations = DrawHelper.Data.RegionalLocations;
            astroItems.AddRange(astroLocations.ConvertAll<ProgressJob>(location => location.GetAstroData()));
            List<ProgressJob> regionalObservationItems = scene.GetItems();
            CloneableList<Location> regionalObservationLocations = DrawHelper.Data.RegionalLocations;
            regionalObservationItems.AddRange(regionalObservationLocations.ConvertAll<ProgressJob>(location => location.GetObservation()));
            break;
        case "Travel Cities Forecast":
            scene = new TravelForecastPanel();
            // The travel cities' zone forecasts come first, and the primary location's zone
            // forecast is appended last.
            List<ProgressJob> travelItems = scene.GetItems();
            CloneableList<Location> travelLocations = DrawHelper.Data.TravelLocations;
            travelItems.AddRange(travelLocations.ConvertAll<ProgressJob>(location => location.GetZoneForecast()));
            scene.GetItems().Add(DrawHelper.Data.PrimaryLocation.GetZoneForecast());
            break;
        }
        // The product's selected item becomes the scene's sound asset.
        scene.SetSoundAsset(product.GetSelectedItem());
        return scene;
    }
}
