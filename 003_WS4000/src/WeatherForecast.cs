/*
 * Holds one day's forecast: high and low temperatures as strings, an image name and text, all
 * fixed by the constructor except Day, which stays settable.
 */
namespace WS4000
{
	public class WeatherForecast
	{
		private string highTempVar;
		private string lowTempVar;
		private string forecastImageVar;
		private string _forecastText;

		private string dayText;

		public string HighTemp
		{
			get
			{
				return highTempVar;
			}
		}

		public string Day
		{
			get
			{
				return dayText;
			}
			set
			{
				dayText = value;
			}
		}

		public string ForecastText
		{
			get
			{
				return _forecastText;
			}
		}

		public string LowTemp
		{
			get
			{
				return lowTempVar;
			}
		}

		public string forecastImage
		{
			get
			{
				return forecastImageVar;
			}
		}

		public WeatherForecast(string high, string low, string forecastImage, string fcstText)
		{
			this.highTempVar = high;
			this.lowTempVar = low;
			this.forecastImageVar = forecastImage;
			this._forecastText = fcstText;
		}

		/// <summary>
		/// Joins high, low and forecast text on CRLF line breaks; Day and the image are left out.
		/// </summary>
		public override string ToString()
		{
			return "High temp: " + highTempVar + "\r\nLow temp: " + lowTempVar + "\r\nForecast: " + _forecastText;
		}
	}
}
