/*
 * Reads and writes driver rows on the shared SQLite connection from the database service;
 * DriverService's sync uses GetAllDriversAsync and SaveDriverAsync.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OBLAVIK.XamarinApp.Models.Db;
using OBLAVIK.XamarinApp.Services;
using SQLite;

namespace OBLAVIK.XamarinApp.Repositories
{
    public class DriverRepository : IDriverRepository
    {
        #region constructor

        public DriverRepository(IDatabaseService databaseService)
        {
            connection = databaseService.Connection;
        }

        #endregion

        #region fields

        SQLiteAsyncConnection connection;

        #endregion

        public Task<List<Driver>> GetAllDriversAsync()
        {
            return connection.Table<Driver>().ToListAsync();
        }

        public Task<int> DeleteDriverAsync(Driver driver)
        {
            return connection.DeleteAsync(driver);
        }

        public Task<int> SaveDriverAsync(Driver driver)
        {
            // Inserts a new row or replaces the one with the same primary key, which is how the
            // sync handles both new and known drivers.
            return connection.InsertOrReplaceAsync(driver);
        }
    }
}
