/*
 * Wraps the booking server's HTTP API: login, logout, booking lists and detail, take, leave, the
 * on-the-way, in-place and done steps, driver assignment, drivers and commissions. Each public
 * call first checks ConnectivityHelper.HasConnectivity and, when offline, skips the network and
 * returns a fixed fallback value. It also catches any exception, logs it and returns that same
 * fallback. Authenticated calls go through GetV1 or GetV2, which add the versioned prefix and hand
 * off to GetJsonAsync; GetJsonAsync reads the bearer token from UserSettings.Token on each
 * request. An exception sent to HandleException whose message contains "Unauthorized" publishes a
 * UserLogoutMessage on the message bus.
 */
using FFImageLoading.Forms;
using Newtonsoft.Json;
using OBLAVIK.XamarinApp.Helpers;
using OBLAVIK.XamarinApp.Messages;
using OBLAVIK.XamarinApp.Messages.Base;
using OBLAVIK.XamarinApp.Models.Api;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace OBLAVIK.XamarinApp.Services
{
    public class ApiService : IApiService 
    {
        private ILogger _logger;
        private IMessageBus _messageBus;
        /// <summary>
        /// Injected client used for every request; each request carries its own absolute URI and
        /// its own Authorization header rather than relying on client defaults.
        /// </summary>
        private HttpClient _httpClient;

        public ApiService(ILogger logger,
                          IMessageBus messageBus,
                          HttpClient httpClient)
        {
            _logger = logger;
            _messageBus = messageBus;
            _httpClient = httpClient;
        }

        /// <summary>
        /// Posts the credentials and device details as JSON to the login endpoint and returns the
        /// Token field of the reply. It sends no Authorization header, and its URI is ApiPath plus
        /// "/api/v1/login". It returns an empty string when offline, when the reply deserializes to
        /// null, or when anything throws, so an empty result means the login failed.
        /// </summary>
        public async Task<string> GetToken(string login,
                                           string password,
                                           Guid? deviceID,
                                           string devicePlatform,
                                           string deviceModel)
        {
            string endpoint = "api/v1/login";

            if (ConnectivityHelper.HasConnectivity)
            {
                try
                {
                    // The anonymous object fixes the JSON property names exactly as written here;
                    // a null deviceID is serialized as JSON null.
                    var msgLogin = new
                    {
                        email = login,
                        password = password,
                        deviceID = deviceID,
                        devicePlatform = devicePlatform,
                        deviceModel = deviceModel
                    };


                    var stringPayload = JsonConvert.SerializeObject(msgLogin);
                    var content = new StringContent(stringPayload, Encoding.UTF8, "application/json");

                    var request = new HttpRequestMessage
                    {
                        Content = content,
                        Method = HttpMethod.Post,
                        RequestUri = new Uri(OblavikConstants.ApiPath + "/" + endpoint)
                    };

                    // The status code is not checked: the body is parsed whatever came back, and a
                    // body that is not valid JSON makes the deserializer throw into the catch
                    // below.
                    var response = await _httpClient.SendAsync(request);
                    var responseString = await response.Content.ReadAsStringAsync();

                    var obj = JsonConvert.DeserializeObject<Login>(responseString);

                    if (obj != null)
                    {
                        return obj.Token;
                    }
                }
                catch (Exception e)
                {
                    // Only the login and the endpoint are attached to the logged error, never the
                    // password.
                    _logger.Exception(e, new Dictionary<string, string>
                    {
                        { "Login", login },
                        { "Endpoint", endpoint }
                    });
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Ends the session on the server with an authenticated GET. The reply is ignored and
        /// failures are only logged, so a caller cannot tell whether the server accepted it.
        /// </summary>
        public async Task Logout()
        {
            // Passed straight to GetAsync, which appends it to ApiPath, so it carries its own
            // leading slash and version prefix instead of going through GetV1.
            var endpoint = "/api/v1/logout";

            if (ConnectivityHelper.HasConnectivity)
            {
                try
                {
                    await GetAsync(endpoint);
                }
                catch (Exception e)
                {
                    _logger.Exception(e, new Dictionary<string, string>
                    {
                        { "Endpoint", endpoint }
                    });
                }
            }
        }

        /// <summary>
        /// Returns the server's booking list, or the empty list made first when offline or when the
        /// request throws; GetMyBookings and GetMyDoneBookings below follow the same pattern with
        /// their own endpoints.
        /// </summary>
        public async Task<List<Booking>> GetBookings()
        {
            var toReturn = new List<Booking>();

            var endpoint = "bookings";

            if (ConnectivityHelper.HasConnectivity)
            {
                try
                {
                    toReturn = await GetV1<List<Booking>>(endpoint);
                }
                catch (Exception e)
                {
                    HandleException(e, endpoint);
                }
            }

            return toReturn;
        }

        public async Task<List<Booking>> GetMyBookings()
        {
            var toReturn = new List<Booking>();

            var endpoint = "bookings/my";

            if (ConnectivityHelper.HasConnectivity)
            {
                try
                {
                    toReturn = await GetV1<List<Booking>>(endpoint);
                }
                catch (Exception e)
                {
                    HandleException(e, endpoint);
                }
            }

            return toReturn;
        }

        public async Task<List<Booking>> GetMyDoneBookings()
        {
            var toReturn = new List<Booking>();

            var endpoint = "bookings/my/done";

            if (ConnectivityHelper.HasConnectivity)
            {
                try
                {
                    toReturn = await GetV1<List<Booking>>(endpoint);
                }
                catch (Exception e)
                {
                    HandleException(e, endpoint);
                }
            }

            return toReturn;
        }

        /// <summary>
        /// Fetches bookings/{id} and returns null when offline, on failure, or when the reply
        /// deserializes to null. The endpoint that gets logged leaves out the id.
        /// </summary>
        public async Task<BookingDetail> GetBookingDetail(int id)
        {
            BookingDetail toReturn = null;

            var endpoint = "bookings";

            if (ConnectivityHelper.HasConnectivity)
            {
                try
                {
                    toReturn = await GetV1<BookingDetail>($"{endpoint}/{id}");
                }
                catch (Exception e)
                {
                    HandleException(e, endpoint);
                }
            }

            return toReturn;
        }

        /// <summary>
        /// Asks the server to give the outward leg, or the return leg when isReturn is set, to the
        /// current driver, and returns the reply's HasBooking flag. The starting value is false, so
        /// an offline or failed call reports that the ride was not taken.
        /// </summary>
        public async Task<bool> Take(int id, bool isReturn = false)
        {
            var toReturn = false;

            var endpoint = "bookings/take";

            if (ConnectivityHelper.HasConnectivity)
            {
                try
                {
                    var result = await GetV1<TakeLeave>(PathGenerator(endpoint, id, isReturn));

                    if (result != null)
                    {
                        toReturn = result.HasBooking;
                    }
                }
                catch (Exception e)
                {
                    HandleException(e, endpoint);
                }
            }

            return toReturn;
        }

        /// <summary>
        /// Returns HasBooking from the reply, which stays true while the driver still holds the
        /// leg; false means the server released it. The starting value is true, so an offline or
        /// failed call reports the leg as still held, and BookingService.LeaveBooking then keeps
        /// its local flag.
        /// </summary>
        public async Task<bool> Leave(int id, bool isReturn = false)
        {
            var toReturn = true;

            var endpoint = "bookings/leave";

            if (ConnectivityHelper.HasConnectivity)
            {
                try
                {
                    var result = await GetV1<TakeLeave>(PathGenerator(endpoint, id, isReturn));

                    if (result != null)
                    {
                        toReturn = result.HasBooking;
                    }
                }
                catch (Exception e)
                {
                    HandleException(e, endpoint);
                }
            }

            return toReturn;
        }

        /// <summary>
        /// Marks the on-the-way step and returns the server's timestamp for it, or null when
        /// offline, on failure or when there is no reply object. InPlace and Done below have the
        /// same shape with their own endpoints.
        /// </summary>
        public async Task<DateTime?> OnWay(int id, bool isReturn = false)
        {
            DateTime? toReturn = null;

            var endpoint = "bookings/onway";

            if (ConnectivityHelper.HasConnectivity)
            {
                try
                {
                    var result = await GetV1<OnWayDone>(PathGenerator(endpoint, id, isReturn));

                    if (result != null)
                    {
                        toReturn = result.DateTime;
                    }
                }
                catch (Exception e)
                {
                    HandleException(e, endpoint);
                }
            }

            return toReturn;
        }

        public async Task<DateTime?> InPlace(int id, bool isReturn = false)
        {
            DateTime? toReturn = null;

            var endpoint = "bookings/inplace";

            if (ConnectivityHelper.HasConnectivity)
            {
                try
                {
                    var result = await GetV1<OnWayDone>(PathGenerator(endpoint, id, isReturn));

                    if (result != null)
                    {
                        toReturn = result.DateTime;
                    }
                }
                catch (Exception e)
                {
                    HandleException(e, endpoint);
                }
            }

            return toReturn;
        }

        public async Task<DateTime?> Done(int id, bool isReturn = false)
        {
            DateTime? toReturn = null;

            var endpoint = "bookings/done";

            if (ConnectivityHelper.HasConnectivity)
            {
                try
                {
                    var result = await GetV1<OnWayDone>(PathGenerator(endpoint, id, isReturn));

                    if (result != null)
                    {
                        toReturn = result.DateTime;
                    }
                }
                catch (Exception e)
                {
                    HandleException(e, endpoint);
                }
            }

            return toReturn;
        }

        /// <summary>
        /// This is the only call made to the v2 API; it returns an empty list when offline or on
        /// failure.
        /// </summary>
        public async Task<List<Commission>> GetCommissions()
        {
            var toReturn = new List<Commission>();

            var endpoint = "commissions";

            if (ConnectivityHelper.HasConnectivity)
            {
                try
                {
                    toReturn = await GetV2<List<Commission>>(endpoint);
                }
                catch (Exception e)
                {
                    HandleException(e, endpoint);
                }
            }

            return toReturn;
        }

        /// <summary>
        /// Gives a ride leg to a chosen driver. The driver id goes into the endpoint before
        /// PathGenerator adds the ride, so driverID 7, rideID 42 and isReturn true give
        /// bookings/assign/7/42/return. Returns the reply's Result flag, or false when offline or
        /// on failure.
        /// </summary>
        public async Task<bool> Assign(int driverID, int rideID, bool isReturn = false)
        {
            var toReturn = false;

            var endpoint = "bookings/assign";

            if (ConnectivityHelper.HasConnectivity)
            {
                try
                {
                    var result = await GetV1<ApiResult>(PathGenerator($"{endpoint}/{driverID}", rideID, isReturn));

                    if (result != null)
                    {
                        toReturn = result.Result;
                    }
                }
                catch (Exception e)
                {
                    HandleException(e, endpoint);
                }
            }

            return toReturn;
        }

        /// <summary>
        /// Clears the driver of a ride leg; the path and the fallback work as in Assign, without
        /// the driver segment.
        /// </summary>
        public async Task<bool> Unassign(int rideID, bool isReturn = false)
        {
            var toReturn = false;

            var endpoint = "bookings/unassign";

            if (ConnectivityHelper.HasConnectivity)
            {
                try
                {
                    var result = await GetV1<ApiResult>(PathGenerator(endpoint, rideID, isReturn));

                    if (result != null)
                    {
                        toReturn = result.Result;
                    }
                }
                catch (Exception e)
                {
                    HandleException(e, endpoint);
                }
            }

            return toReturn;
        }

        public async Task<List<Driver>> GetMyDrivers()
        {
            var toReturn = new List<Driver>();

            var endpoint = "drivers/my";

            if (ConnectivityHelper.HasConnectivity)
            {
                try
                {
                    toReturn = await GetV1<List<Driver>>(endpoint);
                }
                catch (Exception e)
                {
                    HandleException(e, endpoint);
                }
            }

            return toReturn;
        }

        /// <summary>
        /// Builds endpoint/id with an optional /return suffix, then collapses a doubled slash. For
        /// example, ("bookings/take", 42, true) gives "bookings/take/42/return", and
        /// ("bookings/take/", 42, false) becomes "bookings/take//42" and then "bookings/take/42".
        /// </summary>
        private string PathGenerator(string endpoint, int id, bool isReturn)
        {
            var path = isReturn ? "/return" : string.Empty;

            return $"{endpoint}/{id}{path}".Replace("//", "/");
        }

        /// <summary>
        /// Adds the /api/v1/ prefix and collapses a doubled slash, so "bookings" and "/bookings"
        /// both become "/api/v1/bookings"; GetV2 below does the same for v2.
        /// </summary>
        private async Task<R> GetV1<R>(string endpoint)
        {
            return await GetJsonAsync<R>($"/api/v1/{endpoint}".Replace("//", "/"));
        }

        private async Task<R> GetV2<R>(string endpoint)
        {
            return await GetJsonAsync<R>($"/api/v2/{endpoint}".Replace("//", "/"));
        }

        /// <summary>
        /// Sends an authenticated GET to ApiPath plus the given path and deserializes the body into
        /// R. A failure status such as 401 (Unauthorized) throws to the caller, as does invalid
        /// JSON, and a body that yields null is handled by the callers' null checks.
        /// </summary>
        private async Task<R> GetJsonAsync<R>(string endpoint)
        {
            var request = new HttpRequestMessage
            {
                RequestUri = new Uri(OblavikConstants.ApiPath + endpoint),
                Method = HttpMethod.Get
            };

            // The token is read at send time, so a token saved after login applies to every later
            // request without rebuilding this service.
            request.Headers.Add("Authorization", "Bearer " + UserSettings.Token);

            var response = await _httpClient.SendAsync(request);
            response.EnsureSuccessStatusCode();
            var responseString = await response.Content.ReadAsStringAsync();

            return JsonConvert.DeserializeObject<R>(responseString);
        }

        /// <summary>
        /// Works like GetJsonAsync but throws the reply away, status code included.
        /// </summary>
        private async Task GetAsync(string endpoint)
        {
            var request = new HttpRequestMessage
            {
                RequestUri = new Uri(OblavikConstants.ApiPath + endpoint),
                Method = HttpMethod.Get
            };

            request.Headers.Add("Authorization", "Bearer " + UserSettings.Token);

            await _httpClient.SendAsync(request);
        }

        /// <summary>
        /// Logs the exception with its endpoint, then looks at the message text. Only a message
        /// containing "Unauthorized" publishes UserLogoutMessage; any other error leaves the
        /// session as it is.
        /// </summary>
        private void HandleException(Exception e, string endpoint)
        {
            _logger.Exception(e, new Dictionary<string, string>
                {
                    { "Endpoint", endpoint }
                });

            if (!string.IsNullOrEmpty(e.Message) && e.Message.Contains("Unauthorized"))
            {
                // Force user to login
                _messageBus.Send<UserLogoutMessage>(new UserLogoutMessage());
            }
        }
    }
}
