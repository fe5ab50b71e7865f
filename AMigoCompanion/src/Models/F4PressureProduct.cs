/*
 * Maps the F4PressureProduct XML document for XmlSerializer and declares the groups that differ
 * from the BraretecInstrumentEepromModels3 ones, keeping every value as EquipmentType.
 * ProductConfig, FlowSettings, AnalogOutputConfig, TransducerConfig and NetworkConfig come from
 * BraretecInstrumentEepromModels3. UserConfig, FlowConfiguration, DisplayConfiguration,
 * ProcessTempOption and AtmPressTempCorrections bind to the classes below. ProcessTempOption and
 * AtmPressTempCorrections are also used by the V3PressureProduct model, so a change to either
 * alters both formats. Elements missing from the input deserialize to null properties.
 */
using System.Xml.Serialization;
using LanvoTor;

namespace BraretecInstrumentEepromModels5
{
    /// <summary>
    /// EEPROM model of the four-channel pressure station (Fan4). The groups it has in common with
    /// the OAM2B model are that model's classes.
    /// </summary>
    [XmlRoot(ElementName = "F4PressureProduct")]
    public class F4PressureProduct
    {
        /// <summary>
        /// Shared with PressureProduct and V3PressureProduct. A new element added to ProductConfig
        /// appears in all three formats, and older files that lack it leave it null.
        /// </summary>
        [XmlElement(ElementName = "ProductConfig")]
        public BraretecInstrumentEepromModels3.ProductConfig ProductConfig { get; set; }

        /// <summary>
        /// Unqualified names resolve to this namespace first. UserConfig, FlowConfiguration and
        /// DisplayConfiguration here are therefore the local classes, not the same-named
        /// BraretecInstrumentEepromModels3 ones, and qualifying them would change the elements read
        /// and written.
        /// </summary>
        [XmlElement(ElementName = "UserConfig")]
        public UserConfig UserConfig { get; set; }

        /// <summary>
        /// This is the BraretecInstrumentEepromModels3 version with five unit and condition
        /// elements, not the LanvoTor one that adds area and pressure units.
        /// </summary>
        [XmlElement(ElementName = "FlowSettings")]
        public BraretecInstrumentEepromModels3.FlowSettings FlowSettings { get; set; }

        [XmlElement(ElementName = "FlowConfiguration")]
        public FlowConfiguration FlowConfiguration { get; set; }

        [XmlElement(ElementName = "DisplayConfiguration")]
        public DisplayConfiguration DisplayConfiguration { get; set; }

        [XmlElement(ElementName = "AnalogOutputConfig")]
        public BraretecInstrumentEepromModels3.AnalogOutputConfig AnalogOutputConfig { get; set; }

        [XmlElement(ElementName = "TransducerConfig")]
        public BraretecInstrumentEepromModels3.TransducerConfig TransducerConfig { get; set; }

        [XmlElement(ElementName = "NetworkConfig")]
        public BraretecInstrumentEepromModels3.NetworkConfig NetworkConfig { get; set; }

        [XmlElement(ElementName = "ProcessTempOption")]
        public ProcessTempOption ProcessTempOption { get; set; }

        [XmlElement(ElementName = "AtmPressTempCorrections")]
        public AtmPressTempCorrections AtmPressTempCorrections { get; set; }
    }

    /// <summary>
    /// Adds DeviceID, CustomID3 and CustomID4 to the two custom IDs, password and bypass flag found
    /// in the BraretecInstrumentEepromModels3 UserConfig.
    /// </summary>
    [XmlRoot(ElementName = "UserConfig")]
    public class UserConfig
    {
        [XmlElement(ElementName = "DeviceID")]
        public EquipmentType DeviceID { get; set; }

        [XmlElement(ElementName = "CustomID1")]
        public EquipmentType CustomID1 { get; set; }

        [XmlElement(ElementName = "CustomID2")]
        public EquipmentType CustomID2 { get; set; }

        [XmlElement(ElementName = "CustomID3")]
        public EquipmentType CustomID3 { get; set; }

        [XmlElement(ElementName = "CustomID4")]
        public EquipmentType CustomID4 { get; set; }

        [XmlElement(ElementName = "Password")]
        public EquipmentType Password { get; set; }

        [XmlElement(ElementName = "IsPasswordBypassed")]
        public EquipmentType IsPasswordBypassed { get; set; }
    }

    /// <summary>
    /// Unlike the two-channel BraretecInstrumentEepromModels3 group, this one has a single
    /// InletType1, Lockdown1Channel and ProcessFilter1. It has four each of the Area, DesignFlowMax
    /// and GroupFans elements, numbered 1 to 4.
    /// </summary>
    [XmlRoot(ElementName = "FlowConfiguration")]
    public class FlowConfiguration
    {
        [XmlElement(ElementName = "InletType1")]
        public EquipmentType InletType1 { get; set; }

        [XmlElement(ElementName = "SystemMaxFlow")]
        public EquipmentType SystemMaxFlow { get; set; }

        [XmlElement(ElementName = "Area1Channel")]
        public EquipmentType Area1Channel { get; set; }

        [XmlElement(ElementName = "Area2Channel")]
        public EquipmentType Area2Channel { get; set; }

        [XmlElement(ElementName = "Area3Channel")]
        public EquipmentType Area3Channel { get; set; }

        [XmlElement(ElementName = "Area4Channel")]
        public EquipmentType Area4Channel { get; set; }

        [XmlElement(ElementName = "DesignFlowMax1Channel")]
        public EquipmentType DesignFlowMax1Channel { get; set; }

        [XmlElement(ElementName = "DesignFlowMax2Channel")]
        public EquipmentType DesignFlowMax2Channel { get; set; }

        [XmlElement(ElementName = "DesignFlowMax3Channel")]
        public EquipmentType DesignFlowMax3Channel { get; set; }

        [XmlElement(ElementName = "DesignFlowMax4Channel")]
        public EquipmentType DesignFlowMax4Channel { get; set; }

        [XmlElement(ElementName = "Group1Fans")]
        public EquipmentType Group1Fans { get; set; }

        [XmlElement(ElementName = "Group2Fans")]
        public EquipmentType Group2Fans { get; set; }

        [XmlElement(ElementName = "Group3Fans")]
        public EquipmentType Group3Fans { get; set; }

        [XmlElement(ElementName = "Group4Fans")]
        public EquipmentType Group4Fans { get; set; }

        [XmlElement(ElementName = "InletCoeffExponent")]
        public EquipmentType InletCoeffExponent { get; set; }

        [XmlElement(ElementName = "InletCoeffGain")]
        public EquipmentType InletCoeffGain { get; set; }

        [XmlElement(ElementName = "Lockdown1Channel")]
        public EquipmentType Lockdown1Channel { get; set; }

        [XmlElement(ElementName = "ProcessFilter1")]
        public EquipmentType ProcessFilter1 { get; set; }
    }

    /// <summary>
    /// Keeps only brightness, timeout and display filter; the BraretecInstrumentEepromModels3
    /// DisplayConfiguration also carries four line parameter elements.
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
    }

    [XmlRoot(ElementName = "ProcessTempOption")]
    public class ProcessTempOption
    {
        [XmlElement(ElementName = "IsEnabled")]
        public EquipmentType IsEnabled { get; set; }

        [XmlElement(ElementName = "ProcessTemperature")]
        public EquipmentType ProcessTemperature { get; set; }
    }

    [XmlRoot(ElementName = "AtmPressTempCorrections")]
    public class AtmPressTempCorrections
    {
        [XmlElement(ElementName = "AtmPressCoeffs")]
        public EquipmentType AtmPressCoeffs { get; set; }

        [XmlElement(ElementName = "RTDCoeffs")]
        public EquipmentType RTDCoeffs { get; set; }
    }
}
