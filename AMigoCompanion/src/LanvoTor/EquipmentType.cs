/*
 * This is the XmlSerializer shape for an EquipmentType element holding one ControlSetup child.
 * Every attribute, including stringlength, min and max, is kept as unparsed text, so callers
 * convert and range-check the numbers themselves; absent attributes stay null.
 */
using System.Xml.Serialization;

namespace LanvoTor
{
    [XmlRoot(ElementName = "EquipmentType")]
    public class EquipmentType
    {
        [XmlElement(ElementName = "ControlSetup")]
        public ControlSetup ControlSetup { get; set; }

        [XmlAttribute(AttributeName = "type")]
        public string Type { get; set; }

        [XmlAttribute(AttributeName = "stringlength")]
        public string Stringlength { get; set; }

        [XmlAttribute(AttributeName = "value")]
        public string Value { get; set; }

        [XmlAttribute(AttributeName = "min")]
        public string Min { get; set; }

        [XmlAttribute(AttributeName = "max")]
        public string Max { get; set; }

        [XmlAttribute(AttributeName = "cellname")]
        public string Cellname { get; set; }
    }
}
