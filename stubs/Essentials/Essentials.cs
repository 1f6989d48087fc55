// Stand-in for Xamarin.Essentials' DeviceDisplay, MediaPicker, FileSystem and Launcher, answered by
// the phone: its display, its camera (the picture it is given, or a cancel), its cache folder and
// the addresses it is asked to open (shown on the device, never fetched).
using System;
using System.IO;
using System.Threading.Tasks;
using Android;

namespace Xamarin.Essentials
{
    public struct DisplayInfo
    {
        public double Width { get; set; }
        public double Height { get; set; }
        public double Density { get; set; }
    }

    public static class DeviceDisplay
    {
        public static DisplayInfo MainDisplayInfo => new DisplayInfo { Width = Handset.WidthPixels, Height = Handset.HeightPixels, Density = Handset.Density };
    }

    public class MediaPickerOptions
    {
        public string Title { get; set; }
    }

    public class FileResult
    {
        public FileResult(string fullPath) => FullPath = fullPath;

        public string FullPath { get; }

        public Task<Stream> OpenReadAsync() => Task.FromResult<Stream>(File.OpenRead(FullPath));
    }

    public static class MediaPicker
    {
        /// <summary>Opens the phone's camera; a cancelled photo throws TaskCanceledException.</summary>
        public static async Task<FileResult> CapturePhotoAsync(MediaPickerOptions options = null)
        {
            var file = await Handset.OpenCamera(options?.Title);
            if (file == null)
                throw new TaskCanceledException();
            return new FileResult(file);
        }
    }

    public static class FileSystem
    {
        public static string CacheDirectory => Directory.CreateDirectory(Path.Combine(Handset.DataDir, "cache")).FullName;
    }

    public static class Launcher
    {
        public static Task OpenAsync(Uri uri)
        {
            Handset.Opened.Add(uri.ToString());
            return Task.CompletedTask;
        }
    }
}
