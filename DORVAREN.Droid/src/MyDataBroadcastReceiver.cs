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
    [BroadcastReceiver(Enabled = true, Exported = false)]
    public class MyDataBroadcastReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            // Only intents carrying this exact action string are handled; all others are ignored.
            if (intent.Action == "MY_CUSTOM_ACTION_Data")
            {
                string data = intent.GetStringExtra("data");
                try
                {
                    // The extra is JSON; a missing or malformed payload throws and the whole
                    // message is dropped by the catch below.
                    IncommingObject Prmm = JsonConvert.DeserializeObject<IncommingObject>(data);

                    ILorrimexRepository ILR = new LorrimexDatabase();
                    // A sender row is keyed by FK_User equal to the sender id, so each sender is
                    // inserted once and later messages reuse it.
                    List<ChatUser> IChats = ILR.SelectAll<ChatUser>().Where(s => s.FK_User == Prmm.Chat.FromUserId).ToList();

                    if (IChats.Count() == 0)
                    {
                        // From and To fields are swapped relative to the payload, so the stored
                        // row is seen from the receiving user's side.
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
                    // Each incoming message is always inserted, even when the sender row already
                    // existed.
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
                    };

                    ChatMaster UserDataChat = ILR.Insert<ChatMaster>(MyChatMaster);
                }
                catch (System.Exception EX_01)
                {
                }
            }
        }
    }
}
