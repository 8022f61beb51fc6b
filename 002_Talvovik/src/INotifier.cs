/// <summary>
/// Schedules local notifications.
/// </summary>
public interface INotifier
{
	void Notify(string title, string description, string icon, int timeStamp, int idType, int alarmType);
	void CancelAllNotifications();
}
