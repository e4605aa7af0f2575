/*
 * Fills the page's numbered photo slots, each made of a placeholder image and a photo image that
 * are looked up by name. RenderPhoto calls PopulateAdList, which fills one slot from the photo
 * staged in TempData. UpdatePostPopulateAdList instead fills slots in order from the thumbnails of
 * ads that are already published. Both then close the chooser and the popup on the view model.
 */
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
        async void PopulateAdList()
        {
            try
            {
                // The views are chosen by PosParam, while the staged photo below is read at Index.
                FFImageLoading.Forms.CachedImage placeholder = FindByName("DmProd" + PosParam) as FFImageLoading.Forms.CachedImage;
                FFImageLoading.Forms.CachedImage image = FindByName("ImProd" + PosParam) as FFImageLoading.Forms.CachedImage;
                placeholder.IsVisible = false;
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
                        byte[] thumb = TempData.lorrimexCam[Index].CamArrThumb;
                        image.Source = ImageSource.FromStream(() => new MemoryStream(thumb));
                    }
                }
                // An exception in any step above jumps to the catch and skips this reset, so the
                // chooser and popup stay as they were.
                vm.Chooser = false;
                vm.popup = false;
            }
            catch (Exception)
            {
            }
        }
        internal async void UpdatePostPopulateAdList(List<SP_PublishAds> ads)
        {
            try
            {
                // Slots are filled in list order from zero, so three ads fill ImProd0, ImProd1 and
                // ImProd2. If no view has the name, the cast gives null and the exception ends the
                // loop.
                int slot = 0;
                foreach (SP_PublishAds ad in ads)
                {
                    FFImageLoading.Forms.CachedImage placeholder = FindByName("DmProd" + slot) as FFImageLoading.Forms.CachedImage;
                    FFImageLoading.Forms.CachedImage image = FindByName("ImProd" + slot) as FFImageLoading.Forms.CachedImage;
                    placeholder.IsVisible = false;
                    // The thumbnail path is appended directly to TempData.ApiContent to build the
                    // absolute address.
                    image.Source = ImageSource.FromUri(new Uri(TempData.ApiContent + ad.AdsThumbnailSrc));
                    image.IsVisible = true;
                    slot++;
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
