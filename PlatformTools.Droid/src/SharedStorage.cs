/*
 * Typed key-value settings store that forwards each call to its own Storage. Storage keeps every
 * value, primitives included, as an XML string in the "Settings" shared preferences. Separately
 * created instances still read and write the same preferences file, so each sees values set
 * through the others.
 */
using PlatformTools.StorageSystem;

namespace PlatformTools.Droid
{
    public class SharedStorage : ISharedStorage
    {
        public string Name { get; set; }


        public SharedStorage()
        {
            Storage = new Storage();
        }
        private Storage Storage { get; }

        public bool GetBoolean(string key, bool defValue)
        {
            // Returns defValue when the key is missing or holds an empty string.
            return Storage.Get(key, defValue);
        }

        public float GetFloat(string key, float defValue)
        {
            return Storage.Get(key, defValue);
        }

        public int GetInt(string key, int defValue)
        {
            return Storage.Get(key, defValue);
        }

        public long GetLong(string key, long defValue)
        {
            return Storage.Get(key, defValue);
        }

        public string GetString(string key, string defValue)
        {
            return Storage.Get(key, defValue);
        }

        public void SetBoolean(string key, bool value)
        {
            // Storage.Set takes the value first and the key second, the reverse of this method's
            // parameter order.
            Storage.Set(value, key);
        }

        public void SetFloat(string key, float value)
        {
            Storage.Set(value, key);
        }

        public void SetInt(string key, int value)
        {
            Storage.Set(value, key);
        }

        public void SetLong(string key, long value)
        {
            Storage.Set(value, key);
        }

        public void SetString(string key, string value)
        {
            Storage.Set(value, key);
        }

        /// <summary>
        /// With the default empty key, all such calls read and write one shared entry.
        /// </summary>
        public void Set<T>(T obj, string key = "")
        {
            Storage.Set(obj, key);
        }

        public T Get<T>(string key = "", T defaultValue = default)
        {
            return Storage.Get(key, defaultValue);
        }
    }
}
