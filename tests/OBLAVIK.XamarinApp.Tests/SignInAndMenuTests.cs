/*
 * Covers sign-in, the side menu, sign-out, restarting the app and opened notifications, all on the
 * shared phone fixture. Tests that need the login form call SignOut first, because an earlier test
 * may have left a session open.
 */
using System;
using System.IO;
using Xunit;

namespace OBLAVIK.XamarinApp.Tests
{
    [Collection("Phone")]
    public class SignInAndMenuTests
    {
        readonly PhoneFixture phone;
        public SignInAndMenuTests(PhoneFixture phone) => this.phone = phone;

        [Fact]
        public void SignInOpensMyRides()
        {
            // Signing out first makes SignIn fill in the login form rather than just navigating to
            // "Mé jízdy".
            phone.SignOut();

            var screen = phone.SignIn();

            Assert.Contains("== Mé jízdy", screen);
            Assert.Contains("R104", screen);
        }

        [Fact]
        public void SignInRefusesEmptyFieldAndWrongPassword()
        {
            phone.SignOut();
            // Only the e-mail is typed, so the empty-field message shows. SignIn then types both
            // fields, with a wrong password.
            phone.Do("type 0 jan.novak@example.com");

            Assert.Contains("Vyplňte e-mail a heslo.", phone.Tap("Přihlásit") + phone.Screen());
            Assert.Contains("Přihlášení se nezdařilo.", phone.SignIn("spatne"));
        }

        [Fact]
        public void SideMenuOpensEachPageAndSignsOut()
        {
            phone.SignIn();

            // Each pair is a menu item and text found only on that page. The page heading is "== "
            // plus the item name. The loop ends on "Mé jízdy".
            foreach (var (item, row) in new[] { ("Volné jízdy", "R103"), ("Mé odjeté jízdy", "R105"), ("Provize", "Jízda R105"), ("Mé jízdy", "R104") })
            {
                phone.Do("menu");
                phone.Tap(item);
                var screen = phone.Screen();
                Assert.Contains("== " + item, screen);
                Assert.Contains(row, screen);
            }
            phone.Do("menu");
            phone.Tap("Odhlásit");
            Assert.Contains("button: Přihlásit", phone.Screen());
        }

        [Fact]
        public void TokenTheServerEndedSignsOut()
        {
            phone.SignIn();
            using (var client = new System.Net.Http.HttpClient())
            {
                // Ends the app's current token on the server without the app knowing. The next
                // refresh should then drop back to the login page.
                client.DefaultRequestHeaders.Add("Authorization", "Bearer " + UserSettings.Token);
                client.GetAsync(phone.Server + "/api/v1/logout").Wait();
            }

            phone.Do("refresh");
            Assert.Contains("button: Přihlásit", phone.Screen());
        }

        [Fact]
        public void AppStartsOnLoginWithoutTokenAndOnMainPageWithOne()
        {
            phone.SignOut();
            // Restart builds a fresh App. With no stored token it opens the login page; after
            // signing in it opens straight on "Mé jízdy".
            Assert.Contains("button: Přihlásit", phone.Restart());

            phone.SignIn();
            Assert.Contains("== Mé jízdy", phone.Restart());
        }

        [Fact]
        public void OpenedNotificationOpensBookingOrFreeRides()
        {
            phone.SignIn();

            // A notification with a booking id and leg opens that booking's detail page. One with
            // OpenPage=Bookings opens the free rides page.
            phone.Do("notify OpenBookingID=105 OpenBookingIsReturn=false");
            Assert.Contains("== Rezervace R105", phone.Screen());

            phone.Do("notify OpenPage=Bookings");
            Assert.Contains("== Volné jízdy", phone.Screen());
        }

        [Fact]
        public void NotificationErrorIsLogged()
        {
            // The error is logged to Console.Error, which is captured and then restored in
            // finally.
            var console = Console.Error;
            var log = new StringWriter();
            Console.SetError(log);
            try { phone.Do("notifyerror RegistrationFailed no token"); }
            finally { Console.SetError(console); }
            Assert.Contains("Notification error message=no token, type=RegistrationFailed", log.ToString());
        }
    }
}
