/*
 * Base view model that implements INotifyPropertyChanged and exposes the app version for display.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using OBLAVIK.XamarinApp.Helpers;
using OBLAVIK.XamarinApp.Models.Db;

namespace OBLAVIK.XamarinApp.ModelViews
{
    public class BaseVM: INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public string AppVersion => AppVersionHelper.GetCurrentVersion();
        public string AppVersionName
        {
            get
            {
                // In development builds version 1.2 becomes "v1.2 DEV".
                var dev = OblavikConstants.IsDev ? " DEV" : string.Empty;
                return $"v{AppVersion}{dev}";
            }
        }
        public BaseVM()
        {
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
