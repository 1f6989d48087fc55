/*
 * Declares three contracts for kept values: IStorage stores and reads any type by key,
 * ISharedStorage adds a Name and typed getters and setters for bool, float, int, long and string
 * beside the same generic pair, and ISerialize turns a value into a string and back. Every getter
 * takes a fallback value.
 */
namespace PlatformTools.StorageSystem
{
    /// <summary>
    /// Values kept by key across app restarts.
    /// </summary>
    public interface IStorage
    {
        void Set<T>(T obj, string key = "");
        T Get<T>(string key, T defaultValue = default);
    }

    public interface ISharedStorage
    {
        string Name { get; set; }
        bool GetBoolean(string key, bool defValue);
        float GetFloat(string key, float defValue);
        int GetInt(string key, int defValue);
        long GetLong(string key, long defValue);
        string GetString(string key, string defValue);
        void SetBoolean(string key, bool value);
        void SetFloat(string key, float value);
        void SetInt(string key, int value);
        void SetLong(string key, long value);
        void SetString(string key, string value);
        void Set<T>(T obj, string key = "");
        /// <summary>
        /// Unlike IStorage.Get, the key here is optional as well.
        /// </summary>
        T Get<T>(string key = "", T defaultValue = default);
    }

    public interface ISerialize
    {
        string Serialize<T>(T value);
        T Deserialize<T>(string valueString);
    }
}
