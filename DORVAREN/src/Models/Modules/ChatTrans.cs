namespace DORVAREN.Models.Modules
{
    /// <summary>
    /// A chat message as it travels between phones, and the partner's push token.
    /// </summary>
    public class ChatTrans
    {
        public string ChatMessage { get; set; }
        public string From { get; set; }
        public string To { get; set; }
        public bool IsRead { get; set; }
        public bool IsInComming { get; set; }
        public string FromUser { get; set; }
        public string NotifToken { get; set; }
        public string FromUserId { get; set; }
        public string FromUserName { get; set; }
        public string ToUserId { get; set; }
        public string ToUserName { get; set; }
    }
}
