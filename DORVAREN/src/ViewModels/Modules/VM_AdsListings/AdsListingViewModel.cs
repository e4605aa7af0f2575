/*
 * Loads the signed-in user's published ads from the server into a bindable list, and opens an ad
 * for editing when a row's command fires. The constructor and RefreshCommand both start LoadMyAds
 * without awaiting it. LoadMyAds reads the user id from the first locally stored UserProfile,
 * posts it to "GetAdsUserWise" and rebuilds LstProducts from the JSON reply, with Loader true
 * while the request runs. Each ad is copied into a new object that carries only its id, title,
 * trans code and a thumbnail path prefixed by TempData.ApiContent.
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
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace DORVAREN.ViewModels.Modules.VM_AdsListings
{
    public class AdsListingViewModel : INotifyPropertyChanged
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
        ObservableCollection<SP_PublishAds> _LstProducts;
        public bool _Loader;
        bool isRefreshing;
        ILUIRequest _Request = new LORRIMEXRequest();

        #endregion

        #region Constructors
        /// <summary>
        /// LoadMyAds is async void, so the constructor returns before any ads arrive, and the list
        /// fills in later through the ObservableCollection.
        /// </summary>
        public AdsListingViewModel(INavigation Nav, AdsListing AdsListingObj)
        {
            _navigation = Nav;
            _LstProducts = new ObservableCollection<SP_PublishAds>();
            RefreshCommand = new Command(ExecuteRefreshCommand);
            LoadMyAds(LstProducts);

        }
        #endregion

        #region Command

        public ICommand RefreshCommand { get; }

        ICommand _IC_editPost;
        /// <summary>
        /// The backing field is never assigned, so each read returns a new Command. Executing it
        /// with an SP_PublishAds row pushes an AddPost page for that ad.
        /// </summary>
        public ICommand IC_editPost
        {
            get
            {
                return _IC_editPost ?? new Command<SP_PublishAds>((x) =>
                {
                    EditPost(x);
                });
            }
        }

        #endregion

        #region Properties

        public string _Search = "";

        public ObservableCollection<SP_PublishAds> LstProducts
        {
            get
            {
                return _LstProducts;
            }
            set
            {
                _LstProducts = value;
                OnPropertyChanged("LstProducts");
            }
        }
        /// <summary>
        /// Raising PropertyChanged with an empty name tells bindings that every property of this
        /// object changed, not just Loader.
        /// </summary>
        public bool Loader
        {
            get
            {
                return _Loader;
            }
            set
            {
                _Loader = value;
                OnPropertyChanged("");
            }
        }

        /// <summary>
        /// Each assignment runs SearchContact before the change notice is raised.
        /// </summary>
        public string Search
        {
            get
            {
                return _Search;
            }
            set
            {
                _Search = value;
                SearchContact();
                OnPropertyChanged("Search");
            }
        }
        public bool IsRefreshing
        {
            get
            {
                return isRefreshing;
            }
            set
            {
                isRefreshing = value;
                OnPropertyChanged("IsRefreshing");
            }
        }


        #endregion

        #region Methods

        private async void EditPost(SP_PublishAds obj)
        {
            await _navigation.PushAsync(new AddPost(obj));
        }

        /// <summary>
        /// Both callers pass LstProducts itself, so the first Clear empties the page before the
        /// one-second delay. Loader is switched on only after that delay.
        /// </summary>
        private async void LoadMyAds(ObservableCollection<SP_PublishAds> list)
        {
            LstProducts.Clear();
            await Task.Delay(1000);
            try
            {
                Loader = true;

                ILorrimexRepository db = new LorrimexDatabase();
                var profiles = db.SelectAll<UserProfile>();
                var Model = new SP_PublishAds();
                // With no stored profile, FirstOrDefault returns null and this line throws. The
                // catch below only resets Loader, so the list stays empty.
                Model.FK_User =  profiles.FirstOrDefault().FK_UserId;
                var response = await _Request.MakePost<SP_PublishAds>("GetAdsUserWise", Model);
                // On a non-success status nothing is added, and Loader is still reset below.
                if (response.IsSuccessStatusCode)
                {
                    var ads = JsonConvert.DeserializeObject<List<SP_PublishAds>>(await response.Content.ReadAsStringAsync());
                    // Cleared again right before filling, so a load that overlapped another (a
                    // refresh during a refresh) does not add its ads twice.
                    list.Clear();
                    foreach(var ad in ads)
                    {
                        // Fields not set in this initializer keep their defaults in the new
                        // object.
                        list.Add(new SP_PublishAds()
                        {
                            AdsThumbnailSrc = TempData.ApiContent + ad.AdsThumbnailSrc,
                            Id = ad.Id,
                            AdsTitle= ad.AdsTitle,
                            TransCode=ad.TransCode,
                            
                        });
                    }                  
                }
                Loader = false;
            }
            catch (Exception ex)
            {
                Loader = false;
            }
        }

        private async void SearchContact()
        {
        }
        private async void ExecuteRefreshCommand()
        {

            LstProducts.Clear();
            LoadMyAds(LstProducts);
            // LoadMyAds is not awaited, so the refresh indicator stops at once while the list
            // refills later.
            IsRefreshing = false;
        }
        #endregion
    }
}
