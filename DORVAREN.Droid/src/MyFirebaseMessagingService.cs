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
    [Service(Enabled = true, Exported = true), IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class MyFirebaseMessagingService : FirebaseMessagingService
    {
        const string TAG = "MyFirebaseMsgService";
        int SERVICE_NOTIFICATION_ID = 5001;
        string CHANNEL_ID = "YourForegroundServiceChannel";
        ILorrimexRepository ILR = new LorrimexDatabase();
        ILUIRequest _Request = new LORRIMEXRequest();

        private bool IsServerUpdated = false;

        public override void OnMessageReceived(RemoteMessage message)
        {
            // Only notification payloads are handled; data-only messages are neither stored nor
            // shown.
            if (message.GetNotification() != null)
            {
                CreateNotificationChannel();
                BuildNotification(message);
            }
        }

        private Notification BuildNotification(RemoteMessage parm)
        {
            // Intent to handle notification click
            Intent intent = new Intent(MainActivity.Instance, typeof(MainActivity));
            // ClearTop with SingleTop reuses an existing MainActivity instead of stacking a new
            // one on tap.
            intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
            intent.PutExtra("DataLo", parm);
            // Asked under the id this notification gets below and updated, so a tap carries this
            // message's extras.
            PendingIntent pendingIntent = PendingIntent.GetActivity(MainActivity.Instance, SERVICE_NOTIFICATION_ID + 1, intent, PendingIntentFlags.Immutable | PendingIntentFlags.UpdateCurrent);


            // The notification body must be the JSON chat object; a non-JSON body throws here
            // before anything is stored or shown.
            IncommingObject Prmm = JsonConvert.DeserializeObject<IncommingObject>(parm.GetNotification().Body);


            // Build the notification
            NotificationManagerCompat notificationManager = NotificationManagerCompat.From(this);
            NotificationCompat.Builder notification = new NotificationCompat.Builder(this, CHANNEL_ID)
                .SetContentTitle(Prmm.Chat.FromUser)
                .SetContentText(Prmm.Chat.ChatMessage)
                .SetSmallIcon(Resource.Drawable.favicon_pop2)
                .SetContentIntent(pendingIntent)
                .SetPriority(NotificationCompat.PriorityMax);  //Priority is important for (HUD)Heads-Up Notification                    


            try
            {
                ILorrimexRepository ILR = new LorrimexDatabase();
                List<ChatUser> IChats = ILR.SelectAll<ChatUser>().Where(s => s.FK_User == Prmm.Chat.FromUserId).ToList();

                // The sender row is created only on the first message from that user.
                if (IChats.Count() == 0)
                {
                    ChatUser MyChat = new ChatUser()
                    {
                        FK_User = Prmm.Chat.FromUserId,
                        FromCaption = Prmm.Chat.FromUserName,
                        FromUserId = Prmm.Chat.ToUserId,
                        FromUserName = Prmm.Chat.ToUserName,
                        ToUserName = Prmm.Chat.FromUserName,
                        ToUserId = Prmm.Chat.FromUserId
                    };
                    ChatUser UserData = ILR.Insert<ChatUser>(MyChat);
                }
                ChatMaster MyChatMaster = new ChatMaster()
                {
                    ChatMessage = Prmm.Chat.ChatMessage,
                    From = Prmm.Chat.FromUserId,
                    To = Prmm.Chat.FromUserId,
                    ChatFor = Prmm.Chat.To,
                    Timestamp = DateTime.Now,
                    IsInComming = true,
                    FromUserId = Prmm.Chat.ToUserId,
                    FromUserName = Prmm.Chat.ToUserName,
                    ToUserName = Prmm.Chat.FromUserName,
                    ToUserId = Prmm.Chat.FromUserId,
                    IsRead = false,
                };

                ChatMaster UserDataChat = ILR.Insert<ChatMaster>(MyChatMaster);                   
            }
            catch (System.Exception EX_01)
            {
            }

            // The large image is optional and downloaded synchronously; a failed download yields a
            // null bitmap.
            if (parm.Data.ContainsKey("image") && !string.IsNullOrEmpty(parm.Data["image"]))
            {
                Bitmap bitmap = GetBitmapFromUrl(parm.Data["image"]);
                notification.SetLargeIcon(bitmap);
                notification.SetStyle(new NotificationCompat.BigPictureStyle().BigPicture(bitmap).SetSummaryText(parm.GetNotification().Title));
                
            }

            // Incremented before each Notify so every message gets its own id, starting at 5002
            // for this service instance.
            SERVICE_NOTIFICATION_ID++;
            notificationManager.Notify(SERVICE_NOTIFICATION_ID, notification.Build());
            return notification.Build();
        }

        private void CreateNotificationChannel()
        {
            if ((int)Build.VERSION.SdkInt >= 26)
            {
                NotificationChannel channel = new NotificationChannel(CHANNEL_ID, "Your Foreground Service Channel", NotificationImportance.Default);
                // On API 26+ a channel's importance is fixed once created, so later changes to
                // this line do not affect an existing channel.
                channel.Importance = NotificationImportance.Max;
                NotificationManager notificationManager = (NotificationManager)GetSystemService(NotificationService);
                notificationManager.CreateNotificationChannel(channel);
            }
        }

        private Bitmap GetBitmapFromUrl(string url)
        {
            try
            {
                System.Net.WebClient webClient = new System.Net.WebClient();
                // Blocking download on the calling thread; the notification waits until it
                // finishes or fails.
                byte[] imageBytes = webClient.DownloadData(url);

                return BitmapFactory.DecodeByteArray(imageBytes, 0, imageBytes.Length);
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error(TAG, "Failed to load image: " + ex.Message);
                // A null bitmap lets the notification still be posted without the picture.
                return null;
            }
        }

        public async override void OnNewToken(string token)
        {
            base.OnNewToken(token);

            Android.Util.Log.Debug(TAG, "Refreshed token: " + token);
            // Retries every 10 seconds until a local user profile exists and the server has
            // accepted the token.
            while (true)
            {
                try
                {
                    // Stored in memory first so the token is available even before a profile
                    // exists.
                    TempData.MasterNotificationToken = token;

                    UserProfile MyUser = ILR.SelectAll<UserProfile>().FirstOrDefault();
                    if (MyUser != null)
                    {
                        MyUser.NotifToken = token;
                        ILR.Update<UserProfile>(MyUser);
                    }


                    if (IsServerUpdated == false && MyUser != null)
                    {
                        // Not awaited, so the loop may call it again before an earlier post has
                        // finished.
                        UpdateToken(MyUser);
                    }
                    else if (IsServerUpdated == true && MyUser != null)
                    {
                        break;
                    }

                    await Task.Delay(10000);
                }
                catch (Exception EX_01)
                {
                    // A failing pass (no tables before the app's first start) waits as well.
                    await Task.Delay(10000);
                }
            }
        }

        private async void UpdateToken(UserProfile Prm)
        {
            SP_PublishAds RQ = new SP_PublishAds();
            RQ.NotifToken = Prm.NotifToken;
            RQ.FK_User = Prm.FK_UserId;

            var response = await _Request.MakePost("UpdateNotifToken", RQ);

            if (response.IsSuccessStatusCode)
            {
                // Only a success status stops the retry loop in OnNewToken; failures leave the
                // flag false.
                IsServerUpdated = true;
            }
        }


        private Notification BuildNotificationLocal(string parm)
        {
            // Build the notification
            NotificationManagerCompat notificationManager = NotificationManagerCompat.From(this);
            NotificationCompat.Builder notification = new NotificationCompat.Builder(this, CHANNEL_ID)
                .SetContentTitle("Local")
                .SetContentText(parm)
                .SetSmallIcon(Resource.Drawable.favicon_pop2)
                .SetPriority(NotificationCompat.PriorityMax);  //Priority is important for (HUD)Heads-Up Notification                    
            // Shares the counter with BuildNotification so local and push notifications do not
            // overwrite each other.
            SERVICE_NOTIFICATION_ID++;
            notificationManager.Notify(SERVICE_NOTIFICATION_ID, notification.Build());
            return notification.Build();
        }

    }



}
