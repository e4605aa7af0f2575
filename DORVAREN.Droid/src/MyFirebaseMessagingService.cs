/*
 * Receives Firebase push messages, shows each as a notification, saves the chat message it
 * carries, and keeps the push token synced with the local profile and the server.
 * OnMessageReceived registers the channel, and BuildNotification then parses the body as a chat
 * payload, stores it, adds an image if the data has one, and posts it under a fresh id. OnNewToken
 * loops every ten seconds, writing the token into the stored profile and calling UpdateToken. The
 * loop ends once IsServerUpdated shows the server accepted the token.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using AndroidX.Core.App;
using Firebase.Messaging;
using Newtonsoft.Json;
using DORVAREN.Interface;
using DORVAREN.LorrimexRepository;
using DORVAREN.Models;
using DORVAREN.Models.Modules;
using DORVAREN.Services;
using DORVAREN.Temp;
using Xamarin.Forms;

namespace DORVAREN.Droid
{
    /// <summary>
    /// Exported with the Firebase messaging action, so the Firebase library delivers messages and
    /// token changes here.
    /// </summary>
    [Service(Enabled = true, Exported = true), IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class MyFirebaseMessagingService : FirebaseMessagingService
    {
        const string TAG = "MyFirebaseMsgService";
        // Incremented before each post, so notifications from one service instance get ids 5002,
        // 5003 and so on, and none replaces an earlier one.
        int SERVICE_NOTIFICATION_ID = 5001;
        string CHANNEL_ID = "YourForegroundServiceChannel";
        ILorrimexRepository db = new LorrimexDatabase();
        ILUIRequest _Request = new LORRIMEXRequest();

        // Set only by UpdateToken after a successful server reply; OnNewToken reads it to stop
        // retrying.
        private bool IsServerUpdated = false;

        public override void OnMessageReceived(RemoteMessage message)
        {
            // Data-only messages, which have no notification part, are neither shown nor stored.
            if (message.GetNotification() != null)
            {
                // The channel is registered again for every message; Android accepts an id that
                // already exists without error.
                CreateNotificationChannel();
                BuildNotification(message);
            }
        }

        private Notification BuildNotification(RemoteMessage message)
        {
            // Intent to handle notification click
            Intent intent = new Intent(MainActivity.Instance, typeof(MainActivity));
            // ClearTop with SingleTop brings an existing MainActivity forward and hands it this
            // intent, instead of stacking a new copy.
            intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
            // The whole RemoteMessage is attached as a parcelable extra under the key DataLo.
            intent.PutExtra("DataLo", message);
            // Asked under the id this notification gets below and updated, so a tap carries this
            // message's extras.
            PendingIntent pendingIntent = PendingIntent.GetActivity(MainActivity.Instance, SERVICE_NOTIFICATION_ID + 1, intent, PendingIntentFlags.Immutable | PendingIntentFlags.UpdateCurrent);


            // The notification body must be the JSON of an IncommingObject. This parse sits
            // outside the try below, so a body that fails to parse throws out of
            // OnMessageReceived, and nothing is posted or stored.
            IncommingObject chat = JsonConvert.DeserializeObject<IncommingObject>(message.GetNotification().Body);


            // Build the notification
            NotificationManagerCompat notificationManager = NotificationManagerCompat.From(this);
            // Title and text come from the parsed chat payload, not from the notification's own
            // title and body.
            NotificationCompat.Builder notification = new NotificationCompat.Builder(this, CHANNEL_ID)
                .SetContentTitle(chat.Chat.FromUser)
                .SetContentText(chat.Chat.ChatMessage)
                .SetSmallIcon(Resource.Drawable.favicon_pop2)
                .SetContentIntent(pendingIntent)
                .SetPriority(NotificationCompat.PriorityMax);  //Priority is important for (HUD)Heads-Up Notification                    


            try
            {
                // This block creates its own LorrimexDatabase instead of using the field. A
                // database failure is swallowed, so the notification is still posted.
                ILorrimexRepository db = new LorrimexDatabase();
                List<ChatUser> chatUsers = db.SelectAll<ChatUser>().Where(s => s.FK_User == chat.Chat.FromUserId).ToList();

                if (chatUsers.Count() == 0)
                {
                    ChatUser chatUser = new ChatUser()
                    {
                        FK_User = chat.Chat.FromUserId,
                        FromCaption = chat.Chat.FromUserName,
                        FromUserId = chat.Chat.ToUserId,
                        FromUserName = chat.Chat.ToUserName,
                        ToUserName = chat.Chat.FromUserName,
                        ToUserId = chat.Chat.FromUserId
                    };
                    db.Insert<ChatUser>(chatUser);
                }
                // Uses the same field mapping as the data broadcast receiver, with IsRead false
                // added so the message counts as unread.
                ChatMaster chatMaster = new ChatMaster()
                {
                    ChatMessage = chat.Chat.ChatMessage,
                    From = chat.Chat.FromUserId,
                    To = chat.Chat.FromUserId,
                    ChatFor = chat.Chat.To,
                    Timestamp = DateTime.Now,
                    IsInComming = true,
                    FromUserId = chat.Chat.ToUserId,
                    FromUserName = chat.Chat.ToUserName,
                    ToUserName = chat.Chat.FromUserName,
                    ToUserId = chat.Chat.FromUserId,
                    IsRead = false,
                };

                db.Insert<ChatMaster>(chatMaster);                   
            }
            catch (System.Exception)
            {
            }

            // A non-empty image entry in the data map is downloaded synchronously, on this thread.
            // It is used as both the large icon and the expanded picture, with the notification's
            // title as the summary.
            if (message.Data.ContainsKey("image") && !string.IsNullOrEmpty(message.Data["image"]))
            {
                Bitmap bitmap = GetBitmapFromUrl(message.Data["image"]);
                notification.SetLargeIcon(bitmap);
                notification.SetStyle(new NotificationCompat.BigPictureStyle().BigPicture(bitmap).SetSummaryText(message.GetNotification().Title));
                
            }

            // Incremented before Notify, so the posted id equals the SERVICE_NOTIFICATION_ID + 1
            // used earlier as the pending intent's request code.
            SERVICE_NOTIFICATION_ID++;
            notificationManager.Notify(SERVICE_NOTIFICATION_ID, notification.Build());
            return notification.Build();
        }

        // Android 8+ only. Importance is raised to Max before the channel is registered, because
        // an app cannot raise a channel's importance after registration.
        private void CreateNotificationChannel()
        {
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                NotificationChannel channel = new NotificationChannel(CHANNEL_ID, "Your Foreground Service Channel", NotificationImportance.Default);
                channel.Importance = NotificationImportance.Max;
                NotificationManager notificationManager = (NotificationManager)GetSystemService(NotificationService);
                notificationManager.CreateNotificationChannel(channel);
            }
        }

        // Downloads the image bytes with a blocking WebClient call and decodes them. A network or
        // decode exception is logged under TAG and yields null; BitmapFactory also returns null
        // for bytes it cannot decode.
        private Bitmap GetBitmapFromUrl(string url)
        {
            try
            {
                System.Net.WebClient webClient = new System.Net.WebClient();
                byte[] imageBytes = webClient.DownloadData(url);

                return BitmapFactory.DecodeByteArray(imageBytes, 0, imageBytes.Length);
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error(TAG, "Failed to load image: " + ex.Message);
                return null;
            }
        }

        // Declared async void because the override returns void, so Firebase gets control back at
        // the first await while the loop keeps running. For example, on the first pass with a
        // stored profile, the token is saved, UpdateToken fires, and the loop waits ten seconds.
        // On the next pass, if the post succeeded, the loop breaks. If no profile exists, it keeps
        // waiting until one does.
        public async override void OnNewToken(string token)
        {
            base.OnNewToken(token);

            Android.Util.Log.Debug(TAG, "Refreshed token: " + token);
            while (true)
            {
                try
                {
                    TempData.MasterNotificationToken = token;

                    // Only the first stored profile is treated as the device's user.
                    UserProfile MyUser = db.SelectAll<UserProfile>().FirstOrDefault();
                    if (MyUser != null)
                    {
                        MyUser.NotifToken = token;
                        db.Update<UserProfile>(MyUser);
                    }


                    // UpdateToken is not awaited, so its result is seen only on the next pass. A
                    // slow or failed post leads to another post ten seconds later.
                    if (IsServerUpdated == false && MyUser != null)
                    {
                        UpdateToken(MyUser);
                    }
                    else if (IsServerUpdated == true && MyUser != null)
                    {
                        break;
                    }

                    await Task.Delay(10000);
                }
                catch (Exception)
                {
                    // A failing pass (no tables before the app's first start) waits as well.
                    await Task.Delay(10000);
                }
            }
        }

        // Sends the profile's token and user id in an SP_PublishAds request to UpdateNotifToken.
        // Only a success status sets the flag.
        private async void UpdateToken(UserProfile profile)
        {
            SP_PublishAds request = new SP_PublishAds();
            request.NotifToken = profile.NotifToken;
            request.FK_User = profile.FK_UserId;

            var response = await _Request.MakePost("UpdateNotifToken", request);

            if (response.IsSuccessStatusCode)
            {
                IsServerUpdated = true;
            }
        }


        // Posts a notification titled "Local" with the given text on the same channel, drawing
        // from the same id counter as BuildNotification.
        private Notification BuildNotificationLocal(string text)
        {
            // Build the notification
            NotificationManagerCompat notificationManager = NotificationManagerCompat.From(this);
            NotificationCompat.Builder notification = new NotificationCompat.Builder(this, CHANNEL_ID)
                .SetContentTitle("Local")
                .SetContentText(text)
                .SetSmallIcon(Resource.Drawable.favicon_pop2)
                .SetPriority(NotificationCompat.PriorityMax);  //Priority is important for (HUD)Heads-Up Notification                    
            SERVICE_NOTIFICATION_ID++;
            notificationManager.Notify(SERVICE_NOTIFICATION_ID, notification.Build());
            return notification.Build();
        }

    }



}
