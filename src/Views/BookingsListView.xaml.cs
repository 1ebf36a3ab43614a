/*
 * Code-behind that loads the markup for the grouped, pull-to-refresh booking list and adds no
 * behaviour of its own.
 */
using OBLAVIK.XamarinApp.Converters;
using OBLAVIK.XamarinApp.Enums;
using OBLAVIK.XamarinApp.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace OBLAVIK.XamarinApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BookingsListView : ListView
    {
        public BookingsListView()
        {
            // Builds the date-header and booking-cell templates from the markup.
            InitializeComponent();
        }
    }
}
