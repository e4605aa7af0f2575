// Stand-in for Android.App (Mono.Android): Application, Activity, Service, ActivityManager,
// notifications (Notification, NotificationChannel, NotificationManager, PendingIntent) and the
// [Activity], [Service] and [IntentFilter] manifest attributes. What they post, start or list lives
// on the stand-in device, DeviceStandIn.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;

namespace Android.App
{
    public class Application : Android.Content.Context
    {
        /// <summary>The phone's one application context.</summary>
        public static Android.Content.Context Context => DeviceStandIn.ApplicationContext;
    }

    public class Activity : Android.Content.Context
    {
        /// <summary>The intent that started this activity (OnNewIntent does not replace it, as on Android).</summary>
        public Intent Intent { get; set; }

        internal bool Paused { get; set; }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnNewIntent(Intent intent)
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        internal void PerformCreate(Bundle savedInstanceState) => OnCreate(savedInstanceState);

        internal void PerformNewIntent(Intent intent) => OnNewIntent(intent);

        internal void PerformResume()
        {
            Paused = false;
            OnResume();
        }

        internal void PerformPause()
        {
            if (!Paused)
            {
                Paused = true;
                OnPause();
            }
        }
    }

    public enum StartCommandResult
    {
        StickyCompatibility = 0,
        Sticky = 1,
        NotSticky = 2,
        RedeliverIntent = 3
    }

    [Flags]
    public enum StartCommandFlags
    {
        Redelivery = 1,
        Retry = 2
    }

    public abstract class Service : Android.Content.Context
    {
        public virtual void OnCreate()
        {
        }

        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            return StartCommandResult.Sticky;
        }

        public abstract IBinder OnBind(Intent intent);

        public virtual void OnDestroy()
        {
        }

        /// <summary>Posts the notification as this service's ongoing one; it goes when the service stops.</summary>
        public void StartForeground(int id, Notification notification) => DeviceStandIn.StartForeground(this, id, notification);

        /// <summary>Stops this service: OnDestroy, off the running list, its foreground notification removed.</summary>
        public void StopSelf() => DeviceStandIn.StopService(this);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }

        /// <summary>SingleTop/SingleTask: DeviceStandIn.StartActivity hands new intents to the running instance.</summary>
        public LaunchMode LaunchMode { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        /// <summary>The Java class name: what ActivityManager.GetRunningServices reports.</summary>
        public string Name { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Exported { get; set; }
        public string Permission { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions ?? new string[0];
        }

        public string[] Actions { get; }
    }

    public class ActivityManager : Java.Lang.Object
    {
        internal ActivityManager()
        {
        }

        /// <summary>The services now running on the phone, at most maxNum, oldest first.</summary>
        public IList<RunningServiceInfo> GetRunningServices(int maxNum) => DeviceStandIn.GetRunningServiceInfos(maxNum);

        public class RunningServiceInfo : Java.Lang.Object
        {
            internal RunningServiceInfo(ComponentName service)
            {
                Service = service;
            }

            public ComponentName Service { get; }
        }
    }

    public enum NotificationImportance
    {
        Unspecified = -1000,
        None = 0,
        Min = 1,
        Low = 2,
        Default = 3,
        High = 4,
        Max = 5
    }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
            Name = name;
            Importance = importance;
        }

        public string Id { get; }
        public string Name { get; set; }
        public NotificationImportance Importance { get; set; }
        public string Description { get; set; }
    }

    /// <summary>A built notification; the getters let a run read what was posted.</summary>
    public class Notification : Java.Lang.Object
    {
        internal Notification()
        {
        }

        public string ChannelId { get; internal set; }
        public string Title { get; internal set; }
        public string Text { get; internal set; }
        public int SmallIcon { get; internal set; }
        public PendingIntent ContentIntent { get; internal set; }
        public int Priority { get; internal set; }
        public bool AutoCancel { get; internal set; }
        public Bitmap LargeIcon { get; internal set; }
        public Bitmap BigPicture { get; internal set; }
        public string SummaryText { get; internal set; }
    }

    public class NotificationManager : Java.Lang.Object
    {
        internal NotificationManager()
        {
        }

        /// <summary>Creates the channel; an existing one keeps its importance (name and description may change), as on Android 8+.</summary>
        public void CreateNotificationChannel(NotificationChannel channel) => DeviceStandIn.CreateChannel(channel);

        /// <summary>Posts (or replaces) notification id; one for a channel never created is dropped, as on Android 8+.</summary>
        public void Notify(int id, Notification notification) => DeviceStandIn.Notify(id, notification);
    }

    [Flags]
    public enum PendingIntentFlags
    {
        OneShot = 0x40000000,
        NoCreate = 0x20000000,
        CancelCurrent = 0x10000000,
        UpdateCurrent = 0x08000000,
        Immutable = 0x04000000,
        Mutable = 0x02000000
    }

    public sealed class PendingIntent : Java.Lang.Object
    {
        internal PendingIntent(int requestCode, Intent intent)
        {
            RequestCode = requestCode;
            Intent = intent;
        }

        internal int RequestCode { get; }

        internal Intent Intent { get; set; }

        internal bool Canceled { get; set; }

        /// <summary>
        /// As on Android: a pending intent for the same request code, class and action that already
        /// exists is returned as it is (its first extras kept) unless UpdateCurrent or CancelCurrent
        /// is given.
        /// </summary>
        public static PendingIntent GetActivity(Android.Content.Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            return DeviceStandIn.GetPendingActivity(requestCode, intent, flags);
        }
    }
}
