/*
 * Implements INotifier by writing each call, with all its arguments, to an info logger instead of
 * showing anything, so notifications and cancellations can be followed on a console.
 */
using Talvovik;
using Talvovik.Log;

/// <summary>
/// Notifier for desktop apps to debug on console
/// </summary>
public class DebugNotifier : INotifier
{
	private static Logger log = new InfoLogger("DebugNotifier");
	public DebugNotifier ()
	{
		log.debug("Created");
	}

	public void Notify(string title, string description, string icon, int timeStamp, int idType, int alarmType) {
		log.info("Notify scheduled[" + title + ":" + description + ":" + timeStamp + ":" + icon + ":" + idType + ":" + alarmType + "]");
	}
	
	public void CancelAllNotifications (){
		log.info("Cancelling all");
	}
}
