using SQLite;

namespace DORVAREN.Models.Modules
{
    /// <summary>
    /// The user's coins, one row in the local database.
    /// </summary>
    public class MyStore
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public int Coins { get; set; }
    }
}
