/*
 * Shows a chat message as a system notification for the shared Xamarin.Forms code, which resolves
 * this class through the dependency service. ShowNotification parses the message as an
 * IncommingObject, registers a high-importance channel on Android 8+, and posts a notification
 * titled with the sender's name. The notification is removed when tapped. Any exception, including
 * bad JSON, is swallowed, and nothing is shown.
 */
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.Core.App;
using Newtonsoft.Json;
using DORVAREN.DependencyService;
using DORVAREN.Models.Modules;
using System;
using Xamarin.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(DORVAREN.Droid.NotificationService))]

namespace DORVAREN.Droid
{
    public class NotificationService : INotificationService
    {
        /// <summary>
        /// Post-incremented at Notify: the first call uses 1001 and the next 1002. Notifications
        /// therefore stack instead of replacing one another for as long as this instance lives.
        /// </summary>
        int SERVICE_NOTIFICATION_ID = 1001;
        string CHANNEL_ID = "NotificationServiceChannel";
        public void ShowNotification(string message, Android.Content.Context Conn)
        {
            try
            {
                IncommingObject chat = JsonConvert.DeserializeObject<IncommingObject>(message);
                // The application context is used for the channel, the builder and Notify, so no
                // activity needs to be alive.
                Android.Content.Context context = Android.App.Application.Context;

                // Create the notification channel for Android 8.0 and higher
                if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
                {
                    // High importance on the channel and PriorityHigh on the builder give the same
                    // urgency on Android 8+ and on older versions.
                    NotificationChannel notificationChannel =
                        new NotificationChannel(CHANNEL_ID, "General Notifications", NotificationImportance.High)
                        {
                            Description = "Channel for general notifications",
                        };

                    NotificationManager notificationManager = (NotificationManager)context.GetSystemService(Context.NotificationService);
                    notificationManager.CreateNotificationChannel(notificationChannel);
                }

                // Create the notification and post it
                NotificationCompat.Builder notificationBuilder = new NotificationCompat.Builder(context, CHANNEL_ID)
                    .SetContentTitle(chat.Chat.FromUserName)
                    .SetContentText(chat.Chat.ChatMessage)
                    .SetSmallIcon(Resource.Drawable.favicon_pop2)
                    .SetPriority(NotificationCompat.PriorityHigh)
                    .SetAutoCancel(true);
                NotificationManagerCompat.From(context).Notify(SERVICE_NOTIFICATION_ID++, notificationBuilder.Build());
            }
            catch (System.Exception)
            {

            }
        }
    }
}
