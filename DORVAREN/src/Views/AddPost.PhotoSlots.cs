using DORVAREN.Interface;
using DORVAREN.Models.Modules;
using DORVAREN.Temp;
using System;
using System.Collections.Generic;
using System.IO;
using Xamarin.Forms;

namespace DORVAREN.Views
{
    public partial class AddPost : ContentPage, IaddPost
    {
        #region ==========Methods==========
        #region ========AddPost========
        /// <summary>
        /// Fills only the slot at PosParam, from the captured photo at Index. Both controls are
        /// looked up by name, so a PosParam with no matching DmProd/ImProd control throws and the
        /// catch leaves the chooser and popup open.
        /// </summary>
        async void PopulateAdList()
        {
            try
            {
                FFImageLoading.Forms.CachedImage discount = FindByName("DmProd" + PosParam) as FFImageLoading.Forms.CachedImage;
                FFImageLoading.Forms.CachedImage image = FindByName("ImProd" + PosParam) as FFImageLoading.Forms.CachedImage;
                discount.IsVisible = false;
                image.IsVisible = true;
                if (TempData.HasPost)
                {
                    if (TempData.ProfileImageArray != null)
                    {
                        TempData.AddToList(Index);
                    }
                    // Each slot's photo is handed to the image as a new stream on every load, and any
                    // earlier value in the slot is replaced.
                    if (TempData.lorrimexCam != null)
                    {
                        FFImageLoading.Forms.CachedImage image1 = FindByName("ImProd" + PosParam) as FFImageLoading.Forms.CachedImage;
                        byte[] Gui = TempData.lorrimexCam[Index].CamArrThumb;
                        image1.Source = ImageSource.FromStream(() => new MemoryStream(Gui));
                    }
                }
                vm.Chooser = false;
                vm.popup = false;
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Fills slots in list order starting at 0. More items than named slots make FindByName
        /// return null, which throws, so the chooser and popup stay open.
        /// </summary>
        internal async void UpdatePostPopulateAdList(List<SP_PublishAds> LstObj)
        {
            try
            {
                int s = 0;
                foreach (SP_PublishAds BgVar in LstObj)
                {
                    FFImageLoading.Forms.CachedImage discount = FindByName("DmProd" + s) as FFImageLoading.Forms.CachedImage;
                    FFImageLoading.Forms.CachedImage image = FindByName("ImProd" + s) as FFImageLoading.Forms.CachedImage;
                    discount.IsVisible = false;
                    // AdsThumbnailSrc is appended directly to TempData.ApiContent, so together
                    // they must form an absolute URI.
                    image.Source = ImageSource.FromUri(new Uri(TempData.ApiContent + BgVar.AdsThumbnailSrc));
                    image.IsVisible = true;
                    s++;
                }
                vm.Chooser = false;
                vm.popup = false;
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Shows the staged photo in the slot last tapped.
        /// </summary>
        public void RenderPhoto()
        {
            PopulateAdList();
        }
        #endregion
        #endregion
    }
}
