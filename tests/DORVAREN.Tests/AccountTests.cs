using System.Linq;
using System.Threading.Tasks;
using Android.App;
using DORVAREN.AppRes;
using DORVAREN.Controls;
using DORVAREN.Models.Modules;
using DORVAREN.Temp;
using DORVAREN.ViewModels.Modules.VM_UserAccount;
using DORVAREN.Views;
using Xamarin.Forms;
using Xunit;
using Application = Xamarin.Forms.Application;

namespace DORVAREN.Tests
{
    /// <summary>
    /// The first page, register, sign in, sign out and the profile photo.
    /// </summary>
    public class AccountTests
    {
        [Fact]
        public void NewPhoneOpensTheRegisterAndSignInPage()
        {
            Phone phone = Phone.New().Launch();

            var page = phone.ShownAs<UserAccount>();
            Assert.True(page.FindByName<StackLayout>("STKLogin").IsVisible);
            Assert.Null(phone.Profile);
        }

        [Fact]
        public async Task RegisterStoresTheUserAndShowsThePhotoPage()
        {
            Phone phone = Phone.New().Launch();

            // With skipPhoto false, Register stops on the photo page, so the profile checked is
            // the one stored by registering alone.
            UserProfile user = await phone.Register("Ada", skipPhoto: false);

            Assert.False(string.IsNullOrEmpty(user.FK_UserId));
            Assert.Equal("Ada", user.FirstName);
            Assert.Equal("France", user.Country);
            // The push token must be fetched and stored rather than left at the placeholder, and
            // the server must hold the same value for this user.
            Assert.NotEqual("NA", user.NotifToken);
            Assert.Equal((await Server.Post<ChatTrans>("GetNotiTokens", new ChatTrans { To = user.FK_UserId })).NotifToken, user.NotifToken);
            Assert.Equal(user.FK_UserId, AppTemp.UserId);
            Assert.False(user.IsLogout);
        }

        [Fact]
        public async Task RegisterRefusesMissingFieldsMismatchAndATakenEmail()
        {
            UserProfile taken = await Server.User("Taken");
            Phone phone = Phone.New().Launch();
            var form = (UserAccountViewModel)phone.ShownAs<UserAccount>().BindingContext;
            form.FirstName = "Bo";
            form.LastName = "Tester";
            form.ContactNo = "1";
            form.SelectedCurrency = form.Countries[0];
            form.Password = "one";
            form.ConfirmPassword = "two";

            // The three submits run in this order, each failing on one more rule: an empty email,
            // then passwords that differ, then a matching pair with an email that Server.User
            // registered straight on the server.
            form.UserName = "";
            form.IC_CreateNewUser.Execute(null);
            form.UserName = "bo@mail.test";
            form.IC_CreateNewUser.Execute(null);
            form.ConfirmPassword = "one";
            form.UserName = taken.Username;
            form.IC_CreateNewUser.Execute(null);
            // Alerts are matched by index, so each refusal must raise exactly one alert in submit
            // order. The wait lets the last one, which depends on the server, arrive.
            await Phone.Until(() => DeviceStandIn.Alerts.Count == 3, "three refusals");

            Assert.Equal("Please fill in every field.", DeviceStandIn.Alerts[0].Message);
            Assert.Equal("The passwords do not match.", DeviceStandIn.Alerts[1].Message);
            Assert.Contains("already registered", DeviceStandIn.Alerts[2].Message);
            Assert.Null(phone.Profile);
            Assert.IsType<UserAccount>(phone.Shown);
        }

        [Fact]
        public async Task SignInStoresTheProfileAndWrongPasswordStoresNothing()
        {
            UserProfile user = await Server.User("Cy");
            Phone phone = Phone.New().Launch();
            var form = (UserAccountViewModel)phone.ShownAs<UserAccount>().BindingContext;

            // Server.User registers with the password secret. The wrong one must give one alert
            // and leave no profile row; the right one then signs in.
            form.LoginEmail = user.Username;
            form.Password = "wrong";
            form.IC_LoginUser.Execute(null);
            await Phone.Until(() => DeviceStandIn.Alerts.Count == 1, "the refusal");
            Assert.Null(phone.Profile);

            form.Password = "secret";
            form.IC_LoginUser.Execute(null);
            await Phone.Until(() => phone.Shown is Products, "the main page");

            // After sign-in the main page is a navigation page rooted at the flyout page, and
            // Shown walks through it down to the Products page.
            Assert.IsType<MainPageFLAY>(((NavigationPage)Application.Current.MainPage).RootPage);
            Assert.Equal(user.FK_UserId, phone.Profile.FK_UserId);
            Assert.Equal("Cy", phone.Profile.FirstName);
            Assert.False(phone.Profile.IsLogout);
        }

        [Fact]
        public async Task SignOutFromTheMenuThenTheNextStartOpensSignIn()
        {
            Phone phone = Phone.New().Launch();
            await phone.Register("Di");

            // Tap finds the Logout label in the flyout menu and fires its tap recognizers, or its
            // parent's when the label has none.
            Phone.Tap(phone.Main.Flyout, "Logout");

            var page = phone.ShownAs<UserAccount>();
            // Signing out keeps the profile row and only marks it logged out.
            Assert.True(phone.Profile.IsLogout);
            Assert.True(page.FindByName<StackLayout>("STKLogin").IsVisible);

            // The relaunch uses the same Phone and its stored profile, so the IsLogout flag alone
            // must send this start to the account page.
            DeviceStandIn.Reset();
            phone.Launch();
            Assert.IsType<UserAccount>(phone.Shown);
        }

        [Fact]
        public async Task ProfilePhotoIsSavedOnThePhoneAndTheServer()
        {
            Phone phone = Phone.New().Launch();
            UserProfile user = await phone.Register("Eve", skipPhoto: false);
            var page = (ProfileImage)phone.Shown;

            Phone.Click(page, "Select Image");
            await Phone.Until(() => Phone.Find<Button>(page, b => b.Text == "Save").IsVisible, "the Save button");
            Phone.Click(page, "Save");
            await Phone.Until(() => phone.Shown is Products, "the main page");

            Assert.NotEmpty(phone.Profile.ProfilePhoto);
            // The server must return exactly one photo entry for this one user id, and the
            // drawer's picture must be built from a stream.
            var photos = await Server.Post<SP_PublishAds[]>("GetProfilePhotos", new SP_PublishAds { UserList = new System.Collections.Generic.List<string> { user.FK_UserId } });
            Assert.Single(photos);
            Assert.IsType<StreamImageSource>(TempData._ProfileImageDrawer.Source);
        }
    }
}
