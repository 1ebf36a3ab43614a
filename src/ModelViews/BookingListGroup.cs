/*
 * Builds one heading group for a grouped booking list; the group is itself the collection of
 * booking rows, and its Name is fixed once in the constructor from the date.
 */
using OBLAVIK.XamarinApp.Helpers;
using OBLAVIK.XamarinApp.Models.Db;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace OBLAVIK.XamarinApp.ModelViews {
    public class BookingListGroup : ObservableCollection<BookingItemVM> {

        #region Properties

        private string _name;
        public string Name {
            private set {
                if (_name != value) {
                    _name = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(Name)));
                }
            }
            get {
                return _name;
            }
        }

        #endregion

        #region Constructors

        public BookingListGroup(DateTime datetime) : base() {
            // Compares the calendar day of the given date with the local today and tomorrow. Every
            // other day gets a Czech date label.
            if (datetime.Date == DateTime.Today) {
                Name = "Dnes";
            }
            else if (datetime.Date == DateTime.Today.AddDays(1)) {
                Name = "Zítra";
            }
            else {
                Name = DateTimeHelper.ToCzechDate(datetime);
            }
        }

        #endregion
    }
}
