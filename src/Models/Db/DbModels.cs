/*
 * The local SQLite tables that DatabaseService creates: one Booking row per OblavikID holding both
 * legs, and one Driver row per DriverID. A booking's AdditionalData list is kept as JSON in its
 * own column, so it is saved and read with the row.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using SQLite;

namespace OBLAVIK.XamarinApp.Models.Db
{
    /// <summary>
    /// Both legs live in one row keyed by OblavikID; BookingDetailVM reads either the plain or the
    /// Return columns depending on the leg.
    /// </summary>
    public class Booking
    {
        [PrimaryKey]
        public int OblavikID { get; set; }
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
        public bool HasSights { get; set; }
        public bool HasSightsReturn { get; set; }
        /// <summary>
        /// The stored column behind AdditionalData; null or empty reads back as an empty list.
        /// </summary>
        public string AdditionalDataJson { get; set; }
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

        /// <summary>
        /// Not a column: each get deserializes a new list, so editing the returned list changes
        /// nothing stored. To save a change, read the list, add the entry, then assign the whole
        /// list back.
        /// </summary>
        [Ignore]
        public List<AdditionalData> AdditionalData
        {
            get => string.IsNullOrEmpty(AdditionalDataJson) ? new List<AdditionalData>() : JsonConvert.DeserializeObject<List<AdditionalData>>(AdditionalDataJson);
            // Assigning null stores the JSON text null, which the getter then reads back as null
            // rather than as an empty list.
            set => AdditionalDataJson = JsonConvert.SerializeObject(value);
        }
    }

    /// <summary>
    /// Name is the key the detail VM looks up (Note, CustomerNote, Sights, ReturnSights), and Label
    /// is the row title it shows.
    /// </summary>
    public class AdditionalData
    {
        public string Name { get; set; }
        public string Label { get; set; }
        public string Value { get; set; }
    }

    public class Driver
    {
        [PrimaryKey]
        public int DriverID { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        /// <summary>
        /// Only active drivers appear in the detail page's driver picker.
        /// </summary>
        public bool Active { get; set; }

        // The driver picker shows each entry by its text.
        public override string ToString() => Name;
    }
}
