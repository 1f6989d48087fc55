/*
 * Supplies an identifier for the device and the screen height in density-independent units, both
 * read from Android system values.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Provider;
using Android.Util;

namespace PlatformTools.Droid
{
   public class DeviceInformation : IDeviceInformation
   {
      private string _id = null;
      public string DeviceId {
         get {
            // The identifier is cached after the first non-blank value, and a null or blank value
            // is looked up again on the next read.
            if (!string.IsNullOrWhiteSpace(_id))
               return _id;

            _id = Build.Serial;
            // When the build serial is "unknown", the secure Android ID is used instead; if that
            // lookup throws, the warning is logged and the value stays "unknown".
            if (_id == "unknown") {
               try {
                  Context context = Application.Context;
                  _id = Settings.Secure.GetString(context.ContentResolver, Settings.Secure.AndroidId);
               } catch (System.Exception e) {
                  Log.Warn("DeviceInfo", "Unable to get id: " + e);
               }
            }

            return _id;
         }
      }
        public int ScreenHeight {
            get
            {
                // Pixel height divided by density gives dp, e.g. 1920 px at density 3.0 yields
                // 640.
                return (int)(PlatformTool.AppContext.Resources.DisplayMetrics.HeightPixels /
                       Android.Content.Res.Resources.System.DisplayMetrics.Density);
            }
        }
    }
}
