/*
 * Declares asynchronous storage operations for local Booking records: listing all of them, looking
 * one up by OblavikID, deleting or saving one, and updating a whole set at once.
 */
using OBLAVIK.XamarinApp.Models.Db;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace OBLAVIK.XamarinApp.Repositories
{
    public interface IBookingRepository
    {
        Task<List<Booking>> GetAllBookingsAsync();

        Task<Booking> GetBookingByOblavikIDAsync(int id);

        Task<int> DeleteBookingAsync(Booking booking);

        Task<int> SaveBookingAsync(Booking booking);

        Task<int> UpdateAllBookingsAsync(IEnumerable<Booking> bookings);
    }
}
