/*
 * Contract for a chart series: X, Y, min and max value lists, visibility, enabled state and
 * product style.
 */
using System.Collections.Generic;

internal interface IDataSeries {
	void SetXValues(List<double> values);

	void SetYValues(List<double> values);

	void SetMinValues(List<double> values);

	void SetMaxValues(List<double> values);

	void SetVisible(bool visible);

	void SetEnabled(bool enabled);

	void SetStyle(WeatherProduct product);
}
