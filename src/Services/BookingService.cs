/*
 * Keeps the local booking table in step with the server for the signed-in driver. The take, leave,
 * on-the-way, in-place and done actions call ApiService first and change the local row only after
 * the server answers. The sync methods fetch the active or done list, refresh each listed booking
 * from its full detail through SyncBooking, and then run LeaveBookings to clear ownership on local
 * rows the list no longer holds. The outward and return legs are tracked by separate flags and
 * timestamps on the same row, chosen by the takeReturn argument.
 */
using OBLAVIK.XamarinApp.Models.Api;
using OBLAVIK.XamarinApp.Models.Db;
using OBLAVIK.XamarinApp.Repositories;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;

namespace OBLAVIK.XamarinApp.Services
{
    public class BookingService : IBookingService
    {
        private IBookingRepository _bookingRepository;
        private IApiService _apiService;

        public BookingService(IBookingRepository bookingRepository,
                              IApiService apiService)
        {
            _bookingRepository = bookingRepository;
            _apiService = apiService;
        }

        /// <summary>
        /// Reads every local row and keeps those with any of the four IsMyBooking flags set, sorted
        /// by Date with the earliest first; it never calls the server.
        /// </summary>
        public async Task<List<Models.Db.Booking>> GetMyBookings()
        {
            var bookings = await _bookingRepository.GetAllBookingsAsync();

            return bookings.Where(o => o.IsMyBooking || o.IsMyBookingReturn || 
                                       o.IsMyBookingMaster || o.IsMyBookingMasterReturn)
                           .OrderBy(o => o.Date)
                           .ToList();
        }

        public async Task<Models.Db.Booking> GetBooking(int oblavikID)
        {
            return await _bookingRepository.GetBookingByOblavikIDAsync(oblavikID);
        }

        /// <summary>
        /// Checks the outward flag, or the return flag when takeReturn is set. A booking with no
        /// local row counts as not mine; IsMyMasterBooking below applies the same check to the
        /// IsMyBookingMaster pair.
        /// </summary>
        public async Task<bool> IsMyBooking(int oblavikID, bool takeReturn)
        {
            var booking = await _bookingRepository.GetBookingByOblavikIDAsync(oblavikID);

            return (booking != null) && 
                   ((!takeReturn && booking.IsMyBooking) || 
                    (takeReturn && booking.IsMyBookingReturn));
        }

        public async Task<bool> IsMyMasterBooking(int oblavikID, bool takeReturn)
        {
            var booking = await _bookingRepository.GetBookingByOblavikIDAsync(oblavikID);

            return (booking != null) &&
                   ((!takeReturn && booking.IsMyBookingMaster) ||
                    (takeReturn && booking.IsMyBookingMasterReturn));
        }

        /// <summary>
        /// The row is refreshed through SyncBooking only after the server confirms the take, so the
        /// local flags come from the server's detail and are not set here. When the server
        /// declines, is unreachable or fails, the method returns false and leaves the database
        /// alone.
        /// </summary>
        public async Task<bool> TakeBooking(int oblavikID, bool takeReturn)
        {
            var toReturn = false;

            // Update API
            var ok = await _apiService.Take(oblavikID, takeReturn);

            if (ok)
            {
                // Sync the current booking
                await SyncBooking(oblavikID);

                toReturn = true;
            }

            return toReturn;
        }

        /// <summary>
        /// ApiService.Leave reports whether the leg is still held, so a true reply means nothing
        /// changed and the method returns true. A false reply means the server released the leg:
        /// the matching local flag is cleared and saved, and false is returned.
        /// </summary>
        public async Task<bool> LeaveBooking(int oblavikID, bool takeReturn)
        {
            var toReturn = true;

            // Update API
            var ok = await _apiService.Leave(oblavikID, takeReturn);

            if (!ok)
            {
                var booking = await _bookingRepository.GetBookingByOblavikIDAsync(oblavikID);

                if (booking != null)
                {
                    if (takeReturn)
                    {
                        booking.IsMyBookingReturn = false;
                    }
                    else
                    {
                        booking.IsMyBooking = false;
                    }

                    await _bookingRepository.SaveBookingAsync(booking);
                }
                
                toReturn = false;
            }

            return toReturn;
        }

        /// <summary>
        /// Stores the server's timestamp in the outward or return column and returns it. The time
        /// is returned even when the booking has no local row, and a null from the server leaves
        /// the database untouched. OnWay and Done below do the same with their own columns.
        /// </summary>
        public async Task<DateTime?> InPlace(int oblavikID, bool takeReturn)
        {
            DateTime? toReturn = null;

            // Update API
            var datetime = await _apiService.InPlace(oblavikID, takeReturn);

            if (datetime.HasValue)
            {
                var booking = await _bookingRepository.GetBookingByOblavikIDAsync(oblavikID);

                if (booking != null)
                {
                    if (takeReturn)
                    {
                        booking.InPlaceReturn = datetime.Value;
                    }
                    else
                    {
                        booking.InPlace = datetime.Value;
                    }

                    await _bookingRepository.SaveBookingAsync(booking);
                }

                toReturn = datetime.Value;
            }

            return toReturn;
        }

        public async Task<DateTime?> OnWay(int oblavikID, bool takeReturn)
        {
            DateTime? toReturn = null;

            // Update API
            var datetime = await _apiService.OnWay(oblavikID, takeReturn);

            if (datetime.HasValue)
            {
                var booking = await _bookingRepository.GetBookingByOblavikIDAsync(oblavikID);

                if (booking != null)
                {
                    if (takeReturn)
                    {
                        booking.OnWayReturn = datetime.Value;
                    }
                    else
                    {
                        booking.OnWay = datetime.Value;
                    }

                    await _bookingRepository.SaveBookingAsync(booking);
                }

                toReturn = datetime.Value;
            }

            return toReturn;
        }

        public async Task<DateTime?> Done(int oblavikID, bool takeReturn)
        {
            DateTime? toReturn = null;

            // Update API
            var datetime = await _apiService.Done(oblavikID, takeReturn);

            if (datetime.HasValue)
            {
                var booking = await _bookingRepository.GetBookingByOblavikIDAsync(oblavikID);

                if (booking != null)
                {
                    if (takeReturn)
                    {
                        booking.DoneReturn = datetime.Value;
                    }
                    else
                    {
                        booking.Done = datetime.Value;
                    }

                    await _bookingRepository.SaveBookingAsync(booking);
                }

                toReturn = datetime.Value;
            }

            return toReturn;
        }

        /// <summary>
        /// Makes one detail request per listed booking, then calls LeaveBookings in active mode.
        /// When ApiService returns an empty list (offline or on failure), LeaveBookings clears the
        /// ownership flags of every leg on those rows that is not yet done.
        /// </summary>
        public async Task SyncMyBookings()
        {
            var apiBookings = await _apiService.GetMyBookings();

            foreach (var apiBooking in apiBookings)
            {
                // Update or Add booking
                await SyncBooking(apiBooking.ID);
            }

            // Leave non present bookings
            await LeaveBookings(apiBookings, false);
        }

        /// <summary>
        /// Same flow for the done list; LeaveBookings in done mode only releases legs that are
        /// already marked done locally.
        /// </summary>
        public async Task SyncMyDoneBookings()
        {
            var apiBookings = await _apiService.GetMyDoneBookings();

            foreach (var apiBooking in apiBookings)
            {
                // Update or Add booking
                await SyncBooking(apiBooking.ID);
            }

            // Leave non present bookings
            await LeaveBookings(apiBookings, true);
        }

        /// <summary>
        /// Copies the server's detail into the local row with that OblavikID, creating the row if it is
        /// missing, and saves it. When the detail comes back null, it deletes any local row and
        /// returns false. ApiService.GetBookingDetail also returns null when offline or when the
        /// request fails, so those cases delete the row too.
        /// </summary>
        public async Task<bool> SyncBooking(int oblavikID)
        {
            var apiBooking = await _apiService.GetBookingDetail(oblavikID);
            var dbBooking = await _bookingRepository.GetBookingByOblavikIDAsync(oblavikID);

            // Remove booking from DB
            if (apiBooking == null)
            {
                if (dbBooking != null)
                {
                    await _bookingRepository.DeleteBookingAsync(dbBooking);
                }

                return false;
            }

            if (dbBooking == null)
            {
                // Add new booking
                dbBooking = new Models.Db.Booking { OblavikID = oblavikID };
            }

            dbBooking.CarInternalName = apiBooking.CarInternalName;
            dbBooking.CarCategoryClass = apiBooking.CarCategoryClass;
            dbBooking.Date = apiBooking.Date;
            dbBooking.DropLabel = apiBooking.DropLabel;
            dbBooking.Email = apiBooking.Email;
            dbBooking.FirstName = apiBooking.FirstName;
            dbBooking.FlightNumber = apiBooking.FlightNumber;
            dbBooking.IsReturn = apiBooking.IsReturn;
            dbBooking.LastName = apiBooking.LastName;
            dbBooking.PaymentStatus = apiBooking.PaymentStatus;
            dbBooking.PaymentType = apiBooking.PaymentType;
            dbBooking.Phone = apiBooking.Phone;
            dbBooking.PickupLabel = apiBooking.PickupLabel;
            dbBooking.Price = apiBooking.Price;
            dbBooking.ReturnPrice = apiBooking.ReturnPrice;
            dbBooking.ReservationCode = apiBooking.ReservationCode;
            dbBooking.ReturnDate = apiBooking.ReturnDate;
            dbBooking.ReturnTravelNumber = apiBooking.ReturnTravelNumber;
            dbBooking.SameDayReturnReturnTime = apiBooking.SameDayReturnReturnTime;
            dbBooking.SameDayReturnWaiting = apiBooking.SameDayReturnWaiting;
            // True only when an AdditionalData entry named exactly "Sights" has a non-empty value;
            // the next line applies the same test to "ReturnSights".
            dbBooking.HasSights = apiBooking.AdditionalData.Any(o => !string.IsNullOrEmpty(o.Value) && o.Name == "Sights");
            dbBooking.HasSightsReturn = apiBooking.AdditionalData.Any(o => !string.IsNullOrEmpty(o.Value) && o.Name == "ReturnSights");

            // The whole local list is replaced with copies of the server entries, so entries
            // dropped on the server also disappear locally.
            dbBooking.AdditionalData = apiBooking.AdditionalData.Select(o => new Models.Db.AdditionalData
            { 
                Name = o.Name,
                Label = o.Label,
                Value = o.Value
            }).ToList();

            // The timestamps and ownership flags are overwritten from the server, so values
            // written earlier by InPlace, OnWay, Done or LeaveBooking give way to whatever the
            // server now reports.
            dbBooking.OnWay = apiBooking.OnWay;
            dbBooking.OnWayReturn = apiBooking.OnWayReturn;
            
            dbBooking.InPlace = apiBooking.InPlace;
            dbBooking.InPlaceReturn = apiBooking.InPlaceReturn;
            
            dbBooking.Done = apiBooking.Done;
            dbBooking.DoneReturn = apiBooking.DoneReturn;

            dbBooking.AssignedDriver = apiBooking.AssignedDriver;
            dbBooking.AssignedDriverReturn = apiBooking.AssignedDriverReturn;

            dbBooking.IsMyBooking = apiBooking.IsMyBooking;
            dbBooking.IsMyBookingReturn = apiBooking.IsMyBookingReturn;
            dbBooking.IsMyBookingMaster = apiBooking.IsMyBookingMaster;
            dbBooking.IsMyBookingMasterReturn = apiBooking.IsMyBookingMasterReturn;

            await _bookingRepository.SaveBookingAsync(dbBooking);

            return true;
        }

        /// <summary>
        /// isDone tells which sync this follows: the active sync releases only legs that are not
        /// done, and the done sync only legs that are done, so neither list clears legs the other
        /// one covers. For example, a row with Done set that is missing from the active list keeps
        /// IsMyBooking.
        /// </summary>
        private async Task LeaveBookings(List<Models.Api.Booking> apiBookings, bool isDone)
        {
            // Fetch DB bookings
            var dbBookings = await GetMyBookings();

            // Fetch API Bookings that I'm the owner
            var apiBookingsReference = apiBookings.Where(o => o.IsMyBooking)
                                                  .Select(o => o.ID)
                                                  .ToList();

            // Fetch API Bookings that I'm the return owner
            var apiBookingsReferenceReturn = apiBookings.Where(o => o.IsMyBookingReturn)
                                                        .Select(o => o.ID)
                                                        .ToList();

            foreach (var dbBooking in dbBookings)
            {
                // Release booking
                if (!apiBookingsReference.Contains(dbBooking.OblavikID))
                {
                    if ((!isDone && !dbBooking.Done.HasValue) || 
                        (isDone && dbBooking.Done.HasValue))
                    {
                        dbBooking.IsMyBooking = false;
                    }
                }

                // Release return booking
                if (!apiBookingsReferenceReturn.Contains(dbBooking.OblavikID))
                {
                    // The inverted test skips legs outside this sync's category; otherwise the
                    // return flag is cleared, by the same rule as the outward leg above.
                    if ((!isDone && dbBooking.DoneReturn.HasValue) ||
                        (isDone && !dbBooking.DoneReturn.HasValue))
                    {
                        continue;
                    }

                    dbBooking.IsMyBookingReturn = false;
                }
            }

            // Writes back every row that was fetched, changed or not; the IsMyBookingMaster flags
            // are never touched here.
            await _bookingRepository.UpdateAllBookingsAsync(dbBookings);
        }
    }
}
