// Stand-in for the rest of the Android API that the app uses: Android.OS (Build, Bundle,
// external storage folders under the device's data folder), Android.Provider (contacts, the
// secure Android id), Android.Database (cursors), Android.Util, Android.Net.Uri and Java.IO.File.
using System.Collections.Generic;
using System.IO;

namespace Android.OS
{
    public class Bundle
    {
    }

    public static class Build
    {
        public static string Serial => Handset.Serial;
    }

    public static class Environment
    {
        /// <summary>A public folder of the phone's shared storage; the phone has it ready.</summary>
        public static Java.IO.File GetExternalStoragePublicDirectory(string type)
        {
            var path = Path.Combine(Handset.DataDir, "storage", "emulated", "0", type);
            // Android's call may return a folder that does not exist yet; this stub creates it
            // under the device's data folder before returning it.
            Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }
    }
}

namespace Android.Provider
{
    public static class ContactsContract
    {
        public static class CommonDataKinds
        {
            public static class Phone
            {
                public static Net.Uri ContentUri { get; } = Net.Uri.Parse("content://com.android.contacts/data/phones");

                public static class InterfaceConsts
                {
                    public const string Id = "_id";
                    public const string DisplayName = "display_name";
                    public const string Number = "data1";
                }
            }
        }
    }

    public static class Settings
    {
        public static class Secure
        {
            public const string AndroidId = "android_id";

            /// <summary>
            /// This stub ignores the resolver and gives null for every name except the Android id,
            /// whereas Android reads any named secure setting.
            /// </summary>
            public static string GetString(Content.ContentResolver resolver, string name) =>
                name == AndroidId ? Handset.AndroidId : null;
        }
    }
}

namespace Android.Database
{
    public interface ICursor
    {
        bool MoveToFirst();
        bool MoveToNext();
        int GetColumnIndex(string columnName);
        long GetLong(int columnIndex);
        string GetString(int columnIndex);
        void Close();
    }

    public class MatrixCursor : ICursor
    {
        readonly List<string> _columns;
        readonly List<object[]> _rows;
        int _position = -1;

        public MatrixCursor(IEnumerable<string> columns, List<object[]> rows)
        {
            _columns = new List<string>(columns);
            _rows = rows;
        }

        public bool MoveToFirst() => (_position = 0) < _rows.Count;
        public bool MoveToNext() => ++_position < _rows.Count;
        public int GetColumnIndex(string columnName) => _columns.IndexOf(columnName);
        public long GetLong(int columnIndex) => System.Convert.ToInt64(_rows[_position][columnIndex]);
        public string GetString(int columnIndex) => _rows[_position][columnIndex]?.ToString();
        public void Close() => _position = _rows.Count;
    }
}

namespace Android.Util
{
    public class DisplayMetrics
    {
        public int WidthPixels { get; set; }
        public int HeightPixels { get; set; }
        public float Density { get; set; }
    }

    public static class Log
    {
        public static int Warn(string tag, string message)
        {
            System.Console.Error.WriteLine($"W/{tag}: {message}");
            // This stub always returns 0; Android's Log.w returns the number of bytes written.
            return 0;
        }
    }
}

namespace Android.Net
{
    public class Uri
    {
        readonly string _value;
        Uri(string value) => _value = value;
        public static Uri Parse(string value) => new Uri(value);
        public static Uri FromFile(Java.IO.File file) => new Uri("file://" + file.AbsolutePath);
        public override string ToString() => _value;
    }
}

namespace Java.IO
{
    public class File
    {
        public File(string path) => AbsolutePath = path;
        public string AbsolutePath { get; }
        public override string ToString() => AbsolutePath;
    }
}
