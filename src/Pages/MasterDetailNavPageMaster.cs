/*
 * The side menu of MasterDetailNavPage: a list of the app's pages and a sign-out item, which
 * MasterDetailNavPage handles through ListView.
 */
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace OBLAVIK.XamarinApp.Pages
{
    public class MasterDetailNavPageMaster : ContentPage
    {
        public ListView ListView { get; }

        public MasterDetailNavPageMaster()
        {
            Title = "Menu";

            // Ids run 0 to 4 in menu order. The sign-out entry has no TargetType but has Action
            // Logout, so a tap handler tells it apart by Action rather than by a page type.
            ListView = new ListView
            {
                ItemsSource = new ObservableCollection<MasterDetailNavPageMenuItem>
                {
                    new MasterDetailNavPageMenuItem { Id = 0, Title = "Mé jízdy", TargetType = typeof(MyBookingsPage) },
                    new MasterDetailNavPageMenuItem { Id = 1, Title = "Volné jízdy", TargetType = typeof(BookingsPage) },
                    new MasterDetailNavPageMenuItem { Id = 2, Title = "Mé odjeté jízdy", TargetType = typeof(MyDoneBookingsPage) },
                    new MasterDetailNavPageMenuItem { Id = 3, Title = "Provize", TargetType = typeof(CommisionsPage) },
                    new MasterDetailNavPageMenuItem { Id = 4, Title = "Odhlásit", Action = "Logout" }
                },
                ItemTemplate = new DataTemplate(() =>
                {
                    // Each row shows only the item's Title, bound by property name as a string, so
                    // renaming Title would leave the rows blank.
                    var cell = new TextCell();
                    cell.SetBinding(TextCell.TextProperty, "Title");
                    return cell;
                })
            };

            Content = ListView;
        }
    }
}
