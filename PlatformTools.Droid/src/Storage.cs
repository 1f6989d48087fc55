/*
 * Persists values under string keys in the activity's private "Settings" shared preferences. Each
 * value is converted to XML on write and back on read. The constructor needs PlatformTool.Activity
 * to be set already.
 */
using Android.Content;
using PlatformTools.StorageSystem;

namespace PlatformTools.Droid
{
    public class Storage : IStorage
    {
        private readonly ISharedPreferences _sharedPrefs;
        private readonly XmlSerializerImpl _serializer = new XmlSerializerImpl();

        public Storage()
        {
            _sharedPrefs = PlatformTool.Activity.GetSharedPreferences("Settings", FileCreationMode.Private);
        }

        public void Set<T>(T obj, string key = "")
        {
            var editor = _sharedPrefs.Edit();
            var xmlValue = _serializer.Serialize(obj);
            editor.PutString(key, xmlValue);
            // Commit writes synchronously before returning.
            editor.Commit();
        }

        public T Get<T>(string key, T defaultValue = default)
        {
            var data = _sharedPrefs.GetString(key, null);

            // A missing key yields null from GetString, which returns the default, as does an
            // empty stored string.
            if (string.IsNullOrEmpty(data))
                return defaultValue;

            return _serializer.Deserialize<T>(data);
        }
    }
}
