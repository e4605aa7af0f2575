using System;
using System.IO;
using System.Linq;
using DORVAREN.Interface;
using DORVAREN.Models.Modules;
using SQLite;

namespace DORVAREN.LorrimexRepository
{
    /// <summary>
    /// The local database: one SQLite file in the app's data folder (as it is when the handle is
    /// made), opened for each call.
    /// </summary>
    public class LorrimexDatabase : ILorrimexRepository
    {
        readonly string DbPath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
            "Lorrimex.db3");

        SQLiteConnection Open()
        {
            return new SQLiteConnection(DbPath);
        }

        public void CreateDB()
        {
            using (var db = Open())
            {
                db.CreateTable<UserProfile>();
                db.CreateTable<ChatUser>();
                db.CreateTable<ChatMaster>();
                db.CreateTable<MyStore>();
            }
        }

        /// <summary>
        /// Adds the rows that the app expects to find: the coin store's row.
        /// </summary>
        public void UpdatesAddons()
        {
            using (var db = Open())
            {
                if (db.Table<MyStore>().Count() == 0)
                {
                    db.Insert(new MyStore { Coins = 0 });
                }
            }
        }

        public T[] SelectAll<T>() where T : new()
        {
            using (var db = Open())
            {
                return db.Table<T>().ToArray();
            }
        }

        public T Insert<T>(T obj)
        {
            using (var db = Open())
            {
                db.Insert(obj);
                return obj;
            }
        }

        public int Update<T>(T obj)
        {
            using (var db = Open())
            {
                return db.Update(obj);
            }
        }

        public int Delete<T>(T obj)
        {
            using (var db = Open())
            {
                return db.Delete(obj);
            }
        }
    }
}
