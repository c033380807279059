using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;

namespace Evritra.Modern.Plugins.BelreNia.DMCore.Serializers
{
    /// <summary>
    /// JSON through DataContractJsonSerializer, so the DataMember names are the keys.
    /// </summary>
    public static class JsonSerializer
    {
        public static string Serialize<T>(T value)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                // WriteObject writes UTF-8, so decoding the bytes as UTF-8 gives the exact JSON
                // text.
                new DataContractJsonSerializer(typeof(T)).WriteObject(stream, value);
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        public static T Deserialize<T>(string json)
        {
            // json must not be null, since GetBytes throws on null.
            using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(json)))
            {
                return (T)new DataContractJsonSerializer(typeof(T)).ReadObject(stream);
            }
        }
    }
}
