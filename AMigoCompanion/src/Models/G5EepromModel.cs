/*
 * Maps the single-channel G5EepromModel XML document for XmlSerializer and declares its groups,
 * each holding its values as EquipmentType elements. These classes are also the building blocks of
 * G5DualProduct. That model uses SystemConfig, CompensationConfig, the three units groups,
 * AlarmConfig, AveragFilterConfig, AnalogOutputConfig and NetworkConfig directly, twice where it
 * has two channels, and supplies its own UserConfig, DisplayConfig and FlowConfig. A change to a
 * shared class therefore changes both formats. Properties for elements absent from the input stay
 * null after deserialization.
 */
using System.Xml.Serialization;
using LanvoTor;

namespace BraretecInstrumentEepromModels1
{
    [XmlRoot(ElementName = "G5EepromModel")]
    public class G5EepromModel
    {
        [XmlElement(ElementName = "SystemConfig")]
        public SystemConfig SystemConfig { get; set; }

        [XmlElement(ElementName = "UserConfig")]
        public UserConfig UserConfig { get; set; }

        [XmlElement(ElementName = "CompensationConfig")]
        public CompensationConfig CompensationConfig { get; set; }

        [XmlElement(ElementName = "UnitSystemConfig")]
        public UnitSystemConfig UnitSystemConfig { get; set; }

        [XmlElement(ElementName = "VelocityUnitsConfig")]
        public VelocityUnitsConfig VelocityUnitsConfig { get; set; }

        [XmlElement(ElementName = "FlowUnitsConfig")]
        public FlowUnitsConfig FlowUnitsConfig { get; set; }

        [XmlElement(ElementName = "AlarmConfig")]
        public AlarmConfig AlarmConfig { get; set; }

        [XmlElement(ElementName = "DisplayConfig")]
        public DisplayConfig DisplayConfig { get; set; }

        [XmlElement(ElementName = "FlowConfig")]
        public FlowConfig FlowConfig { get; set; }

        [XmlElement(ElementName = "AveragFilterConfig")]
        public AveragFilterConfig AveragFilterConfig { get; set; }

        [XmlElement(ElementName = "AnalogOutputConfig")]
        public AnalogOutputConfig AnalogOutputConfig { get; set; }

        [XmlElement(ElementName = "NetworkConfig")]
        public NetworkConfig NetworkConfig { get; set; }
    }

    /// <summary>
    /// Used unchanged by G5DualProduct as SystemConfig1 and SystemConfig2, so any element added
    /// here appears once per channel there.
    /// </summary>
    [XmlRoot(ElementName = "SystemConfig")]
    public class SystemConfig
    {
        [XmlElement(ElementName = "EEPromVersion")]
        public EquipmentType EEPromVersion { get; set; }

        [XmlElement(ElementName = "NumberOfProbes")]
        public EquipmentType NumberOfProbes { get; set; }

        [XmlElement(ElementName = "NumberOfSensors")]
        public EquipmentType NumberOfSensors { get; set; }

        [XmlElement(ElementName = "WorkOrder")]
        public EquipmentType WorkOrder { get; set; }
    }

    /// <summary>
    /// The single-customer form only; G5DualProduct uses its own UserConfig with two customer IDs
    /// instead of this one.
    /// </summary>
    [XmlRoot(ElementName = "UserConfig")]
    public class UserConfig
    {
        [XmlElement(ElementName = "CustomerID")]
        public EquipmentType CustomerID { get; set; }

        [XmlElement(ElementName = "IsPwdBypassed")]
        public EquipmentType IsPwdBypassed { get; set; }

        [XmlElement(ElementName = "Password")]
        public EquipmentType Password { get; set; }
    }

    [XmlRoot(ElementName = "CompensationConfig")]
    public class CompensationConfig
    {
        [XmlElement(ElementName = "Conditions")]
        public EquipmentType Conditions { get; set; }

        [XmlElement(ElementName = "Elevation")]
        public EquipmentType Elevation { get; set; }
    }

    /// <summary>
    /// UnitSystemConfig, VelocityUnitsConfig and FlowUnitsConfig each wrap one element. Both units
    /// groups name their element Units, which XmlSerializer keeps apart because the parent element
    /// names differ.
    /// </summary>
    [XmlRoot(ElementName = "UnitSystemConfig")]
    public class UnitSystemConfig
    {
        [XmlElement(ElementName = "UnitSystem")]
        public EquipmentType UnitSystem { get; set; }
    }

    [XmlRoot(ElementName = "VelocityUnitsConfig")]
    public class VelocityUnitsConfig
    {
        [XmlElement(ElementName = "Units")]
        public EquipmentType Units { get; set; }
    }

    [XmlRoot(ElementName = "FlowUnitsConfig")]
    public class FlowUnitsConfig
    {
        [XmlElement(ElementName = "Units")]
        public EquipmentType Units { get; set; }
    }

    /// <summary>
    /// One alarm per instance; G5DualProduct holds AlarmConfig1 and AlarmConfig2, each with its own
    /// parameter and limits.
    /// </summary>
    [XmlRoot(ElementName = "AlarmConfig")]
    public class AlarmConfig
    {
        [XmlElement(ElementName = "ParamToAlarmOn")]
        public EquipmentType ParamToAlarmOn { get; set; }

        [XmlElement(ElementName = "LowerLimit")]
        public EquipmentType LowerLimit { get; set; }

        [XmlElement(ElementName = "UpperLimit")]
        public EquipmentType UpperLimit { get; set; }
    }

    /// <summary>
    /// Has CustText2 but no CustText1. G5DualProduct does not use this class; its own DisplayConfig
    /// carries both.
    /// </summary>
    [XmlRoot(ElementName = "DisplayConfig")]
    public class DisplayConfig
    {
        [XmlElement(ElementName = "Brightness")]
        public EquipmentType Brightness { get; set; }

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

    /// <summary>
    /// Single-channel flow geometry without Width; the two-channel model uses its own FlowConfig,
    /// which adds it.
    /// </summary>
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

        [XmlElement(ElementName = "NumbearOfInlets")]
        public EquipmentType NumbearOfInlets { get; set; }
    }

    /// <summary>
    /// Shared by both models. G5DualProduct holds one per channel, so each channel keeps its own
    /// display and process filter values.
    /// </summary>
    [XmlRoot(ElementName = "AveragFilterConfig")]
    public class AveragFilterConfig
    {
        [XmlElement(ElementName = "DisplayFilterParam")]
        public EquipmentType DisplayFilterParam { get; set; }

        [XmlElement(ElementName = "ProcessFilterParam")]
        public EquipmentType ProcessFilterParam { get; set; }
    }

    /// <summary>
    /// Lockdown flag and value, two output parameters and an output type. G5DualProduct uses this
    /// class per channel as AnalogOutputConfig1 and AnalogOutputConfig2.
    /// </summary>
    [XmlRoot(ElementName = "AnalogOutputConfig")]
    public class AnalogOutputConfig
    {
        [XmlElement(ElementName = "IsLockDownEnable")]
        public EquipmentType IsLockDownEnable { get; set; }

        [XmlElement(ElementName = "LockdownValue")]
        public EquipmentType LockdownValue { get; set; }

        [XmlElement(ElementName = "Output1Param")]
        public EquipmentType Output1Param { get; set; }

        [XmlElement(ElementName = "Output2Param")]
        public EquipmentType Output2Param { get; set; }

        [XmlElement(ElementName = "OutputType")]
        public EquipmentType OutputType { get; set; }
    }

    /// <summary>
    /// Has DeviceID, DeviceName, MSTPMac, MSTPMaxMaster and NetworkType, where the pressure models'
    /// NetworkConfig has Type, Addr, MaxMasters and InstanceID. The two classes are not
    /// interchangeable in XML.
    /// </summary>
    [XmlRoot(ElementName = "NetworkConfig")]
    public class NetworkConfig
    {
        [XmlElement(ElementName = "Baud")]
        public EquipmentType Baud { get; set; }

        [XmlElement(ElementName = "DeviceID")]
        public EquipmentType DeviceID { get; set; }

        [XmlElement(ElementName = "DeviceName")]
        public EquipmentType DeviceName { get; set; }

        [XmlElement(ElementName = "MSTPMac")]
        public EquipmentType MSTPMac { get; set; }

        [XmlElement(ElementName = "MSTPMaxMaster")]
        public EquipmentType MSTPMaxMaster { get; set; }

        [XmlElement(ElementName = "NetworkType")]
        public EquipmentType NetworkType { get; set; }

        [XmlElement(ElementName = "Parity")]
        public EquipmentType Parity { get; set; }
    }
}
