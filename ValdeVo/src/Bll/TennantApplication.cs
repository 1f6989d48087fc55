/*
 * Stores the signed-in tenant and a few strings and flags as static properties on top of the
 * platform's shared storage. Every get and set finds the platform tool again through
 * Xamarin.Forms' DependencyService and reads or writes a value under a fixed key, so the values
 * are never held in fields of this class.
 */
using PlatformTools;
using Xamarin.Forms;

namespace ValdeVo.Bll
{
    public class TennantApplication
    {
        /// <summary>
        /// Looked up on every access, so a platform tool must be registered with DependencyService
        /// before any property here is used. Inside this class the name hides Xamarin.Forms.Device.
        /// </summary>
        public static IPlatformTool Device => 
          DependencyService.Get<IPlatformTool>();


        /// <summary>
        /// The getter returns a Tennant read from shared storage under "LoggedInUser", so changes
        /// to that object are not stored until it is set again.
        /// </summary>
        public static Tennant LoggedInUser
        {
            get {
                return Device.SharedStorage.Get<Tennant>("LoggedInUser");
            }
            set
            {
                // Set takes the value first and the key second, the other way round from Get.
                Device.SharedStorage.Set<Tennant>(value, "LoggedInUser");
            }
        }

        public static string LongLatUrl
        {
            get
            {
                return Device.SharedStorage.Get<string>("LongLatUrl");
            }
            set
            {
                Device.SharedStorage.Set<string>(value, "LongLatUrl");
            }
        }

        public static string NotiUrl
        {
            get
            {
                return Device.SharedStorage.Get<string>("NotiUrl");
            }
            set
            {
                Device.SharedStorage.Set<string>(value, "NotiUrl");
            }
        }

        public static string Profile
        {
            get
            {
                return Device.SharedStorage.Get<string>("Profile");
            }
            set
            {
                Device.SharedStorage.Set<string>(value, "Profile");
            }
        }

        public static string Licence
        {
            get
            {
                return Device.SharedStorage.Get<string>("Licence");
            }
            set
            {
                Device.SharedStorage.Set<string>(value, "Licence");
            }
        }

        /// <summary>
        /// The only property here with an explicit default: false when nothing was stored under
        /// "Requested".
        /// </summary>
        public static bool Requested
        {
            get
            {
                return Device.SharedStorage.Get<bool>("Requested", false);
            }
            set
            {
                Device.SharedStorage.Set<bool>(value, "Requested");
            }
        }
    }
}
