using PlatformTools.Media;

namespace Devices.Droid.MediaPicker
{
    /// <summary>
    /// The Android media manager; the app takes its pictures through Xamarin.Essentials, so it
    /// offers nothing of its own yet.
    /// </summary>
    public class MediaManager : IMediaManager
    {
    }
}
