using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using PlatformTools.Permissions;
using AndroidPermission = Android.Content.PM.Permission;

namespace PlatformTools.Droid.Permissions
{
    /// <summary>
    /// Android runtime permissions: checks what the app holds and asks through the activity, whose
    /// OnRequestPermissionsResult must pass the answer on to <see cref="OnRequestPermissionsResult"/>.
    /// </summary>
    public class PermissionsImplementation : IPermissions
    {
        private const int RequestCode = 24;
        private TaskCompletionSource<Dictionary<Permission, PermissionStatus>> _request;
        private Permission[] _asked;

        private static string[] ManifestNames(Permission permission)
        {
            switch (permission)
            {
                case Permission.Camera:
                    return new[] { "android.permission.CAMERA" };
                case Permission.LocationWhenInUse:
                    return new[] { "android.permission.ACCESS_FINE_LOCATION", "android.permission.ACCESS_COARSE_LOCATION" };
                case Permission.Storage:
                    return new[] { "android.permission.READ_EXTERNAL_STORAGE", "android.permission.WRITE_EXTERNAL_STORAGE" };
                default:
                    return new string[0];
            }
        }

        private static PermissionStatus Status(Permission permission) =>
            ManifestNames(permission).Any(p => Application.Context.CheckSelfPermission(p) == AndroidPermission.Granted)
                ? PermissionStatus.Granted : PermissionStatus.Denied;

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission)
        {
            return Task.FromResult(Status(permission));
        }

        /// <summary>
        /// Asks only for what is not held yet; one request runs at a time, so a second call while
        /// one is open waits for the same answer.
        /// </summary>
        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            if (_request != null)
                return _request.Task;

            var missing = permissions.Where(p => Status(p) != PermissionStatus.Granted).ToArray();
            if (missing.Length == 0)
                return Task.FromResult(permissions.ToDictionary(p => p, p => PermissionStatus.Granted));

            _asked = permissions;
            _request = new TaskCompletionSource<Dictionary<Permission, PermissionStatus>>();
            PlatformTool.Activity.RequestPermissions(missing.SelectMany(ManifestNames).ToArray(), RequestCode);
            return _request.Task;
        }

        /// <summary>
        /// The activity's answer; a permission counts as granted when any of its Android names was.
        /// </summary>
        public void OnRequestPermissionsResult(int requestCode, string[] permissions, AndroidPermission[] grantResults)
        {
            if (requestCode != RequestCode || _request == null)
                return;

            var granted = permissions.Where((p, i) => grantResults[i] == AndroidPermission.Granted).ToList();
            var request = _request;
            _request = null;
            request.TrySetResult(_asked.ToDictionary(p => p, p =>
                ManifestNames(p).Any(granted.Contains) || Status(p) == PermissionStatus.Granted
                    ? PermissionStatus.Granted : PermissionStatus.Denied));
        }
    }
}
