namespace PlatformTools
{
    /// <summary>
    /// The phone's services as one object; each platform registers its implementation with the
    /// app's dependency service.
    /// </summary>
    public interface IPlatformTool
    {
        FileSystem.IFileManager FileManger { get; }

        StorageSystem.ISharedStorage SharedStorage { get; }

        Media.IMediaManager MediaManager { get; }

        Media.IContactService AddressBook { get; set; }

        Permissions.IPermissions Permissions { get; set; }

        string GetVersion();

        int GetTypeNumber();

        void ShowBusy(string title);

        void HideBusy();
    }

    public interface IDeviceInformation
    {
        string DeviceId { get; }

        int ScreenHeight { get; }
    }
}
