/*
 * Code-behind for a Xamarin.Forms page that lists user products and lets the user start a photo
 * post. The constructor wires up a view model, an item template and a scroll behavior. OnAppearing
 * clears all list selections, checks for a pending photo post and slides a panel into view. A
 * photo taken with MediaPicker is compressed through an Android Bitmap into two JPEG byte arrays
 * kept in TempData, after which CheckPost shows the post view. OnBackButtonPressed resets those
 * same TempData fields, and several scroll handlers ask the view model for more items near the end
 * of a list.
 */
using DORVAREN.CustomControls;
using DORVAREN.DependencyService;
using DORVAREN.Models.Modules;
using DORVAREN.Temp;
using DORVAREN.ViewModels.Modules.VM_UserProducts;
using System;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORVAREN.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Products : ContentPage
    {
        UserProductsViewModel vm;

        public Products()
        {
            InitializeComponent();
            // The view model receives the page and its Navigation. It is also kept in vm so
            // handlers can call it without casting BindingContext.
            vm = new UserProductsViewModel(this, this.Navigation);
            BindingContext = vm;
            ProdCollec.ItemTemplate = CreateAdItemTemplate();
            ProdCollec.Behaviors.Add(new Behaviours.ScrollviewBehariour());
        }

        // Scroll when right button is clicked
        private void CategoriesScrollRight(object sender, EventArgs args)
        {

            // This overload takes an item index, not a pixel offset, so it brings item 500 into
            // view.
            CollectView.ScrollTo(500, animate: true);

        }
        // Scroll when left button is clicked
        private void CategoriesScrollLeft(object sender, EventArgs args)
        {

            CollectView.ScrollTo(0, animate: true);

        }
        void ImageButton_Clicked(object sender, EventArgs e)
        {
        }

        void ViewProDet_Clicked(object sender, EventArgs e)
        {
        }
        private void OnCollectionViewSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        void EmployeeView_SelectionChanged(System.Object sender, Xamarin.Forms.SelectionChangedEventArgs e)
        {
            // Clearing the selection lets the same item fire SelectionChanged again, since the
            // event only fires when the selection changes.
            ProdCollec.SelectedItem = null;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Clearing every list's selection on return means an item tapped before leaving the
            // page can be tapped again.
            CollectView.SelectedItem = null;
            clfl.SelectedItem = null;
            cldels.SelectedItem = null;
            ProdCollec.SelectedItem = null;
            // Neither CheckPost nor Slide is awaited, so both run without holding up the slide
            // animation below.
            CheckPost();
            Slide();
            // The panel is first moved up by its own height, then after one second slides back to
            // its layout position over 500 ms.
            SlidingView.TranslationY = -(SlidingView.Height);
            await Task.Delay(1000);
            await SlidingView.TranslateTo(0, 0, 500, Easing.SinInOut);
        }

        private async void CheckPost()
        {
            // The post view opens only outside preferences mode and only when a photo is pending;
            // ImageButton_Clicked_1 sets HasPost just before calling this.
            if (!TempData.IsUserPrefrences)
            {
                if (TempData.HasPost)
                {
                    RenderPhoto();
                    ((UserProductsViewModel)BindingContext).ShowPostView.Execute(null);
                }
            }
        }
        private void ProdCollec_Scrolled(object sender, ItemsViewScrolledEventArgs e)
        {
        }

        private void ProdCollec_ScrollToRequested(object sender, ScrollToRequestEventArgs e)
        {
        }

        private async void ScrollView_Scrolled(object sender, ScrolledEventArgs e)
        {
            if (!(sender is ScrollView scrollView))
            {
                return;
            }

            // This loads more once the bottom is reached. For example, with a content height of
            // 2000 and a view height of 800, it triggers when ScrollY is 1200 or more.
            if ((scrollView.ContentSize.Height - scrollView.Height) <= e.ScrollY)
            {
                vm.LoadNew();
            }
        }

        void OnTapGestureRecognizerTapped(object sender, EventArgs args)
        {
            // Only a positive index is stored in CamReIndex, so a null or zero parameter leaves
            // the previous value in place.
            var imageIndex = (args as TappedEventArgs).Parameter;
            if (imageIndex != null)
            {
                var ReIndex = Convert.ToInt32(imageIndex);
                if (ReIndex > 0)
                {
                    TempData.CamReIndex = ReIndex;
                }
            }
            Xamarin.Forms.DependencyService.Register<IFileBrowse>();
            IFileBrowse browser = Xamarin.Forms.DependencyService.Get<IFileBrowse>();
            browser.BrowseFile();
        }

        void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Empty text is allowed so the field can be cleared. Text that does not parse, such as
            // "12a", is reverted to the previous value.
            if (string.IsNullOrEmpty(e.NewTextValue))
                return;

            if (!double.TryParse(e.NewTextValue, out double number))
                ((Entry)sender).Text = e.OldTextValue;
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true always cancels the default back navigation. The exit prompt appears
            // only when a post is pending and runs later on the main thread.
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (TempData.HasPost)
                {

                    try
                    {
                        var action = await DisplayAlert("DORVAREN!", "Do you really want to exit?", "Yes", "No");
                        if (action)
                        {
                            // Post state is cleared before MyBackPressCommand runs, so the next
                            // page sees no pending photo.
                            TempData.HasPost = false;
                            TempData.lorrimexCam.Clear();
                            TempData.ProfileImageArray = null;
                            TempData.CamCount = 0;
                            TempData.IsPostView = false;
                            ((UserProductsViewModel)BindingContext).MyBackPressCommand.Execute(null);
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                }
            });
            return true;
        }


        async void ImageButton_Clicked_1(object sender, EventArgs e)
        {
            try
            {
                // If the capture is cancelled and photo is null, the exception that follows is
                // swallowed by the catch below.
                var photo = await MediaPicker.CapturePhotoAsync();

                byte[] bytes = File.ReadAllBytes(photo.FullPath);

                Android.Graphics.Bitmap bitmap = byteToBitmap(bytes);

                byte[] photoBytes;
                byte[] thumbBytes;
                using (var ms = new MemoryStream())
                {
                    // The same decoded bitmap is compressed twice, at quality 35 for the photo and
                    // quality 1 for the thumbnail.
                    bitmap.Compress(Android.Graphics.Bitmap.CompressFormat.Jpeg, 35, ms);
                    photoBytes = ms.ToArray();
                }
                using (var ms = new MemoryStream())
                {
                    bitmap.Compress(Android.Graphics.Bitmap.CompressFormat.Jpeg, 1, ms);
                    thumbBytes = ms.ToArray();
                }
                TempData.ProfileImageArray = photoBytes;
                TempData.ProfileImageArrayThumb = thumbBytes;


                TempData.HasPost = true;
                bytes = null;
                // Recycle releases the bitmap's pixels, so it must come after both compressions.
                bitmap.Recycle();
                CheckPost();
            }
            catch (System.Exception ex)
            {

            }
        }

        public Android.Graphics.Bitmap byteToBitmap(byte[] b)
        {
            // Null or empty input returns null without calling the decoder.
            if ((b == null) || (b.Length == 0))
            {
                return null;
            }
            return Android.Graphics.BitmapFactory.DecodeByteArray(b, 0, b.Length);
        }

        public string GetSizeInMemory(long bytesize)
        {
            string[] Suffix = { "B", "KB", "MB", "GB", "TB" };
            double Size = Convert.ToDouble(bytesize);
            int i = 0;
            // The loop divides by 1024 per step and stops at TB. For example, 1536 becomes "1.5
            // KB".
            while (Size >= 1024 && i < Suffix.Length - 1)
            {
                Size /= 1024;
                i++;
            }
            return string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0:0.##} {1}", Size, Suffix[i]);
        }
        public double MaxReached;
        public double PrevScroll;
        void CollectionView_Scrolled(System.Object sender, Xamarin.Forms.ItemsViewScrolledEventArgs e)
        {
            // This fires when the last visible item is the final one and lies past the last
            // trigger point. With 20 items, index 19 loads more, and PrevScroll then blocks
            // repeats until the list grows.
            if (e.LastVisibleItemIndex - vm.LstProducts.Count == -1 && PrevScroll < e.LastVisibleItemIndex)
            {
                PrevScroll = e.LastVisibleItemIndex;
                vm.LoadNew();
            }
        }

        private async Task Slide()
        {
        }

        void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            // The tap parameter must be an SP_PublishAds, because the cast throws otherwise. The
            // item becomes the selection before its details are shown.
            SP_PublishAds listItem = (SP_PublishAds)((TappedEventArgs)e).Parameter;
            vm.SelectedMonkey = listItem;
            vm.ViewSliderDetails(listItem);
        }
    }
}
