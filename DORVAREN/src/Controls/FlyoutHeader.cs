/*
 * Builds the menu header once, when it is constructed: a round photo above the user's full name.
 * The photo shows TempData's display image bytes when there are any, else the bundled usr.png, and
 * a tap pushes the photo page in reset mode. The Image is also stored in
 * TempData._ProfileImageDrawer, so it can be reached after construction. The name is read from
 * AppTemp only here and does not follow later changes.
 */
using System.IO;
using DORVAREN.AppRes;
using DORVAREN.Temp;
using DORVAREN.Views;
using Xamarin.Forms;

namespace DORVAREN.Controls
{
    /// <summary>
    /// The menu's header: the user's photo, which opens the photo page when tapped, and name.
    /// </summary>
    public class FlyoutHeader : ContentView
    {
        public FlyoutHeader()
        {
            var photo = new Image { Source = "usr.png", Aspect = Aspect.AspectFill, HeightRequest = 100, WidthRequest = 100 };
            // A null or empty array both keep the default picture.
            if (TempData.UserDisplayProfileImageArray != null && TempData.UserDisplayProfileImageArray.Length > 0)
            {
                byte[] bytes = TempData.UserDisplayProfileImageArray;
                // The factory captures the local array, so every stream it makes reads these bytes
                // even if TempData's field is replaced later.
                photo.Source = ImageSource.FromStream(() => new MemoryStream(bytes));
            }
            var tap = new TapGestureRecognizer();
            tap.Tapped += async (sender, e) => await Navigation.PushAsync(new ProfileImage("Reset"));
            photo.GestureRecognizers.Add(tap);
            TempData._ProfileImageDrawer = photo;

            Content = new StackLayout
            {
                Padding = new Thickness(20),
                Children =
                {
                    new Frame { CornerRadius = 50, Padding = 0, IsClippedToBounds = true, HorizontalOptions = LayoutOptions.Center, Content = photo },
                    new Label { Text = AppTemp.FirstName + " " + AppTemp.LastName, TextColor = Color.White, FontSize = 18, HorizontalOptions = LayoutOptions.Center }
                }
            };
        }
    }
}
