/*
 * The controls and template loaders that InitializeComponent in XamarinApp.451e37f8.g.cs assigns
 * and creates; each loader hands out a new cell from the page's own factories.
 */
using Xamarin.Forms;

namespace OBLAVIK.XamarinApp.Pages
{
    public partial class BookingDetailPage
    {
        Picker Driver;
        ListView DetailList;

        class GroupHeaderTemplateLoader
        {
            public object[] parentValues;
            public BookingDetailPage root;

            public object LoadDataTemplate() => CreateSeparatorCell();
        }

        class ItemTemplateLoader
        {
            public object[] parentValues;
            public BookingDetailPage root;

            public object LoadDataTemplate() => CreateDetailCell();
        }
    }
}
