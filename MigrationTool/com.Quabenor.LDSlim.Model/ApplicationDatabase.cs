using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace com.Quabenor.LDSlim.Model
{
    /// <summary>
    /// The old pen database, data\application.lsed: an XML document of its pens and notebooks.
    /// </summary>
    public class ApplicationDatabase
    {
        public List<PenModel> Pens { get; set; }
        public List<NotebookModel> Notebooks { get; set; }

        internal static T Read<T>(string file)
        {
            using (FileStream stream = File.OpenRead(file))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }

        internal static ApplicationDatabase Read(string dataFolder)
        {
            return Read<ApplicationDatabase>(Path.Combine(dataFolder, "application.lsed"));
        }
    }
}
