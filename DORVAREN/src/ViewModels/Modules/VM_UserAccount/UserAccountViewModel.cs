/*
 * Validates the register and sign-in inputs, posts them through Send, and on success saves the
 * user as the device's local profile and swaps the app's root page. Send owns the busy state: it
 * disables the buttons and shows the loader for the request. It turns a failed status, an empty
 * reply, a missing user id or an exception into an alert and a null result, so both callers act
 * only on a non-null answer. StoreProfile then reuses the first stored row and reloads the app's
 * session from the database.
 */
using Newtonsoft.Json;
using DORVAREN.Interface;
using DORVAREN.LorrimexRepository;
using DORVAREN.Models.Modules;
using DORVAREN.Services;
using DORVAREN.Temp;
using DORVAREN.Views;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace DORVAREN.ViewModels.Modules.VM_UserAccount
{
    /// <summary>
    /// Backs the register and sign-in forms of UserAccount.
    /// </summary>
    public class UserAccountViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged == null)
                return;

            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #region Page Member
        UserAccount _Page;
        INavigation _Navigation;
        ILUIRequest _Request = new LORRIMEXRequest();
        /// <summary>
        /// Holds the local profile row that StoreProfile overwrites.
        /// </summary>
        ILorrimexRepository db = new LorrimexDatabase();
        #endregion

        public UserAccountViewModel(UserAccount Page, INavigation navigation)
        {
            _Page = Page;
            _Navigation = navigation;
            Countries = TempData.BindLocData();
        }

        #region Properties
        string _FirstName, _LastName, _UserName, _ContactNo, _Password, _ConfirmPassword, _LoginEmail;
        Currency _SelectedCurrency;
        /// <summary>
        /// The form's buttons start enabled; Send turns them off for each request.
        /// </summary>
        bool _btnEnabDis = true, _Loader;

        public string FirstName { get { return _FirstName; } set { _FirstName = value; OnPropertyChanged("FirstName"); } }
        public string LastName { get { return _LastName; } set { _LastName = value; OnPropertyChanged("LastName"); } }
        public string UserName { get { return _UserName; } set { _UserName = value; OnPropertyChanged("UserName"); } }
        public string ContactNo { get { return _ContactNo; } set { _ContactNo = value; OnPropertyChanged("ContactNo"); } }
        public string Password { get { return _Password; } set { _Password = value; OnPropertyChanged("Password"); } }
        public string ConfirmPassword { get { return _ConfirmPassword; } set { _ConfirmPassword = value; OnPropertyChanged("ConfirmPassword"); } }
        public string LoginEmail { get { return _LoginEmail; } set { _LoginEmail = value; OnPropertyChanged("LoginEmail"); } }
        public List<Currency> Countries { get; }
        public Currency SelectedCurrency { get { return _SelectedCurrency; } set { _SelectedCurrency = value; OnPropertyChanged("SelectedCurrency"); } }
        public bool btnEnabDis { get { return _btnEnabDis; } set { _btnEnabDis = value; OnPropertyChanged("btnEnabDis"); } }
        public bool Loader { get { return _Loader; } set { _Loader = value; OnPropertyChanged("Loader"); } }
        #endregion

        #region Commands
        public ICommand IC_CreateNewUser => new Command(CreateNewUser);
        public ICommand IC_LoginUser => new Command(LoginUser);
        #endregion

        #region Methods
        private async void CreateNewUser()
        {
            string[] fields = { FirstName, LastName, UserName, ContactNo, Password, ConfirmPassword };
            // All six text fields must be non-blank and a country picked; input made only of
            // whitespace counts as empty.
            if (fields.Any(string.IsNullOrWhiteSpace) || SelectedCurrency == null)
            {
                await _Page.DisplayAlert("DORVAREN!", "Please fill in every field.", "OK");
                return;
            }
            // Compared exactly and before any trimming; the password is sent and stored untrimmed,
            // while the names, username and phone number are trimmed.
            if (Password != ConfirmPassword)
            {
                await _Page.DisplayAlert("DORVAREN!", "The passwords do not match.", "OK");
                return;
            }
            UserProfile user = new UserProfile()
            {
                FirstName = FirstName.Trim(),
                LastName = LastName.Trim(),
                Username = UserName.Trim(),
                Password = Password,
                Country = SelectedCurrency.CountryName,
                ContactNo = ContactNo.Trim(),
                NotifToken = TempData.MasterNotificationToken
            };
            // Only the new FK_UserId is taken from the reply; the stored profile is otherwise what
            // the user typed.
            UserProfile answer = await Send("RegisterUser", user);
            if (answer != null)
            {
                user.FK_UserId = answer.FK_UserId;
                StoreProfile(user);
                // Replacing MainPage drops the whole form stack, so Back cannot return to
                // registration.
                Application.Current.MainPage = new ProfileImage();
            }
        }

        private async void LoginUser()
        {
            if (string.IsNullOrWhiteSpace(LoginEmail) || string.IsNullOrWhiteSpace(Password))
            {
                await _Page.DisplayAlert("DORVAREN!", "Please enter your email and password.", "OK");
                return;
            }
            // The email goes to the server in the Username field.
            UserProfile answer = await Send("LoginUser", new UserProfile() { Username = LoginEmail.Trim(), Password = Password });
            if (answer != null)
            {
                // The typed password overwrites whatever the reply carries, so the local row holds
                // the password the user signed in with.
                answer.Password = Password;
                StoreProfile(answer);
                Application.Current.MainPage = new NavigationPage(new MainPageFLAY());
            }
        }

        /// <summary>
        /// Posts the user to the server; a refusal is shown as the server words it and gives null.
        /// </summary>
        private async System.Threading.Tasks.Task<UserProfile> Send(string function, UserProfile user)
        {
            btnEnabDis = false;
            Loader = true;
            try
            {
                // MakePost is awaited inside the try, so network errors land in the catch below.
                var response = await _Request.MakePost<UserProfile>(function, user);
                // The body is read whatever the status, because a refusal's text is shown to the
                // user.
                string content = await response.Content.ReadAsStringAsync();
                UserProfile answer = response.IsSuccessStatusCode ? JsonConvert.DeserializeObject<UserProfile>(content) : null;
                // A success reply without FK_UserId counts as a refusal, just as a failed status
                // does.
                if (answer == null || string.IsNullOrEmpty(answer.FK_UserId))
                {
                    // A blank body falls back to the unreachable-server message.
                    await _Page.DisplayAlert("DORVAREN!", string.IsNullOrWhiteSpace(content) ? "The server could not be reached." : content, "OK");
                    return null;
                }
                return answer;
            }
            catch (Exception)
            {
                await _Page.DisplayAlert("DORVAREN!", "The server could not be reached.", "OK");
                return null;
            }
            finally
            {
                // Runs only after the awaited alert is closed, so the buttons stay disabled until
                // the user dismisses it.
                Loader = false;
                btnEnabDis = true;
            }
        }

        /// <summary>
        /// Writes the signed-in user over the first local profile row (or adds it) and loads it
        /// into AppTemp as the app does at start. Another user's photo is not kept; the listing count
        /// is the server's.
        /// </summary>
        private void StoreProfile(UserProfile user)
        {
            // StoreProfile reads and writes only the first row, so the device keeps one profile
            // however many users sign in.
            UserProfile row = db.SelectAll<UserProfile>().FirstOrDefault() ?? new UserProfile();
            // A different user id, or a brand-new row, clears the stored photo; the same user
            // signing in again keeps it.
            if (row.FK_UserId != user.FK_UserId)
            {
                row.ProfilePhoto = null;
            }
            row.FK_UserId = user.FK_UserId;
            row.FirstName = user.FirstName;
            row.LastName = user.LastName;
            row.Username = user.Username;
            row.Password = user.Password;
            row.Country = user.Country;
            row.ContactNo = user.ContactNo;
            row.NotifToken = user.NotifToken;
            row.MyListingsCount = user.MyListingsCount;
            row.IsLogout = false;
            // A new row still has Id 0 and is inserted; a row read back from the database is
            // updated in place.
            if (row.Id == 0)
                db.Insert(row);
            else
                db.Update(row);
            ((App)Application.Current).InitLorrimexDB();
        }
        #endregion
    }
}
