/*
 * Maps one DataGridControl element whose type, value and cellname attributes fill three string
 * properties; an absent attribute leaves its property null.
 */
using System.Xml.Serialization;

namespace LanvoTor
{
    [XmlRoot(ElementName = "DataGridControl")]
    public class DataGridControl
    {
        [XmlAttribute(AttributeName = "type")]
        public string Type { get; set; }

        [XmlAttribute(AttributeName = "value")]
        public string Value { get; set; }

        [XmlAttribute(AttributeName = "cellname")]
        public string Cellname { get; set; }
    }
}
