/*
 * Code-behind that fills a grouped list of the user's open trips and return trips. On each
 * appearance it loads bookings and drivers from the services, then syncs bookings from the server
 * when online and loads again. Drivers sync on the first appearance and on every pull-to-refresh,
 * and the list loads again after them. LoadBookings refills the single Items collection that the
 * list view is bound to. Only pull-to-refresh waits for the syncs, so their runs can overlap.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Autofac;
using OBLAVIK.XamarinApp.Helpers;
using OBLAVIK.XamarinApp.Messages;
using OBLAVIK.XamarinApp.ModelViews;
using OBLAVIK.XamarinApp.Models.Db;
using OBLAVIK.XamarinApp.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace OBLAVIK.XamarinApp.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyBookingsPage
    {
        private ObservableCollection<BookingListGroup> items;
        private IBookingService _bookingService;
        private IMessageBus _messageBus;
        private IDriverService _driverService;

        /// <summary>
        /// Set after the first OnAppearing, so drivers sync only once per page instance from
        /// appearing.
        /// </summary>
        bool onAppearingDriversSynced;

        public ObservableCollection<BookingListGroup> Items
        {
            get
            {
                return items;
            }
            set
            {
                if (Equals(Items, value))
                {
                    return;
                }

                items = value;
                OnPropertyChanged(nameof(Items));
            }
        }

        public MyBookingsPage()
        {
            _bookingService = IocManager.Container.Resolve<IBookingService>();
            _messageBus = IocManager.Container.Resolve<IMessageBus>();
            _driverService = IocManager.Container.Resolve<IDriverService>();

            InitializeComponent();
            Items = new ObservableCollection<BookingListGroup>();

            // The list is bound to this instance, so LoadBookings clears and refills it rather
            // than assigning a new collection.
            MyListView.ItemsSource = Items;
            MyListView.Refreshing += MyListView_Refreshing;
            
            if (Device.RuntimePlatform == Device.iOS)
            {
                noBookings.Margin = new Thickness(0, 20, 0, 0);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Shows what the services already hold right away; SyncBookings then loads again with
            // fromSync set.
            LoadBookings();

            SyncBookings();

            if (!onAppearingDriversSynced)
            {
                SyncDrivers();
                onAppearingDriversSynced = true;
            }
        }

        void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
            {
                return;
            }

            var booking = e.Item as BookingItemVM;
            if (booking != null)
            {                
                // Clearing SelectedItem removes the highlight so the same trip can be tapped
                // again.
                _messageBus.Send(new OpenBookingDetailMessage
                {
                    OblavikID = booking.OblavikID,
                    IsReturn = booking.IsReturn
                });

                ((ListView)sender).SelectedItem = null;
                return;
            }            
        }

        private async Task SyncBookings()
        {
            if (ConnectivityHelper.HasConnectivity)
            {
                await _bookingService.SyncMyBookings();
                LoadBookings(true);
            }
        }

        private async void LoadBookings(bool fromSync = false)
        {
            var driversAll = await _driverService.GetMyDrivers();
            // ToDictionary throws if two drivers share a DriverID.
            var drivers = driversAll.ToDictionary(o => o.DriverID, o => o.Name);

            var bookings = await _bookingService.GetMyBookings();

            // Outbound legs: not yet done and the user is the driver or the master on the booking.
            var listItems = bookings
                .Where(o => !o.Done.HasValue && (o.IsMyBooking || o.IsMyBookingMaster))
                .Select(o => new BookingItemVM(o, false, drivers))
                .ToList();

            // Return legs also need IsReturn and a ReturnDate, so one booking can yield both an
            // outbound item and a return item.
            var listItemsReturns = bookings
                .Where(o => !o.DoneReturn.HasValue && o.IsReturn && o.ReturnDate.HasValue && (o.IsMyBookingReturn || o.IsMyBookingMasterReturn))
                .Select(o => new BookingItemVM(o, true, drivers))
                .ToList();

            listItems.AddRange(listItemsReturns);

            this.Items.Clear();

            // For example, items at day 1 14:00, day 1 08:00 and day 2 09:00 become two groups,
            // with day 1 holding 08:00 then 14:00.
            foreach (var group in listItems.OrderBy(o => o.Date).GroupBy(o => o.Date.Date))
            {
                var day = new BookingListGroup(group.Key);
                this.Items.Add(day);

                foreach (var item in group)
                {
                    day.Add(item);
                }
            }

            // An empty first load while online keeps the spinner running until the post-sync load.
            // Then it hides, and the empty message shows if nothing was found.
            if (this.Items.Any() || fromSync || !ConnectivityHelper.HasConnectivity)
            {
                loader.IsVisible = false;
                noBookings.IsVisible = !this.Items.Any();
            }
        }

        private async Task SyncDrivers()
        {
            if (ConnectivityHelper.HasConnectivity)
            {
                await _driverService.SyncMyDrivers();
                LoadBookings();
            }
        }

        private async void MyListView_Refreshing(object sender, EventArgs e)
        {
            // IsRefreshing resets once both syncs have finished; the list updates through
            // LoadBookings.
            MyListView.IsRefreshing = true;

            await Task.WhenAll(SyncBookings(), SyncDrivers());

            MyListView.IsRefreshing = false;
        }
    }
}
