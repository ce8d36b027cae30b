using System;
using System.IO;
using SQLite;
using Xamarin.Forms;

[assembly: Dependency(typeof(Ralsarex.ZalviDex.Data.LocalSQLite))]
namespace Ralsarex.ZalviDex.Data
{
    /// <summary>
    /// The app's database: one SQLite file in the user's local application data folder. Each call
    /// opens a new connection, since the repository disposes it after every use.
    /// </summary>
    public class LocalSQLite : ISQLite
    {
        static string DatabasePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "ZalviDex.db3");

        public SQLiteConnection GetConnection()
        {
            return new SQLiteConnection(DatabasePath);
        }

        public SQLiteAsyncConnection GetAsyncConnection()
        {
            return new SQLiteAsyncConnection(DatabasePath);
        }
    }
}
