/*
 * Fills the page's list with open bookings grouped by date, and opens a booking's details when one
 * is tapped. On appearing, and on pull-to-refresh, LoadBookings clears the shared Items
 * collection, fetches bookings when online and rebuilds the date groups in place. The list view is
 * bound once to that same collection instance, so every change shows up through collection
 * notifications.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using OBLAVIK.XamarinApp.Messages;
using OBLAVIK.XamarinApp.ModelViews;
using OBLAVIK.XamarinApp.Services;
using Autofac;
using OBLAVIK.XamarinApp.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace OBLAVIK.XamarinApp.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BookingsPage : ContentPage
    {
        private readonly IApiService _apiService;
        private readonly IToastService _toastService;
        private readonly IMessageBus _messageBus;
        private ObservableCollection<BookingListGroup> items;

        public ObservableCollection<BookingListGroup> Items
        {
            get { return items; }
            set
            {
                // Assigning the instance already held raises no property change.
                if (Equals(Items, value)) return;
                items = value;
                OnPropertyChanged();
            }
        }

        public BookingsPage()
        {
            this._apiService = IocManager.Container.Resolve<IApiService>();
            this._toastService = IocManager.Container.Resolve<IToastService>();
            this._messageBus = IocManager.Container.Resolve<IMessageBus>();

            InitializeComponent();

            Items = new ObservableCollection<BookingListGroup>();
            // ItemsSource holds this instance directly, so a later Items assignment would not
            // reach the list view.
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
            LoadBookings(true);
        }

        /// <summary>
        /// OnAppearing does not wait for the returned task, so it carries on as soon as the method
        /// reaches its first await; the refresh waits for it.
        /// </summary>
        private async Task LoadBookings(bool fromSync = false)
        {
            Items.Clear();

            if (ConnectivityHelper.HasConnectivity)
            {
                var bookings = await _apiService.GetBookings();

                // A single booking can yield two items: one for the outbound leg (flag false) and
                // one for the return leg (flag true) when both filters match.
                var listItems = bookings.Where(o => o.IsFreeBooking && o.Date != null)
                                     .Select(o => new BookingItemVM(o, false, new Dictionary<int, string>()) { AssignedDriverName = string.Empty }).ToList();

                var listItemsReturns = bookings.Where(o => o.IsFreeBookingReturn && o.IsReturn && o.ReturnDate != null)
                                     .Select(o => new BookingItemVM(o, true, new Dictionary<int, string>()) { AssignedDriverName = string.Empty }).ToList();

                listItems.AddRange(listItemsReturns);

                Items.Clear();

                // GroupBy keeps keys in first-seen order, so groups come out in ascending date
                // order, and within a date, outbound items come before return items.
                var sortedItems = listItems.OrderBy(o => o.Date);

                foreach (var group in sortedItems.GroupBy(o => o.Date.Date))
                {
                    // group groups together
                    var list = new BookingListGroup(group.Key);
                    // The group is added before it is filled, and its items then reach the view
                    // through the group's own notifications.
                    Items.Add(list);

                    foreach (var item in group)
                    {
                        list.Add(item);
                    }
                }
            }
            else
            {
                _toastService.Show("Zkontrolujte připojení k internetu");
            }

            // The loader is hidden when there are items, on the OnAppearing load, or when offline;
            // an online refresh that finds nothing leaves both controls as they were.
            if (Items.Any() || fromSync || !ConnectivityHelper.HasConnectivity)
            {
                loader.IsVisible = false;
                noBookings.IsVisible = !Items.Any();
            }
        }

        void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
            {
                return;
            }

            // Anything that is not a BookingItemVM is ignored.
            var item = e.Item as BookingItemVM;

            if (item == null)
            {
                return;
            }

            // IsReturn tells the detail page which leg of the booking to show.
            _messageBus.Send(new OpenBookingDetailMessage()
            {
                OblavikID = item.OblavikID,
                IsReturn = item.IsReturn
            });

            // prevents item to be selected after the tap
            ((ListView)sender).SelectedItem = null;
        }

        private async void MyListView_Refreshing(object sender, EventArgs e)
        {
            MyListView.IsRefreshing = true;
            await LoadBookings();
            MyListView.IsRefreshing = false;
        }
    }
}
