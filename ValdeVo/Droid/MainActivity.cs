/*
 * Launcher activity: it starts Xamarin.Forms, sets up PlatformTool with this activity, registers
 * the platform and share implementations with the dependency service, then loads the shared App,
 * and it forwards Android's permission answers to PlatformTool's permission handler.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using PlatformTools;
using PlatformTools.Droid;
using ValdeVo.SharePlugin;
using Xamarin.Forms;

namespace ValdeVo.Droid
{
    [Activity(Label = "ValdeVo", Icon = "@mipmap/icon", Theme = "@style/MainTheme", MainLauncher = true)]
    public class MainActivity : Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            Forms.Init(this, savedInstanceState);
            // PlatformTool reads the activity and its folder when constructed, so this runs first.
            PlatformTool.Initialize(this, "ValdeVo");
            // Both services are registered before App is built, so code that App runs at start can
            // resolve them.
            DependencyService.Register<IPlatformTool, PlatformTool>();
            DependencyService.Register<IShare, ShareImplementation>();

            LoadApplication(new App());
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            // Skipped while PermissionGlobal is null; the base call runs either way.
            PlatformTool.PermissionGlobal?.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
    }
}
