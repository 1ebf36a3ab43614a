/*
 * The controls and template loaders that InitializeComponent in BookingDetailPage.Layout.cs assigns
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
