// Stand-in for the shuttle company's booking server, which can't be had here: the same paths and
// JSON fields as the app's ApiService reads, over users, drivers, bookings and commissions loaded
// from data.json and kept in memory. Days in the data count from today (UTC), Time is the ride's
// time as the app shows it, and the numbers under OnWay/InPlace/Done... are hours from the server's
// start.
using System.Text.Json;
using System.Text.Json.Nodes;

var data = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")))!;
var start = DateTime.UtcNow;
string[] stamps = { "OnWay", "InPlace", "Done" };
var bookings = data["Bookings"]!.AsArray().Select(o => o!.AsObject()).ToList();
foreach (var booking in bookings)
{
    booking["Date"] = At((int)booking["Days"]!, (string)booking["Time"]!);
    booking["ReturnDate"] = booking["ReturnDays"] == null ? null : At((int)booking["ReturnDays"]!, (string)booking["ReturnTime"]!);
    foreach (var key in stamps.SelectMany(o => new[] { o, o + "Return" }).Where(o => booking[o] != null))
    {
        booking[key] = start.AddHours((double)booking[key]!);
    }
}
var tokens = new Dictionary<string, JsonNode>();
var lockObject = new object();

var builder = WebApplication.CreateBuilder(args);
builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
var app = builder.Build();

app.MapPost("/api/v1/login", (LoginRequest login) =>
{
    var user = data["Users"]!.AsArray().FirstOrDefault(o => (string)o!["Email"]! == login.email && (string)o!["Password"]! == login.password);
    string token = null;
    if (user != null)
    {
        token = Guid.NewGuid().ToString("N");
        lock (lockObject) tokens[token] = user;
    }
    return Results.Json(new { Token = token });
});

var api = app.MapGroup("/api").AddEndpointFilter(async (context, next) =>
{
    var header = context.HttpContext.Request.Headers.Authorization.ToString();
    lock (lockObject)
    {
        if (!header.StartsWith("Bearer ") || !tokens.TryGetValue(header[7..], out var user))
        {
            return Results.Unauthorized();
        }
        context.HttpContext.Items["user"] = user;
    }
    return await next(context);
});

api.MapGet("/v1/logout", (HttpContext http) =>
{
    lock (lockObject) tokens.Remove(http.Request.Headers.Authorization.ToString()[7..]);
    return Results.Ok();
});
api.MapGet("/v1/bookings", (HttpContext http) => List(http, o => Free(o, false) || Free(o, true), false));
api.MapGet("/v1/bookings/my", (HttpContext http) => List(http, o => Active(http, o, false) || Active(http, o, true), false));
api.MapGet("/v1/bookings/my/done", (HttpContext http) => List(http, o => Mine(http, o, false) && o["Done"] != null || Mine(http, o, true) && o["DoneReturn"] != null, true));
api.MapGet("/v1/bookings/{id:int}", (HttpContext http, int id) =>
{
    lock (lockObject)
    {
        var booking = Find(id);
        if (booking == null)
        {
            return Results.Json<object>(null);
        }
        var detail = booking.DeepClone().AsObject();
        foreach (var key in new[] { "Days", "Time", "ReturnDays", "ReturnTime", "Driver", "ReturnDriver" })
        {
            detail.Remove(key);
        }
        AddFlags(http, booking, detail);
        detail["IsMyBookingMaster"] = Master(http, booking, false);
        detail["IsMyBookingMasterReturn"] = Master(http, booking, true);
        return Results.Json(detail);
    }
});

foreach (var isReturn in new[] { false, true })
{
    var leg = isReturn ? "/return" : "";
    api.MapGet("/v1/bookings/take/{id:int}" + leg, (HttpContext http, int id) => Change(id, o =>
    {
        var ok = Free(o, isReturn);
        if (ok) o[Driver(isReturn)] = Me(http);
        return new { HasBooking = ok };
    }, new { HasBooking = false }));
    api.MapGet("/v1/bookings/leave/{id:int}" + leg, (HttpContext http, int id) => Change(id, o =>
    {
        var ok = Mine(http, o, isReturn);
        if (ok) o[Driver(isReturn)] = null;
        return new { HasBooking = !ok };
    }, new { HasBooking = true }));
    foreach (var stamp in stamps)
    {
        api.MapGet($"/v1/bookings/{stamp.ToLowerInvariant()}/{{id:int}}" + leg, (HttpContext http, int id) => Change(id, o =>
        {
            DateTime? now = null;
            if (Mine(http, o, isReturn))
            {
                now = DateTime.UtcNow;
                o[stamp + (isReturn ? "Return" : "")] = now;
            }
            return new { DateTime = now };
        }, new { DateTime = (DateTime?)null }));
    }
    api.MapGet("/v1/bookings/assign/{driverID:int}/{id:int}" + leg, (HttpContext http, int driverID, int id) => Change(id, o =>
    {
        var ok = (Mine(http, o, isReturn) || Master(http, o, isReturn)) && Managed(http).Contains(driverID);
        if (ok) o[Driver(isReturn)] = driverID;
        return new { Result = ok };
    }, new { Result = false }));
    api.MapGet("/v1/bookings/unassign/{id:int}" + leg, (HttpContext http, int id) => Change(id, o =>
    {
        var ok = Master(http, o, isReturn);
        if (ok) o[Driver(isReturn)] = Me(http);
        return new { Result = ok };
    }, new { Result = false }));
}

api.MapGet("/v1/drivers/my", (HttpContext http) =>
    Results.Json(data["Drivers"]!.AsArray().Where(o => Managed(http).Contains((int)o!["ID"]!))));
api.MapGet("/v2/commissions", (HttpContext http) =>
    Results.Json(data["Commissions"]!.AsArray().Where(o => (int)o!["DriverID"]! == Me(http)).Select(o => new
    {
        Created = At((int)o!["Days"]!, "12:00"),
        Title = (string)o["Title"],
        Value = (decimal)o["Value"]!,
        CountToSum = (bool)o["CountToSum"]!
    })));

app.Run();

DateTime At(int days, string time) => DateTime.SpecifyKind(start.Date.AddDays(days) + TimeSpan.Parse(time), DateTimeKind.Utc);

JsonObject Find(int id) => bookings.FirstOrDefault(o => (int)o["ID"]! == id);

string Driver(bool isReturn) => isReturn ? "ReturnDriver" : "Driver";

JsonNode User(HttpContext http) => (JsonNode)http.Items["user"];

int Me(HttpContext http) => (int)User(http)["DriverID"]!;

List<int> Managed(HttpContext http) => User(http)["Manages"]!.AsArray().Select(o => (int)o!).ToList();

bool HasLeg(JsonObject booking, bool isReturn) => !isReturn || booking["IsReturn"] is JsonValue v && (bool)v;

int? LegDriver(JsonObject booking, bool isReturn) => HasLeg(booking, isReturn) ? (int?)booking[Driver(isReturn)] : null;

bool Free(JsonObject booking, bool isReturn) => HasLeg(booking, isReturn) && LegDriver(booking, isReturn) == null;

bool Mine(HttpContext http, JsonObject booking, bool isReturn) => LegDriver(booking, isReturn) == Me(http);

bool Master(HttpContext http, JsonObject booking, bool isReturn) => LegDriver(booking, isReturn) is int driver && Managed(http).Contains(driver);

bool Active(HttpContext http, JsonObject booking, bool isReturn) =>
    (Mine(http, booking, isReturn) || Master(http, booking, isReturn)) && booking[isReturn ? "DoneReturn" : "Done"] == null;

void AddFlags(HttpContext http, JsonObject booking, JsonObject row)
{
    row["IsMyBooking"] = Mine(http, booking, false);
    row["IsMyBookingReturn"] = Mine(http, booking, true);
    row["AssignedDriver"] = Master(http, booking, false) ? LegDriver(booking, false) : null;
    row["AssignedDriverReturn"] = Master(http, booking, true) ? LegDriver(booking, true) : null;
}

IResult List(HttpContext http, Func<JsonObject, bool> filter, bool done)
{
    lock (lockObject)
    {
        return Results.Json(bookings.Where(filter).Select(o =>
        {
            var row = new JsonObject();
            foreach (var key in new[] { "ID", "ReservationCode", "PickupLabel", "DropLabel", "Date", "ReturnDate", "CarInternalName", "CarCategoryClass" })
            {
                row[key] = o[key]?.DeepClone();
            }
            row["IsReturn"] = HasLeg(o, true);
            row["IsSameDayReturn"] = o["SameDayReturnWaiting"] != null;
            row["HasSights"] = o["AdditionalData"]?.AsArray().Any(a => (string)a!["Name"]! == "Sights") == true;
            row["HasSightsReturn"] = o["AdditionalData"]?.AsArray().Any(a => (string)a!["Name"]! == "ReturnSights") == true;
            row["IsFreeBooking"] = Free(o, false);
            row["IsFreeBookingReturn"] = Free(o, true);
            AddFlags(http, o, row);
            return row;
        }).ToList());
    }
}

IResult Change(int id, Func<JsonObject, object> change, object refused)
{
    lock (lockObject)
    {
        var booking = Find(id);
        return Results.Json(booking == null ? refused : change(booking));
    }
}

record LoginRequest(string email, string password, Guid? deviceID, string devicePlatform, string deviceModel);
