namespace Salad
{
	/// <summary>
	/// Reports what players do with the studio's promotions; the events go to the event log.
	/// </summary>
	public class SaladAnalytics
	{
		public static readonly SaladAnalytics Instance = new SaladAnalytics();

		public readonly PopupEvents Popups = new PopupEvents();

		public class PopupEvents
		{
			public void Click(string marketId, string popupId)
			{
				SaladEventLogger.LogAsync("SaladAnalytics", "Popups Click " + marketId + " " + popupId, false);
			}

			public void Impressions(string marketId, string popupId)
			{
				SaladEventLogger.LogAsync("SaladAnalytics", "Popups Impressions " + marketId + " " + popupId, false);
			}
		}
	}
}
