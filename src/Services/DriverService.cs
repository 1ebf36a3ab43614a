/*
 * Keeps the local driver table in step with the server's driver list and records driver assignment
 * changes on locally stored bookings. GetMyDrivers reads only the local repository, so it returns
 * whatever the last SyncMyDrivers stored. AssignDriver and UnassignDriver call the API first and
 * change the local booking only after the server reports success. They move the ride between the
 * IsMyBooking and IsMyBookingMaster flags, or between the Return pair when isReturn is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OBLAVIK.XamarinApp.Models.Db;
using OBLAVIK.XamarinApp.Repositories;

namespace OBLAVIK.XamarinApp.Services
{
    public class DriverService : IDriverService
    {
        private IApiService _apiService;
        private IDriverRepository _driverRepository;
        private IBookingRepository _bookingRepository;

        public DriverService(IApiService apiService, IDriverRepository driverRepository, IBookingRepository bookingRepository)
        {
            _apiService = apiService;
            _driverRepository = driverRepository;
            _bookingRepository = bookingRepository;
        }

        public async Task<List<Driver>> GetMyDrivers()
        {
            return await _driverRepository.GetAllDriversAsync();
        }

        /// <summary>
        /// Example: local drivers 1, 2 and 3 with server drivers 2, 3 and 4 give updates to 2 and
        /// 3, a new row for 4, and driver 1 kept but set inactive; this method never deletes rows.
        /// </summary>
        public async Task SyncMyDrivers()
        {
            var apiDrivers = await _apiService.GetMyDrivers();
            var dbDrivers = await _driverRepository.GetAllDriversAsync();

            // 1 update or save driver from api
            foreach (var apiDriver in apiDrivers)
            {
                // Matches the server ID against the local DriverID; a known driver that was
                // inactive locally becomes active again below.
                var driver = dbDrivers.FirstOrDefault(o => o.DriverID == apiDriver.ID);

                // dont exists in db, create
                if (driver == null)
                {
                    driver = new Driver()
                    { DriverID = apiDriver.ID };
                }

                driver.Active = true;
                driver.Email = apiDriver.Email;
                driver.Name = apiDriver.Name;

                await _driverRepository.SaveDriverAsync(driver);
            }

            // 2 deactivate drivers that dont exist in api
            var apiIDs = apiDrivers.Select(o => o.ID).ToList();
            var dbIDs = dbDrivers.Select(o => o.DriverID).ToList();

            // Local IDs missing from the server list; these rows are kept and only flagged
            // inactive.
            var toDeleteIDs = dbIDs.Except(apiIDs);

            if (toDeleteIDs.Any())
            {
                foreach (var driver in dbDrivers.Where(o => toDeleteIDs.Contains(o.DriverID)))
                {
                    driver.Active = false;
                    await _driverRepository.SaveDriverAsync(driver);
                }
            }
        }

        /// <summary>
        /// Returns true only when the server accepts the assignment and a booking with this OblavikID
        /// exists locally; if the server succeeds but the booking is not stored, the result is
        /// false even though the server side has changed.
        /// </summary>
        public async Task<bool> AssignDriver(int driverID, int rideID, bool isReturn = false)
        {
            bool toReturn = false;
            bool apiResult = await _apiService.Assign(driverID, rideID, isReturn);

            if (apiResult)
            {
                var booking = await _bookingRepository.GetBookingByOblavikIDAsync(rideID);

                if (booking != null)
                {
                    if (isReturn)
                    {
                        booking.IsMyBookingReturn = false;
                        booking.IsMyBookingMasterReturn = true;
                    }
                    else
                    {
                        booking.IsMyBooking = false;
                        booking.IsMyBookingMaster = true;
                    }

                    await _bookingRepository.SaveBookingAsync(booking);

                    toReturn = true;
                }
            }

            return toReturn;
        }

        /// <summary>
        /// Reverses AssignDriver's flag change for the same leg under the same true-only-if-both
        /// rule; no driver ID is passed because the server call names the ride by rideID and
        /// isReturn.
        /// </summary>
        public async Task<bool> UnassignDriver(int rideID, bool isReturn = false)
        {
            bool toReturn = false;
            bool apiResult = await _apiService.Unassign(rideID, isReturn);

            if (apiResult)
            {
                var booking = await _bookingRepository.GetBookingByOblavikIDAsync(rideID);

                if (booking != null)
                {
                    if (isReturn)
                    {
                        booking.IsMyBookingReturn = true;
                        booking.IsMyBookingMasterReturn = false;
                    }
                    else
                    {
                        booking.IsMyBooking = true;
                        booking.IsMyBookingMaster = false;
                    }

                    await _bookingRepository.SaveBookingAsync(booking);

                    toReturn = true;
                }
            }

            return toReturn;
        }
    }
}
