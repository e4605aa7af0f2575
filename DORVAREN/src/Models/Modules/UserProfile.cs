using SQLite;

namespace DORVAREN.Models.Modules
{
    /// <summary>
    /// The signed-in user, kept in the local database; only the first row is used.
    /// </summary>
    public class UserProfile
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string FK_UserId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string Country { get; set; }
        public string ContactNo { get; set; }
        public string NotifToken { get; set; }
        public byte[] ProfilePhoto { get; set; }
        public bool IsLogout { get; set; }
        public int MyListingsCount { get; set; }
    }
}
