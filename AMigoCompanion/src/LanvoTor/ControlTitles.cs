/*
 * Each direct <string> child element becomes one String list entry, in document order.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace LanvoTor
{
    [XmlRoot(ElementName = "ControlTitles")]
    public class ControlTitles
    {
        [XmlElement(ElementName = "string")]
        public List<string> String { get; set; }
    }
}
