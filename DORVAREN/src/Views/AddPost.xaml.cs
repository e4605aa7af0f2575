/*
 * A Xamarin.Forms page for creating a new ad post or, through the second constructor, editing an
 * existing SP_PublishAds entry. Tapping a photo slot opens a chooser popup on the view model. The
 * "cam" choice captures a photo, stores two compressed JPEG copies in the static TempData and
 * re-renders; "gal" hands off to an IFileBrowse dependency service. TempData is the state shared
 * with the rest of the app, and the back button clears it after the user confirms.
 */
using Newtonsoft.Json;
using DORVAREN.Models.Modules;
using DORVAREN.Temp;
using DORVAREN.ViewModels.Modules.VM_AddPostPublishedOn;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.IO;

using Android.Graphics;


namespace DORVAREN.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddPost : ContentPage, DORVAREN.Interface.IaddPost
    {
        /// <summary>
        /// Slot number parsed from the tap parameter; only positive values are copied to
        /// TempData.CamReIndex, so a parameter of "2" sets it to 2 while "0" leaves it as it was.
        /// </summary>
        int Index;
        public AddPost()
        {
            this.InitializeComponent();
            // The view model gets this page and its Navigation, and is created after
            // InitializeComponent so bindings attach to built controls.
            vm = new AddPostViewModel(this, Navigation);
            BindingContext = vm;
        }

        /// <summary>
        /// Raw tap parameter text, "0" until a slot is tapped.
        /// </summary>
        string PosParam = "0";
        

        
        AddPostViewModel vm;

        public AddPost(SP_PublishAds obj)
        {
            // Set before anything else so OnAppearing knows this is an edit and skips RenderPhoto.
            IsUpdate = true;
            this.InitializeComponent();            
            vm = new AddPostViewModel(this, Navigation, obj);
            BindingContext = vm;
            // The delete button is shown only when editing an existing ad.
            delbtn.IsVisible = true;
        }

        bool IsUpdate;

        protected override void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                if (!IsUpdate)
                {
                    RenderPhoto();
                }
            }
            catch (System.Exception)
            {

            }

        }

        protected override bool OnBackButtonPressed()
        {
            // The override must return at once, so the confirm dialog runs later on the main
            // thread; returning true blocks the default back navigation, and the page pops itself
            // only on "Yes".
            Device.BeginInvokeOnMainThread(async delegate
            {
                if (await DisplayAlert("DORVAREN!", "Do you really want to exit?", "Yes", "No"))
                {
                    try
                    {
                        // Clears the pending-post state shared through TempData so the next
                        // AddPost starts empty. lorrimexCam is cleared and then set to null, so any
                        // later reader must expect null rather than an empty list.
                        TempData.HasPost = false;
                        TempData.lorrimexCam?.Clear();
                        TempData.lorrimexCam = null;
                        TempData.ProfileImageArray = null;
                        TempData.CamCount = 0;
                        TempData.IsPostView = false;
                    }
                    catch (System.Exception)
                    {
                    }

                    await Navigation.PopAsync();
                }
            });
            return true;
        }

        private void OnTapGestureRecognizerTapped(object sender, System.EventArgs args)
        {
            try
            {
                object parameter = ((TappedEventArgs)args).Parameter;
                if (parameter != null)
                {
                    this.PosParam = parameter.ToString();
                    // A non-numeric parameter throws here, and because the catch follows, the
                    // chooser popup is not opened in that case.
                    Index = Convert.ToInt32(parameter);
                    if (Index > 0)
                    {
                        TempData.CamReIndex = this.Index;
                    }
                }
                // Opens the chooser even when the tap carried no parameter.
                this.vm.Chooser = true;
                this.vm.popup = true;
            }
            catch (System.Exception)
            {

            }
        }

        private async void ImageChoose(object sender, System.EventArgs args)
        {
            try
            {
                object parameter = ((TappedEventArgs)args).Parameter;
                if (parameter != null)
                {
                    string text = parameter.ToString();
                    if (text == "cam")
                    {
                        // If the capture yields no file, the exception is swallowed below and
                        // TempData stays unchanged.
                        byte[] bytes = System.IO.File.ReadAllBytes((await MediaPicker.CapturePhotoAsync()).FullPath);

                        // byteToBitmap returns null for empty input, and the Compress call then
                        // throws into the catch.
                        Android.Graphics.Bitmap selectedImage = byteToBitmap(bytes);
                        byte[] photoBytes;
                        using (var b = new MemoryStream())
                        {
                            // Main copy at JPEG quality 35 of 100.
                            selectedImage.Compress(Android.Graphics.Bitmap.CompressFormat.Jpeg, 35, b);
                            photoBytes = b.ToArray();
                        }

                        byte[] thumbBytes;
                        using (var b = new MemoryStream())
                        {
                            // Thumbnail uses the same pixel size but quality 1, so it differs only
                            // by heavier compression.
                            selectedImage.Compress(Android.Graphics.Bitmap.CompressFormat.Jpeg, 1, b);

                            thumbBytes = b.ToArray();

                        }
                        // Drops the reference to the raw capture bytes and frees the decoded
                        // bitmap, so only the two compressed copies remain.
                        bytes = null;
                        selectedImage.Recycle();
                        TempData.ProfileImageArray = photoBytes;
                        TempData.ProfileImageArrayThumb = thumbBytes;
                        TempData.HasPost = true;
                        GetRender();
                    }
                    else
                    {
                        if (text == "gal")
                        {
                            // The service is registered again on every gallery tap, right before
                            // it is resolved.
                            Xamarin.Forms.DependencyService.Register<DORVAREN.DependencyService.IFileBrowse>();
                            await Xamarin.Forms.DependencyService.Get<DORVAREN.DependencyService.IFileBrowse>().BrowseFile();
                        }
                    }
                }
            }
            catch (System.Exception)
            {

            }
        }

        private async void PostMyAd(object sender, EventArgs e)
        {
            // Nothing happens without a captured image in TempData.
            byte[] imageArray = TempData.ProfileImageArray;
            if (imageArray == null)
            {
                return;
            }
        }


        private void Picker_SelectedIndexChanged(object sender, EventArgs e)
        {
        }


        void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Empty text is let through so the field can be cleared.
            if (string.IsNullOrEmpty(e.NewTextValue))
                return;

            
            // Non-numeric input is reverted, so typing "12a" puts back "12"; parsing follows the
            // current culture.
            if (!double.TryParse(e.NewTextValue, out double result))
            {
                ((Entry)sender).Text = e.OldTextValue;
            }
        }

        /// <summary>
        /// Runs RenderPhoto and swallows any exception it throws.
        /// </summary>
        public void GetRender()
        {
            try
            {
                this.RenderPhoto();
            }
            catch (System.Exception)
            {

            }
        }

		/// <summary>
		/// Returns null for a null or empty array; otherwise Android decodes the bytes, which also
		/// gives null when they are not a valid image.
		/// </summary>
		public Bitmap byteToBitmap(byte[] b)
		{
			if (b != null && b.Length != 0)
				return BitmapFactory.DecodeByteArray(b, 0, b.Length);
			else
				return null;
		}

	}
}
