namespace DORVAREN.DependencyService
{
    /// <summary>
    /// Shows a chat message (JSON) as a phone notification.
    /// </summary>
    public interface INotificationService
    {
        void ShowNotification(string message, Android.Content.Context Conn);
    }
}
