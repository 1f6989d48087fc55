// Stand-in for the phone itself: the state a real Android device would hold (its data folder,
// screen, identity, permissions, contacts, camera, GPS, what is shown over the app and what the
// app asked the phone to do). The device console and the tests set and read it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;

namespace Android
{
    public static class Handset
    {
        static string _dataDir;

        /// <summary>The phone's storage: preferences, external storage and cache live below it.</summary>
        public static string DataDir
        {
            get => _dataDir ?? (_dataDir = System.Environment.GetEnvironmentVariable("DEVICE_DATA") ?? Path.Combine(Directory.GetCurrentDirectory(), "device-data"));
            set => _dataDir = value;
        }

        public static int WidthPixels { get; set; } = 1080;
        public static int HeightPixels { get; set; } = 1920;
        public static float Density { get; set; } = 3f;
        public static string Serial { get; set; } = "unknown";
        public static string AndroidId { get; set; } = "9774d56d682e549c";

        /// <summary>The installed app's manifest; by default the one beside the app's assemblies.</summary>
        public static string ManifestPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml");

        public static readonly HashSet<string> Granted = new HashSet<string>();
        public static readonly HashSet<string> Denied = new HashSet<string>();
        public static readonly List<(long Id, string Name, string Number)> Contacts = new List<(long, string, string)>();

        /// <summary>Progress dialogs currently up, oldest first.</summary>
        public static readonly List<ProgressDialog> Dialogs = new List<ProgressDialog>();

        /// <summary>Intents the app started (a share sheet, say), oldest first.</summary>
        public static readonly List<Intent> Started = new List<Intent>();

        /// <summary>Addresses the app asked the phone to open.</summary>
        public static readonly List<string> Opened = new List<string>();

        /// <summary>Exceptions that reached the main loop unhandled.</summary>
        public static readonly List<Exception> Crashes = new List<Exception>();

        /// <summary>Resets the phone to a new one with its storage at <paramref name="dataDir"/>.</summary>
        public static void Reset(string dataDir)
        {
            DataDir = dataDir;
            Granted.Clear(); Denied.Clear(); Contacts.Clear(); Dialogs.Clear(); Started.Clear(); Opened.Clear(); Crashes.Clear();
            Gps = null; CameraTitle = null; _camera = null;
        }

        /// <summary>Starts the activity that the assembly marks as its launcher, as Android starts an app.</summary>
        public static Task<Activity> Launch(Assembly app)
        {
            var type = app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            return Looper.MainLooper.RunAsync(() =>
            {
                var activity = (Activity)Activator.CreateInstance(type);
                activity.PerformCreate(null);
                return Task.FromResult(activity);
            });
        }

        // The GPS: the fix the phone was given, and who listens for changes.
        public static (double Latitude, double Longitude)? Gps { get; private set; }
        public static event Action GpsChanged;

        public static void SetGps(double latitude, double longitude)
        {
            Gps = (latitude, longitude);
            GpsChanged?.Invoke();
        }

        // The camera: open while the app waits for a picture.
        static TaskCompletionSource<string> _camera;
        public static string CameraTitle { get; private set; }

        /// <summary>Opens the camera; completes with the picture's file, or null when cancelled.</summary>
        public static Task<string> OpenCamera(string title)
        {
            CameraTitle = title ?? "Camera";
            _camera = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
            return _camera.Task;
        }

        /// <summary>Takes the picture in <paramref name="file"/>, or cancels with null. False when no camera is open.</summary>
        public static bool TakePicture(string file)
        {
            var camera = _camera;
            if (camera == null)
                return false;
            _camera = null;
            CameraTitle = null;
            camera.TrySetResult(file);
            return true;
        }
    }
}
