/*
 * Declares booking operations on local Db Booking models keyed by oblavikID: reading stored
 * bookings, checking ownership, taking or leaving a booking, recording on-way, in-place and done
 * times, and syncing lists or one booking.
 */
using OBLAVIK.XamarinApp.Models.Db;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace OBLAVIK.XamarinApp.Services
{
    public interface IBookingService
    {
        Task<List<Booking>> GetMyBookings();

        Task<Booking> GetBooking(int oblavikID);

        /// <summary>
        /// Each per-booking check and action requires a takeReturn flag, which has no default here,
        /// unlike the isReturn flag in IApiService.
        /// </summary>
        Task<bool> IsMyBooking(int oblavikID, bool takeReturn);

        Task<bool> IsMyMasterBooking(int oblavikID, bool takeReturn);

        Task<bool> TakeBooking(int oblavikID, bool takeReturn);

        Task<bool> LeaveBooking(int oblavikID, bool takeReturn);

        Task<DateTime?> OnWay(int oblavikID, bool takeReturn);

        Task<DateTime?> InPlace(int oblavikID, bool takeReturn);

        Task<DateTime?> Done(int oblavikID, bool takeReturn);

        Task SyncMyBookings();

        Task SyncMyDoneBookings();

        Task<bool> SyncBooking(int oblavikID);
    }
}
