using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace EVMETOR.Core.Utils
{
    /// <summary>Deep copies of [Serializable] objects.</summary>
    public static class Serial
    {
        public static object Copy(object source)
        {
            if (source == null)
                return null;
            using (var stream = new MemoryStream())
            {
                var formatter = new BinaryFormatter();
                formatter.Serialize(stream, source);
                stream.Position = 0;
                return formatter.Deserialize(stream);
            }
        }
    }
}
