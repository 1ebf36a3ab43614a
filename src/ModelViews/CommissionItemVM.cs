/*
 * Bindable row for one commission entry with its creation time, title and amount. It is built with
 * the parameterless constructor and filled through the property setters, each of which raises
 * OnPropertyChanged only when the new value differs from the stored one.
 */
using System;

namespace OBLAVIK.XamarinApp.ModelViews {
    public class CommissionItemVM : BaseVM {

        #region Fields

        private DateTime _created;
        private string _title;
        private decimal _value;

        #endregion


        #region Properties

        public DateTime Created {
            set {
                if (_created != value) {
                    _created = value;
                    OnPropertyChanged(nameof(Created));
                }
            }
            get { return _created; }
        }

        public string Title {
            set {
                if (_title != value) {
                    _title = value;
                    OnPropertyChanged(nameof(Title));
                }
            }
            get { return _title; }
        }

        /// <summary>
        /// Decimal keeps amounts exact, so summing them into a total picks up no binary rounding
        /// errors.
        /// </summary>
        public decimal Value {
            set {
                if (_value != value) {
                    _value = value;
                    OnPropertyChanged(nameof(Value));
                }
            }
            get { return _value; }
        }


        #endregion

        #region Constructors

        public CommissionItemVM() : base() { }

        #endregion
    }
}
