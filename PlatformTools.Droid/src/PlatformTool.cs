/*
 * Wires the Android implementations of the platform services together. Initialize must run before
 * any instance is built. It stores the activity, its application context and the storage root,
 * which FileManager reads during construction, and Storage reads through SharedStorage. Each
 * instance builds its own file, storage, media and contacts services but shares one static
 * permissions object. The obsolete ShowBusy and HideBusy pair drive a single progress dialog on
 * the stored activity.
 */
using Android.App;
using Android.Content;
using Android.OS;
using PlatformTools.Droid.Permissions;

namespace PlatformTools.Droid
{
   public class PlatformTool : IPlatformTool
   {
      /// <summary>
      /// Storage root captured by Initialize and handed to each new FileManager.
      /// </summary>
      private static string _root;
      public static Android.App.Activity Activity { get; set; }
        public static Context AppContext { get; set; }
        public static bool LogDebug { get; set; } = false;
        public static PermissionsImplementation PermissionGlobal { get; internal set; }

        public static void Initialize(Android.App.Activity main, string root)
      {
         Activity = main;
         AppContext = main.ApplicationContext;
            _root = root;
            LogMessage($"PlatformTool:Initialize({root})");
      }

      public PlatformTool()
      {
            LogMessage($"PlatformTool:ctor");

            FileManger = new FileManager(_root);
            LogMessage($"PlatformTool:FileManager");

            SharedStorage = new SharedStorage();
            LogMessage($"PlatformTool:SharedStorage");

         MediaManager = new Devices.Droid.MediaPicker.MediaManager();
            LogMessage($"PlatformTool:MediaManager");

            AddressBook = new AddressBook();
            LogMessage($"PlatformTool:AddressBook");

            // Created once and then reused, so every PlatformTool instance shares the same
            // permissions state.
            if (PermissionGlobal == null)
            {
                PermissionGlobal = new PermissionsImplementation();
            }

            Permissions = PermissionGlobal;
            LogMessage($"PlatformTool:PermissionsImplementation");
        }

        private static void LogMessage(string message)
        {
            if (LogDebug)
            {

            }
        }

        public PlatformTools.FileSystem.IFileManager FileManger { get; }

        public PlatformTools.StorageSystem.ISharedStorage SharedStorage { get; }

      public PlatformTools.Media.IMediaManager MediaManager { get; }

      public PlatformTools.Media.IContactService AddressBook { get; set; }

      public PlatformTools.Permissions.IPermissions Permissions { get; set; }
      public string GetVersion() {
         // Returns the package's integer version code as text, e.g. "12", not its version name.
         return Application.Context.PackageManager.GetPackageInfo(Application.Context.PackageName, 0).VersionCode.ToString();
      }

      public int GetTypeNumber() { return 1; }

      [System.Obsolete]
      private ProgressDialog _mDialog;

      [System.Obsolete]
      public void ShowBusy(string title)
      {
         // Each call dismisses the dialog shown before and replaces the field, so at most one
         // is showing and HideBusy reaches it. The dialog cannot be cancelled, so the back button
         // does not dismiss it.
         _mDialog?.Dismiss();
         _mDialog = new Android.App.ProgressDialog(Activity);
         _mDialog.SetMessage(title);
         _mDialog.SetCancelable(false);
         _mDialog.Show();
      }

      [System.Obsolete]
      public void HideBusy()
      {
         // Does nothing if ShowBusy was never called.
         _mDialog?.Dismiss();
      }
   }
}
