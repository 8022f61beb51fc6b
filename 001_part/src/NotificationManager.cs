/// <summary>
/// Local notifications of the pet's state, handed to the platform's notifier (DebugNotifier here).
/// </summary>
public class NotificationManager : INotifier {
	
	public static readonly NotificationManager Instance = new NotificationManager();
	
	private INotifier notifier = new DebugNotifier();
	
	public void Notify(string title, string description, string icon, int timeStamp, int idType, int alarmType) {
		notifier.Notify(title, description, icon, timeStamp, idType, alarmType);
	}
	
	public void CancelAllNotifications() {
		notifier.CancelAllNotifications();
	}
}
