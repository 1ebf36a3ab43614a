/*
 * Code-behind for the commissions page, which takes the API and toast services from the Autofac
 * container and binds a CommissionsVM as the page's data source. Each time the page appears it
 * reloads: with connectivity it fetches commissions, sets the total and rebuilds the list newest
 * first; without connectivity it only shows a toast.
 */
using System;
using System.Linq;
using Autofac;
using OBLAVIK.XamarinApp.Services;
using OBLAVIK.XamarinApp.ModelViews;
using OBLAVIK.XamarinApp.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace OBLAVIK.XamarinApp.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CommisionsPage : ContentPage
    {
        IApiService _apiService;
        IToastService _toastService;

        readonly CommissionsVM vm;

        public CommisionsPage ()
		{
            _apiService = IocManager.Container.Resolve<IApiService>();
            _toastService = IocManager.Container.Resolve<IToastService>();

            InitializeComponent ();

            vm = new CommissionsVM();

            BindingContext = vm;
		}

        protected override void OnAppearing()
        {
            base.OnAppearing();
            LoadData();
        }

        async void LoadData()
        {
            if (ConnectivityHelper.HasConnectivity)
            {
                var data = await _apiService.GetCommissions();
                // Only items flagged CountToSum add to the total, e.g. 100 (flagged) and 50 (not
                // flagged) give 100.
                vm.TotalSum = data.Where(o => o.CountToSum).Select(o => o.Value).DefaultIfEmpty(0).Sum();


                // Clearing first stops repeated appearances from adding duplicate rows.
                vm.Commissions.Clear();
                foreach (var commission in data.OrderByDescending(o => o.Created))
                {
                    // Rows are ordered by the raw Created value, and each time is converted from
                    // UTC only for display.
                    vm.Commissions.Add(new CommissionItemVM { Created = DateTimeHelper.ConvertTimeFromUtc(commission.Created), Title = commission.Title, Value = commission.Value });
                }

            }
            else
            {
                _toastService.Show("Zkontrolujte připojení k internetu.");
            }


        }

        /// <summary>
        /// Clearing the selection stops a tapped row from staying highlighted.
        /// </summary>
        private void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
        }
    }
}
