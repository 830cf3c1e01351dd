/// <summary>
/// A push notification as NotificationsObserver hands it to its listeners.
/// </summary>
public class Notification
{
	public string type;
	public string message;
}
