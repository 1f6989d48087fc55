// Stand-in for Android.App: the application context, activities (created from their launcher
// attribute, asking for runtime permissions) and progress dialogs shown on the device screen.
using System;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        public string Icon { get; set; }
        public bool MainLauncher { get; set; }
    }

    public class Application : Context
    {
        static readonly Application _context = new Application();

        public static Context Context => _context;
    }

    public class Activity : Context
    {
        internal void PerformCreate(Bundle savedInstanceState) => OnCreate(savedInstanceState);

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        /// <summary>
        /// Asks the user; the answer comes back to <see cref="OnRequestPermissionsResult"/> on the
        /// main thread. The device grants each permission unless it was told to deny it.
        /// </summary>
        public void RequestPermissions(string[] permissions, int requestCode)
        {
            Looper.MainLooper.Post(() =>
            {
                var results = permissions.Select(p =>
                {
                    if (Handset.Denied.Contains(p))
                        return Permission.Denied;
                    Handset.Granted.Add(p);
                    return Permission.Granted;
                }).ToArray();
                OnRequestPermissionsResult(requestCode, permissions, results);
            });
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }
    }

    public class ProgressDialog
    {
        public ProgressDialog(Context context)
        {
        }

        public string Message { get; private set; }

        public void SetMessage(string message) => Message = message;

        public void SetCancelable(bool cancelable)
        {
        }

        public void Show()
        {
            if (!Handset.Dialogs.Contains(this))
                Handset.Dialogs.Add(this);
        }

        public void Dismiss() => Handset.Dialogs.Remove(this);
    }
}
