/*
 * Declares the remote calls the app makes with API model types: getting a token for a login and
 * device, logging out, fetching booking lists and details, moving a ride through take, leave,
 * on-way, in-place and done, and assigning drivers.
 */
using OBLAVIK.XamarinApp.Models.Api;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace OBLAVIK.XamarinApp.Services
{
    public interface IApiService
    {
        Task<string> GetToken(string login, string password, Guid? deviceID, string devicePlatform, string deviceModel);

        Task Logout();

        Task<List<Booking>> GetBookings();

        Task<List<Booking>> GetMyBookings();

        Task<List<Booking>> GetMyDoneBookings();

        Task<BookingDetail> GetBookingDetail(int id);

        /// <summary>
        /// Every ride action takes an optional isReturn flag next to the ride id, false when left
        /// out.
        /// </summary>
        Task<bool> Take(int id, bool isReturn = false);

        Task<bool> Leave(int id, bool isReturn = false);

        /// <summary>
        /// The status calls return a nullable DateTime rather than a bool, so a caller gets back
        /// either a time or null.
        /// </summary>
        Task<DateTime?> Done(int id, bool isReturn = false);

        Task<DateTime?> OnWay(int id, bool isReturn = false);

        Task<DateTime?> InPlace(int id, bool isReturn = false);

        Task<List<Commission>> GetCommissions();

        Task<bool> Assign(int driverID, int rideID, bool isReturn = false);

        Task<bool> Unassign(int rideID, bool isReturn = false);

        Task<List<Driver>> GetMyDrivers();
    }
}
