/*
 * Turns one booking, from either the API model or the local database model, into a bindable list
 * row for one leg of the trip. Each constructor copies fields through the property setters. The
 * takeReturn flag selects the return leg, which swaps pickup and drop-off and reads the return
 * date, sights flag and return driver. Driver IDs become names through the dictionary the caller
 * passes in, with a logged fallback label when a name is missing.
 */
using Autofac;
using OBLAVIK.XamarinApp.Helpers;
using OBLAVIK.XamarinApp.Models.Api;
using OBLAVIK.XamarinApp.Services;
using System;
using System.Collections.Generic;

namespace OBLAVIK.XamarinApp.ModelViews {
    public class BookingItemVM : BaseVM {

        #region Fields

        private int _oblavikId;
        private string _reservationCode;
        private string _pickupLabel;
        private string _dropLabel;
        private string _car;
        private DateTime _date;
        private bool _isSameDayReturn;
        private bool _hasSights;
        private bool _isReturn;
        private string _assignedDriverName;

        #endregion

        #region Properties

        public int OblavikID {
            set {
                // Equality guard: assigning the current value raises no change notification, so
                // copying an unchanged booking again does not redraw bound views.
                if (_oblavikId != value) {
                    _oblavikId = value;
                    OnPropertyChanged(nameof(OblavikID));
                }
            }
            get { return _oblavikId; }
        }

        public string ReservationCode {
            set {
                if (_reservationCode != value) {
                    _reservationCode = value;
                    OnPropertyChanged(nameof(ReservationCode));
                }
            }
            get { return _reservationCode; }
        }

        public string PickupLabel {
            set {
                if (_pickupLabel != value) {
                    _pickupLabel = value;
                    OnPropertyChanged(nameof(PickupLabel));
                }
            }
            get { return _pickupLabel; }
        }

        public string DropLabel {
            set {
                if (_dropLabel != value) {
                    _dropLabel = value;
                    OnPropertyChanged(nameof(DropLabel));
                }
            }
            get { return _dropLabel; }
        }

        public string Car {
            set {
                if (_car != value) {
                    _car = value;
                    OnPropertyChanged(nameof(Car));
                }
            }
            get { return _car; }
        }

        public DateTime Date {
            set {
                if (_date != value) {
                    _date = value;
                    OnPropertyChanged(nameof(Date));
                }
            }
            get { return _date; }
        }

        public bool IsSameDayReturn {
            set {
                if (_isSameDayReturn != value) {
                    _isSameDayReturn = value;
                    OnPropertyChanged(nameof(IsSameDayReturn));
                }
            }
            get { return _isSameDayReturn; }
        }

        public bool HasSights {
            set {
                if (_hasSights != value) {
                    _hasSights = value;
                    OnPropertyChanged(nameof(HasSights));
                }
            }
            get { return _hasSights; }
        }

        public bool IsReturn {
            set {
                if (_isReturn != value) {
                    _isReturn = value;
                    OnPropertyChanged(nameof(IsReturn));
                }
            }
            get { return _isReturn; }
        }

        public string AssignedDriverName {
            set {
                if (_assignedDriverName != value) {
                    _assignedDriverName = value;
                    OnPropertyChanged(nameof(AssignedDriverName));
                }
            }
            get { return _assignedDriverName; }
        }

        #endregion

        #region Constructors

        public BookingItemVM(Booking booking, bool takeReturn, Dictionary<int, string> drivers) {
            OblavikID = booking.ID;
            ReservationCode = booking.ReservationCode;
            // For the return leg the route is reversed, so a booking from A to B becomes a row
            // from B to A; the two lines swap the labels.
            DropLabel = takeReturn ? booking.PickupLabel : booking.DropLabel;
            PickupLabel = takeReturn ? booking.DropLabel : booking.PickupLabel;
            // If the date being read is a nullable without a value, this cast throws
            // InvalidOperationException, so build return legs only for bookings that carry a
            // return date.
            Date = takeReturn ? (DateTime) booking.ReturnDate : (DateTime) booking.Date;
            IsSameDayReturn = booking.IsSameDayReturn;
            Car = CarNameHelper.GetLabel(booking.CarInternalName, booking.CarCategoryClass);
            HasSights = takeReturn ? booking.HasSightsReturn : booking.HasSights;
            IsReturn = takeReturn;

            // The return leg can have its own driver, so the ID is picked for each leg before the
            // name lookup.
            AssignedDriverName = GetDriverName(takeReturn ? booking.AssignedDriverReturn : booking.AssignedDriver, drivers);
        }

        /// <summary>
        /// Same mapping for a booking stored in the local database. It differs in the ID field, in
        /// reading the outbound date without a cast, and in how the same-day-return flag is
        /// derived.
        /// </summary>
        public BookingItemVM(Models.Db.Booking booking, bool takeReturn, Dictionary<int, string> drivers) {
            this.OblavikID = booking.OblavikID;
            ReservationCode = booking.ReservationCode;
            DropLabel = takeReturn ? booking.PickupLabel : booking.DropLabel;
            PickupLabel = takeReturn ? booking.DropLabel : booking.PickupLabel;
            Date = takeReturn ? (DateTime) booking.ReturnDate : booking.Date;
            // Any value above zero counts as a same-day return, so 0 gives false and 30 gives
            // true.
            IsSameDayReturn = booking.SameDayReturnWaiting > 0;
            Car = CarNameHelper.GetLabel(booking.CarInternalName, booking.CarCategoryClass);
            HasSights = takeReturn ? booking.HasSightsReturn : booking.HasSights;
            IsReturn = takeReturn;

            AssignedDriverName = GetDriverName(takeReturn ? booking.AssignedDriverReturn : booking.AssignedDriver, drivers);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns an empty string when there is no driver ID or no lookup table, and the known
        /// name when the ID is in the table. Otherwise it logs the unknown ID and returns a
        /// placeholder with the number.
        /// </summary>
        private string GetDriverName(int? driverID, Dictionary<int, string> drivers) {
            if (driverID == null) return string.Empty;
            if (drivers == null) return string.Empty;
            if (drivers.ContainsKey(driverID.Value)) {
                return drivers[driverID.Value];
            }
            // The logger is resolved from the container on every miss, so the container must be
            // built before a row is created for an unknown driver.
            IocManager.Container.Resolve<ILogger>()
                .Info("Driver without name", new Dictionary<string, string> { { "Driver", driverID.Value.ToString() } });
            // Fallback label: driver ID 7 yields "řidič číslo 7".
            return $"řidič číslo {driverID.Value}";
        }

        #endregion
    }
}
