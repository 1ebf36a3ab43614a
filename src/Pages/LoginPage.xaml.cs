/*
 * Creates a view model as the page's binding context and handles the keyboard's Return key: in the
 * e-mail entry it moves focus to the password entry, and in the password entry it runs the login
 * command.
 */
using System;
using OBLAVIK.XamarinApp.ModelViews;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace OBLAVIK.XamarinApp.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        private LoginPageVM vm;

        public LoginPage()
        {
            InitializeComponent();

            vm = new LoginPageVM();
            BindingContext = vm;
        }

        void Email_Completed(object sender, EventArgs e)
        {
            Password.Focus();
        }

        void Password_Completed(object sender, System.EventArgs e)
        {
            if (vm != null)
            {
                // If no login command is set, pressing Return in the password entry does nothing.
                vm.LoginCommand?.Execute(null);
            }
        }
    }
}
