// Stand-in for Xamarin.Forms' Android platform (Xamarin.Forms.Platform.Android): Forms.Init and
// FormsAppCompatActivity, with no Android views. Forms.Init installs stand-in platform services, marks
// the pages the app shows as platform-enabled (a renderer's part: DisplayAlert waits for it) and has
// the phone's user (Android.App.DeviceStandIn) answer DisplayAlert.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;
using AndroidBundle = Android.OS.Bundle;
using AndroidContext = Android.Content.Context;
using DeviceStandIn = Android.App.DeviceStandIn;

namespace Xamarin.Forms
{
    public static class Forms
    {
        static readonly object alertSubscriber = new object();
        static bool subscribed;

        public static bool IsInitialized { get; private set; }

        public static void Init(AndroidContext activity, AndroidBundle bundle)
        {
            IsInitialized = true;
            Device.PlatformServices = new Platform.Android.StandInPlatformServices(SynchronizationContext.Current);
            Device.Info = new Platform.Android.StandInDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, Platform.Android.StandInSystemResources>();
            lock (alertSubscriber)
            {
                if (!subscribed)
                {
                    MessagingCenter.Subscribe<Page, AlertArguments>(alertSubscriber, Page.AlertSignalName, OnAlert);
                    subscribed = true;
                }
            }
            if (Application.Current != null)
            {
                Platform.Android.PageShower.Show(Application.Current);
            }
        }

        static void OnAlert(Page page, AlertArguments args)
        {
            bool answer = DeviceStandIn.AnswerAlert(args.Title, args.Message, args.Accept, args.Cancel);
            args.Result.TrySetResult(answer);
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        Application application;
        bool sleeping;

        /// <summary>Makes the app current, shows its pages and starts it (Application.OnStart).</summary>
        protected void LoadApplication(Application application)
        {
            this.application = application ?? throw new ArgumentNullException(nameof(application));
            Application.SetCurrentApplication(application);
            PageShower.Show(application);
            application.SendStart();
        }

        protected override void OnPause()
        {
            base.OnPause();
            if (application != null)
            {
                sleeping = true;
                application.SendSleep();
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (application != null && sleeping)
            {
                sleeping = false;
                application.SendResume();
            }
        }
    }

    /// <summary>
    /// What the renderers would do for the pages: every page reachable from an Application (main
    /// page, navigation and modal stacks, pages added later) gets IsPlatformEnabled = true.
    /// </summary>
    static class PageShower
    {
        static readonly ConditionalWeakTable<Application, object> hooked = new ConditionalWeakTable<Application, object>();
        static readonly PropertyInfo isPlatformEnabled = typeof(VisualElement).GetProperty("IsPlatformEnabled", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);

        public static void Show(Application application)
        {
            lock (hooked)
            {
                if (!hooked.TryGetValue(application, out _))
                {
                    hooked.Add(application, null);
                    // Raised for each element of an added subtree, so the element alone is enough here.
                    application.DescendantAdded += (sender, e) => Enable(e.Element);
                    application.ModalPushing += (sender, e) => EnableTree(e.Modal);
                    application.PageAppearing += (sender, page) => EnableTree(page);
                    application.PropertyChanged += (sender, e) =>
                    {
                        if (e.PropertyName == nameof(Application.MainPage))
                        {
                            EnableTree(((Application)sender).MainPage);
                        }
                    };
                }
            }
            EnableTree(application.MainPage);
            if (application.MainPage != null)
            {
                foreach (Page modal in application.MainPage.Navigation.ModalStack)
                {
                    EnableTree(modal);
                }
            }
        }

        static void EnableTree(Element element)
        {
            if (element == null)
            {
                return;
            }
            Enable(element);
            foreach (Element child in element.LogicalChildren.ToList())
            {
                EnableTree(child);
            }
        }

        /// <summary>Setting it also runs what the page queued while not shown (its pending alerts).</summary>
        static void Enable(Element element)
        {
            if (element is Page page && !(bool)isPlatformEnabled.GetValue(page))
            {
                isPlatformEnabled.SetValue(page, true);
            }
        }
    }

    sealed class StandInSystemResources : ISystemResourcesProvider
    {
        /// <summary>Called by each new Application's constructor: the device starts showing that app's pages.</summary>
        public IResourceDictionary GetSystemResources()
        {
            if (Application.Current != null)
            {
                PageShower.Show(Application.Current);
            }
            return new ResourceDictionary
            {
                [Device.Styles.TitleStyleKey] = LabelStyle(24),
                [Device.Styles.SubtitleStyleKey] = LabelStyle(16),
                [Device.Styles.BodyStyleKey] = LabelStyle(14),
                [Device.Styles.CaptionStyleKey] = LabelStyle(12),
                [Device.Styles.ListItemTextStyleKey] = LabelStyle(16),
                [Device.Styles.ListItemDetailTextStyleKey] = LabelStyle(14)
            };
        }

        static Style LabelStyle(double fontSize)
        {
            return new Style(typeof(Label)) { Setters = { new Setter { Property = Label.FontSizeProperty, Value = fontSize } } };
        }
    }

    /// <summary>A 1080 x 2340 phone at 2.75 density.</summary>
    sealed class StandInDeviceInfo : DeviceInfo
    {
        const double Density = 2.75;

        public override Size PixelScreenSize => new Size(1080, 2340);

        public override Size ScaledScreenSize => new Size(1080 / Density, 2340 / Density);

        public override double ScalingFactor => Density;
    }

    sealed class StandInTicker : Ticker
    {
        Timer timer;

        protected override void EnableTimer()
        {
            timer = new Timer(_ => SendSignals(), null, 16, 16);
        }

        protected override void DisableTimer()
        {
            timer?.Dispose();
            timer = null;
        }
    }

    sealed class StandInPlatformServices : IPlatformServices
    {
        static readonly HttpClient http = new HttpClient();
        static readonly System.Collections.Generic.HashSet<Timer> timers = new System.Collections.Generic.HashSet<Timer>();

        readonly SynchronizationContext mainContext;
        readonly Thread mainThread = Thread.CurrentThread;

        /// <summary>The thread that calls Forms.Init, with its context, is the main thread, as on a phone.</summary>
        public StandInPlatformServices(SynchronizationContext mainContext) => this.mainContext = mainContext;

        public bool IsInvokeRequired => mainContext != null && Thread.CurrentThread != mainThread;

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// Always Light here. Xamarin.Forms on Android reports Dark when the phone's night mode is
        /// on.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        /// <summary>Posts the action to the main thread; with none to post to (a plain start), it runs now, on the calling thread.</summary>
        public void BeginInvokeOnMainThread(Action action)
        {
            if (mainContext == null)
                action();
            else
                mainContext.Post(_ => action(), null);
        }

        public Ticker CreateTicker() => new StandInTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(input ?? ""));
            return Convert.ToHexString(hash).ToLowerInvariant();
        }

        /// <summary>Xamarin.Forms Android's sizes, in scaled pixels.</summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Title: return 24;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            HttpResponseMessage response = await http.GetAsync(uri, cancellationToken).ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
            {
                return null;
            }
            return await response.Content.ReadAsStreamAsync(cancellationToken).ConfigureAwait(false);
        }

        public IIsolatedStorageFile GetUserStoreForApplication()
        {
            return new AppStorage();
        }

        /// <summary>
        /// The app's private files (Xamarin.Forms keeps its image cache there): a folder in the
        /// phone's data folder.
        /// </summary>
        sealed class AppStorage : IIsolatedStorageFile
        {
            static string Full(string path) => System.IO.Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "files", path);

            public Task CreateDirectoryAsync(string path)
            {
                System.IO.Directory.CreateDirectory(Full(path));
                return Task.CompletedTask;
            }

            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(System.IO.Directory.Exists(Full(path)));

            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(System.IO.File.Exists(Full(path)));

            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(System.IO.File.GetLastWriteTimeUtc(Full(path))));

            public Task<System.IO.Stream> OpenFileAsync(string path, System.IO.FileMode mode, System.IO.FileAccess access)
                => Task.FromResult<System.IO.Stream>(System.IO.File.Open(Full(path), mode, access));

            public Task<System.IO.Stream> OpenFileAsync(string path, System.IO.FileMode mode, System.IO.FileAccess access, System.IO.FileShare share)
                => Task.FromResult<System.IO.Stream>(System.IO.File.Open(Full(path), mode, access, share));
        }

        /// <summary>
        /// Does nothing here. Xamarin.Forms on Android opens the URI by starting an ACTION_VIEW
        /// activity.
        /// </summary>
        public void OpenUriAction(Uri uri)
        {
        }

        /// <summary>Runs the callback every interval on a pool thread until it returns false.</summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ =>
            {
                bool again = callback();
                lock (timers)
                {
                    if (again)
                    {
                        timer.Change(interval, Timeout.InfiniteTimeSpan);
                        return;
                    }
                    timers.Remove(timer);
                }
                timer.Dispose();
            });
            lock (timers)
            {
                // Held here so that a running timer is not collected.
                timers.Add(timer);
                timer.Change(interval, Timeout.InfiniteTimeSpan);
            }
        }

        public void QuitApplication() => DeviceStandIn.FinishActivities();

        /// <summary>No native view to measure: the element's requested size, within the constraints.</summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            double width = Math.Min(Math.Max(view.WidthRequest, 0), widthConstraint);
            double height = Math.Min(Math.Max(view.HeightRequest, 0), heightConstraint);
            return new SizeRequest(new Size(width, height));
        }
    }
}
