/*
 * A Xamarin.Forms page that switches between a login panel and a registration panel. It binds to a
 * view model built from the page and its navigation. LogReg's caption follows whichever panel is
 * visible, and the back button is blocked.
 */
using DORVAREN.Interface;
using DORVAREN.LorrimexRepository;
using DORVAREN.ViewModels.Modules.VM_UserAccount;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORVAREN.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserAccount : ContentPage
    {
        ILorrimexRepository db = new LorrimexDatabase();
        public UserAccount()
        {
            InitializeComponent();
            // The view model gets this page and its Navigation so it can act on the page.
            this.BindingContext = new UserAccountViewModel(this, Navigation);
            ShowLogin();

        }

        /// <summary>
        /// Logout is never read, so this overload starts on the login panel just as the default one
        /// does.
        /// </summary>
        public UserAccount(bool Logout)
        {
            InitializeComponent();
            this.BindingContext = new UserAccountViewModel(this, Navigation);
            STKRegister.IsVisible = false;
            STKLogin.IsVisible = true;
            LogReg.Text = "Login";
        }

        void Login(System.Object sender, System.EventArgs e)
        {
            ShowLogin();
        }

        void Register(System.Object sender, System.EventArgs e)
        {
            STKRegister.IsVisible = true;
            STKLogin.IsVisible = false;
            LogReg.Text = "Register";
        }

        /// <summary>
        /// Returning true consumes the back press, so the user cannot leave this page that way.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }

        /// <summary>
        /// Only one panel is visible at a time.
        /// </summary>
        void ShowLogin()
        {
            STKRegister.IsVisible = false;
            STKLogin.IsVisible = true;
            LogReg.Text = "Login";
        }
    }
}
