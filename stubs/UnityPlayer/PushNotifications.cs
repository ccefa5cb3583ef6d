// The PushNotificationHandler that the first scene holds; its Start keeps it across scene loads.
static partial class Player
{
	internal static void PushNotifications()
	{
		Root<PushNotificationHandler>("PushNotificationHandler");
	}
}
