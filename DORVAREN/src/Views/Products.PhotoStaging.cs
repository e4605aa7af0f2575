/*
 * Adds the pending photo to TempData's list when a post is pending and image bytes exist;
 * RenderPhoto only delegates to StagePendingPhoto.
 */
using Android.Graphics;
using FFImageLoading.Forms;
using Newtonsoft.Json;
using DORVAREN.Droid;
using DORVAREN.Services;
using DORVAREN.Temp;
using System;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Bitmap = Android.Graphics.Bitmap;

namespace DORVAREN.Views
{
    public partial class Products : ContentPage
    {
        /// <summary>
        /// Stages the pending camera photo for the post form.
        /// </summary>
        void RenderPhoto()
        {
            StagePendingPhoto();
        }

        public async void StagePendingPhoto()
        {
           
            // Any exception from the check or AddToList is caught and discarded, so callers never
            // see a failure.
            try
            {
                // Staging happens only when both conditions hold; otherwise the method returns
                // without changing TempData.
                if (TempData.HasPost && TempData.ProfileImageArray != null)
                {
                    TempData.AddToList(0);
                }
            }
            catch (Exception ex)
            {

            }
        }
    }
}
