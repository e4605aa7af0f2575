using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using DORVAREN.Data;
using DORVAREN.LorrimexRepository;
using DORVAREN.Models.Modules;
using DORVAREN.Temp;
using DORVAREN.ViewModels.Modules.VM_UserAccount;
using DORVAREN.Views;
using DorvarenServer;
using Newtonsoft.Json;
using SkiaSharp;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(CollectionBehavior.CollectionPerAssembly, MaxParallelThreads = 1)]

namespace DORVAREN.Tests
{
    /// <summary>
    /// The replacement server, started once in this process on a free loopback port, and the
    /// settings that point the app at it.
    /// </summary>
    public static class Server
    {
        static readonly Lazy<string> root = new Lazy<string>(() =>
        {
            var app = DorvarenServerHost.Build("http://127.0.0.1:0", Folder());
            app.StartAsync().GetAwaiter().GetResult();
            string address = DorvarenServerHost.Address(app);
            Environment.SetEnvironmentVariable("DORVAREN_API", address + "/");
            Environment.SetEnvironmentVariable("DORVAREN_MEDIA", address + "/");
            Environment.SetEnvironmentVariable("DORVAREN_HUB", address + "/signalr");
            Environment.SetEnvironmentVariable("DORVAREN_PHOTO", Photo());
            return address;
        });

        public static string Root => root.Value;

        public static string Folder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "dorvaren-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// A real JPEG picture, for the camera and the gallery.
        /// </summary>
        static string Photo()
        {
            string path = Path.Combine(Folder(), "photo.jpg");
            using (var bitmap = new SKBitmap(320, 240))
            using (var canvas = new SKCanvas(bitmap))
            {
                canvas.Clear(SKColors.OrangeRed);
                canvas.DrawCircle(160, 120, 80, new SKPaint { Color = SKColors.Navy });
                using (var data = SKImage.FromBitmap(bitmap).Encode(SKEncodedImageFormat.Jpeg, 95))
                {
                    File.WriteAllBytes(path, data.ToArray());
                }
            }
            return path;
        }

        public static async Task<HttpResponseMessage> Post(string function, object body)
        {
            using (var client = new HttpClient())
            {
                return await client.PostAsync(Root + "/" + function, new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json"));
            }
        }

        public static async Task<T> Post<T>(string function, object body)
        {
            HttpResponseMessage response = await Post(function, body);
            Assert.True(response.IsSuccessStatusCode, function + ": " + await response.Content.ReadAsStringAsync());
            return JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync());
        }

        /// <summary>
        /// Another phone's user, registered straight on the server.
        /// </summary>
        public static Task<UserProfile> User(string first)
        {
            return Post<UserProfile>("RegisterUser", new UserProfile { FirstName = first, LastName = "Other", Username = Unique() + "@mail.test", Password = "secret", Country = "France" });
        }

        /// <summary>
        /// An ad of that user, published straight on the server with one small photo (Electronics
        /// unless another category is given).
        /// </summary>
        public static Task<SP_PublishAds> Ad(UserProfile owner, string title, double price = 10, int category = 2)
        {
            byte[] photo = File.ReadAllBytes(Environment.GetEnvironmentVariable("DORVAREN_PHOTO"));
            return Post<SP_PublishAds>("PublishAd", new SP_PublishAds
            {
                FK_User = owner.FK_UserId, AdsTitle = title, AdsDescription = "About " + title, Price = price, CurrencyCode = "EUR",
                FK_Category = category, Location = "France", AdMasterType = "Sale",
                AdsImages = new List<byte[]> { photo }, AdsImagesThumb = new List<byte[]> { photo }
            });
        }

        public static string Unique() => Guid.NewGuid().ToString("N").Substring(0, 10);
    }

    /// <summary>
    /// A new phone (its own data folder) running the app, and what its user does on it.
    /// </summary>
    public sealed class Phone
    {
        public readonly LorrimexDatabase Db = new LorrimexDatabase();

        public static Phone New()
        {
            _ = Server.Root;
            DeviceStandIn.Reset();
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Server.Folder());
            // The earlier phones' pages, still subscribed in this process, may read the new
            // phone's store before its app first starts and makes the tables.
            new LorrimexDatabase().CreateDB();
            TempData.HasPost = TempData.IsPostView = TempData.IsUserPrefrences = TempData.IsPhotoBind = TempData.CheckSet = false;
            TempData.lorrimexCam = null;
            TempData.ProfileImageArray = TempData.ProfileImageArrayThumb = TempData.UserDisplayProfileImageArray = null;
            TempData.ChatCurrentUser = "";
            TempData.PostPage = null;
            // The chat pages share one static database handle, made when the app starts.
            foreach (Type shared in new[] { typeof(DORVAREN.ViewModels.Modules.VM_Categories.ChatViewModel), typeof(DORVAREN.ViewModels.Modules.VM_MasterChat.MasterChatListViewModel) })
                shared.GetField("db", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new LorrimexDatabase());
            return new Phone();
        }

        /// <summary>
        /// The user starts the app, as Android launches it.
        /// </summary>
        public Phone Launch()
        {
            DeviceStandIn.Launch<DORVAREN.Droid.MainActivity>();
            return this;
        }

        /// <summary>
        /// The page the user sees: the top of the modal stack, else of the main page's navigation.
        /// </summary>
        public Page Shown
        {
            get
            {
                Page main = Xamarin.Forms.Application.Current.MainPage;
                Page top = main.Navigation.ModalStack.LastOrDefault() ?? main;
                while (true)
                {
                    if (top is NavigationPage navigation)
                        top = navigation.CurrentPage;
                    else if (top is FlyoutPage flyout)
                        top = flyout.Detail;
                    else if (top is TabbedPage tabs)
                        top = tabs.CurrentPage;
                    else
                        return top;
                }
            }
        }

        public T ShownAs<T>() where T : Page => Assert.IsType<T>(Shown);

        public UserProfile Profile => Db.SelectAll<UserProfile>().FirstOrDefault();

        public static Task Until(Func<bool> done, string what, int ms = 15000) => Until(() => Task.FromResult(done()), what, ms);

        public static async Task Until(Func<Task<bool>> done, string what, int ms = 15000)
        {
            for (int waited = 0; !await done(); waited += 25)
            {
                if (waited > ms)
                    throw new TimeoutException("Still waiting for: " + what);
                await Task.Delay(25);
            }
        }

        /// <summary>
        /// Registers through the register form; skips the photo unless asked not to.
        /// </summary>
        public async Task<UserProfile> Register(string first, bool skipPhoto = true)
        {
            var form = (UserAccountViewModel)ShownAs<UserAccount>().BindingContext;
            form.FirstName = first;
            form.LastName = "Tester";
            form.UserName = first.ToLower() + Server.Unique() + "@mail.test";
            form.ContactNo = "555 0100";
            form.Password = form.ConfirmPassword = "pa55word";
            form.SelectedCurrency = form.Countries.First(c => c.CountryName == "France");
            form.IC_CreateNewUser.Execute(null);
            await Until(() => Shown is ProfileImage, "the photo page after registering");
            if (skipPhoto)
            {
                Click(Shown, "Skip");
                await Until(() => Shown is Products || Shown is MainTabbedPage, "the main page");
            }
            return Profile;
        }

        public MainPageFLAY Main => (MainPageFLAY)((NavigationPage)Xamarin.Forms.Application.Current.MainPage).RootPage;

        public T Tab<T>() where T : Page => Main.Detail is MainTabbedPage tabs ? tabs.Children.OfType<T>().Single() : throw new InvalidOperationException();

        public INavigation Navigation => Xamarin.Forms.Application.Current.MainPage.Navigation;

        public static IEnumerable<Element> Tree(Element element)
        {
            yield return element;
            foreach (Element child in ((IElementController)element).LogicalChildren)
                foreach (Element found in Tree(child))
                    yield return found;
        }

        public static T Find<T>(Element root, Func<T, bool> which = null) where T : Element
        {
            return Tree(root).OfType<T>().First(e => which == null || which(e));
        }

        /// <summary>
        /// The list's view of one item, made from its template as the platform renderer makes it.
        /// </summary>
        public static View Item(ItemsView list, object item)
        {
            var view = (View)list.ItemTemplate.CreateContent();
            view.BindingContext = item;
            return view;
        }

        /// <summary>
        /// The user clicks the button with that text.
        /// </summary>
        public static void Click(Element root, string text)
        {
            Find<Button>(root, b => b.Text == text).SendClicked();
        }

        /// <summary>
        /// The user taps the view: its tap recognizers fire, as the platform renderer fires them.
        /// </summary>
        public static void Tap(View view)
        {
            MethodInfo send = typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            foreach (TapGestureRecognizer tap in view.GestureRecognizers.OfType<TapGestureRecognizer>())
                send.Invoke(tap, new object[] { view });
        }

        /// <summary>
        /// The user taps the label with that text.
        /// </summary>
        public static void Tap(Element root, string text)
        {
            Label label = Find<Label>(root, l => l.Text == text);
            Tap(label.GestureRecognizers.Count > 0 ? label : (View)label.Parent);
        }
    }
}
