/*
 * Registers with the Xamarin.Forms dependency service and passes each message to the foreground
 * service's shared instance.
 */
using DORVAREN.DependencyService;

[assembly: Xamarin.Forms.Dependency(typeof(DORVAREN.Droid.ChatSender))]

namespace DORVAREN.Droid
{
    public class ChatSender : IChat
    {
        public void ServiceMessage(string parameter)
        {
            YourForegroundService.Instance.ServiceMessage(parameter);
        }
    }
}
