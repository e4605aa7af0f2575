/*
 * View data for one chat bubble or one conversation-list row, with no SQLite attributes, so it is
 * not a table. Bubble rows use the text, time and direction, while list rows use the last-message,
 * unseen and border fields.
 */
using System;

namespace DORVAREN.Models.Modules
{
    /// <summary>
    /// A message bubble in a conversation, or a row of the conversation list.
    /// </summary>
    public class ChatMessage
    {
        public int Id { get; set; }
        public string Text { get; set; }
        public DateTime Timestamp { get; set; }
        /// <summary>
        /// The Message*Converter classes take a bool of this meaning: true puts the bubble on the
        /// left, grey, with black text.
        /// </summary>
        public bool IsIncoming { get; set; }
        public string UserId { get; set; }
        public string FromCaption { get; set; }
        public byte[] FromAPhoto { get; set; }
        public string FromUserId { get; set; }
        public string FromUserName { get; set; }
        public string ToUserId { get; set; }
        public string ToUserName { get; set; }
        public string lastMessage { get; set; }
        public string lastMessageOn { get; set; }
        public string PendingSeen { get; set; }
        public bool HasNewMessage { get; set; }
        public string ChatBorder { get; set; }
    }
}
