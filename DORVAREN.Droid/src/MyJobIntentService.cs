/*
 * Runs queued work as a JobIntentService and, for each work item, promotes itself to a foreground
 * service with a placeholder notification. OnHandleWork increments the id, builds a new channel id
 * from it, registers that channel, then calls StartForeground with a notification on it. On
 * Android 8+ the channel has to be registered before the notification built on it is shown.
 */
using Android.App;
using AndroidX.Core.App;
using Android.Content;
using Android.OS;
using DORVAREN.DependencyService;
using Xamarin.Forms;
using Newtonsoft.Json;
using DORVAREN.Models;

namespace DORVAREN.Droid
{
    /// <summary>
    /// The BIND_JOB_SERVICE permission lets the system job scheduler, which runs this work on
    /// Android 8+, bind to the service.
    /// </summary>
    [Service(Permission = "android.permission.BIND_JOB_SERVICE")]
    public class MyJobIntentService : AndroidX.Core.App.JobIntentService
    {
        int SERVICE_NOTIFICATION_ID = 10013;
        string CHANNEL_ID = "YourForegroundServiceChannel";

        protected override void OnHandleWork(Intent intent)
        {
            // The id is appended to a fixed prefix, so each run uses a new channel id.
            // With a base of 10013, the first run uses id 10014 and channel id with suffix 10014.
            SERVICE_NOTIFICATION_ID++;
            CHANNEL_ID = "cecwec" + SERVICE_NOTIFICATION_ID.ToString();



            CreateNotificationChannel();
            Notification notification = BuildNotification();

            // The id passed here is the same number that was folded into the channel id above.
            StartForeground(SERVICE_NOTIFICATION_ID, notification);

        }

        private void CreateNotificationChannel()
        {
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                NotificationChannel channel = new NotificationChannel(CHANNEL_ID, "Your Foreground Service Channel", NotificationImportance.Default);
                NotificationManager notificationManager = (NotificationManager)GetSystemService(NotificationService);
                notificationManager.CreateNotificationChannel(channel);
            }
        }

        /// <summary>
        /// Sets only a title and text; the channel is whichever one OnHandleWork set last.
        /// </summary>
        private Notification BuildNotification()
        {
            // Build the notification
            NotificationCompat.Builder notification = new NotificationCompat.Builder(this, CHANNEL_ID)
                .SetContentTitle("Foreground Service")
                .SetContentText("Running...");

            return notification.Build();
            
        }



    }

}
