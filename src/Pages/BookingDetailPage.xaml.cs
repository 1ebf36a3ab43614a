/*
 * Shows one booking through a BookingDetailVM that is bound to the page and handles all data and
 * user actions. Call LoadBooking after construction: it clears the list, shows the stored booking,
 * then syncs and shows the refreshed copy when online. While the page is visible, connectivity
 * changes make the view model repopulate. The share toolbar item and the driver picker forward to
 * the view model.
 */
using OBLAVIK.XamarinApp.Models.Db;
using OBLAVIK.XamarinApp.ModelViews;
using OBLAVIK.XamarinApp.Models.Api;
using OBLAVIK.XamarinApp.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using OBLAVIK.XamarinApp.Helpers;
using System.Collections.ObjectModel;
using OBLAVIK.XamarinApp.Models;
using Autofac;
using Xamarin.Essentials;

namespace OBLAVIK.XamarinApp.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BookingDetailPage : ContentPage
    {
        IBookingService _bookingService;
        BookingDetailVM vm;
        public BookingDetailPage()
        {
            _bookingService = IocManager.Container.Resolve<IBookingService>();

            InitializeComponent();
            vm = new BookingDetailVM(this);
            BindingContext = vm;

            // On iOS the picker commits a choice only when the user finishes, so
            // Driver_SelectedIndexChanged fires once per choice rather than on each scroll.
            Driver.On<iOS>().SetUpdateMode(UpdateMode.WhenFinished);

            //
            // toolbar items
            //
            var shareItem = new ToolbarItem()
            {
                Text = "Sdílet"
            };
            shareItem.Clicked += ShareItem_Clicked;
            ToolbarItems.Add(shareItem);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The static event is unsubscribed in OnDisappearing so it cannot hold this page or
            // refresh it while hidden.
            Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            Connectivity.ConnectivityChanged -= Connectivity_ConnectivityChanged;
        }
        private void Connectivity_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            vm?.RepopulateDetail();
        }

        public async void LoadBooking(int oblavikID, bool takeReturn)
        {
            // Starting from an empty collection hides groups from an earlier booking; offline with
            // no stored booking, it stays empty.
            vm.ListData = new ObservableCollection<ListGroup>();

            var booking = await _bookingService.GetBooking(oblavikID);

            // local first
            if (booking != null)
            {
                vm.LoadData(booking, takeReturn);
            }

            // then attempt server
            if (ConnectivityHelper.HasConnectivity)
            {
                await _bookingService.SyncBooking(oblavikID);

                // Reading again after the sync lets the synced copy replace the locally loaded
                // one.
                var serverBooking = await _bookingService.GetBooking(oblavikID);

                if (serverBooking != null)
                {
                    vm.LoadData(serverBooking, takeReturn);
                }
            }
        }

        /// <summary>
        /// removes selection of the list
        /// </summary>
        void Handle_ItemTapped(object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            ((Xamarin.Forms.ListView)sender).SelectedItem = null;
        }

        private void Driver_Tapped(object sender, System.EventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // Posted to the main thread so focusing the picker opens it after the tap.
                Driver.Focus();
            });
        }

        private void ShareItem_Clicked(object sender, System.EventArgs e)
        {
            vm.ShareRide();
        }

        private void Driver_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            vm.SetSelectedDriver();
        }
    }
}
