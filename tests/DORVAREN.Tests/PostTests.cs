/*
 * Covers creating, editing and deleting ads through the AddPost page and the account tab. AdsOf
 * asks the server for a user's ads, so each test checks what was actually saved, not only what the
 * page shows. While the form is in use, photos are held in TempData.lorrimexCam and a pending post
 * is marked by TempData.HasPost. Tests check that both are cleared once a post is published or
 * abandoned. Slot finds the image control named ImProd followed by a slot index.
 */
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using DORVAREN.Models.Modules;
using DORVAREN.Temp;
using DORVAREN.ViewModels.Modules.VM_AddPostPublishedOn;
using DORVAREN.ViewModels.Modules.VM_AdsListings;
using DORVAREN.ViewModels.Modules.VM_UserProducts;
using DORVAREN.Views;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xunit;

namespace DORVAREN.Tests
{
    /// <summary>
    /// Posting an ad with photos, editing and deleting it, My ads and the Account tab.
    /// </summary>
    public class PostTests
    {
        static Task<SP_PublishAds[]> AdsOf(UserProfile user) => Server.Post<SP_PublishAds[]>("GetAdsUserWise", new SP_PublishAds { FK_User = user.FK_UserId });

        static CachedImage Slot(AddPost page, int n) => page.FindByName<CachedImage>("ImProd" + n);

        [Fact]
        public async Task ExploreCameraOpensTheFormWithThePhotoAndPublishSendsIt()
        {
            Phone phone = Phone.New().Launch();
            UserProfile user = await phone.Register("Lea");

            // The camera button on Explore opens the form with a photo already taken. Once the
            // page appears, that photo shows in slot 0 as a stream image.
            Phone.Find<ImageButton>(phone.Tab<Products>(), b => b.Source is FileImageSource f && f.File == "camera.png").SendClicked();
            var page = phone.ShownAs<AddPost>();
            page.SendAppearing();
            Assert.True(Slot(page, 0).IsVisible);
            Assert.IsType<StreamImageSource>(Slot(page, 0).Source);

            var form = (AddPostViewModel)page.BindingContext;
            await Phone.Until(() => form.CategoryList.Count > 0, "the categories");
            form.AdsTitle = "Red bicycle";
            form.Price = "75";
            // No currency is chosen, so the saved ad is expected in EUR, matching France, which
            // the form preselects.
            form.SelectedCategory = form.CategoryList[0];
            form.IC_Publish.Execute(null);
            await Phone.Until(() => phone.Shown is Products, "the form to close");

            SP_PublishAds ad = Assert.Single(await AdsOf(user));
            Assert.Equal("Red bicycle", ad.AdsTitle);
            Assert.Equal(75, ad.Price);
            Assert.Equal("EUR", ad.CurrencyCode);
            Assert.Single(ad.AdsImagesSrc);
            // After publishing, the profile counts one listing, and the photo store and the
            // pending flag are both cleared.
            Assert.Equal(1, phone.Profile.MyListingsCount);
            Assert.Null(TempData.lorrimexCam);
            Assert.False(TempData.HasPost);
        }

        [Fact]
        public async Task PublishWithoutATitleOrAPhotoIsRefused()
        {
            Phone phone = Phone.New().Launch();
            UserProfile user = await phone.Register("Max");
            ((UserProductsViewModel)phone.Tab<Products>().BindingContext).ShowPostView.Execute(null);
            var page = phone.ShownAs<AddPost>();
            var form = (AddPostViewModel)page.BindingContext;
            Picker currency = Phone.Find<Picker>(page, p => p.Title == "Currency");
            // The currency picker starts at France's index in Countries. Its items read as the
            // country name with the currency code in parentheses.
            Assert.Equal(form.Countries.FindIndex(c => c.CountryName == "France"), currency.SelectedIndex);
            Assert.Contains("Marshall Islands (USD)", currency.Items);
            Assert.Contains("Solomon Islands (SBD)", currency.Items);

            // A title with no photo is refused with a single alert. Nothing reaches the server and
            // the form stays open.
            form.AdsTitle = "No photo";
            form.IC_Publish.Execute(null);
            await Phone.Until(() => DeviceStandIn.Alerts.Count == 1, "the refusal");

            Assert.Equal("Please add a title and at least one photo.", DeviceStandIn.Alerts[0].Message);
            Assert.Empty(await AdsOf(user));
            Assert.IsType<AddPost>(phone.Shown);
        }

        [Fact]
        public async Task SlotsTakePhotosFromTheCameraAndTheGallery()
        {
            Phone phone = Phone.New().Launch();
            UserProfile user = await phone.Register("Ned");
            ((UserProductsViewModel)phone.Tab<Products>().BindingContext).ShowPostView.Execute(null);
            var page = phone.ShownAs<AddPost>();
            var form = (AddPostViewModel)page.BindingContext;

            // Tapping a slot's parent opens the chooser. Camera fills slot 1 and closes the
            // chooser; Gallery fills slot 2.
            Phone.Tap((View)Slot(page, 1).Parent);
            Assert.True(form.Chooser);
            Phone.Tap(page, "Camera");
            await Phone.Until(() => Slot(page, 1).IsVisible, "the camera photo in slot 1");
            Assert.False(form.Chooser);

            Phone.Tap((View)Slot(page, 2).Parent);
            Phone.Tap(page, "Gallery");
            await Phone.Until(() => Slot(page, 2).IsVisible, "the gallery photo in slot 2");

            // Each stored thumbnail has fewer bytes than its full photo. Both photos are uploaded
            // with the ad.
            Assert.True(TempData.lorrimexCam[1].CamArrThumb.Length < TempData.lorrimexCam[1].CamArr.Length);
            form.AdsTitle = "Two photos";
            form.IC_Publish.Execute(null);
            await Phone.Until(() => phone.Shown is Products, "the form to close");
            Assert.Equal(2, Assert.Single(await AdsOf(user)).AdsImagesSrc.Count);
        }

        [Fact]
        public async Task MyAdsEditChangesAndDeleteRemovesTheAd()
        {
            Phone phone = Phone.New().Launch();
            UserProfile user = await phone.Register("Oda");
            await Server.Ad(user, "Old sofa", 40);
            var listing = phone.Tab<AdsListing>();
            var ads = (AdsListingViewModel)listing.BindingContext;
            await Phone.Until(() => ads.LstProducts.Count == 1, "my ad");
            Assert.Equal("Old sofa", ads.LstProducts[0].AdsTitle);

            // Editing shows the Delete button and loads the ad's title, the price as the text
            // "40", and the photo into the form.
            ads.IC_editPost.Execute(ads.LstProducts[0]);
            var page = phone.ShownAs<AddPost>();
            var form = (AddPostViewModel)page.BindingContext;
            Assert.True(page.FindByName<Button>("delbtn").IsVisible);
            await Phone.Until(() => form.AdsTitle == "Old sofa" && Slot(page, 0).IsVisible, "the ad in the form");
            Assert.Equal("40", form.Price);
            form.AdsTitle = "Blue sofa";
            form.IC_Publish.Execute(null);
            await Phone.Until(() => phone.Shown is Products, "the form to close");
            Assert.Equal("Blue sofa", Assert.Single(await AdsOf(user)).AdsTitle);
            // Two refreshes in a row must still end with a single entry. The delay lets a second
            // load finish before the count is checked.
            ads.RefreshCommand.Execute(null);
            ads.RefreshCommand.Execute(null);
            await Phone.Until(() => ads.LstProducts.Count == 1 && ads.LstProducts[0].AdsTitle == "Blue sofa", "my changed ad");
            await Task.Delay(500);
            Assert.Single(ads.LstProducts);

            ads.IC_editPost.Execute(ads.LstProducts[0]);
            page = phone.ShownAs<AddPost>();
            await Phone.Until(() => ((AddPostViewModel)page.BindingContext).AdsTitle == "Blue sofa", "the ad in the form");
            // With no answer queued, the ad survives the first question. After yes is queued,
            // Delete removes the ad and closes the form.
            Phone.Click(page, "Delete");
            await Phone.Until(() => DeviceStandIn.Alerts.Count == 1, "the question");
            Assert.Single(await AdsOf(user));
            DeviceStandIn.QueueAlertAnswers(true);
            Phone.Click(page, "Delete");
            await Phone.Until(() => phone.Shown is Products, "the form to close");
            Assert.Empty(await AdsOf(user));
        }

        [Fact]
        public async Task AccountTabShowsTheUserAndAPendingPostOpensTheForm()
        {
            // The user and the ad exist before the app starts, so the test logs in through
            // UserAccount instead of registering.
            UserProfile user = await Server.User("Pia");
            await Server.Ad(user, "Pia's lamp");
            Phone phone = Phone.New().Launch();
            var form = (DORVAREN.ViewModels.Modules.VM_UserAccount.UserAccountViewModel)phone.ShownAs<UserAccount>().BindingContext;
            form.LoginEmail = user.Username;
            form.Password = "secret";
            form.IC_LoginUser.Execute(null);
            await Phone.Until(() => phone.Shown is Products, "the main page");

            var account = phone.Tab<MyProfile>();
            account.SendAppearing();
            // The tab shows the names, the e-mail, "N/A" for Cnt, and the listing count as text.
            Assert.Equal("Pia", account.Fname);
            Assert.Equal("Other", account.Lname);
            Assert.Equal(user.Username, account.Eml);
            Assert.Equal("N/A", account.Cnt);
            Assert.Equal("1", account.ListingCount);

            // With HasPost set, the tab's next appearance opens the form again.
            TempData.HasPost = true;
            account.SendDisappearing();
            account.SendAppearing();
            await Phone.Until(() => phone.Shown is AddPost, "the pending post");
        }

        [Fact]
        public async Task BackOnTheFormAsksNoStaysYesClearsThePost()
        {
            Phone phone = Phone.New().Launch();
            await phone.Register("Quin");
            Phone.Find<ImageButton>(phone.Tab<Products>(), b => b.Source is FileImageSource f && f.File == "camera.png").SendClicked();
            var page = phone.ShownAs<AddPost>();

            // Back is handled by the page itself, so SendBackButtonPressed returns true, and the
            // page asks for confirmation. No keeps the form and the pending post. Yes closes the
            // form and clears the post's flag and photos.
            DeviceStandIn.QueueAlertAnswers(false);
            Assert.True(page.SendBackButtonPressed());
            await Phone.Until(() => DeviceStandIn.Alerts.Count == 1, "the question");
            Assert.Equal("Do you really want to exit?", DeviceStandIn.Alerts[0].Message);
            Assert.IsType<AddPost>(phone.Shown);
            Assert.True(TempData.HasPost);

            DeviceStandIn.QueueAlertAnswers(true);
            page.SendBackButtonPressed();
            await Phone.Until(() => phone.Shown is Products, "the form to close");
            Assert.False(TempData.HasPost);
            Assert.Null(TempData.lorrimexCam);
        }
    }
}
