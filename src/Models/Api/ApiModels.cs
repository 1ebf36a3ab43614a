/*
 * The JSON shapes the booking server sends, named as ApiService and BookingService read them.
 * Booking is a list row; BookingDetail is the full booking that BookingService.SyncBooking copies.
 */
using System;
using System.Collections.Generic;

namespace OBLAVIK.XamarinApp.Models.Api
{
    /// <summary>
    /// A list row that carries both legs' flags but not the customer, price or step stamps; only
    /// BookingDetail has those.
    /// </summary>
    public class Booking
    {
        public int ID { get; set; }
        public string ReservationCode { get; set; }
        public string PickupLabel { get; set; }
        public string DropLabel { get; set; }
        /// <summary>
        /// Nullable here, unlike BookingDetail.Date.
        /// </summary>
        public DateTime? Date { get; set; }
        public DateTime? ReturnDate { get; set; }
        /// <summary>
        /// True when the booking has a return leg; every field ending in Return describes that leg.
        /// </summary>
        public bool IsReturn { get; set; }
        public bool IsSameDayReturn { get; set; }
        public string CarInternalName { get; set; }
        public int CarCategoryClass { get; set; }
        public bool HasSights { get; set; }
        public bool HasSightsReturn { get; set; }
        public int? AssignedDriver { get; set; }
        public int? AssignedDriverReturn { get; set; }
        public bool IsFreeBooking { get; set; }
        public bool IsFreeBookingReturn { get; set; }
        public bool IsMyBooking { get; set; }
        public bool IsMyBookingReturn { get; set; }
    }

    /// <summary>
    /// The full booking. Its fields match Db.Booking, except that ID is OblavikID there,
    /// AdditionalData is stored as JSON there, and Db.Booking's HasSights flags have no field here.
    /// </summary>
    public class BookingDetail
    {
        public int ID { get; set; }
        public string ReservationCode { get; set; }
        public string PickupLabel { get; set; }
        public string DropLabel { get; set; }
        public DateTime Date { get; set; }
        public DateTime? ReturnDate { get; set; }
        public bool IsReturn { get; set; }
        public string FlightNumber { get; set; }
        public string ReturnTravelNumber { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string CarInternalName { get; set; }
        public int CarCategoryClass { get; set; }
        public decimal Price { get; set; }
        public decimal ReturnPrice { get; set; }
        public string PaymentType { get; set; }
        public string PaymentStatus { get; set; }
        public DateTime? SameDayReturnReturnTime { get; set; }
        public int SameDayReturnWaiting { get; set; }
        /// <summary>
        /// Starts as an empty list, so a response that omits this field still gives a usable list.
        /// </summary>
        public List<AdditionalData> AdditionalData { get; set; } = new List<AdditionalData>();
        /// <summary>
        /// Each step stamp stays null until that step is saved; the detail page's buttons follow
        /// which stamps are null.
        /// </summary>
        public DateTime? OnWay { get; set; }
        public DateTime? OnWayReturn { get; set; }
        public DateTime? InPlace { get; set; }
        public DateTime? InPlaceReturn { get; set; }
        public DateTime? Done { get; set; }
        public DateTime? DoneReturn { get; set; }
        public int? AssignedDriver { get; set; }
        public int? AssignedDriverReturn { get; set; }
        public bool IsMyBooking { get; set; }
        public bool IsMyBookingReturn { get; set; }
        public bool IsMyBookingMaster { get; set; }
        public bool IsMyBookingMasterReturn { get; set; }
    }

    public class AdditionalData
    {
        public string Name { get; set; }
        public string Label { get; set; }
        public string Value { get; set; }
    }

    public class Login
    {
        public string Token { get; set; }
    }

    /// <summary>
    /// HasBooking answers whether the caller holds the leg afterwards: true after a successful
    /// take, false after a successful leave.
    /// </summary>
    public class TakeLeave
    {
        public bool HasBooking { get; set; }
    }

    /// <summary>
    /// DateTime is the saved stamp, or null when the step was refused.
    /// </summary>
    public class OnWayDone
    {
        public DateTime? DateTime { get; set; }
    }

    public class ApiResult
    {
        public bool Result { get; set; }
    }

    public class Commission
    {
        public DateTime Created { get; set; }
        public string Title { get; set; }
        public decimal Value { get; set; }
        public bool CountToSum { get; set; }
    }

    /// <summary>
    /// Unlike Db.Driver, its key is ID and it has no Active flag.
    /// </summary>
    public class Driver
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
    }
}
