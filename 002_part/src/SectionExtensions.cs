/*
 * Builds one scene for each product in the scenario's primary item list at the given index, in
 * order, through ForecastBuilder.
 */
using System.Collections.Generic;

internal static class SectionExtensions {
    public static List<BannerScene> GetSectionItems(this WeatherScenario scenario, int index) {
        List<BannerScene> scenes = new List<BannerScene>();
        foreach (WeatherProduct product in scenario.GetPrimaryItems()[index]) {
            scenes.Add(ForecastBuilder.CreateSection(product));
        }
        return scenes;
    }
}
