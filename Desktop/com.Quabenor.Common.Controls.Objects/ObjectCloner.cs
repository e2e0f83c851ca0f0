using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace com.Quabenor.Common.Controls.Objects
{
    /// <summary>
    /// Makes deep copies of serializable objects.
    /// </summary>
    public static class ObjectCloner
    {
        public static T DeepClone<T>(T source)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Serialize(stream, source);
                stream.Position = 0;
                return (T)formatter.Deserialize(stream);
            }
        }

        public static T[] DeepCloneMultiple<T>(T source, int count)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Serialize(stream, source);
                T[] copies = new T[count];
                for (int i = 0; i < count; i++)
                {
                    stream.Position = 0;
                    copies[i] = (T)formatter.Deserialize(stream);
                }
                return copies;
            }
        }
    }
}
