using SQLite;

namespace DORVAREN.Models.Modules
{
    /// <summary>
    /// One chat partner in the local database, keyed by FK_User.
    /// </summary>
    public class ChatUser
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string FK_User { get; set; }
        public string FromCaption { get; set; }
        public byte[] FromPhoto { get; set; }
        public string FromUserId { get; set; }
        public string FromUserName { get; set; }
        public string ToUserId { get; set; }
        public string ToUserName { get; set; }
    }
}
