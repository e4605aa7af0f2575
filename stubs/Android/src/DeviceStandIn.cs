// Stand-in for the Android phone and its OS (no Android type of its own): the state behind the
// Mono.Android stand-ins (running services, the notification shade and channels, pending intents,
// the activity back stack, alerts shown) and the one static facade through which a run or a test
// plays the OS and the phone's user.
//
// DeviceStandIn, public members:
//   Reset()                      a new phone: the old one's running services are stopped (OnDestroy),
//                                and services, notifications, channels, pending intents, activities,
//                                alerts and queued answers are forgotten.
//   Launch(Type) / Launch<T>()   the launcher icon: creates the activity (Intent MAIN, OnCreate(null),
//                                OnResume) or, when the app is running, brings its top activity back.
//   CurrentActivity              the activity on top (null: app not running).
//   StartActivity(Intent)        sends an explicit intent to its activity: an existing instance gets
//                                OnPause/OnNewIntent/OnResume (SingleTop, or ClearTop with SingleTop,
//                                or a singleTop/singleTask launch mode), else a new one is created.
//   TapNotification(int id)      the user taps a shown notification: its content intent goes to
//                                StartActivity; AutoCancel ones leave the shade. As on Android, a
//                                PendingIntent asked again for the same request code, class and
//                                action without UpdateCurrent keeps its first extras.
//   SendBootCompleted()          broadcasts BOOT_COMPLETED to the app's receivers.
//   DeliverPush(RemoteMessage)   FCM delivers a message: the app's FirebaseMessagingService is
//                                created and gets OnMessageReceived.
//   IssueToken()                 this phone's FCM token (FirebaseMessaging.GetToken): made once and
//                                kept in the phone's data folder; when made, the app's
//                                FirebaseMessagingService gets OnNewToken on a background thread.
//   RunWorker(Type) / RunWorker<T>()  WorkManager runs a Worker: created, DoWork, its Result back.
//   EnqueueWork(Type, Intent)    JobIntentService.EnqueueWork for that service class.
//   Notifications                notifications in the shade now (oldest first): PostedNotification
//                                {Id, Notification (ChannelId, Title, Text, SmallIcon, ...),
//                                IsForeground, TapIntent}.
//   NotificationLog              every notification ever posted on this phone, in order.
//   RunningServices              running service instances, in start order.
//   Channels                     notification channels created.
//   QueueAlertAnswers(bools)     how the user will answer the next DisplayAlert questions (alerts with
//                                an accept button), in order: true = accept. None queued = cancel.
//   Alerts                       every DisplayAlert shown: AlertRecord {Title, Message, Accept,
//                                Cancel, Answer}.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Content.PM;
using AndroidX.Core.App;
using AndroidX.Work;
using Firebase.Messaging;

namespace Android.App
{
    public static class DeviceStandIn
    {
        const string MessagingEvent = "com.google.firebase.MESSAGING_EVENT";

        static readonly object gate = new object();
        static readonly ConcurrentDictionary<Assembly, Type[]> typesByAssembly = new ConcurrentDictionary<Assembly, Type[]>();
        static Phone phone = new Phone();

        sealed class Phone
        {
            public readonly Application AppContext = new Application();
            public readonly ActivityManager ActivityManager = new ActivityManager();
            public readonly NotificationManager NotificationManager = new NotificationManager();
            public readonly List<Service> Services = new List<Service>();
            public readonly Dictionary<Service, int> StartIds = new Dictionary<Service, int>();
            public readonly Dictionary<Service, int> ForegroundIds = new Dictionary<Service, int>();
            public readonly List<PostedNotification> Shade = new List<PostedNotification>();
            public readonly List<PostedNotification> Log = new List<PostedNotification>();
            public readonly List<NotificationChannel> Channels = new List<NotificationChannel>();
            public readonly List<PendingIntent> PendingIntents = new List<PendingIntent>();
            public readonly List<Activity> Activities = new List<Activity>();
            public readonly Queue<bool> AlertAnswers = new Queue<bool>();
            public readonly List<AlertRecord> Alerts = new List<AlertRecord>();
        }

        public sealed class PostedNotification
        {
            internal PostedNotification(int id, Notification notification, bool isForeground)
            {
                Id = id;
                Notification = notification;
                IsForeground = isForeground;
            }

            public int Id { get; }
            public Notification Notification { get; }

            /// <summary>Posted by Service.StartForeground (it leaves when the service stops).</summary>
            public bool IsForeground { get; }

            /// <summary>A copy of the intent that a tap would send (null: no content intent).</summary>
            public Intent TapIntent => Notification.ContentIntent?.Intent?.Copy();
        }

        public sealed class AlertRecord
        {
            internal AlertRecord(string title, string message, string accept, string cancel, bool answer)
            {
                Title = title;
                Message = message;
                Accept = accept;
                Cancel = cancel;
                Answer = answer;
            }

            public string Title { get; }
            public string Message { get; }
            public string Accept { get; }
            public string Cancel { get; }
            public bool Answer { get; }
        }

        // ---- the facade ----

        public static void Reset()
        {
            foreach (Service service in RunningServices)
            {
                StopService(service);
            }
            lock (gate)
            {
                phone = new Phone();
            }
        }

        public static Activity CurrentActivity
        {
            get { lock (gate) return phone.Activities.LastOrDefault(); }
        }

        public static T Launch<T>() where T : Activity => (T)Launch(typeof(T));

        public static Activity Launch(Type activityType)
        {
            Activity top = CurrentActivity;
            if (top != null)
            {
                if (top.Paused)
                {
                    top.PerformResume();
                }
                return top;
            }
            Intent intent = new Intent(ApplicationContext, activityType) { Action = "android.intent.action.MAIN" };
            intent.SetFlags(ActivityFlags.NewTask);
            return CreateActivity(activityType, intent);
        }

        public static Activity StartActivity(Intent intent)
        {
            // Only explicit intents are taken here; any other intent throws ArgumentException.
            // Android instead resolves an implicit intent through the intent filters of installed
            // apps.
            Type type = intent?.ComponentType;
            if (type == null || !typeof(Activity).IsAssignableFrom(type))
            {
                throw new ArgumentException("The stand-in starts activities by explicit intent (new Intent(context, typeof(SomeActivity))).");
            }
            LaunchMode mode = type.GetCustomAttribute<ActivityAttribute>()?.LaunchMode ?? LaunchMode.Multiple;
            bool singleTop = intent.Flags.HasFlag(ActivityFlags.SingleTop) || mode == LaunchMode.SingleTop;
            bool clearTop = intent.Flags.HasFlag(ActivityFlags.ClearTop) || mode >= LaunchMode.SingleTask;
            Activity top;
            Activity existing;
            lock (gate)
            {
                top = phone.Activities.LastOrDefault();
                existing = phone.Activities.LastOrDefault(a => a.GetType() == type);
            }
            if (existing != null && ((existing == top && singleTop) || (clearTop && (singleTop || mode >= LaunchMode.SingleTask))))
            {
                FinishAbove(existing, false);
                existing.PerformPause();
                existing.PerformNewIntent(intent);
                existing.PerformResume();
                return existing;
            }
            if (existing != null && clearTop)
            {
                FinishAbove(existing, true);
            }
            CurrentActivity?.PerformPause();
            return CreateActivity(type, intent);
        }

        public static Activity TapNotification(int id)
        {
            PostedNotification posted;
            lock (gate)
            {
                posted = phone.Shade.FirstOrDefault(n => n.Id == id);
                if (posted == null)
                {
                    throw new InvalidOperationException("No notification with id " + id + " is shown.");
                }
                if (posted.Notification.AutoCancel)
                {
                    phone.Shade.Remove(posted);
                }
            }
            PendingIntent pending = posted.Notification.ContentIntent;
            if (pending == null || pending.Canceled)
            {
                return null;
            }
            return StartActivity(pending.Intent.Copy());
        }

        public static void SendBootCompleted() => SendBroadcast(new Intent(Intent.ActionBootCompleted));

        public static void DeliverPush(RemoteMessage message)
        {
            if (!RunMessagingService(service => service.OnMessageReceived(message)))
            {
                throw new InvalidOperationException("The app has no FirebaseMessagingService to deliver the push to.");
            }
        }

        public static string IssueToken() => FirebaseMessaging.Instance.GetToken().Result;

        public static ListenableWorker.Result RunWorker<T>() where T : Worker => RunWorker(typeof(T));

        public static ListenableWorker.Result RunWorker(Type workerType)
        {
            Worker worker = (Worker)Activator.CreateInstance(workerType, ApplicationContext, new WorkerParameters());
            return worker.DoWork();
        }

        public static void EnqueueWork(Type serviceType, Intent work) => RunJobWork(serviceType, work);

        public static IReadOnlyList<PostedNotification> Notifications
        {
            get { lock (gate) return phone.Shade.ToList(); }
        }

        public static IReadOnlyList<PostedNotification> NotificationLog
        {
            get { lock (gate) return phone.Log.ToList(); }
        }

        public static IReadOnlyList<Service> RunningServices
        {
            get { lock (gate) return phone.Services.ToList(); }
        }

        public static IReadOnlyList<NotificationChannel> Channels
        {
            get { lock (gate) return phone.Channels.ToList(); }
        }

        public static void QueueAlertAnswers(params bool[] answers)
        {
            lock (gate)
            {
                foreach (bool answer in answers)
                {
                    phone.AlertAnswers.Enqueue(answer);
                }
            }
        }

        public static IReadOnlyList<AlertRecord> Alerts
        {
            get { lock (gate) return phone.Alerts.ToList(); }
        }

        // ---- the OS side, used by the Mono.Android stand-ins ----

        internal static Application ApplicationContext
        {
            get { lock (gate) return phone.AppContext; }
        }

        internal static Java.Lang.Object GetSystemService(string name)
        {
            lock (gate)
            {
                switch (name)
                {
                    case Context.ActivityService: return phone.ActivityManager;
                    case Context.NotificationService: return phone.NotificationManager;
                    default: return null;
                }
            }
        }

        internal static ComponentName StartService(Intent intent, bool foreground = false)
        {
            Type type = intent?.ComponentType;
            if (type == null || type.IsAbstract || !typeof(Service).IsAssignableFrom(type))
            {
                return null;
            }
            lock (gate)
            {
                if (!foreground && (int)OS.Build.VERSION.SdkInt >= 26 && phone.Activities.Count == 0 && phone.ForegroundIds.Count == 0)
                {
                    throw new InvalidOperationException("Not allowed to start service " + ClassNameOf(type) + ": app is in background");
                }
            }
            Service service;
            bool created = false;
            int startId;
            lock (gate)
            {
                service = phone.Services.FirstOrDefault(s => s.GetType() == type);
                if (service == null)
                {
                    service = (Service)Activator.CreateInstance(type, true);
                    phone.Services.Add(service);
                    phone.StartIds[service] = 0;
                    created = true;
                }
                startId = ++phone.StartIds[service];
            }
            if (created)
            {
                try
                {
                    service.OnCreate();
                }
                catch
                {
                    Forget(service);
                    throw;
                }
            }
            service.OnStartCommand(intent, 0, startId);
            return new ComponentName(ClassNameOf(type));
        }

        internal static void StopService(Service service)
        {
            if (Forget(service))
            {
                service.OnDestroy();
            }
        }

        internal static IList<ActivityManager.RunningServiceInfo> GetRunningServiceInfos(int maxNum)
        {
            lock (gate)
            {
                return phone.Services.Take(Math.Max(0, maxNum))
                    .Select(s => new ActivityManager.RunningServiceInfo(new ComponentName(ClassNameOf(s.GetType()))))
                    .ToList();
            }
        }

        internal static void SendBroadcast(Intent intent)
        {
            if (intent == null)
            {
                throw new ArgumentNullException(nameof(intent));
            }
            Application context = ApplicationContext;
            foreach (Type type in AppTypes().Where(IsReceiver))
            {
                bool reached = intent.ComponentType != null
                    ? type == intent.ComponentType
                    : HandlesAction(type, intent.Action);
                if (reached)
                {
                    BroadcastReceiver receiver = (BroadcastReceiver)Activator.CreateInstance(type, true);
                    receiver.OnReceive(context, intent);
                }
            }
        }

        internal static void CreateChannel(NotificationChannel channel)
        {
            lock (gate)
            {
                NotificationChannel existing = phone.Channels.FirstOrDefault(c => c.Id == channel.Id);
                if (existing != null)
                {
                    existing.Name = channel.Name;
                    existing.Description = channel.Description;
                    return;
                }
                phone.Channels.Add(new NotificationChannel(channel.Id, channel.Name, channel.Importance) { Description = channel.Description });
            }
        }

        internal static void Notify(int id, Notification notification)
        {
            if (notification.SmallIcon == 0)
            {
                throw new ArgumentException("Invalid notification (no valid small icon): " + id);
            }
            lock (gate)
            {
                // A missing channel drops the notification whatever SdkInt is. Android before API
                // 26 has no channels and posts the notification anyway.
                if (!phone.Channels.Any(c => c.Id == notification.ChannelId))
                {
                    Util.Log.Error("NotificationService", "No Channel found for channelId=" + notification.ChannelId + ", id=" + id);
                    return;
                }
                Post(new PostedNotification(id, notification, false));
            }
        }

        internal static void StartForeground(Service service, int id, Notification notification)
        {
            lock (gate)
            {
                // The channel is checked whatever SdkInt is. Android before API 26 has no channels
                // to check.
                if (!phone.Channels.Any(c => c.Id == notification.ChannelId))
                {
                    throw new InvalidOperationException("Bad notification for startForeground: invalid channel " + notification.ChannelId);
                }
                if (phone.ForegroundIds.TryGetValue(service, out int previous))
                {
                    phone.Shade.RemoveAll(n => n.Id == previous && n.IsForeground);
                }
                phone.ForegroundIds[service] = id;
                Post(new PostedNotification(id, notification, true));
            }
        }

        internal static PendingIntent GetPendingActivity(int requestCode, Intent intent, PendingIntentFlags flags)
        {
            lock (gate)
            {
                // Matches on request code, class and action only. Android's Intent.filterEquals
                // also compares data, type and categories. Extras are ignored by both.
                PendingIntent existing = phone.PendingIntents.FirstOrDefault(p => !p.Canceled && p.RequestCode == requestCode
                    && p.Intent.ComponentType == intent.ComponentType && p.Intent.Action == intent.Action);
                if (existing != null && flags.HasFlag(PendingIntentFlags.CancelCurrent))
                {
                    existing.Canceled = true;
                    phone.PendingIntents.Remove(existing);
                    existing = null;
                }
                if (existing != null)
                {
                    if (flags.HasFlag(PendingIntentFlags.UpdateCurrent))
                    {
                        existing.Intent = intent.Copy();
                    }
                    return existing;
                }
                if (flags.HasFlag(PendingIntentFlags.NoCreate))
                {
                    return null;
                }
                PendingIntent created = new PendingIntent(requestCode, intent.Copy());
                phone.PendingIntents.Add(created);
                return created;
            }
        }

        internal static void RunJobWork(Type serviceType, Intent work)
        {
            if (serviceType == null || serviceType.IsAbstract || !typeof(JobIntentService).IsAssignableFrom(serviceType))
            {
                throw new ArgumentException("Not a JobIntentService: " + serviceType);
            }
            RunService(serviceType, service => ((JobIntentService)service).HandleWork(work));
        }

        /// <summary>Runs the action on the app's FirebaseMessagingService; false when the app has none.</summary>
        internal static bool RunMessagingService(Action<FirebaseMessagingService> action)
        {
            Type type = AppTypes()
                .Where(t => !t.IsAbstract && t != typeof(FirebaseMessagingService) && typeof(FirebaseMessagingService).IsAssignableFrom(t))
                .OrderByDescending(t => t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(MessagingEvent)))
                .FirstOrDefault();
            if (type == null)
            {
                return false;
            }
            RunService(type, service => action((FirebaseMessagingService)service));
            return true;
        }

        /// <summary>The user answers a page's alert (Forms.Init routes DisplayAlert here).</summary>
        internal static bool AnswerAlert(string title, string message, string accept, string cancel)
        {
            lock (gate)
            {
                bool answer = accept != null && phone.AlertAnswers.Count > 0 && phone.AlertAnswers.Dequeue();
                phone.Alerts.Add(new AlertRecord(title, message, accept, cancel, answer));
                return answer;
            }
        }

        internal static void FinishActivities()
        {
            Activity bottom;
            lock (gate)
            {
                bottom = phone.Activities.FirstOrDefault();
            }
            if (bottom != null)
            {
                FinishAbove(bottom, true);
            }
        }

        // ---- helpers ----

        static Activity CreateActivity(Type type, Intent intent)
        {
            Activity activity = (Activity)Activator.CreateInstance(type, true);
            activity.Intent = intent;
            lock (gate)
            {
                phone.Activities.Add(activity);
            }
            activity.PerformCreate(null);
            activity.PerformResume();
            return activity;
        }

        /// <summary>Finishes the activities above the given one (and it too when inclusive).</summary>
        static void FinishAbove(Activity activity, bool inclusive)
        {
            List<Activity> finished;
            lock (gate)
            {
                int index = phone.Activities.IndexOf(activity) + (inclusive ? 0 : 1);
                finished = phone.Activities.Skip(index).ToList();
                phone.Activities.RemoveRange(index, finished.Count);
            }
            // Finished activities only get OnPause here. Android also calls OnStop and OnDestroy
            // on activities that are finished.
            for (int i = finished.Count - 1; i >= 0; i--)
            {
                finished[i].PerformPause();
            }
        }

        /// <summary>A service that is not running is created for the call and stopped after it.</summary>
        static void RunService(Type type, Action<Service> action)
        {
            Service service;
            lock (gate)
            {
                service = phone.Services.FirstOrDefault(s => s.GetType() == type);
            }
            if (service != null)
            {
                action(service);
                return;
            }
            service = (Service)Activator.CreateInstance(type, true);
            lock (gate)
            {
                phone.Services.Add(service);
                phone.StartIds[service] = 0;
            }
            try
            {
                service.OnCreate();
                action(service);
            }
            finally
            {
                StopService(service);
            }
        }

        static bool Forget(Service service)
        {
            lock (gate)
            {
                if (!phone.Services.Remove(service))
                {
                    return false;
                }
                phone.StartIds.Remove(service);
                if (phone.ForegroundIds.TryGetValue(service, out int id))
                {
                    phone.ForegroundIds.Remove(service);
                    phone.Shade.RemoveAll(n => n.Id == id && n.IsForeground);
                }
                return true;
            }
        }

        static void Post(PostedNotification posted)
        {
            phone.Shade.RemoveAll(n => n.Id == posted.Id);
            phone.Shade.Add(posted);
            phone.Log.Add(posted);
        }

        static string ClassNameOf(Type serviceType) => serviceType.GetCustomAttribute<ServiceAttribute>()?.Name ?? serviceType.FullName;

        static bool IsReceiver(Type type)
        {
            BroadcastReceiverAttribute declared = type.GetCustomAttribute<BroadcastReceiverAttribute>();
            return !type.IsAbstract && typeof(BroadcastReceiver).IsAssignableFrom(type) && declared != null && declared.Enabled;
        }

        static bool HandlesAction(Type receiverType, string action)
        {
            IntentFilterAttribute[] filters = receiverType.GetCustomAttributes<IntentFilterAttribute>().ToArray();
            // A receiver with no IntentFilter takes every broadcast here. On Android such a
            // receiver gets only broadcasts addressed to its class.
            return filters.Length == 0 || filters.Any(f => f.Actions.Contains(action));
        }

        /// <summary>
        /// The installed app: every assembly built against Mono.Android, found among the loaded ones
        /// and what they reference (loading those as needed).
        /// </summary>
        static IEnumerable<Type> AppTypes()
        {
            Assembly self = typeof(DeviceStandIn).Assembly;
            string selfName = self.GetName().Name;
            HashSet<string> seen = new HashSet<string>();
            Queue<Assembly> pending = new Queue<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
            List<Type> types = new List<Type>();
            while (pending.Count > 0)
            {
                Assembly assembly = pending.Dequeue();
                if (assembly == self || assembly.IsDynamic || !seen.Add(assembly.GetName().Name))
                {
                    continue;
                }
                AssemblyName[] references = assembly.GetReferencedAssemblies();
                if (!references.Any(r => r.Name == selfName))
                {
                    continue;
                }
                types.AddRange(typesByAssembly.GetOrAdd(assembly, LoadableTypes));
                foreach (AssemblyName reference in references.Where(r => !seen.Contains(r.Name)))
                {
                    try
                    {
                        pending.Enqueue(Assembly.Load(reference));
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return types;
        }

        static Type[] LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null).ToArray();
            }
        }
    }
}
