// Stand-in for AndroidX.Core.App (NotificationCompat, NotificationManagerCompat, JobIntentService)
// and AndroidX.Work (Worker, WorkerParameters, ListenableWorker.Result) of the Xamarin.AndroidX
// bindings. Notifications go to the stand-in device's shade (Android.App.DeviceStandIn).
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;

namespace AndroidX.Core.App
{
    public class NotificationCompat : Java.Lang.Object
    {
        public const int PriorityDefault = 0;
        public const int PriorityHigh = 1;
        public const int PriorityMax = 2;

        public class Builder : Java.Lang.Object
        {
            readonly string channelId;
            string title;
            string text;
            int smallIcon;
            PendingIntent contentIntent;
            int priority = PriorityDefault;
            bool autoCancel;
            Bitmap largeIcon;
            Style style;

            public Builder(Context context, string channelId)
            {
                this.channelId = channelId;
            }

            public Builder SetContentTitle(string title) { this.title = title; return this; }
            public Builder SetContentText(string text) { this.text = text; return this; }
            public Builder SetSmallIcon(int icon) { smallIcon = icon; return this; }
            public Builder SetContentIntent(PendingIntent intent) { contentIntent = intent; return this; }
            public Builder SetPriority(int priority) { this.priority = priority; return this; }
            public Builder SetAutoCancel(bool autoCancel) { this.autoCancel = autoCancel; return this; }
            public Builder SetLargeIcon(Bitmap icon) { largeIcon = icon; return this; }
            public Builder SetStyle(Style style) { this.style = style; return this; }

            public Notification Build()
            {
                BigPictureStyle picture = style as BigPictureStyle;
                return new Notification
                {
                    ChannelId = channelId,
                    Title = title,
                    Text = text,
                    SmallIcon = smallIcon,
                    ContentIntent = contentIntent,
                    Priority = priority,
                    AutoCancel = autoCancel,
                    LargeIcon = largeIcon,
                    BigPicture = picture?.Picture,
                    SummaryText = picture?.Summary
                };
            }
        }

        public abstract class Style : Java.Lang.Object
        {
        }

        public class BigPictureStyle : Style
        {
            internal Bitmap Picture { get; private set; }
            internal string Summary { get; private set; }

            public BigPictureStyle BigPicture(Bitmap picture) { Picture = picture; return this; }
            public BigPictureStyle SetSummaryText(string text) { Summary = text; return this; }
        }
    }

    public class NotificationManagerCompat : Java.Lang.Object
    {
        NotificationManagerCompat()
        {
        }

        public static NotificationManagerCompat From(Context context) => new NotificationManagerCompat();

        public void Notify(int id, Notification notification) => DeviceStandIn.Notify(id, notification);
    }

    public abstract class JobIntentService : Service
    {
        /// <summary>Runs the work now on the calling thread: the service is created (OnCreate), handles it, then stops (OnDestroy).</summary>
        public static void EnqueueWork(Context context, Type cls, int jobId, Intent work) => DeviceStandIn.RunJobWork(cls, work);

        protected abstract void OnHandleWork(Intent work);

        /// <summary>
        /// This stub always binds null, while AndroidX's JobIntentService returns its job engine's
        /// binder on Android 8 and later.
        /// </summary>
        public override IBinder OnBind(Intent intent) => null;

        internal void HandleWork(Intent work) => OnHandleWork(work);
    }
}

namespace AndroidX.Work
{
    public sealed class WorkerParameters : Java.Lang.Object
    {
        internal WorkerParameters()
        {
        }
    }

    public abstract class ListenableWorker : Java.Lang.Object
    {
        /// <summary>
        /// This stub drops both arguments, while AndroidX keeps them so a worker can read its
        /// application context and input data.
        /// </summary>
        protected ListenableWorker(Context appContext, WorkerParameters workerParams)
        {
        }

        /// <summary>A worker's outcome; ToString gives "Success", "Retry" or "Failure".</summary>
        public sealed class Result : Java.Lang.Object
        {
            readonly string kind;

            Result(string kind)
            {
                this.kind = kind;
            }

            public static Result InvokeSuccess() => new Result("Success");
            public static Result InvokeRetry() => new Result("Retry");
            public static Result InvokeFailure() => new Result("Failure");

            public override string ToString() => kind;
        }
    }

    public abstract class Worker : ListenableWorker
    {
        protected Worker(Context context, WorkerParameters workerParams) : base(context, workerParams)
        {
        }

        public abstract Result DoWork();
    }
}
