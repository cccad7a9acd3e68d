/*
 * Captures the current instant in the system's default time zone at construction. Serialize turns
 * it into JSON using NodaTime's Json.NET settings, so repeated calls on one instance give the same
 * text, while a new instance gives a new moment.
 */
using Newtonsoft.Json;
using NodaTime;
using NodaTime.Serialization.JsonNet;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup
{
	public sealed class TimeStamp
	{
		private DateTimeZone zone;

		private ZonedDateTime instant;

		public TimeStamp()
		{
			zone = DateTimeZoneProviders.Tzdb.GetSystemDefault();
			instant = SystemClock.Instance.GetCurrentInstant().InZone(zone);
		}

		public string Serialize()
		{
			JsonSerializerSettings settings = new JsonSerializerSettings();
			settings.ConfigureForNodaTime(DateTimeZoneProviders.Tzdb);
			settings.DateParseHandling = DateParseHandling.None;
			return JsonConvert.SerializeObject(instant, settings);
		}

		public override string ToString()
		{
			return instant.ToString();
		}
	}
}
