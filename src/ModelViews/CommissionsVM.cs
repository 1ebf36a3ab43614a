/*
 * Holds the commission list and its total for binding. The constructor starts with an empty
 * collection, so the list is never null before data arrives.
 */
using System.Collections.ObjectModel;

namespace OBLAVIK.XamarinApp.ModelViews {
    public class CommissionsVM : BaseVM {

        #region Fields

        private ObservableCollection<CommissionItemVM> _commissions;
        private decimal _totalSum;

        #endregion

        #region Properties

        public ObservableCollection<CommissionItemVM> Commissions {
            set {
                if (_commissions != value) {
                    _commissions = value;
                    OnPropertyChanged(nameof(Commissions));
                }
            }
            get { return _commissions; }
        }

        /// <summary>
        /// Not derived from Commissions: adding or removing items leaves it unchanged, so whoever
        /// fills the list must also set the total.
        /// </summary>
        public decimal TotalSum {
            set {
                if (_totalSum != value) {
                    _totalSum = value;
                    OnPropertyChanged(nameof(TotalSum));
                }
            }
            get { return _totalSum; }
        }

        #endregion

        #region Constructors

        public CommissionsVM() : base() {
            Commissions = new ObservableCollection<CommissionItemVM>();
        }

        #endregion
    }
}
