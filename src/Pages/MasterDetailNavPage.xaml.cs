/*
 * Routes side-menu selections: an item with an action runs it, and any other item pushes a new
 * page of its target type onto the detail stack unless that type is already on top. Pushing the
 * bookings page also removes every earlier page.
 */
using Autofac;
using OBLAVIK.XamarinApp.Messages;
using OBLAVIK.XamarinApp.Services;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace OBLAVIK.XamarinApp.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MasterDetailNavPage : MasterDetailPage
    {
        public MasterDetailNavPage()
        {
            InitializeComponent();

            MasterPage.ListView.ItemSelected += ListView_ItemSelected;
        }

        void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection below raises this event again with a null item, which this
            // check ignores.
            var item = e.SelectedItem as MasterDetailNavPageMenuItem;
            if (item == null)
                return;

            //HANDLE ACTIONS
            if (!String.IsNullOrEmpty(item.Action))
            {
                switch(item.Action)
                {
                    // Only Logout is handled; any other action does nothing and leaves the menu
                    // open with the item still selected.
                    case "Logout":
                        Logout();
                        break;
                }
                
            }
            //HANDLE NAV
            else
            {
                if(!Detail.Navigation.NavigationStack.Any() || Detail.Navigation.NavigationStack.Last().GetType() != item.TargetType)
                {
                    // The target type needs a public parameterless constructor.
                    var page = (Page)Activator.CreateInstance(item.TargetType);
                    page.Title = item.Title;

                    Detail.Navigation.PushAsync(page);

                    // if the page being navigated to is bookings page, then remove all other pages from the nav stack
                    if (item.TargetType == typeof(MyBookingsPage))
                    {
                        // ToList snapshots the stack first, because RemovePage changes it during
                        // the loop; with [bookings, A] plus the new bookings page, both older
                        // pages are removed.
                        foreach (var o in Detail.Navigation.NavigationStack.Where(o => o != page).ToList())
                        {
                            Detail.Navigation.RemovePage(o);
                        }
                    }
                }

                IsPresented = false;

                MasterPage.ListView.SelectedItem = null;
            }
        }

        private void Logout()
        {
            IocManager.Container.Resolve<IMessageBus>().Send(new UserLogoutMessage());
        }
    }
}
