using System.Collections.Generic;
using System.Threading.Tasks;

namespace PlatformTools.Permissions
{
    public enum Permission
    {
        Unknown,
        Camera,
        LocationWhenInUse,
        Storage
    }

    public enum PermissionStatus
    {
        Unknown,
        Denied,
        Granted
    }

    /// <summary>
    /// Runtime permissions: what the app holds, and asking the user for more.
    /// </summary>
    public interface IPermissions
    {
        Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission);

        Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions);
    }
}
