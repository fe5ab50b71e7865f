/*
 * Maps a ControlArrayTitles XML root whose DataGridControl children repeat directly beneath it,
 * with no wrapping list element.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace LanvoTor
{
    [XmlRoot(ElementName = "ControlArrayTitles")]
    public class ControlArrayTitles
    {
        [XmlElement(ElementName = "DataGridControl")]
        public List<DataGridControl> DataGridControl { get; set; }
    }
}
