/*
 * Local storage calls: create the tables, seed the rows the app expects, and read, insert, update
 * or delete rows of any type.
 */
namespace DORVAREN.Interface
{
    /// <summary>
    /// The app's local database.
    /// </summary>
    public interface ILorrimexRepository
    {
        void CreateDB();
        void UpdatesAddons();
        T[] SelectAll<T>() where T : new();
        T Insert<T>(T obj);
        int Update<T>(T obj);
        int Delete<T>(T obj);
    }
}
