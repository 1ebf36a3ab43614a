/*
 * Everything the booking detail page binds and calls for one leg of a booking: the detail rows,
 * the flags that show the ride's step buttons and the driver row, and the commands that move the
 * leg through take, on the way, in place, done and leave or hand it to another driver. Each
 * command calls the booking or driver service, tells the user through the page when the server
 * refuses, then reloads the booking and refreshes the bindings.
 */
using Autofac;
using OBLAVIK.XamarinApp.Helpers;
using OBLAVIK.XamarinApp.Model;
using OBLAVIK.XamarinApp.Models;
using OBLAVIK.XamarinApp.Models.Db;
using OBLAVIK.XamarinApp.Pages;
using OBLAVIK.XamarinApp.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace OBLAVIK.XamarinApp.ModelViews {
    /// <summary>
    /// Holds one leg of one booking at a time: _takeReturn picks the outbound or the return leg,
    /// and LoadData fills every bound property from a local booking row. Each command asks the
    /// server to change that leg and then calls Reload, which syncs and runs LoadData again.
    /// </summary>
    public class BookingDetailVM : BaseVM {

        #region Fields

        /// <summary>
        /// The picker's entry for the signed-in driver; choosing it takes the leg back.
        /// </summary>
        private readonly Driver _me = new Driver { DriverID = 0, Name = "Já" };
        /// <summary>
        /// Used only by Alert to show error dialogs on this page.
        /// </summary>
        private readonly BookingDetailPage _page;
        private readonly IBookingService _bookingService;
        private readonly IDriverService _driverService;
        /// <summary>
        /// LoadData must run before the take, leave and step commands, which read its OblavikID.
        /// </summary>
        private Booking _booking;
        /// <summary>
        /// False for the outbound leg, true for the return leg; every service call passes it along,
        /// and Reload keeps it.
        /// </summary>
        private bool _takeReturn;

        private string _reservationCode;
        private bool _canControlRide;
        private bool _isMyBooking;
        private bool _showOnWay;
        private bool _showInPlace;
        private bool _showDone;
        private bool _showLeave;
        private bool _showDriver;
        private bool _showChangeDriver;
        private bool _showSameDayReturn;
        private string _sameDayReturnWaiting;
        private string _note;
        private string _customerNote;
        private string _sights;
        private string _returnSights;
        private List<Driver> _drivers;
        private Driver _driverSelected;
        private ObservableCollection<ListGroup> _listData;

        #endregion

        #region Properties

        /// <summary>
        /// Each bound property raises PropertyChanged only when its value changes, so setting the
        /// same value again sends no notification.
        /// </summary>
        public string ReservationCode {
            set {
                if (_reservationCode != value) {
                    _reservationCode = value;
                    OnPropertyChanged(nameof(ReservationCode));
                }
            }
            get { return _reservationCode; }
        }

        public bool CanControlRide {
            set {
                if (_canControlRide != value) {
                    _canControlRide = value;
                    OnPropertyChanged(nameof(CanControlRide));
                }
            }
            get { return _canControlRide; }
        }

        public bool IsMyBooking {
            set {
                if (_isMyBooking != value) {
                    _isMyBooking = value;
                    OnPropertyChanged(nameof(IsMyBooking));
                }
            }
            get { return _isMyBooking; }
        }

        public bool ShowOnWay {
            set {
                if (_showOnWay != value) {
                    _showOnWay = value;
                    OnPropertyChanged(nameof(ShowOnWay));
                }
            }
            get { return _showOnWay; }
        }

        public bool ShowInPlace {
            set {
                if (_showInPlace != value) {
                    _showInPlace = value;
                    OnPropertyChanged(nameof(ShowInPlace));
                }
            }
            get { return _showInPlace; }
        }

        public bool ShowDone {
            set {
                if (_showDone != value) {
                    _showDone = value;
                    OnPropertyChanged(nameof(ShowDone));
                }
            }
            get { return _showDone; }
        }

        public bool ShowLeave {
            set {
                if (_showLeave != value) {
                    _showLeave = value;
                    OnPropertyChanged(nameof(ShowLeave));
                }
            }
            get { return _showLeave; }
        }

        public bool ShowDriver {
            set {
                if (_showDriver != value) {
                    _showDriver = value;
                    OnPropertyChanged(nameof(ShowDriver));
                }
            }
            get { return _showDriver; }
        }

        public bool ShowChangeDriver {
            set {
                if (_showChangeDriver != value) {
                    _showChangeDriver = value;
                    OnPropertyChanged(nameof(ShowChangeDriver));
                }
            }
            get { return _showChangeDriver; }
        }

        public bool ShowSameDayReturn {
            set {
                if (_showSameDayReturn != value) {
                    _showSameDayReturn = value;
                    OnPropertyChanged(nameof(ShowSameDayReturn));
                }
            }
            get { return _showSameDayReturn; }
        }

        public string SameDayReturnWaiting {
            set {
                if (_sameDayReturnWaiting != value) {
                    _sameDayReturnWaiting = value;
                    OnPropertyChanged(nameof(SameDayReturnWaiting));
                }
            }
            get { return _sameDayReturnWaiting; }
        }

        public string Note {
            set {
                if (_note != value) {
                    _note = value;
                    OnPropertyChanged(nameof(Note));
                }
            }
            get { return _note; }
        }

        public string CustomerNote {
            set {
                if (_customerNote != value) {
                    _customerNote = value;
                    OnPropertyChanged(nameof(CustomerNote));
                }
            }
            get { return _customerNote; }
        }

        public string Sights {
            set {
                if (_sights != value) {
                    _sights = value;
                    OnPropertyChanged(nameof(Sights));
                }
            }
            get { return _sights; }
        }

        public string ReturnSights {
            set {
                if (_returnSights != value) {
                    _returnSights = value;
                    OnPropertyChanged(nameof(ReturnSights));
                }
            }
            get { return _returnSights; }
        }

        /// <summary>
        /// Compared by reference, so every new list from SetDrivers notifies the picker even when
        /// it holds the same drivers.
        /// </summary>
        public List<Driver> Drivers {
            set {
                if (_drivers != value) {
                    _drivers = value;
                    OnPropertyChanged(nameof(Drivers));
                }
            }
            get { return _drivers; }
        }

        /// <summary>
        /// SetSelectedDriver reads this value; SetDrivers also sets it each time it refills the
        /// list.
        /// </summary>
        public Driver DriverSelected {
            set {
                if (_driverSelected != value) {
                    _driverSelected = value;
                    OnPropertyChanged(nameof(DriverSelected));
                }
            }
            get { return _driverSelected; }
        }

        public ObservableCollection<ListGroup> ListData {
            set {
                if (_listData != value) {
                    _listData = value;
                    OnPropertyChanged(nameof(ListData));
                }
            }
            get { return _listData; }
        }
        public ICommand CallCommand { get; }
        public ICommand TakeCommand { get; }
        public ICommand LeaveCommand { get; }
        public ICommand OnWayCommand { get; }
        public ICommand InPlaceCommand { get; }
        public ICommand DoneCommand { get; }

        #endregion

        #region Constructors

        /// <summary>
        /// The services come from IocManager.Container, so they must be registered before this VM
        /// is built.
        /// </summary>
        public BookingDetailVM(BookingDetailPage page) : base() {
            _page = page;
            _bookingService = IocManager.Container.Resolve<IBookingService>();
            _driverService = IocManager.Container.Resolve<IDriverService>();
            // Starts empty so the list has a non-null source before LoadData runs.
            ListData = new ObservableCollection<ListGroup>();

            // With no booking loaded yet, null is passed as the number.
            CallCommand = new Command(() => PhoneDialerHelper.Open(_booking?.Phone));
            TakeCommand = new Command(async () => {
                // A false answer means the leg was not taken. The reload runs either way, so the
                // buttons show what the server now holds.
                if (!await _bookingService.TakeBooking(_booking.OblavikID, _takeReturn)) {
                    await Alert("Jízdu se nepodařilo převzít.");
                }
                await Reload();
            });
            LeaveCommand = new Command(async () => {
                // LeaveBooking answers whether the leg is still held.
                if (await _bookingService.LeaveBooking(_booking.OblavikID, _takeReturn)) {
                    await Alert("Jízdu se nepodařilo uvolnit.");
                }
                await Reload();
            });
            // Each step passes the matching service method; Step decides how a refusal is
            // recognised.
            OnWayCommand = new Command(async () => await Step(_bookingService.OnWay));
            InPlaceCommand = new Command(async () => await Step(_bookingService.InPlace));
            DoneCommand = new Command(async () => await Step(_bookingService.Done));
        }

        #endregion

        #region Methods

        /// <summary>
        /// Every leg-specific value comes from either the plain or the Return column of the same
        /// row. For example, with takeReturn true the date comes from ReturnDate and the stamps
        /// from OnWayReturn, InPlaceReturn and DoneReturn.
        /// </summary>
        public void LoadData(Booking booking, bool takeReturn) {
            _booking = booking;
            _takeReturn = takeReturn;

            var date = takeReturn ? booking.ReturnDate : booking.Date;
            var onWay = takeReturn ? booking.OnWayReturn : booking.OnWay;
            var inPlace = takeReturn ? booking.InPlaceReturn : booking.InPlace;
            var done = takeReturn ? booking.DoneReturn : booking.Done;
            var mine = takeReturn ? booking.IsMyBookingReturn : booking.IsMyBooking;
            var master = takeReturn ? booking.IsMyBookingMasterReturn : booking.IsMyBookingMaster;
            var assignedDriver = takeReturn ? booking.AssignedDriverReturn : booking.AssignedDriver;
            // Read only once, because each read of Booking.AdditionalData deserializes the JSON
            // column into a new list.
            var additionalData = booking.AdditionalData;

            ReservationCode = booking.ReservationCode;
            IsMyBooking = mine || master;
            CanControlRide = !master;
            // The step buttons follow the stamps in order and all need mine, so a master-only leg
            // shows none of them. With OnWay set and InPlace null only ShowInPlace is true, and
            // once Done is set all three are false.
            ShowOnWay = mine && onWay == null;
            // Leaving is offered only before the driver has set off.
            ShowLeave = ShowOnWay;
            ShowInPlace = mine && onWay != null && inPlace == null;
            ShowDone = mine && inPlace != null && done == null;

            // Loaded in the background: the picker refills when the drivers are read.
            SetDrivers(master ? assignedDriver : _me.DriverID, mine || master, done != null);

            Note = AdditionalValue(additionalData, "Note");
            CustomerNote = AdditionalValue(additionalData, "CustomerNote");
            Sights = AdditionalValue(additionalData, "Sights");
            ReturnSights = AdditionalValue(additionalData, "ReturnSights");
            // Waiting minutes above zero show the same-day return row; SameDayReturnWaiting is set
            // even at zero.
            ShowSameDayReturn = booking.SameDayReturnWaiting > 0;
            SameDayReturnWaiting = MinutesHelper.MinutesToString(booking.SameDayReturnWaiting);

            // The booking date is formatted as stored, while AddStep converts step stamps from UTC
            // first. A missing date gives an empty row.
            var ride = new ListGroup {
                Item("Datum a čas", date == null ? string.Empty : DateTimeHelper.ToCzechDateTime(date.Value)),
                // The return leg runs the route backwards, as in BookingItemVM.
                Item("Odkud", takeReturn ? booking.DropLabel : booking.PickupLabel),
                Item("Kam", takeReturn ? booking.PickupLabel : booking.DropLabel),
                Item("Číslo letu / spoje", takeReturn ? booking.ReturnTravelNumber : booking.FlightNumber)
            };
            // Trim drops the space left when one name part is empty, so first name Jan with no
            // last name gives Jan.
            var customer = new ListGroup {
                Item("Zákazník", $"{booking.FirstName} {booking.LastName}".Trim()),
                Item("Telefon", booking.Phone),
                Item("E-mail", booking.Email)
            };
            // The price shows the chosen leg's amount with default decimal formatting, followed by
            // Kč.
            var payment = new ListGroup {
                Item("Vůz", CarNameHelper.GetLabel(booking.CarInternalName, booking.CarCategoryClass)),
                Item("Cena", $"{(takeReturn ? booking.ReturnPrice : booking.Price)} Kč"),
                Item("Způsob platby", PaymentTypeHelper.GetLabel(booking.PaymentType)),
                Item("Stav platby", PaymentStatusHelper.GetLabel(booking.PaymentStatus))
            };
            // Only steps that have a stamp get a row, so a leg not yet started leaves this group
            // empty.
            var state = new ListGroup();
            AddStep(state, "Na cestě", onWay);
            AddStep(state, "Na místě", inPlace);
            AddStep(state, "Dokončeno", done);
            var other = new ListGroup();
            // Every extra entry with a value gets a row under its label, including Note and the
            // other entries already copied into their own properties above.
            foreach (var data in additionalData.Where(o => !string.IsNullOrEmpty(o.Value))) {
                other.Add(Item(data.Label, data.Value));
            }

            // Groups appear in this order, and empty ones are dropped. Ride, customer and payment
            // always hold rows, so only state and other can vanish; an untouched leg with no
            // extras shows three groups.
            ListData = new ObservableCollection<ListGroup>(new[] { ride, state, customer, payment, other }.Where(o => o.Any()));
        }

        /// <summary>
        /// Does nothing before the first LoadData; it is async void, so the caller cannot await it.
        /// </summary>
        public async void RepopulateDetail() {
            if (_booking != null) {
                await Reload();
            }
        }

        /// <summary>
        /// Shares the rows on screen as one Title: Description line per row across all groups, for
        /// example Kam: followed by the drop label. Nothing is shared before a booking is loaded.
        /// </summary>
        public async void ShareRide() {
            if (_booking == null) {
                return;
            }

            var text = string.Join(Environment.NewLine, ListData.SelectMany(o => o).Select(o => $"{o.Title}: {o.Description}"));
            await Share.RequestAsync(new ShareTextRequest { Title = $"Rezervace {ReservationCode}", Text = text });
        }

        /// <summary>
        /// Compares the picker's choice with the leg's current holder: the assigned driver on a
        /// master leg, otherwise the entry for me.
        /// </summary>
        public async void SetSelectedDriver() {
            var driver = DriverSelected;
            var current = _takeReturn ? _booking?.AssignedDriverReturn : _booking?.AssignedDriver;
            var master = _takeReturn ? _booking?.IsMyBookingMasterReturn : _booking?.IsMyBookingMaster;

            // Filling the picker selects the leg's own driver; only a different choice is sent.
            if (driver == null || _booking == null || driver.DriverID == (master == true ? current : _me.DriverID)) {
                return;
            }

            // The reference check works because SetDrivers inserts this same instance into the
            // list. Choosing me gives the leg back; any other driver is assigned the leg.
            var ok = driver == _me
                ? await _driverService.UnassignDriver(_booking.OblavikID, _takeReturn)
                : await _driverService.AssignDriver(driver.DriverID, _booking.OblavikID, _takeReturn);
            if (!ok) {
                await Alert("Řidiče se nepodařilo změnit.");
            }
            // Reloaded even on failure, which also resets the picker to the driver the server now
            // holds.
            await Reload();
        }

        /// <summary>
        /// Only active drivers are listed, with me first, so a count above one means at least one
        /// other active driver exists. The selection is null when the wanted ID is not in the list,
        /// such as an inactive assigned driver.
        /// </summary>
        private async void SetDrivers(int? selectedDriverID, bool canAssign, bool done) {
            var drivers = (await _driverService.GetMyDrivers()).Where(o => o.Active).ToList();
            drivers.Insert(0, _me);

            ShowDriver = canAssign && drivers.Count > 1;
            // A finished leg still shows its driver but hides the change option.
            ShowChangeDriver = ShowDriver && !done;
            // The list is set before the selection, so the selected driver is an item of the new
            // list.
            Drivers = drivers;
            DriverSelected = drivers.FirstOrDefault(o => o.DriverID == selectedDriverID);
        }

        /// <summary>
        /// A null stamp from the service means the step was not saved; the reload follows either
        /// way.
        /// </summary>
        private async Task Step(Func<int, bool, Task<DateTime?>> step) {
            if (await step(_booking.OblavikID, _takeReturn) == null) {
                await Alert("Stav jízdy se nepodařilo uložit.");
            }
            await Reload();
        }

        /// <summary>
        /// Offline it skips the server and shows the local copy. If the local row is gone, the page
        /// keeps its last data.
        /// </summary>
        private async Task Reload() {
            if (ConnectivityHelper.HasConnectivity) {
                await _bookingService.SyncBooking(_booking.OblavikID);
            }

            var booking = await _bookingService.GetBooking(_booking.OblavikID);
            if (booking != null) {
                LoadData(booking, _takeReturn);
            }
        }

        /// <summary>
        /// Always titled Chyba with one OK button; callers await it, so their reload runs after the
        /// user closes the dialog.
        /// </summary>
        private Task Alert(string message) {
            return _page.DisplayAlert("Chyba", message, "OK");
        }

        /// <summary>
        /// Returns the value of the first entry with that name, or null when there is none.
        /// </summary>
        private static string AdditionalValue(List<AdditionalData> additionalData, string name) {
            return additionalData.FirstOrDefault(o => o.Name == name)?.Value;
        }

        private static ListItem Item(string title, string description) {
            return new ListItem { Title = title, Description = description };
        }

        /// <summary>
        /// Adds nothing for a null stamp; a set stamp is converted from UTC, formatted and marked
        /// Success.
        /// </summary>
        private static void AddStep(ListGroup group, string title, DateTime? time) {
            if (time != null) {
                group.Add(new ListItem { Title = title, Description = DateTimeHelper.ToCzechDateTime(DateTimeHelper.ConvertTimeFromUtc(time.Value)), Success = true });
            }
        }

        #endregion
    }
}
