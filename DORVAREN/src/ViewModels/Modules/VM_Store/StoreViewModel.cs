/*
 * Backs the coin store page: it shows five fixed coin packs and the coin balance kept in the first
 * local MyStore row. IC_Buy hands a product code to Buy, which connects to the platform billing
 * service through Plugin.InAppBilling, purchases and consumes the item, adds the coins to the
 * stored balance and refreshes Coins. Every purchase attempt ends by disconnecting from billing.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using DORVAREN.Data;
using DORVAREN.Interface;
using DORVAREN.LorrimexRepository;
using DORVAREN.Models.Modules;
using Xamarin.Forms;
using DORVAREN.Services;
using DORVAREN.Temp;
using Newtonsoft.Json;
using System.Linq;
using System.Net.Http;
using Plugin.InAppBilling;
using DORVAREN.Views;

namespace DORVAREN.ViewModels.Modules.VM_Store
{
    public class StoreViewModel : INotifyPropertyChanged
    {
        private ObservableCollection<SP_MyStore> _LstProducts;

        private ICommand _IC_Buy;
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged([CallerMemberName]string propertyName = "")
        {
            if (PropertyChanged == null) return;

            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        private string _Coins = "";
        public StoreViewModel(ProdStore AdsListingObj)
        {
            _LstProducts = new ObservableCollection<SP_MyStore>();
            BindDummy(LstProducts);
            GetMyCoins();
        }
        public ObservableCollection<SP_MyStore> LstProducts
        {
            get { return _LstProducts; }
            set
            {
                _LstProducts = value;
                OnPropertyChanged("");
            }
        }
        public string Coins
        {
            get
            {
                if (!string.IsNullOrEmpty(_Coins))
                    return _Coins;
                else
                    return "";
            }
            set
            {
                _Coins = value;
                OnPropertyChanged("");
            }
        }
        /// <summary>
        /// The ProdCode values follow the pattern "pro" plus the coin amount, which Buy depends on
        /// to work out how many coins to credit.
        /// </summary>
        private void BindDummy(ObservableCollection<SP_MyStore> ControlObj)
        {
            ControlObj.Add(new SP_MyStore()
            {
                Id = 1,Product = "Get Premium Ads Coins Rs.500", ProdCode = "pro500", Price = 500
            });
            ControlObj.Add(new SP_MyStore()
            {
                Id = 2, Product = "Get Premium Ads Coins Rs.1000", ProdCode = "pro1000", Price = 1000
            });
            ControlObj.Add(new SP_MyStore()
            {
                Id = 3, Product = "Get Premium Ads Coins Rs.1500", ProdCode = "pro1500", Price = 1500
            });
            ControlObj.Add(new SP_MyStore()
            {
                Id = 4, Product = "Get Premium Ads Coins Rs.2000", ProdCode = "pro2000", Price = 2000
            });
            ControlObj.Add(new SP_MyStore()
            {
                Id = 5, Product = "Get Premium Ads Coins Rs.2500", ProdCode = "pro2500", Price = 2500
            });
        }

        private async void Buy(string Pid)
        {
            try
            {
                // The coin amount comes from the product code itself, so "pro1500" credits 1500
                // coins.
                var CoinCount = Pid.Replace("pro","");
                var productId = Pid;
                var connected = await CrossInAppBilling.Current.ConnectAsync(true);
                if (!connected)
                {
                    return;
                }
                var purchase = await CrossInAppBilling.Current.PurchaseAsync(productId,
                    ItemType.InAppPurchase, "Janedoe", null);
                //Possibility that a null came through.
                if (purchase == null)
                {

                }
                else
                {
                    // Consuming the purchase lets the same coin pack be bought again.
                    await CrossInAppBilling.Current.ConsumePurchaseAsync(productId, purchase.PurchaseToken);

                    try
                    {
                        //AddTo db
                        ILorrimexRepository db = new LorrimexDatabase();
                        // If there is no MyStore row, currentCoins is null, the inner catch
                        // swallows the error and the balance stays unchanged even though the
                        // purchase was consumed.
                        var currentCoins = db.SelectAll<MyStore>().FirstOrDefault<MyStore>();
                        currentCoins.Coins = currentCoins.Coins + Convert.ToInt32(CoinCount);
                        db.Update<MyStore>(currentCoins);
                        GetMyCoins();
                    }
                    catch (Exception)
                    {
                    }
                }
                return;
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                // The finally block also runs after the early return when the connection fails, so
                // billing is disconnected on every path.
                await CrossInAppBilling.Current.DisconnectAsync();
            }   
        }
        private void GetMyCoins()
        {
            ILorrimexRepository db = new LorrimexDatabase();
            var results = db.SelectAll<MyStore>();
            var first = results != null ? results.FirstOrDefault() : null;
            // With no stored row the balance shows "0".
            Coins = first != null ? first.Coins.ToString() : "0";
        }
        public ICommand IC_Buy
        {
            get
            {
                // The command parameter is expected to be a product code such as "pro500".
                return _IC_Buy ?? new Command<string>(x => Buy(x));

            }
        }
    }
}
