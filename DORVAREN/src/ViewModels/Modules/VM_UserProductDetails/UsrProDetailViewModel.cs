/*
 * Shows one ad by asking the server for it again by Id, then copying the reply into display
 * strings, a carousel list of its images and the seller's photo. The constructor starts
 * LoadDetails without awaiting it, so the page binds first and fills in when the reply arrives.
 * The reply replaces _Ad, and OpenChat later reads the seller from _Ad and the photo bytes
 * LoadDetails kept. A chat opened before loading finishes therefore uses the list's copy of the ad
 * and no photo.
 */
using Newtonsoft.Json;
using DORVAREN.AppRes;
using DORVAREN.Interface;
using DORVAREN.Models.Modules;
using DORVAREN.Services;
using DORVAREN.Temp;
using DORVAREN.Views;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Windows.Input;
using Xamarin.Forms;

namespace DORVAREN.ViewModels.Modules.VM_UserProductDetails
{
    /// <summary>
    /// Backs ProDetails: one ad as the server holds it, its pictures, its seller and the chat with
    /// the seller.
    /// </summary>
    public class UsrProDetailViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged == null)
                return;

            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #region Page Member
        INavigation _navigation;
        ILUIRequest _Request = new LORRIMEXRequest();
        SP_PublishAds _Ad;
        /// <summary>
        /// The seller photo's raw bytes, kept so the image can be rebuilt from them and passed on
        /// to the chat page; null when the ad has no photo or the download has not finished.
        /// </summary>
        byte[] _SellerPhotoBytes;
        #endregion

        public UsrProDetailViewModel(ProDetails Page, INavigation navigation, SP_PublishAds Ad)
        {
            _navigation = navigation;
            _Ad = Ad;
            LoadDetails();
        }

        #region Properties
        List<SP_PublishAds> _MyDataSource = new List<SP_PublishAds>();
        SP_PublishAds _SelectedMonkey;
        int _Position;
        string _SellTitle, _Price, _PublishedOn, _SellDesc, _AdsUser, _Location, _ShowZoomPath;
        ImageSource _SellerPhoto;
        bool _Loader, _ShowZoom;

        public List<SP_PublishAds> MyDataSource { get { return _MyDataSource; } set { _MyDataSource = value; OnPropertyChanged("MyDataSource"); } }
        public int Position { get { return _Position; } set { _Position = value; OnPropertyChanged("Position"); } }
        public SP_PublishAds SelectedMonkey
        {
            get { return _SelectedMonkey; }
            set
            {
                _SelectedMonkey = value;
                OnPropertyChanged("SelectedMonkey");
                if (value != null)
                    Position = MyDataSource.IndexOf(value);
            }
        }
        public string SellTitle { get { return _SellTitle; } set { _SellTitle = value; OnPropertyChanged("SellTitle"); } }
        public string Price { get { return _Price; } set { _Price = value; OnPropertyChanged("Price"); } }
        public string PublishedOn { get { return _PublishedOn; } set { _PublishedOn = value; OnPropertyChanged("PublishedOn"); } }
        public string SellDesc { get { return _SellDesc; } set { _SellDesc = value; OnPropertyChanged("SellDesc"); } }
        public string AdsUser { get { return _AdsUser; } set { _AdsUser = value; OnPropertyChanged("AdsUser"); } }
        public string Location { get { return _Location; } set { _Location = value; OnPropertyChanged("Location"); } }
        public ImageSource SellerPhoto { get { return _SellerPhoto; } set { _SellerPhoto = value; OnPropertyChanged("SellerPhoto"); } }
        public bool Loader { get { return _Loader; } set { _Loader = value; OnPropertyChanged("Loader"); } }
        public bool ShowZoom { get { return _ShowZoom; } set { _ShowZoom = value; OnPropertyChanged("ShowZoom"); } }
        public string ShowZoomPath { get { return _ShowZoomPath; } set { _ShowZoomPath = value; OnPropertyChanged("ShowZoomPath"); } }
        #endregion

        public ICommand IC_ChatTapCommand => new Command(OpenChat);

        #region Methods
        private async void LoadDetails()
        {
            Loader = true;
            try
            {
                // Only the Id is sent; every other field shown comes from the reply.
                var response = await _Request.MakePost<SP_PublishAds>("GetAdDetails", new SP_PublishAds() { Id = _Ad.Id });
                if (response.IsSuccessStatusCode)
                {
                    _Ad = JsonConvert.DeserializeObject<SP_PublishAds>(await response.Content.ReadAsStringAsync());
                    // Each image path is joined to TempData.ApiContent and wrapped as an ad so the
                    // carousel can bind AdsThumbnailSrc; a missing image list gives an empty
                    // carousel.
                    MyDataSource = (_Ad.AdsImagesSrc ?? new List<string>()).Select(s => new SP_PublishAds() { AdsThumbnailSrc = TempData.ApiContent + s }).ToList();
                    SellTitle = _Ad.AdsTitle;
                    // At most two decimals, dropped when zero: 12 shows as "12", 12.5 as "12.5"
                    // and 3.456 as "3.46".
                    Price = _Ad.CurrencyCode + " " + _Ad.Price.ToString("0.##");
                    // Converted to the device's time zone before formatting as day, short month
                    // name and year.
                    PublishedOn = _Ad.PublishedOn.ToLocalTime().ToString("dd MMM yyyy");
                    SellDesc = _Ad.AdsDescription;
                    AdsUser = _Ad.UserName;
                    Location = _Ad.Location;
                    if (!string.IsNullOrEmpty(_Ad.UserThumbnailSrc))
                    {
                        using (var client = new HttpClient())
                        {
                            // A failed download throws into the catch below, leaving the text
                            // already set and SellerPhoto empty.
                            _SellerPhotoBytes = await client.GetByteArrayAsync(TempData.ApiUserProfileContent + _Ad.UserThumbnailSrc);
                        }
                        // The factory makes a new stream over the same bytes each time the image
                        // is read, because a stream that has been read sits at its end.
                        SellerPhoto = ImageSource.FromStream(() => new MemoryStream(_SellerPhotoBytes));
                    }
                }
            }
            catch (Exception)
            {
            }
            // Reached on success, a failed status or an exception alike, so the loader always goes
            // off.
            Loader = false;
        }

        /// <summary>
        /// Opens the conversation with the ad's seller.
        /// </summary>
        private async void OpenChat()
        {
            // The current user's full name, used both as the owner and as the sender of the
            // conversation.
            string me = AppTemp.FirstName + " " + AppTemp.LastName;
            // The seller's id and name come from _Ad, which is the server's copy once LoadDetails
            // has succeeded; UserThumbnail carries the seller's photo bytes, which may be null.
            await _navigation.PushAsync(new Chat(new SP_PublishAds()
            {
                FK_User = AppTemp.UserId,
                UserName = me,
                FromUserId = AppTemp.UserId,
                FromUserName = me,
                ToUserId = _Ad.FK_User,
                ToUserName = _Ad.UserName,
                UserThumbnail = _SellerPhotoBytes
            }));
        }
        #endregion
    }
}
