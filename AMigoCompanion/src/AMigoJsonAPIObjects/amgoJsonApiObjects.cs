/*
 * Newtonsoft.Json data classes for one instrument record. BraretecInstrument carries an
 * OperatingConditions, a BaseInstrument and one list per model (Dp2, G5, Oam2B, V3, F4), and Oam2B
 * and V3 each nest a DPInlineInletType. The classes only hold values and have no constructors,
 * defaults or validation. Range checks, unit codes and agreement between the various InstrumentId
 * values are left to the code that fills or reads them. Members that share a name across the model
 * classes do not always share a type, so code written for one model cannot be reused on another
 * unchanged.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Xml.Serialization;

namespace AMigoJsonAPIObjects
{
    /// <summary>
    /// Every member except UnitSystem is a non-nullable value type. An absent key leaves 0 or
    /// false, but a JSON null for such a key makes Newtonsoft throw instead of storing a default.
    /// </summary>
    public class OperatingConditions
    {
        [JsonProperty("ProjectDetailsId")]
        public int ProjectDetailsId { get; set; }

        [JsonProperty("ProjectId")]
        public int ProjectId { get; set; }

        [JsonProperty("Elevation")]
        public int Elevation { get; set; }

        /// <summary>
        /// UnitSystem is free text, while the per-quantity unit choices further down are int codes,
        /// and nothing here keeps the two consistent.
        /// </summary>
        [JsonProperty("UnitSystem")]
        public string UnitSystem { get; set; }

        /// <summary>
        /// This is the normal value with its Max and Min bounds. Nothing enforces Min &lt;= normal
        /// &lt;= Max, so, for example, Min 2.0 with Max 1.0 deserializes without error.
        /// </summary>
        [JsonProperty("DuctStaticPressure")]
        public double DuctStaticPressure { get; set; }

        [JsonProperty("DuctStaticPressMax")]
        public double DuctStaticPressMax { get; set; }

        [JsonProperty("DuctStaticPressMin")]
        public double DuctStaticPressMin { get; set; }

        [JsonProperty("DensityCompensation")]
        public bool DensityCompensation { get; set; }

        [JsonProperty("InstrumentId")]
        public int InstrumentId { get; set; }

        /// <summary>
        /// Air temperature follows the same normal, max and min pattern as duct pressure, and is
        /// just as unchecked.
        /// </summary>
        [JsonProperty("AirTempNormal")]
        public double AirTempNormal { get; set; }

        [JsonProperty("AirTempMax")]
        public double AirTempMax { get; set; }

        [JsonProperty("AirTempMin")]
        public double AirTempMin { get; set; }

        /// <summary>
        /// Unit selections travel as bare int codes. These classes hold no table from code to unit,
        /// so a value has to be passed on unchanged rather than reinterpreted.
        /// </summary>
        [JsonProperty("AreaUnits")]
        public int AreaUnits { get; set; }

        [JsonProperty("FlowUnits")]
        public int FlowUnits { get; set; }

        [JsonProperty("VelocityUnits")]
        public int VelocityUnits { get; set; }

        [JsonProperty("PressureUnits")]
        public int PressureUnits { get; set; }

        [JsonProperty("AtmPressureUnits")]
        public int AtmPressureUnits { get; set; }
    }

    /// <summary>
    /// Base settings shared by every model. The model-specific lists in BraretecInstrument link
    /// back to it through InstrumentId.
    /// </summary>
    public class BaseInstrument
    {
        /// <summary>
        /// The model entries point back to this id. An absent key also yields 0, so an id of 0
        /// cannot tell a missing value from a real one.
        /// </summary>
        [JsonProperty("InstrumentId")]
        public int InstrumentId { get; set; }

        [JsonProperty("InstrumentFamily")]
        public int InstrumentFamily { get; set; }

        [JsonProperty("PasswordEnable")]
        public bool PasswordEnable { get; set; }

        [JsonProperty("PasswordValue")]
        public string PasswordValue { get; set; }

        /// <summary>
        /// Version and serial values stay opaque strings that nothing here parses, orders or
        /// compares.
        /// </summary>
        [JsonProperty("FirmwareVersion")]
        public string FirmwareVersion { get; set; }

        [JsonProperty("HardwareVersion")]
        public string HardwareVersion { get; set; }

        [JsonProperty("SerialNumber")]
        public string SerialNumber { get; set; }

        [JsonProperty("NetworkType")]
        public string NetworkType { get; set; }

        /// <summary>
        /// Serial link settings are plain ints with no range check, so any integer, including 0 or
        /// a negative Parity code, deserializes as given.
        /// </summary>
        [JsonProperty("Baud")]
        public int Baud { get; set; }

        [JsonProperty("NetDevAddress")]
        public int NetDevAddress { get; set; }

        [JsonProperty("NetDevId")]
        public int NetDevId { get; set; }

        [JsonProperty("MaxMasters")]
        public int MaxMasters { get; set; }

        [JsonProperty("Parity")]
        public int Parity { get; set; }

        [JsonProperty("ProcessFilter")]
        public int ProcessFilter { get; set; }

        /// <summary>
        /// This is a non-nullable DateTime. By default Newtonsoft reads it from an ISO 8601 string,
        /// an absent key leaves DateTime.MinValue, and a JSON null fails deserialization.
        /// </summary>
        [JsonProperty("ManufactureDate")]
        public DateTime ManufactureDate { get; set; }

        [JsonProperty("Isscompleted")]
        public bool Isscompleted { get; set; }

        [JsonProperty("IsConfigured")]
        public bool IsConfigured { get; set; }

        [JsonProperty("DisplayBrightness")]
        public int DisplayBrightness { get; set; }

        [JsonProperty("DisplayTimeout")]
        public int DisplayTimeout { get; set; }
    }

    /// <summary>
    /// Oam2B and V3 each nest this once as a single object, not a list. Its InletTypeId is separate
    /// from the parent's own InletTypeId, and nothing keeps the two equal.
    /// </summary>
    public class DPInlineInletType
    {
        [JsonProperty("InletTypeId")]
        public int InletTypeId { get; set; }

        [JsonProperty("Gain")]
        public double Gain { get; set; }

        [JsonProperty("Exponent")]
        public double Exponent { get; set; }

        [JsonProperty("Type")]
        public int Type { get; set; }
    }

    /// <summary>
    /// Oam2B-specific settings, one entry of BraretecInstrument.Oam2Bs.
    /// </summary>
    public class Oam2B
    {
        [JsonProperty("OAM2BInstrumentId")]
        public int OAM2BInstrumentId { get; set; }

        [JsonProperty("InstrumentId")]
        public int InstrumentId { get; set; }

        [JsonProperty("System")]
        public int System { get; set; }

        [JsonProperty("RTD")]
        public bool RTD { get; set; }

        [JsonProperty("RTDQuantity")]
        public int RTDQuantity { get; set; }

        [JsonProperty("InletTypeId")]
        public int InletTypeId { get; set; }

        [JsonProperty("FlowNormal")]
        public double FlowNormal { get; set; }

        [JsonProperty("FlowMax")]
        public double FlowMax { get; set; }

        [JsonProperty("FlowArea")]
        public double FlowArea { get; set; }

        /// <summary>
        /// These are typed object, so Newtonsoft keeps whatever token arrives: an integer becomes a
        /// boxed long, a fraction a boxed double, a nested object a JObject, and null stays null.
        /// Readers must check the runtime type before converting, whereas G5 and Dp2 declare the
        /// same alarm limits as double.
        /// </summary>
        [JsonProperty("AlarmUpper")]
        public object AlarmUpper { get; set; }

        [JsonProperty("AlarmLower")]
        public object AlarmLower { get; set; }

        [JsonProperty("AlarmParameter")]
        public string AlarmParameter { get; set; }

        [JsonProperty("AlarmEnable")]
        public bool AlarmEnable { get; set; }

        [JsonProperty("LockdownEnable")]
        public bool LockdownEnable { get; set; }

        [JsonProperty("LockdownValue")]
        public double LockdownValue { get; set; }

        [JsonProperty("DisplayFilter")]
        public int DisplayFilter { get; set; }

        [JsonProperty("CustomId")]
        public string CustomId { get; set; }

        /// <summary>
        /// The four display lines are separate int properties rather than an array, so code that
        /// handles them by index must name each one.
        /// </summary>
        [JsonProperty("DisplayParamLine1")]
        public int DisplayParamLine1 { get; set; }

        [JsonProperty("DisplayParamLine2")]
        public int DisplayParamLine2 { get; set; }

        [JsonProperty("DisplayParamLine3")]
        public int DisplayParamLine3 { get; set; }

        [JsonProperty("DisplayParamLine4")]
        public int DisplayParamLine4 { get; set; }

        [JsonProperty("AnalogOutputsMode")]
        public int AnalogOutputsMode { get; set; }

        /// <summary>
        /// AnalogOutputsFilter is object here, but int on G5, F4 and Dp2, so one routine cannot
        /// read it the same way across models.
        /// </summary>
        [JsonProperty("AnalogOutputsFilter")]
        public object AnalogOutputsFilter { get; set; }

        [JsonProperty("AnalogParamOut1")]
        public int AnalogParamOut1 { get; set; }

        [JsonProperty("AnalogParamOut2")]
        public int AnalogParamOut2 { get; set; }

        [JsonProperty("AnalogParamOut3")]
        public int AnalogParamOut3 { get; set; }

        [JsonProperty("AnalogParamOut4")]
        public int AnalogParamOut4 { get; set; }

        /// <summary>
        /// A ushort holds 0 to 65535, and a JSON number outside that range makes deserialization
        /// fail. F4 declares the same key as int.
        /// </summary>
        [JsonProperty("SensorTypeAndHeater")]
        public ushort SensorTypeAndHeater { get; set; }

        [JsonProperty("Transducer1Range")]
        public double Transducer1Range { get; set; }

        [JsonProperty("Transducer2Range")]
        public double Transducer2Range { get; set; }

        [JsonProperty("Transducer3Range")]
        public double Transducer3Range { get; set; }

        [JsonProperty("Transducer4Range")]
        public double Transducer4Range { get; set; }

        /// <summary>
        /// This is null when the key is absent or null, so anything reading Gain or Exponent has to
        /// check it first.
        /// </summary>
        [JsonProperty("DPInlineInletType")]
        public DPInlineInletType DPInlineInletType { get; set; }
    }

    /// <summary>
    /// V3-specific settings, one entry of BraretecInstrument.veltron3s.
    /// </summary>
    public class V3
    {
        /// <summary>
        /// V3InstrumentId is this entry's own id. Beyond it, V3 adds NoRtdprocessTemp, AppZoneType,
        /// EePromVersion, RhHigh and RhLow, and every other member matches Oam2B in name and type.
        /// </summary>
        [JsonProperty("V3InstrumentId")]
        public int V3InstrumentId { get; set; }

        [JsonProperty("InstrumentId")]
        public int InstrumentId { get; set; }

        [JsonProperty("System")]
        public int System { get; set; }

        [JsonProperty("RTD")]
        public bool RTD { get; set; }

        [JsonProperty("RTDQuantity")]
        public int RTDQuantity { get; set; }

        [JsonProperty("InletTypeId")]
        public int InletTypeId { get; set; }

        [JsonProperty("NoRtdprocessTemp")]
        public double NoRtdprocessTemp { get; set; }

        [JsonProperty("AppZoneType")]
        public int AppZoneType { get; set; }

        [JsonProperty("FlowNormal")]
        public double FlowNormal { get; set; }

        [JsonProperty("FlowMax")]
        public double FlowMax { get; set; }

        [JsonProperty("FlowArea")]
        public double FlowArea { get; set; }

        [JsonProperty("AlarmUpper")]
        public object AlarmUpper { get; set; }

        [JsonProperty("AlarmLower")]
        public object AlarmLower { get; set; }

        [JsonProperty("AlarmParameter")]
        public string AlarmParameter { get; set; }

        [JsonProperty("AlarmEnable")]
        public bool AlarmEnable { get; set; }

        [JsonProperty("LockdownEnable")]
        public bool LockdownEnable { get; set; }

        [JsonProperty("LockdownValue")]
        public double LockdownValue { get; set; }

        [JsonProperty("DisplayFilter")]
        public int DisplayFilter { get; set; }

        [JsonProperty("CustomId")]
        public string CustomId { get; set; }

        [JsonProperty("DisplayParamLine1")]
        public int DisplayParamLine1 { get; set; }

        [JsonProperty("DisplayParamLine2")]
        public int DisplayParamLine2 { get; set; }

        [JsonProperty("DisplayParamLine3")]
        public int DisplayParamLine3 { get; set; }

        [JsonProperty("DisplayParamLine4")]
        public int DisplayParamLine4 { get; set; }

        [JsonProperty("AnalogOutputsMode")]
        public int AnalogOutputsMode { get; set; }

        [JsonProperty("AnalogOutputsFilter")]
        public object AnalogOutputsFilter { get; set; }

        [JsonProperty("AnalogParamOut1")]
        public int AnalogParamOut1 { get; set; }

        [JsonProperty("AnalogParamOut2")]
        public int AnalogParamOut2 { get; set; }

        [JsonProperty("AnalogParamOut3")]
        public int AnalogParamOut3 { get; set; }

        [JsonProperty("AnalogParamOut4")]
        public int AnalogParamOut4 { get; set; }

        [JsonProperty("SensorTypeAndHeater")]
        public ushort SensorTypeAndHeater { get; set; }

        [JsonProperty("EePromVersion")]
        public ushort EePromVersion { get; set; }

        [JsonProperty("Transducer1Range")]
        public double Transducer1Range { get; set; }

        [JsonProperty("Transducer2Range")]
        public double Transducer2Range { get; set; }

        [JsonProperty("Transducer3Range")]
        public double Transducer3Range { get; set; }

        [JsonProperty("Transducer4Range")]
        public double Transducer4Range { get; set; }

        [JsonProperty("DPInlineInletType")]
        public DPInlineInletType DPInlineInletType { get; set; }

        /// <summary>
        /// RhHigh and RhLow are public fields, not properties. Newtonsoft reads and writes them
        /// through the attribute just the same, but tools that bind only to properties will not see
        /// them.
        /// </summary>
        [JsonProperty("RhHigh")]
        public double RhHigh;

        [JsonProperty("RhLow")]
        public double RhLow;
    }

    /// <summary>
    /// The JSON keys for the model lists are the singular model names, while the properties use
    /// other names such as veltron3s and Fan4s. Renaming a property keeps the wire format, but
    /// editing an attribute string changes it.
    /// </summary>
    public class BraretecInstrument
    {
        [JsonProperty("OperatingConditions")]
        public OperatingConditions OperatingConditions { get; set; }

        [JsonProperty("BaseInstrument")]
        public BaseInstrument BaseInstrument { get; set; }

        /// <summary>
        /// None of the lists is initialized, so each is null when its key is absent or null, and
        /// callers must null-check before iterating.
        /// </summary>
        [JsonProperty("Dp2")]
        public List<Dp2> Dp2s { get; set; }

        [JsonProperty("G5")]
        public List<G5> G5s { get; set; }

        [JsonProperty("Oam2B")]
        public List<Oam2B> Oam2Bs { get; set; }

        [JsonProperty("V3")]
        public List<V3> veltron3s { get; set; }

        [JsonProperty("F4")]
        public List<F4> Fan4s { get; set; }

        /// <summary>
        /// BraretecWorkOrder is a public field like RhHigh, and is null when absent.
        /// </summary>
        [JsonProperty("BraretecWorkOrder")]
        public string BraretecWorkOrder;
    }

    /// <summary>
    /// G5 has no JsonProperty attributes, so each key is the property name and renaming a property
    /// renames its key. Its alarm limits are double, not object as on Oam2B and V3.
    /// </summary>
    public class G5
    {
        public int InstrumentId { get; set; }
        public int G5InstrumentId { get; set; }
        public int System { get; set; }
        public int NumberOfProbes { get; set; }
        public int NodesPerProbe { get; set; }
        /// <summary>
        /// These byte members accept 0 to 255, and a larger JSON value fails deserialization.
        /// </summary>
        public byte MeasurementType { get; set; }
        public byte NumberOfInlets { get; set; }
        /// <summary>
        /// DuctShape is text, and width, height and diameter are all stored regardless of it;
        /// nothing here chooses which dimensions apply.
        /// </summary>
        public string DuctShape { get; set; }
        public double DuctWidth { get; set; }
        public double DuctHeight { get; set; }
        public double DuctDiameter { get; set; }
        public double FlowNormal { get; set; }
        public double FlowMax { get; set; }
        public double FlowMin { get; set; }
        public double AlarmUpper { get; set; }
        public double AlarmLower { get; set; }
        public string AlarmParameter { get; set; }
        public bool AlarmEnable { get; set; }
        public bool LockdownEnable { get; set; }
        public double LockdownValue { get; set; }
        public int DisplayFilter { get; set; }
        public string CustomId { get; set; }
        public int DisplayParamLine1 { get; set; }
        public int DisplayParamLine2 { get; set; }
        public int DisplayParamLine3 { get; set; }
        public int DisplayParamLine4 { get; set; }
        public int AnalogOutputsMode { get; set; }
        public int AnalogOutputsFilter { get; set; }
        /// <summary>
        /// G5 has only two analog outputs where the other models have four, so a loop over four
        /// outputs must treat G5 separately.
        /// </summary>
        public int AnalogParamOut1 { get; set; }
        public int AnalogParamOut2 { get; set; }
    }

    /// <summary>
    /// Fan settings come in four numbered slots (Gain, Expo, FlowArea, PiezoG…fans, Group…Factor,
    /// MaxCfmfanG…, CustomId, AnalogParamOut, Transducer…Range), each a separate property. Code
    /// that works on a slot by index must map 1 to 4 onto names by hand.
    /// </summary>
    public class F4
    {
        [JsonProperty("Fan4InstrumentId")]
        public int Fan4InstrumentId { get; set; }

        [JsonProperty("InstrumentId")]
        public int InstrumentId { get; set; }

        /// <summary>
        /// Type, Rtdquantity, Fifans, the PiezoG counts, DisplayFilter and the analog settings are
        /// bytes here, where other models use int. A value above 255 fails deserialization.
        /// </summary>
        [JsonProperty("Type")]
        public byte Type { get; set; }

        [JsonProperty("Rtd")]
        public bool Rtd { get; set; }

        /// <summary>
        /// The key casing differs from RTDQuantity on Oam2B and V3. Newtonsoft falls back to a
        /// case-insensitive match when reading, but always writes this exact casing.
        /// </summary>
        [JsonProperty("Rtdquantity")]
        public byte Rtdquantity { get; set; }

        [JsonProperty("NoRtdprocessTemp")]
        public double NoRtdprocessTemp { get; set; }

        [JsonProperty("SysFlowMax")]
        public double SysFlowMax { get; set; }

        [JsonProperty("Fifans")]
        public byte Fifans { get; set; }

        [JsonProperty("Gain1")]
        public double Gain1 { get; set; }

        [JsonProperty("Gain2")]
        public double Gain2 { get; set; }

        [JsonProperty("Gain3")]
        public double Gain3 { get; set; }

        [JsonProperty("Gain4")]
        public double Gain4 { get; set; }

        [JsonProperty("Expo1")]
        public double Expo1 { get; set; }

        [JsonProperty("Expo2")]
        public double Expo2 { get; set; }

        [JsonProperty("Expo3")]
        public double Expo3 { get; set; }

        [JsonProperty("Expo4")]
        public double Expo4 { get; set; }

        [JsonProperty("FlowArea1")]
        public double FlowArea1 { get; set; }

        [JsonProperty("FlowArea2")]
        public double FlowArea2 { get; set; }

        [JsonProperty("FlowArea3")]
        public double FlowArea3 { get; set; }

        [JsonProperty("FlowArea4")]
        public double FlowArea4 { get; set; }

        [JsonProperty("PiezoG1fans")]
        public byte PiezoG1fans { get; set; }

        [JsonProperty("PiezoG2fans")]
        public byte PiezoG2fans { get; set; }

        [JsonProperty("PiezoG3fans")]
        public byte PiezoG3fans { get; set; }

        [JsonProperty("PiezoG4fans")]
        public byte PiezoG4fans { get; set; }

        [JsonProperty("Group1Factor")]
        public double Group1Factor { get; set; }

        [JsonProperty("Group2Factor")]
        public double Group2Factor { get; set; }

        [JsonProperty("Group3Factor")]
        public double Group3Factor { get; set; }

        [JsonProperty("Group4Factor")]
        public double Group4Factor { get; set; }

        [JsonProperty("MaxCfmfanG1")]
        public double MaxCfmfanG1 { get; set; }

        [JsonProperty("MaxCfmfanG2")]
        public double MaxCfmfanG2 { get; set; }

        [JsonProperty("MaxCfmfanG3")]
        public double MaxCfmfanG3 { get; set; }

        [JsonProperty("MaxCfmfanG4")]
        public double MaxCfmfanG4 { get; set; }

        [JsonProperty("LockdownEnable")]
        public bool LockdownEnable { get; set; }

        [JsonProperty("LockdownValue")]
        public double LockdownValue { get; set; }

        [JsonProperty("DisplayFilter")]
        public byte DisplayFilter { get; set; }

        [JsonProperty("CustomId1")]
        public string CustomId1 { get; set; }

        [JsonProperty("CustomId2")]
        public string CustomId2 { get; set; }

        [JsonProperty("CustomId3")]
        public string CustomId3 { get; set; }

        [JsonProperty("CustomId4")]
        public string CustomId4 { get; set; }

        [JsonProperty("DevCustomId")]
        public string DevCustomId { get; set; }

        [JsonProperty("AnalogOutputsMode")]
        public byte AnalogOutputsMode { get; set; }

        /// <summary>
        /// AnalogOutputsFilter is int here, unlike the object on Oam2B and V3.
        /// </summary>
        [JsonProperty("AnalogOutputsFilter")]
        public int AnalogOutputsFilter { get; set; }

        [JsonProperty("AnalogParamOut1")]
        public byte AnalogParamOut1 { get; set; }

        [JsonProperty("AnalogParamOut2")]
        public byte AnalogParamOut2 { get; set; }

        [JsonProperty("AnalogParamOut3")]
        public byte AnalogParamOut3 { get; set; }

        [JsonProperty("AnalogParamOut4")]
        public byte AnalogParamOut4 { get; set; }

        [JsonProperty("Transducer1Range")]
        public double Transducer1Range { get; set; }

        [JsonProperty("Transducer2Range")]
        public double Transducer2Range { get; set; }

        [JsonProperty("Transducer3Range")]
        public double Transducer3Range { get; set; }

        [JsonProperty("Transducer4Range")]
        public double Transducer4Range { get; set; }

        /// <summary>
        /// SensorTypeAndHeater is int here, where Oam2B and V3 use ushort, so a value above 65535
        /// survives on F4 but fails on those models.
        /// </summary>
        [JsonProperty("SensorTypeAndHeater")]
        public int SensorTypeAndHeater { get; set; }
    }

    /// <summary>
    /// Dp2 has no JsonProperty attributes, so each key is the property name exactly as spelled.
    /// Renaming a property changes its key and stops it from matching data written under the old
    /// name.
    /// </summary>
    public class Dp2
    {
        public int Dp2InstrumentId { get; set; }
        public int InstrumentId { get; set; }
        /// <summary>
        /// The Ui and Io groups each carry their own version, serial and part strings, and nothing
        /// here compares the two sets.
        /// </summary>
        public int VendorIdUi { get; set; }
        public string FirmwareVersionUi { get; set; }
        public string HardwareVersionUi { get; set; }
        public string SerialNumberUi { get; set; }
        public string ParNumberUi { get; set; }
        public string FirmwareVersionIo { get; set; }
        public string HardawareVersionIo { get; set; }
        public string SerialNumberIo { get; set; }
        public string PartNumberIo { get; set; }
        /// <summary>
        /// This non-nullable DateTime is DateTime.MinValue when the key is absent.
        /// </summary>
        public DateTime DateAndTime { get; set; }
        public bool ClockType { get; set; }
        /// <summary>
        /// ProcessMin and ProcessMax are int while ProcessFullScale is double, so fractional limits
        /// sent in JSON do not fit the two ints.
        /// </summary>
        public int ProcessMin { get; set; }
        public int ProcessMax { get; set; }
        public double ProcessFullScale { get; set; }
        public double DuctArea { get; set; }
        public double AlarmUpper { get; set; }
        public double AlarmLower { get; set; }
        public string AlarmParameter { get; set; }
        public bool AlarmEnable { get; set; }
        public bool LockdownEnable { get; set; }
        public double LockdownValue { get; set; }
        public int DisplayFilter { get; set; }
        public string CustomId { get; set; }
        public int DisplayParamLine1 { get; set; }
        public int DisplayParamLine2 { get; set; }
        public int DisplayParamLine3 { get; set; }
        public int DisplayParamLine4 { get; set; }
        public int AnalogOutputsMode { get; set; }
        public int AnalogOutputsFilter { get; set; }
        public int AnalogParamOut1 { get; set; }
        public int AnalogParamOut2 { get; set; }
        public int AnalogParamOut3 { get; set; }
        public int AnalogParamOut4 { get; set; }
        /// <summary>
        /// Network settings stay unparsed strings, and IpPort is an int with no check that it falls
        /// between 0 and 65535.
        /// </summary>
        public string IpAddress { get; set; }
        public int IpPort { get; set; }
        public string IpNetMask { get; set; }
        public string IpGateway { get; set; }
        /// <summary>
        /// Data log settings are a file name plus int codes and a flag, and none of them is
        /// validated here.
        /// </summary>
        public string DataLogFilename { get; set; }
        public int DataLogParamToCol { get; set; }
        public int DataLogFrequency { get; set; }
        public bool DataLogIsColEvents { get; set; }
        public int AnalogInParam { get; set; }
        public int AnalogInType { get; set; }
        public double AnalogInMin { get; set; }
        public double AnalogInMax { get; set; }
        /// <summary>
        /// Purge timing values are plain ints with no units stated. 0 is also what an absent key
        /// produces.
        /// </summary>
        public bool PurgeIsOn { get; set; }
        public int PurgeType { get; set; }
        public int PurgeInterval { get; set; }
        public int PurgeDuration { get; set; }
        public int PurgeAfterPurge { get; set; }
        public int DisplayDefaultMode { get; set; }
    }
}
