/*
 * Drives the booking detail screen end to end through the shared PhoneFixture. Each test taps
 * controls by their visible text, then checks two things: the rendered screen text, and the
 * booking row in the app's local database, read through IocManager. All classes in the "Phone"
 * collection share one signed-in app and one server, so state carries over between tests. That is
 * why each test begins with SignIn, which just returns to "Mé jízdy" when a session already
 * exists.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using Autofac;
using Newtonsoft.Json.Linq;
using OBLAVIK.XamarinApp.Services;
using Xunit;

namespace OBLAVIK.XamarinApp.Tests
{
    /// <summary>
    /// Joins the collection that shares a single PhoneFixture, so these tests reuse the one running
    /// app and server rather than starting their own.
    /// </summary>
    [Collection("Phone")]
    public class BookingDetailTests
    {
        readonly PhoneFixture phone;
        public BookingDetailTests(PhoneFixture phone) => this.phone = phone;

        /// <summary>
        /// Signs in, opens the free-rides page from the side menu and taps the row containing the
        /// given text. The tap output is returned along with the screen so callers can assert on
        /// alerts as well as the page.
        /// </summary>
        string OpenFreeRide(string row)
        {
            phone.SignIn();
            phone.Do("menu");
            phone.Tap("Volné jízdy");
            return phone.Tap(row) + phone.Screen();
        }

        /// <summary>
        /// Blocks on the async query and reads the local booking row whose OblavikID matches the
        /// given id.
        /// </summary>
        Models.Db.Booking Local(int id) =>
            IocManager.Container.Resolve<IDatabaseService>().Connection.Table<Models.Db.Booking>().FirstAsync(o => o.OblavikID == id).Result;

        [Fact]
        public void TakeThenLeaveGivesTheRideBack()
        {
            // Free ride R103 starts with the take button, so it is not yet assigned.
            Assert.Contains("VZÍT SI JÍZDU", OpenFreeRide("R103"));

            Assert.Contains("NA CESTĚ", phone.Tap("VZÍT SI JÍZDU") + phone.Screen());
            Assert.True(Local(103).IsMyBooking);

            // The "(icon)" control gives the ride back: the take button returns, the step button
            // disappears and the local ownership flag is cleared.
            var screen = phone.Tap("(icon)") + phone.Screen();
            Assert.Contains("VZÍT SI JÍZDU", screen);
            Assert.DoesNotContain("NA CESTĚ", screen);
            Assert.False(Local(103).IsMyBooking);
        }

        [Fact]
        public void StepsMoveTheRideToDone()
        {
            // The ride is picked by its time and place text. The later checks show it is booking
            // 102.
            OpenFreeRide("08:15 | Hlavní nádraží");
            phone.Tap("VZÍT SI JÍZDU");

            // The steps must be tapped in order (NA CESTĚ, NA MÍSTĚ, ODJETO). After ODJETO the
            // ride shows "Dokončeno", the button is gone and Done is stamped locally.
            phone.Tap("NA CESTĚ");
            Assert.Contains("Na cestě", phone.Tap("NA MÍSTĚ") + phone.Screen());
            var screen = phone.Tap("ODJETO") + phone.Screen();
            Assert.Contains("Dokončeno", screen);
            Assert.DoesNotContain("ODJETO", screen);
            Assert.NotNull(Local(102).Done);

            // A finished ride must then appear in the done-rides list.
            phone.Do("menu");
            phone.Tap("Mé odjeté jízdy");
            Assert.Contains("R102", phone.Screen());
        }

        [Fact]
        public void DriverChangeAssignsTheRideAndTakesItBack()
        {
            phone.SignIn();
            phone.Tap("R101");

            // Choosing a driver in the picker stores that driver's id (2) on the local row, and
            // the list row then shows the driver's name.
            phone.Pick("Petr Svoboda");
            Assert.Equal(2, Local(101).AssignedDriver);
            phone.Do("back");
            Assert.Contains("R101 | 16:30 | Řidič | Petr Svoboda", phone.Screen());

            phone.Tap("R101");
            // Picking "Já" clears the assigned driver and makes the ride the signed-in user's own
            // again.
            phone.Pick("Já");
            Assert.Null(Local(101).AssignedDriver);
            Assert.True(Local(101).IsMyBooking);
        }

        [Fact]
        public void SharingARidePrintsItsReservation()
        {
            phone.SignIn();
            phone.Tap("R104");
            // Sharing writes to Console.Out, so the test captures it temporarily. Restoring it in
            // finally keeps later tests' output intact even if the tap throws.
            var console = Console.Out;
            var shared = new StringWriter();
            Console.SetOut(shared);
            try { phone.Tap("Sdílet"); }
            finally { Console.SetOut(console); }
            Assert.Contains("(sharing \"Rezervace R104\")", shared.ToString());
            Assert.Contains("Zákazník: Martin Horák", shared.ToString());
        }

        [Fact]
        public void TakingARideAnotherDriverTookShowsAnAlert()
        {
            // The "19:40" row is the return leg of booking 102, as the IsMyBookingReturn check
            // below shows.
            OpenFreeRide("19:40");
            using var client = new HttpClient();
            // A second driver signs in straight against the server and takes the same return leg.
            // The phone's list is now stale.
            var login = client.PostAsync(phone.Server + "/api/v1/login", new StringContent("{\"email\":\"petr.svoboda@example.com\",\"password\":\"heslo456\"}", Encoding.UTF8, "application/json")).Result;
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", (string)JObject.Parse(login.Content.ReadAsStringAsync().Result)["Token"]);
            client.GetAsync(phone.Server + "/api/v1/bookings/take/102/return").Wait();

            // Taking the stale ride fails with an alert. After it is dismissed, no step button
            // appears and the local return flag stays false.
            Assert.Contains("ALERT Chyba: Jízdu se nepodařilo převzít.", phone.Tap("VZÍT SI JÍZDU"));
            phone.Do("answer OK");
            Assert.DoesNotContain("NA CESTĚ", phone.Screen());
            Assert.False(Local(102).IsMyBookingReturn);
        }
    }
}
