/*
 * XML-serialisable model of a bill of materials: a root "bom" element with a version attribute,
 * plus repeated "file" elements that each carry name, subject and signature attributes.
 */
namespace com.Quabenor.Desktop.Updates
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;

    [XmlRoot("bom")]
    public class BillOfMaterials
    {
        public BillOfMaterials()
        {
            this.Version = "1.0";
        }

        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlElement("file")]
        public List<BillOfMaterialsFileEntry> FileList { get; set; }
    }

    public class BillOfMaterialsFileEntry
    {
        public BillOfMaterialsFileEntry()
        {
            // Subject and Signature start empty rather than null, while Name is left null.
            Subject = "";
            Signature = "";
        }

        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlAttribute("subject")]
        public string Subject { get; set; }

        [XmlAttribute("signature")]
        public string Signature { get; set; }
    }
}
