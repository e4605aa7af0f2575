// Stand-in for Xamarin.Essentials' MediaPicker (the served package throws off the device): the
// camera and the photo gallery. The picture taken or picked is the file that the DORVAREN_PHOTO
// environment variable names, read at each call; when it is not set the user cancelled (null).
using System;
using System.IO;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public class MediaPickerOptions
    {
        public string Title { get; set; }
    }

    public class FileResult
    {
        public FileResult(string fullPath)
        {
            FullPath = fullPath;
            FileName = Path.GetFileName(fullPath);
        }

        public string FullPath { get; }

        public string FileName { get; }
    }

    public static class MediaPicker
    {
        public static Task<FileResult> CapturePhotoAsync(MediaPickerOptions options = null) => Task.FromResult(Photo());

        public static Task<FileResult> PickPhotoAsync(MediaPickerOptions options = null) => Task.FromResult(Photo());

        static FileResult Photo()
        {
            string path = Environment.GetEnvironmentVariable("DORVAREN_PHOTO");
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            string fullPath = Path.GetFullPath(path);
            if (!File.Exists(fullPath))
            {
                throw new FileNotFoundException("DORVAREN_PHOTO names no file", fullPath);
            }
            return new FileResult(fullPath);
        }
    }
}
