/*
 * One chat message stored as a SQLite row. It holds two sender and recipient pairs, From/To and
 * FromUserId/ToUserId, along with display names, a direction flag and a read flag.
 */
using System;
using SQLite;

namespace DORVAREN.Models.Modules
{
    /// <summary>
    /// One chat message, sent or received, in the local database.
    /// </summary>
    public class ChatMaster
    {
        /// <summary>
        /// sqlite-net fills Id on insert, so new rows are inserted with Id 0.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string ChatMessage { get; set; }
        public string From { get; set; }
        public string To { get; set; }
        public string ChatFor { get; set; }
        public DateTime Timestamp { get; set; }
        public bool IsInComming { get; set; }
        public bool IsRead { get; set; }
        public string FromUserId { get; set; }
        public string FromUserName { get; set; }
        public string ToUserId { get; set; }
        public string ToUserName { get; set; }
    }
}
