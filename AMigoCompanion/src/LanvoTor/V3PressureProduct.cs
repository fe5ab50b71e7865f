/*
 * Maps a V3PressureProduct XML document onto typed groups for XmlSerializer, each property bound
 * to a fixed element name. Most groups reuse the classes of BraretecInstrumentEepromModels3 and
 * BraretecInstrumentEepromModels5. FlowSettings, AutoZeroConfig and RhCorrection are declared
 * here, and every value in them is an EquipmentType. An element absent from the input leaves its
 * property null, so code reading a loaded object must check each group before use. Element names
 * are compared exactly, so renaming a property is harmless but changing an ElementName breaks
 * existing files.
 */
using System.Xml.Serialization;

namespace LanvoTor
{
    /// <summary>
    /// EEPROM model of the Veltron 3 differential pressure product, one group per EEPROM section.
    /// </summary>
    [XmlRoot(ElementName = "V3PressureProduct")]
    public class V3PressureProduct
    {
        [XmlElement(ElementName = "ProductConfig")]
        public BraretecInstrumentEepromModels3.ProductConfig ProductConfig { get; set; }

        [XmlElement(ElementName = "UserConfig")]
        public BraretecInstrumentEepromModels3.UserConfig UserConfig { get; set; }

        /// <summary>
        /// This name is unqualified, so it binds to the FlowSettings declared below in this
        /// namespace. The BraretecInstrumentEepromModels3 class of the same name lacks the area,
        /// pressure and atmospheric pressure unit elements.
        /// </summary>
        [XmlElement(ElementName = "FlowSettings")]
        public FlowSettings FlowSettings { get; set; }

        [XmlElement(ElementName = "FlowConfiguration")]
        public BraretecInstrumentEepromModels3.FlowConfiguration FlowConfiguration { get; set; }

        [XmlElement(ElementName = "DisplayConfiguration")]
        public BraretecInstrumentEepromModels3.DisplayConfiguration DisplayConfiguration { get; set; }

        [XmlElement(ElementName = "AnalogOutputConfig")]
        public BraretecInstrumentEepromModels3.AnalogOutputConfig AnalogOutputConfig { get; set; }

        [XmlElement(ElementName = "TransducerConfig")]
        public BraretecInstrumentEepromModels3.TransducerConfig TransducerConfig { get; set; }

        [XmlElement(ElementName = "AutoZeroConfig")]
        public AutoZeroConfig AutoZeroConfig { get; set; }

        [XmlElement(ElementName = "NetworkConfig")]
        public BraretecInstrumentEepromModels3.NetworkConfig NetworkConfig { get; set; }

        [XmlElement(ElementName = "RhCorrection")]
        public RhCorrection RhCorrection { get; set; }

        /// <summary>
        /// Taken from BraretecInstrumentEepromModels5 while the other shared groups come from
        /// BraretecInstrumentEepromModels3. Each group name maps to just one class here, because
        /// XmlSerializer refuses a graph in which two classes share an XML type name and namespace.
        /// </summary>
        [XmlElement(ElementName = "ProcessTempOption")]
        public BraretecInstrumentEepromModels5.ProcessTempOption ProcessTempOption { get; set; }

        [XmlElement(ElementName = "AtmPressTempCorrections")]
        public BraretecInstrumentEepromModels5.AtmPressTempCorrections AtmPressTempCorrections { get; set; }
    }

    /// <summary>
    /// Superset of the BraretecInstrumentEepromModels3 FlowSettings: the same five elements plus
    /// AreaUnits, PressureUnits and AtmPressureUnits.
    /// </summary>
    [XmlRoot(ElementName = "FlowSettings")]
    public class FlowSettings
    {
        [XmlElement(ElementName = "UnitsSystem")]
        public EquipmentType UnitsSystem { get; set; }

        [XmlElement(ElementName = "Conditions")]
        public EquipmentType Conditions { get; set; }

        [XmlElement(ElementName = "SiteElevation")]
        public EquipmentType SiteElevation { get; set; }

        [XmlElement(ElementName = "FlowUnits")]
        public EquipmentType FlowUnits { get; set; }

        [XmlElement(ElementName = "VelocityUnits")]
        public EquipmentType VelocityUnits { get; set; }

        [XmlElement(ElementName = "AreaUnits")]
        public EquipmentType AreaUnits { get; set; }

        [XmlElement(ElementName = "PressureUnits")]
        public EquipmentType PressureUnits { get; set; }

        [XmlElement(ElementName = "AtmPressureUnits")]
        public EquipmentType AtmPressureUnits { get; set; }
    }

    [XmlRoot(ElementName = "AutoZeroConfig")]
    public class AutoZeroConfig
    {
        [XmlElement(ElementName = "AutoZeroEnabled")]
        public EquipmentType AutoZeroEnabled { get; set; }

        [XmlElement(ElementName = "AutoZeroPeriod")]
        public EquipmentType AutoZeroPeriod { get; set; }
    }

    [XmlRoot(ElementName = "RhCorrection")]
    public class RhCorrection
    {
        [XmlElement(ElementName = "Application")]
        public EquipmentType Application { get; set; }

        [XmlElement(ElementName = "Zone")]
        public EquipmentType Zone { get; set; }

        [XmlElement(ElementName = "RelativeHumidityLow")]
        public EquipmentType RelativeHumidityLow { get; set; }

        [XmlElement(ElementName = "RelativeHumidityHigh")]
        public EquipmentType RelativeHumidityHigh { get; set; }
    }
}
