using PlatformTools.StorageSystem;
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace PlatformTools.Droid
{
    public class XmlSerializerImpl : ISerialize
    {
        public string Serialize<T>(T value)
        {
            // A new serializer is built on every call, and the type must be one that XmlSerializer
            // can handle, such as one with a public parameterless constructor.
            var s = new XmlSerializer(typeof(T));

            var m = new MemoryStream();
            s.Serialize(m, value);
            m.Position = 0;
            var data = m.ToArray();
            return Encoding.UTF8.GetString(data);
        }

        public T Deserialize<T>(string valueString)
        {
            var s = new XmlSerializer(typeof(T));
            // Assumes UTF-8 text, matching the encoding Serialize uses.
            var m = new MemoryStream(Encoding.UTF8.GetBytes(valueString));
            m.Position = 0;
            return (T)s.Deserialize(m);
        }

    }
}
