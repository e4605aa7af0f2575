/*
 * Stores an incoming chat message, which arrives as JSON in a broadcast extra, in the local
 * database. The payload is deserialized first. A ChatUser row for the sender is added if none
 * exists, and then a ChatMaster row for the message is inserted. A failure at any step is caught
 * and the message is dropped without notice; this covers a missing extra, bad JSON or a database
 * error.
 */
using Android.App;
using Android.Content;
using System;
using System.Collections.Generic;
using DORVAREN.Services;
using DORVAREN.Models.Modules;
using DORVAREN.Models;
using DORVAREN.Temp;
using DORVAREN.Interface;
using DORVAREN.LorrimexRepository;
using Newtonsoft.Json;
using System.Linq;

namespace DORVAREN.Droid
{
    /// <summary>
    /// Not exported, so only broadcasts from inside the app reach it, and only those carrying the
    /// custom action tested below are handled.
    /// </summary>
    [BroadcastReceiver(Enabled = true, Exported = false)]
    public class MyDataBroadcastReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            // Broadcasts with any other action are ignored.
            if (intent.Action == "MY_CUSTOM_ACTION_Data")
            {
                string data = intent.GetStringExtra("data");
                try
                {
                    IncommingObject chat = JsonConvert.DeserializeObject<IncommingObject>(data);

                    ILorrimexRepository db = new LorrimexDatabase();
                    // Rows are matched on FK_User equal to the sender's id. A new row is added
                    // only when none matches, so repeated messages from one sender add at most one
                    // row here.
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
                    // The FromUserId/ToUserId and name fields are swapped relative to the payload.
                    // IsInComming marks the row as received, and the timestamp is the local
                    // arrival time, not a value from the payload.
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
                    };

                    db.Insert<ChatMaster>(chatMaster);
                }
                catch (System.Exception)
                {
                }
            }
        }
    }
}
