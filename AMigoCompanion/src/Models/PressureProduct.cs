/*
 * Maps the PressureProduct XML document for XmlSerializer and declares the base set of
 * pressure-model groups, each keeping its values as EquipmentType elements. The other pressure
 * models build on these classes. V3PressureProduct reuses ProductConfig, UserConfig,
 * FlowConfiguration, DisplayConfiguration, AnalogOutputConfig, TransducerConfig and NetworkConfig.
 * F4PressureProduct reuses ProductConfig, FlowSettings, AnalogOutputConfig, TransducerConfig and
 * NetworkConfig. Editing a class here therefore changes every format that uses it, and an element
 * missing from an input file leaves its property null.
 */
using System.Xml.Serialization;
using LanvoTor;

namespace BraretecInstrumentEepromModels3
{
    /// <summary>
    /// EEPROM model of the differential pressure products (OAM2B and DCAS), one group per EEPROM section.
    /// </summary>
    [XmlRoot(ElementName = "PressureProduct")]
    public class PressureProduct
    {
        [XmlElement(ElementName = "ProductConfig")]
        public ProductConfig ProductConfig { get; set; }

        [XmlElement(ElementName = "UserConfig")]
        public UserConfig UserConfig { get; set; }

        [XmlElement(ElementName = "FlowSettings")]
        public FlowSettings FlowSettings { get; set; }

        [XmlElement(ElementName = "FlowConfiguration")]
        public FlowConfiguration FlowConfiguration { get; set; }

        [XmlElement(ElementName = "DisplayConfiguration")]
        public DisplayConfiguration DisplayConfiguration { get; set; }

        [XmlElement(ElementName = "AnalogOutputConfig")]
        public AnalogOutputConfig AnalogOutputConfig { get; set; }

        [XmlElement(ElementName = "TransducerConfig")]
        public TransducerConfig TransducerConfig { get; set; }

        [XmlElement(ElementName = "NetworkConfig")]
        public NetworkConfig NetworkConfig { get; set; }
    }

    /// <summary>
    /// Used unchanged by all three pressure models, as are AnalogOutputConfig, TransducerConfig and
    /// NetworkConfig below, so their element sets match in every pressure file.
    /// </summary>
    [XmlRoot(ElementName = "ProductConfig")]
    public class ProductConfig
    {
        [XmlElement(ElementName = "EEPROMVersion")]
        public EquipmentType EEPROMVersion { get; set; }

        [XmlElement(ElementName = "EquipmentType")]
        public EquipmentType EquipmentType { get; set; }

        [XmlElement(ElementName = "HeaterInstalled")]
        public EquipmentType HeaterInstalled { get; set; }

        [XmlElement(ElementName = "WorkOrder")]
        public EquipmentType WorkOrder { get; set; }
    }

    /// <summary>
    /// Also the UserConfig of V3PressureProduct; F4PressureProduct uses its own class, which adds
    /// DeviceID, CustomID3 and CustomID4.
    /// </summary>
    [XmlRoot(ElementName = "UserConfig")]
    public class UserConfig
    {
        [XmlElement(ElementName = "CustomID1")]
        public EquipmentType CustomID1 { get; set; }

        [XmlElement(ElementName = "CustomID2")]
        public EquipmentType CustomID2 { get; set; }

        [XmlElement(ElementName = "Password")]
        public EquipmentType Password { get; set; }

        [XmlElement(ElementName = "IsPasswordBypassed")]
        public EquipmentType IsPasswordBypassed { get; set; }
    }

    /// <summary>
    /// Used as is by F4PressureProduct. V3PressureProduct uses the LanvoTor FlowSettings, which
    /// adds AreaUnits, PressureUnits and AtmPressureUnits after these five.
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
    }

    /// <summary>
    /// Laid out per channel: InletType, Area, DesignFlowMax, Lockdown and ProcessFilter appear with
    /// suffix 1 and again with suffix 2. F4PressureProduct replaces this group with a four-area
    /// version.
    /// </summary>
    [XmlRoot(ElementName = "FlowConfiguration")]
    public class FlowConfiguration
    {
        [XmlElement(ElementName = "InletType1")]
        public EquipmentType InletType1 { get; set; }

        [XmlElement(ElementName = "Area1Channel")]
        public EquipmentType Area1Channel { get; set; }

        [XmlElement(ElementName = "DesignFlowMax1Channel")]
        public EquipmentType DesignFlowMax1Channel { get; set; }

        [XmlElement(ElementName = "Lockdown1Channel")]
        public EquipmentType Lockdown1Channel { get; set; }

        [XmlElement(ElementName = "ProcessFilter1")]
        public EquipmentType ProcessFilter1 { get; set; }

        [XmlElement(ElementName = "InletType2")]
        public EquipmentType InletType2 { get; set; }

        [XmlElement(ElementName = "Area2Channel")]
        public EquipmentType Area2Channel { get; set; }

        [XmlElement(ElementName = "DesignFlowMax2Channel")]
        public EquipmentType DesignFlowMax2Channel { get; set; }

        [XmlElement(ElementName = "Lockdown2Channel")]
        public EquipmentType Lockdown2Channel { get; set; }

        [XmlElement(ElementName = "ProcessFilter2")]
        public EquipmentType ProcessFilter2 { get; set; }

        /// <summary>
        /// The inlet coefficient exponent and gain appear once, after both channels, rather than
        /// per channel.
        /// </summary>
        [XmlElement(ElementName = "InletCoeffExponent")]
        public EquipmentType InletCoeffExponent { get; set; }

        [XmlElement(ElementName = "InletCoeffGain")]
        public EquipmentType InletCoeffGain { get; set; }
    }

    /// <summary>
    /// Shared with V3PressureProduct. F4PressureProduct's DisplayConfiguration keeps the first
    /// three elements and drops the four line parameters.
    /// </summary>
    [XmlRoot(ElementName = "DisplayConfiguration")]
    public class DisplayConfiguration
    {
        [XmlElement(ElementName = "Brightness")]
        public EquipmentType Brightness { get; set; }

        [XmlElement(ElementName = "Timeout")]
        public EquipmentType Timeout { get; set; }

        [XmlElement(ElementName = "DisplayFilter")]
        public EquipmentType DisplayFilter { get; set; }

        [XmlElement(ElementName = "Line1Parameter")]
        public EquipmentType Line1Parameter { get; set; }

        [XmlElement(ElementName = "Line2Parameter")]
        public EquipmentType Line2Parameter { get; set; }

        [XmlElement(ElementName = "Line3Parameter")]
        public EquipmentType Line3Parameter { get; set; }

        [XmlElement(ElementName = "Line4Parameter")]
        public EquipmentType Line4Parameter { get; set; }
    }

    [XmlRoot(ElementName = "AnalogOutputConfig")]
    public class AnalogOutputConfig
    {
        /// <summary>
        /// A single Mode element sits beside Device1Params through Device4Params. The G5 models'
        /// AnalogOutputConfig has a different element set, and XmlSerializer rejects a graph
        /// containing both classes because they share the XML type name AnalogOutputConfig.
        /// </summary>
        [XmlElement(ElementName = "Mode")]
        public EquipmentType Mode { get; set; }

        [XmlElement(ElementName = "Device1Params")]
        public EquipmentType Device1Params { get; set; }

        [XmlElement(ElementName = "Device2Params")]
        public EquipmentType Device2Params { get; set; }

        [XmlElement(ElementName = "Device3Params")]
        public EquipmentType Device3Params { get; set; }

        [XmlElement(ElementName = "Device4Params")]
        public EquipmentType Device4Params { get; set; }
    }

    /// <summary>
    /// Four numbered span elements in one class, used by all three pressure models whether their
    /// flow groups have two channels or four.
    /// </summary>
    [XmlRoot(ElementName = "TransducerConfig")]
    public class TransducerConfig
    {
        [XmlElement(ElementName = "Transducer1Span")]
        public EquipmentType Transducer1Span { get; set; }

        [XmlElement(ElementName = "Transducer2Span")]
        public EquipmentType Transducer2Span { get; set; }

        [XmlElement(ElementName = "Transducer3Span")]
        public EquipmentType Transducer3Span { get; set; }

        [XmlElement(ElementName = "Transducer4Span")]
        public EquipmentType Transducer4Span { get; set; }
    }

    /// <summary>
    /// Baud and Parity are the only element names it shares with the
    /// BraretecInstrumentEepromModels1 NetworkConfig.
    /// </summary>
    [XmlRoot(ElementName = "NetworkConfig")]
    public class NetworkConfig
    {
        [XmlElement(ElementName = "Type")]
        public EquipmentType Type { get; set; }

        [XmlElement(ElementName = "Addr")]
        public EquipmentType Addr { get; set; }

        [XmlElement(ElementName = "Baud")]
        public EquipmentType Baud { get; set; }

        [XmlElement(ElementName = "Parity")]
        public EquipmentType Parity { get; set; }

        [XmlElement(ElementName = "MaxMasters")]
        public EquipmentType MaxMasters { get; set; }

        [XmlElement(ElementName = "InstanceID")]
        public EquipmentType InstanceID { get; set; }
    }
}
