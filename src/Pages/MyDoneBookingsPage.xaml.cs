/*
 * Shows the user's completed trips by resolving the booking, driver and message-bus services from
 * the Autofac container. It builds one entry for each done outward leg and each done return leg,
 * sorts them newest first and groups them by calendar day into Items, which feeds the list view.
 * Every appearance reloads the list, but only the first one also starts a server sync. A sync
 * started there or by pull-to-refresh reloads the list again when it finishes, and tapping an
 * entry sends a message with its ID and leg.
 */
using Autofac;
using OBLAVIK.XamarinApp.Helpers;
using OBLAVIK.XamarinApp.Messages;
using OBLAVIK.XamarinApp.ModelViews;
using OBLAVIK.XamarinApp.Services;
using OBLAVIK.XamarinApp.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace OBLAVIK.XamarinApp.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyDoneBookingsPage : ContentPage
    {
        ObservableCollection<BookingListGroup> items;

        IBookingService _bookingService;
        IMessageBus _messageBus;
        IDriverService _driverService;
        /// <summary>
        /// Set after the first appearance so that the server sync runs once per page instance,
        /// while later appearances only reload.
        /// </summary>
        private bool onAppearingSynced = false;
        public ObservableCollection<BookingListGroup> Items
        {
            get => items;
            set
            {
                if (Equals(Items, value)) return;
                items = value;
                OnPropertyChanged(nameof(Items));
            }
        }

        public MyDoneBookingsPage()
        {
            _bookingService = IocManager.Container.Resolve<IBookingService>();
            _messageBus = IocManager.Container.Resolve<IMessageBus>();
            _driverService = IocManager.Container.Resolve<IDriverService>();
            InitializeComponent();

            Items = new ObservableCollection<BookingListGroup>();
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
            LoadBookings();
            if (!onAppearingSynced)
            {
                this.SyncBookings();
                onAppearingSynced = true;
            }
        }

        void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null) return;
            // Tapped items of any other type are ignored.
            var item = e.Item as BookingItemVM;
            if (item == null) return;

            _messageBus.Send(new OpenBookingDetailMessage { OblavikID = item.OblavikID, IsReturn = item.IsReturn });
            //Deselect Item
            ((ListView)sender).SelectedItem = null;
        }

        private async Task SyncBookings()
        {
            if (ConnectivityHelper.HasConnectivity)
            {
                await _bookingService.SyncMyDoneBookings();
                // Passing true marks this as a reload after sync, so the loader is hidden and the
                // empty label can show even when nothing was found.
                LoadBookings(true);
            }
        }

        private async void LoadBookings(bool fromSync = false)
        {
            // Maps DriverID to name for each entry; ToDictionary throws if two drivers share an
            // ID.
            var drivers = (await _driverService.GetMyDrivers()).ToDictionary(o => o.DriverID, o=>o.Name);
            var bookings = (await _bookingService.GetMyBookings());

            var vms = bookings.Where(o => o.Done.HasValue && (o.IsMyBooking || o.IsMyBookingMaster))
                .Select(o => new BookingItemVM(o, false, drivers))
                .ToList();

            // A return leg counts only when the booking has a return with a date and a done time
            // and the user is linked to the return, so one booking can yield two entries.
            var vmsReturn = bookings.Where(o => o.DoneReturn.HasValue && o.IsReturn && o.ReturnDate.HasValue && (o.IsMyBookingReturn || o.IsMyBookingMasterReturn))
                .Select(o => new BookingItemVM(o, true, drivers))
                .ToList();

            vms.AddRange(vmsReturn);

            Items.Clear();

            // Sorting before grouping keeps both the days and the entries within each day newest
            // first; GroupBy preserves that order, so entries at 9:00 and 17:00 on one day appear
            // as 17:00, then 9:00.
            foreach (var group in vms.OrderByDescending(o => o.Date)
                .GroupBy(o => o.Date.Date))
            {
                var groupedVM = new BookingListGroup(group.Key);
                Items.Add(groupedVM);

                foreach (var item in group)
                {
                    groupedVM.Add(item);
                }
            }

            // On an empty first load while online, the loader stays visible and the empty label
            // stays hidden until the sync has had a chance to fetch data.
            if (Items.Any() || fromSync || !ConnectivityHelper.HasConnectivity)
            {
                loader.IsVisible = false;
                this.noBookings.IsVisible = !Items.Any();
            }
        }

        private async void MyListView_Refreshing(object sender, EventArgs e)
        {
            MyListView.IsRefreshing = true;

            // The indicator stays until the sync has finished.
            await this.SyncBookings();
            MyListView.IsRefreshing = false;
        }
    }
}
