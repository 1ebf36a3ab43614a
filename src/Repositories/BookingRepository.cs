/*
 * Stores bookings through the shared SQLite connection from the database service and returns each
 * library task directly without awaiting it.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using OBLAVIK.XamarinApp.Models.Db;
using OBLAVIK.XamarinApp.Services;
using SQLite;

namespace OBLAVIK.XamarinApp.Repositories
{
    public class BookingRepository : IBookingRepository
    {
        #region constructor

        public BookingRepository(IDatabaseService databaseService)
        {
            connection = databaseService.Connection;
        }

        #endregion

        #region fields

        SQLiteAsyncConnection connection;

        #endregion

        public Task<int> DeleteBookingAsync(Booking booking)
        {
            return connection.DeleteAsync(booking);
        }

        public Task<List<Booking>> GetAllBookingsAsync()
        {
            return connection.Table<Booking>().ToListAsync();
        }

        public Task<Booking> GetBookingByOblavikIDAsync(int id)
        {
            // Resolves to null when no booking has this OblavikID, and DriverService checks for that
            // before changing flags.
            return connection.Table<Booking>().Where(o => o.OblavikID == id).FirstOrDefaultAsync();
        }

        public Task<int> SaveBookingAsync(Booking booking)
        {
            // InsertOrReplace replaces any existing row with the same primary key, so one call
            // serves both new and changed bookings.
            return connection.InsertOrReplaceAsync(booking);
        }

        public Task<int> UpdateAllBookingsAsync(IEnumerable<Booking> bookings)
        {
            return connection.UpdateAllAsync(bookings);
        }
    }
}
