/*
 * Converts values to and from XML text with XmlSerializer, passing UTF-8 bytes through a memory
 * stream.
 */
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
            var serializer = new XmlSerializer(typeof(T));

            var stream = new MemoryStream();
            serializer.Serialize(stream, value);
            stream.Position = 0;
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        public T Deserialize<T>(string valueString)
        {
            // The serializer is built from T, so the type read should be the same type that was
            // written.
            var serializer = new XmlSerializer(typeof(T));
            var stream = new MemoryStream(Encoding.UTF8.GetBytes(valueString));
            stream.Position = 0;
            return (T)serializer.Deserialize(stream);
        }

    }
}
