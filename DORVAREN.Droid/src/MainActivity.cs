using Android.App;
using Android.Content;
using Android.OS;
using DORVAREN.Models.Modules;
using Firebase.Messaging;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace DORVAREN.Droid
{
    /// <summary>
    /// What Android launches: it starts Xamarin.Forms and the app, and opens the conversation of a
    /// tapped chat notification.
    /// </summary>
    [Activity(Label = "DORVAREN", MainLauncher = true)]
    public class MainActivity : Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        public static MainActivity Instance;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            Instance = this;
            base.OnCreate(savedInstanceState);
            Forms.Init(this, savedInstanceState);
            LoadApplication(new App());
            OpenChatFromNotification(Intent);
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            OpenChatFromNotification(intent);
        }

        /// <summary>
        /// A tapped notification carries its push message as "DataLo"; the message's body is the chat.
        /// </summary>
        void OpenChatFromNotification(Intent intent)
        {
            if (intent?.GetParcelableExtra("DataLo") is RemoteMessage message)
            {
                IncommingObject chat = JsonConvert.DeserializeObject<IncommingObject>(message.GetNotification().Body);
                MessagingCenter.Send<object, IncommingObject>(this, "OpenChatFromNotification", chat);
            }
        }
    }
}
