// Stand-in for Android.Content (Mono.Android): Context, Intent, ComponentName, BroadcastReceiver,
// the [BroadcastReceiver] manifest attribute and ActivityFlags, plus Android.Content.PM's
// LaunchMode. A Context's services act on the stand-in device
// (Android.App.DeviceStandIn), not on an Android OS.
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public const string ActivityService = "activity";
        public const string NotificationService = "notification";

        /// <summary>ActivityManager for ActivityService, NotificationManager for NotificationService, else null.</summary>
        public virtual Java.Lang.Object GetSystemService(string name) => DeviceStandIn.GetSystemService(name);

        /// <summary>
        /// Creates the service named by the intent once (OnCreate), then runs its OnStartCommand. From
        /// API 26 it throws while the app is in the background (no activity, no foreground service).
        /// </summary>
        public virtual ComponentName StartService(Intent service) => DeviceStandIn.StartService(service);

        /// <summary>As StartService, also from the background; the service is to call StartForeground.</summary>
        public virtual ComponentName StartForegroundService(Intent service) => DeviceStandIn.StartService(service, true);

        /// <summary>Delivers the intent at once to every matching [BroadcastReceiver] of the app.</summary>
        public virtual void SendBroadcast(Intent intent) => DeviceStandIn.SendBroadcast(intent);
    }

    [Flags]
    public enum ActivityFlags
    {
        SingleTop = 0x20000000,
        NewTask = 0x10000000,
        ClearTop = 0x04000000
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionBootCompleted = "android.intent.action.BOOT_COMPLETED";

        readonly Dictionary<string, object> extras = new Dictionary<string, object>();

        public Intent()
        {
        }

        public Intent(string action)
        {
            Action = action;
        }

        /// <summary>An explicit intent for the given Activity, Service or BroadcastReceiver class.</summary>
        public Intent(Context packageContext, Type type)
        {
            ComponentType = type ?? throw new ArgumentNullException(nameof(type));
        }

        /// <summary>A snapshot, as a PendingIntent keeps and as each delivery receives.</summary>
        internal Intent Copy()
        {
            Intent copy = new Intent(this);
            foreach (KeyValuePair<string, object> pair in extras)
            {
                copy.extras[pair.Key] = pair.Value;
            }
            return copy;
        }

        Intent(Intent other)
        {
            Action = other.Action;
            Flags = other.Flags;
            ComponentType = other.ComponentType;
        }

        public string Action { get; set; }

        public ActivityFlags Flags { get; set; }

        /// <summary>The class an explicit intent names (null for an implicit one).</summary>
        internal Type ComponentType { get; }

        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        public Intent PutExtra(string name, string value)
        {
            extras[name] = value;
            return this;
        }

        public Intent PutExtra(string name, IParcelable value)
        {
            extras[name] = value;
            return this;
        }

        public bool HasExtra(string name) => name != null && extras.ContainsKey(name);

        public string GetStringExtra(string name) => Extra(name) as string;

        public Java.Lang.Object GetParcelableExtra(string name) => Extra(name) as Java.Lang.Object;

        object Extra(string name) => name != null && extras.TryGetValue(name, out object value) ? value : null;
    }

    public sealed class ComponentName : Java.Lang.Object
    {
        internal ComponentName(string className)
        {
            ClassName = className;
        }

        public string ClassName { get; }
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    /// <summary>Declares a manifest receiver: SendBroadcast delivers only to classes carrying it.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public bool Enabled { get; set; } = true;
        public bool Exported { get; set; }
    }
}

namespace Android.Content.PM
{
    public enum LaunchMode
    {
        Multiple = 0,
        SingleTop = 1,
        SingleTask = 2,
        SingleInstance = 3
    }
}
