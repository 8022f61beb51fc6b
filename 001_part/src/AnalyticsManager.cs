using Talvovik.Log;

/// <summary>
/// Game analytics: each event is written to the log.
/// </summary>
public class AnalyticsManager {
	
	public static readonly AnalyticsManager Instance = new AnalyticsManager();
	
	private Logger log = new InfoLogger("AnalyticsManager");
	
	public void RegisterEvent(string eventName) {
		log.info("Event " + eventName);
	}
}
