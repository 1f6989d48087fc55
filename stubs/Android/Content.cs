// Stand-in for Android.Content: contexts, shared preferences kept in a file of the device's data
// folder, the content resolver (contacts), intents, package info read from the app's
// AndroidManifest.xml, permissions and display resources.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Content.PM;
using Android.Content.Res;
using Android.Database;

namespace Android.Content
{
    public enum FileCreationMode
    {
        Private = 0
    }

    [System.Flags]
    public enum ActivityFlags
    {
        NewTask = 0x10000000,
        GrantReadUriPermission = 1
    }

    public abstract class Context
    {
        public Context ApplicationContext => App.Application.Context;

        public ContentResolver ContentResolver { get; } = new ContentResolver();

        public Resources Resources => Resources.System;

        public PackageManager PackageManager { get; } = new PackageManager();

        public string PackageName => PackageManager.Manifest().Attribute("package")?.Value;

        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => new SharedPreferences(name);

        public Permission CheckSelfPermission(string permission) =>
            Handset.Granted.Contains(permission) && !Handset.Denied.Contains(permission) ? Permission.Granted : Permission.Denied;

        /// <summary>
        /// Only records the intent in Handset.Started and shows nothing, unlike Android, which
        /// starts the matching activity.
        /// </summary>
        public void StartActivity(Intent intent) => Handset.Started.Add(intent);
    }

    public interface ISharedPreferences
    {
        string GetString(string key, string defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        bool Commit();
    }

    /// <summary>One preferences file, DataDir/shared_prefs/NAME.xml, read and written whole.</summary>
    sealed class SharedPreferences : ISharedPreferences, ISharedPreferencesEditor
    {
        readonly string _name;
        readonly Dictionary<string, string> _edits = new Dictionary<string, string>();

        public SharedPreferences(string name) => _name = name;

        string _file => Path.Combine(Handset.DataDir, "shared_prefs", _name + ".xml");

        Dictionary<string, string> Load() => File.Exists(_file)
            ? XDocument.Load(_file).Root.Elements("string").ToDictionary(e => (string)e.Attribute("name"), e => e.Value)
            : new Dictionary<string, string>();

        public string GetString(string key, string defValue) => Load().TryGetValue(key, out var v) ? v : defValue;

        public ISharedPreferencesEditor Edit() => this;

        public ISharedPreferencesEditor PutString(string key, string value)
        {
            _edits[key] = value;
            return this;
        }

        public bool Commit()
        {
            var all = Load();
            foreach (var e in _edits)
                all[e.Key] = e.Value;
            _edits.Clear();
            Directory.CreateDirectory(Path.GetDirectoryName(_file));
            new XElement("map", all.Select(e => new XElement("string", new XAttribute("name", e.Key), e.Value))).Save(_file);
            return true;
        }
    }

    public class ContentResolver
    {
        /// <summary>Answers the phone's contacts, one row per phone number.</summary>
        public ICursor Query(Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            // Projection, selection, its arguments and sort order are all ignored in this stub:
            // every contact comes back with these three columns in list order, whereas Android
            // applies them.
            var columns = new[] { Provider.ContactsContract.CommonDataKinds.Phone.InterfaceConsts.Id, Provider.ContactsContract.CommonDataKinds.Phone.InterfaceConsts.DisplayName, Provider.ContactsContract.CommonDataKinds.Phone.InterfaceConsts.Number };
            var rows = uri.ToString() == Provider.ContactsContract.CommonDataKinds.Phone.ContentUri.ToString()
                ? Handset.Contacts.Select(c => new object[] { c.Id, c.Name, c.Number }).ToList()
                : new List<object[]>();
            return new MatrixCursor(columns, rows);
        }
    }

    public class Intent
    {
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraTitle = "android.intent.extra.TITLE";
        public const string ExtraStream = "android.intent.extra.STREAM";
        public const string ExtraIntent = "android.intent.extra.INTENT";

        public Intent(string action) => Action = action;

        public string Action { get; }
        public string Type { get; private set; }
        public ActivityFlags Flags { get; private set; }
        public Dictionary<string, object> Extras { get; } = new Dictionary<string, object>();

        public Intent SetType(string type) { Type = type; return this; }
        public Intent PutExtra(string name, string value) { Extras[name] = value; return this; }
        public Intent PutExtra(string name, Net.Uri value) { Extras[name] = value; return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public string GetStringExtra(string name) => Extras.TryGetValue(name, out var v) ? v as string : null;

        public static Intent CreateChooser(Intent target, string title)
        {
            var chooser = new Intent(ActionChooser);
            chooser.Extras[ExtraIntent] = target;
            chooser.Extras[ExtraTitle] = title;
            return chooser;
        }
    }
}

namespace Android.Content.PM
{
    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }

    public enum PackageInfoFlags
    {
        None = 0
    }

    public class PackageInfo
    {
        public string PackageName { get; set; }
        public int VersionCode { get; set; }
        public string VersionName { get; set; }
    }

    public class PackageManager
    {
        static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";

        internal XElement Manifest() => XDocument.Load(Handset.ManifestPath).Root;

        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            var manifest = Manifest();
            // A package other than the manifest's gives InvalidOperationException here, unlike
            // Android, which throws PackageManager.NameNotFoundException; the flags are ignored.
            if ((string)manifest.Attribute("package") != packageName)
                throw new System.InvalidOperationException("NameNotFoundException: " + packageName);
            return new PackageInfo
            {
                PackageName = packageName,
                VersionCode = (int)manifest.Attribute(AndroidNs + "versionCode"),
                VersionName = (string)manifest.Attribute(AndroidNs + "versionName")
            };
        }
    }
}

namespace Android.Content.Res
{
    public class Resources
    {
        public static Resources System => new Resources();

        public Util.DisplayMetrics DisplayMetrics => new Util.DisplayMetrics
        {
            WidthPixels = Handset.WidthPixels,
            HeightPixels = Handset.HeightPixels,
            Density = Handset.Density
        };
    }
}
