/*
 * Signs the driver in: checks that e-mail and password are filled, asks the server for a token
 * for this device, stores it with the e-mail, commits autofill and announces the sign-in on the
 * message bus, which makes App show the main page.
 */
using Autofac;
using OBLAVIK.XamarinApp.Messages;
using OBLAVIK.XamarinApp.Services;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace OBLAVIK.XamarinApp.ModelViews {
    /// <summary>
    /// Bound to the login page; LoginCommand runs DoLogin, which reports progress through Message
    /// and failures through ErrorMessage.
    /// </summary>
    public class LoginPageVM : BaseVM {

        #region Fields

        private string _login;
        private string _password;
        private string _message;
        private string _errorMessage;

        #endregion

        #region Properties

        public string Login {
            set {
                if (_login != value) {
                    _login = value;
                    OnPropertyChanged(nameof(Login));
                }
            }
            get { return _login; }
        }

        public string Password {
            set {
                if (_password != value) {
                    _password = value;
                    OnPropertyChanged(nameof(Password));
                }
            }
            get { return _password; }
        }

        public string Message {
            set {
                if (_message != value) {
                    _message = value;
                    OnPropertyChanged(nameof(Message));
                }
            }
            get { return _message; }
        }

        public string ErrorMessage {
            set {
                if (_errorMessage != value) {
                    _errorMessage = value;
                    OnPropertyChanged(nameof(ErrorMessage));
                }
            }
            get { return _errorMessage; }
        }

        public ICommand LoginCommand { get; }

        #endregion

        #region Constructors

        public LoginPageVM() : base() {
            LoginCommand = new Command(DoLogin);
        }

        #endregion

        #region Methods

        private async void DoLogin() {
            // Clears the last error so a retry starts without the old message.
            ErrorMessage = string.Empty;

            // A blank or spaces-only e-mail is refused, but the password is checked only for
            // emptiness, so a password of spaces is sent.
            if (string.IsNullOrWhiteSpace(Login) || string.IsNullOrEmpty(Password)) {
                ErrorMessage = "Vyplňte e-mail a heslo.";
                return;
            }

            // Shown while the token request runs and cleared once it returns, whatever the result.
            Message = "Probíhá přihlášení...";

            var apiService = IocManager.Container.Resolve<IApiService>();
            // No device ID is sent; the platform and model come from Xamarin.Essentials
            // DeviceInfo.
            var token = await apiService.GetToken(Login, Password, null, DeviceInfo.Platform.ToString(), DeviceInfo.Model);

            Message = string.Empty;

            // A null or empty token counts as a failed sign-in, and nothing is stored.
            if (string.IsNullOrEmpty(token)) {
                ErrorMessage = "Přihlášení se nezdařilo.";
                return;
            }

            // Stored before the message is sent, so anything that reacts to the sign-in already
            // finds the token and e-mail.
            UserSettings.Token = token;
            UserSettings.UserEmail = Login;

            // Autofill is committed only after a successful sign-in.
            IocManager.Container.Resolve<IAutofillManager>().Commit();
            IocManager.Container.Resolve<IMessageBus>().Send(new UserLoggedInMessage());
        }

        #endregion
    }
}
