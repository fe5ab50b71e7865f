/*
 * This is the XmlSerializer shape for a ControlSetup element: ControlType, Include and Const are
 * string attributes, and ControlTitles and ControlArrayTitles are child elements. An absent
 * attribute or child leaves its property null.
 */
using System.Xml.Serialization;

namespace LanvoTor
{
    [XmlRoot(ElementName = "ControlSetup")]
    public class ControlSetup
    {
        [XmlElement(ElementName = "ControlTitles")]
        public ControlTitles ControlTitles { get; set; }

        [XmlAttribute(AttributeName = "ControlType")]
        public string ControlType { get; set; }

        [XmlAttribute(AttributeName = "Include")]
        public string Include { get; set; }

        [XmlAttribute(AttributeName = "Const")]
        public string Const { get; set; }

        [XmlElement(ElementName = "ControlArrayTitles")]
        public ControlArrayTitles ControlArrayTitles { get; set; }
    }
}
