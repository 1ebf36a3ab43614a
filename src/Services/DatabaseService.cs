/*
 * Opens the local SQLite file at construction and creates the Booking and Driver tables if they do
 * not exist, blocking on each async call. FlushTables empties the store by dropping both tables
 * and creating them again.
 */
using OBLAVIK.XamarinApp.Models.Db;
using SQLite;

namespace OBLAVIK.XamarinApp.Services
{
    public class DatabaseService : IDatabaseService
    {
        public SQLiteAsyncConnection Connection { get; private set; }

        public DatabaseService(IFileHelper fileHelper)
        {
            var dbPath = fileHelper.GetLocalFilePath(OblavikConstants.SqlLiteFilename);
            Connection = new SQLiteAsyncConnection(dbPath);

            CreateTables();
        }

        public void FlushTables()
        {
            Connection.DropTableAsync<Booking>().Wait();
            Connection.DropTableAsync<Driver>().Wait();

            CreateTables();
        }

        private void CreateTables()
        {
            Connection.CreateTableAsync<Booking>().Wait();
            Connection.CreateTableAsync<Driver>().Wait();
        }
    }
}
