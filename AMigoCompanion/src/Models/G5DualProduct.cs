/*
 * Maps the G5DualProduct XML document, a two-channel layout built on the
 * BraretecInstrumentEepromModels1 groups. System, alarm, flow, averaging filter and analog output
 * settings appear twice, with suffixes 1 and 2. User, compensation, unit, display and network
 * settings appear once. The UserConfig, DisplayConfig and FlowConfig declared here extend their
 * BraretecInstrumentEepromModels1 namesakes, and the unqualified properties bind to these local
 * classes. Every value is an EquipmentType, and an element missing from the input leaves its
 * property null.
 */
using System.Xml.Serialization;
using LanvoTor;

namespace BraretecInstrumentEepromModels2
{
    [XmlRoot(ElementName = "G5DualProduct")]
    public class G5DualProduct
    {
        /// <summary>
        /// The numeric suffix exists only in the element name. Both members of each pair share one
        /// class, so the two channels always have identical element sets.
        /// </summary>
        [XmlElement(ElementName = "SystemConfig1")]
        public BraretecInstrumentEepromModels1.SystemConfig SystemConfig1 { get; set; }

        [XmlElement(ElementName = "SystemConfig2")]
        public BraretecInstrumentEepromModels1.SystemConfig SystemConfig2 { get; set; }

        /// <summary>
        /// Unqualified, so it binds to this namespace's UserConfig rather than the
        /// BraretecInstrumentEepromModels1 one, which has a single CustomerID.
        /// </summary>
        [XmlElement(ElementName = "UserConfig")]
        public UserConfig UserConfig { get; set; }

        [XmlElement(ElementName = "CompensationConfig")]
        public BraretecInstrumentEepromModels1.CompensationConfig CompensationConfig { get; set; }

        [XmlElement(ElementName = "UnitSystemConfig")]
        public BraretecInstrumentEepromModels1.UnitSystemConfig UnitSystemConfig { get; set; }

        [XmlElement(ElementName = "VelocityUnitsConfig")]
        public BraretecInstrumentEepromModels1.VelocityUnitsConfig VelocityUnitsConfig { get; set; }

        [XmlElement(ElementName = "FlowUnitsConfig")]
        public BraretecInstrumentEepromModels1.FlowUnitsConfig FlowUnitsConfig { get; set; }

        [XmlElement(ElementName = "AlarmConfig1")]
        public BraretecInstrumentEepromModels1.AlarmConfig AlarmConfig1 { get; set; }

        [XmlElement(ElementName = "AlarmConfig2")]
        public BraretecInstrumentEepromModels1.AlarmConfig AlarmConfig2 { get; set; }

        [XmlElement(ElementName = "DisplayConfig")]
        public DisplayConfig DisplayConfig { get; set; }

        /// <summary>
        /// Both flow channels use the local FlowConfig, which includes Width, rather than the
        /// BraretecInstrumentEepromModels1 version without it.
        /// </summary>
        [XmlElement(ElementName = "FlowConfig1")]
        public FlowConfig FlowConfig1 { get; set; }

        [XmlElement(ElementName = "FlowConfig2")]
        public FlowConfig FlowConfig2 { get; set; }

        [XmlElement(ElementName = "AveragFilterConfig1")]
        public BraretecInstrumentEepromModels1.AveragFilterConfig AveragFilterConfig1 { get; set; }

        [XmlElement(ElementName = "AveragFilterConfig2")]
        public BraretecInstrumentEepromModels1.AveragFilterConfig AveragFilterConfig2 { get; set; }

        [XmlElement(ElementName = "AnalogOutputConfig1")]
        public BraretecInstrumentEepromModels1.AnalogOutputConfig AnalogOutputConfig1 { get; set; }

        [XmlElement(ElementName = "AnalogOutputConfig2")]
        public BraretecInstrumentEepromModels1.AnalogOutputConfig AnalogOutputConfig2 { get; set; }

        [XmlElement(ElementName = "NetworkConfig")]
        public BraretecInstrumentEepromModels1.NetworkConfig NetworkConfig { get; set; }
    }

    /// <summary>
    /// Replaces the single CustomerID of BraretecInstrumentEepromModels1 with CustomerID1 and
    /// CustomerID2; the password and bypass elements are the same.
    /// </summary>
    [XmlRoot(ElementName = "UserConfig")]
    public class UserConfig
    {
        [XmlElement(ElementName = "CustomerID1")]
        public EquipmentType CustomerID1 { get; set; }

        [XmlElement(ElementName = "CustomerID2")]
        public EquipmentType CustomerID2 { get; set; }

        [XmlElement(ElementName = "IsPwdBypassed")]
        public EquipmentType IsPwdBypassed { get; set; }

        [XmlElement(ElementName = "Password")]
        public EquipmentType Password { get; set; }
    }

    /// <summary>
    /// Matches the BraretecInstrumentEepromModels1 DisplayConfig, with an added CustText1 element.
    /// </summary>
    [XmlRoot(ElementName = "DisplayConfig")]
    public class DisplayConfig
    {
        [XmlElement(ElementName = "Brightness")]
        public EquipmentType Brightness { get; set; }

        [XmlElement(ElementName = "CustText1")]
        public EquipmentType CustText1 { get; set; }

        [XmlElement(ElementName = "CustText2")]
        public EquipmentType CustText2 { get; set; }

        [XmlElement(ElementName = "InactivityTimeout")]
        public EquipmentType InactivityTimeout { get; set; }

        [XmlElement(ElementName = "Line1Param")]
        public EquipmentType Line1Param { get; set; }

        [XmlElement(ElementName = "Line2Param")]
        public EquipmentType Line2Param { get; set; }

        [XmlElement(ElementName = "Line3Param")]
        public EquipmentType Line3Param { get; set; }

        [XmlElement(ElementName = "Line4Param")]
        public EquipmentType Line4Param { get; set; }
    }

    [XmlRoot(ElementName = "FlowConfig")]
    public class FlowConfig
    {
        [XmlElement(ElementName = "Diameter")]
        public EquipmentType Diameter { get; set; }

        [XmlElement(ElementName = "DuctShape")]
        public EquipmentType DuctShape { get; set; }

        [XmlElement(ElementName = "DuctType")]
        public EquipmentType DuctType { get; set; }

        [XmlElement(ElementName = "Height")]
        public EquipmentType Height { get; set; }

        [XmlElement(ElementName = "MaxFlow")]
        public EquipmentType MaxFlow { get; set; }

        /// <summary>
        /// Element names are matched character for character. This spelling is part of the file
        /// format and must stay exactly as written in both FlowConfig classes.
        /// </summary>
        [XmlElement(ElementName = "NumbearOfInlets")]
        public EquipmentType NumbearOfInlets { get; set; }

        [XmlElement(ElementName = "Width")]
        public EquipmentType Width { get; set; }
    }
}
