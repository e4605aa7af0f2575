using System.IO;
using System.Threading.Tasks;
using Android.Graphics;
using DORVAREN.DependencyService;
using DORVAREN.Temp;
using Xamarin.Essentials;

[assembly: Xamarin.Forms.Dependency(typeof(DORVAREN.Droid.FileBrowse))]
namespace DORVAREN.Droid
{
    /// <summary>
    /// Picks a picture from the gallery, stages it for the post form as the camera does (a photo
    /// and a thumbnail) and shows it there.
    /// </summary>
    public class FileBrowse : IFileBrowse
    {
        public async Task BrowseFile()
        {
            FileResult photo = await MediaPicker.PickPhotoAsync();
            if (photo == null)
                return;
            byte[] bytes = File.ReadAllBytes(photo.FullPath);
            Bitmap picture = BitmapFactory.DecodeByteArray(bytes, 0, bytes.Length);
            TempData.ProfileImageArray = Compress(picture, 35);
            TempData.ProfileImageArrayThumb = Compress(picture, 1);
            TempData.HasPost = true;
            TempData.PostPage?.GetRender();
        }

        static byte[] Compress(Bitmap picture, int quality)
        {
            using (var stream = new MemoryStream())
            {
                picture.Compress(Bitmap.CompressFormat.Jpeg, quality, stream);
                return stream.ToArray();
            }
        }
    }
}
