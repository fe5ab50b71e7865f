/*
 * Defines plain data carriers for messages exchanged with a device. The EventArgs subclasses hand
 * decoded replies to event subscribers. The field-only classes without a base type hold command
 * parameters. The Request and Response classes form matching pairs. No type has a constructor or
 * validation, so arrays and strings stay null until a caller assigns them. Each EventArgs class
 * from GetFreeRTOSVersionEventArgs through GetDSMDataEventArgs has a Response class with the same
 * field names and types, so a change to one leaves the pair out of step unless its twin changes
 * too.
 */
using ZENTELIX.USB;
using System;

namespace ZENTELIX.USB
{
    /// <summary>
    /// Message stays null unless whoever raises the event assigns it.
    /// </summary>
    public class ConsoleEventArgs : EventArgs
    {
        public String Message;
    }

    public class FilteredDataEventArgs : EventArgs
    {
        /// <summary>
        /// Four separate 16-bit readings, each limited to 0 to 65535, plus a 32-bit counter whose
        /// range ends at 4294967295.
        /// </summary>
        public UInt16 PreFilteredDataLow, PreFilteredDataHigh, PostFilteredDataLow, PostFilteredDataHigh;
        public UInt32 PacketCounter;

    }

    public class Data_TPacketEventArgs : EventArgs
    {
        public Byte Data_TSource, Data_TUnits, Data_TStatus;
        public float Data_TValue;

    }

    public class PercentCompleteEventArgs : EventArgs
    {
        /// <summary>
        /// A byte holds 0 to 255, and nothing here limits the value to 100.
        /// </summary>
        public byte Percentage;
    }

    public class GetFreeRTOSVersionEventArgs : EventArgs
    {
        public UInt16 FreeRTOSVersion;
    }

    public class GetEmWinVersionEventArgs : EventArgs
    {
        public UInt16 EmWinVersion;
    }

    public class GetUSBStackVersionEventArgs : EventArgs
    {
        public UInt16 USBHalVersion, USBPortVersion, USBUserVersion;
    }

    public class GetOAMIIFirmwareVersionEventArgs : EventArgs
    {
        /// <summary>
        /// The version arrives as raw bytes, and this type fixes neither their count nor their
        /// layout.
        /// </summary>
        public byte[] OAMIIFirmwareVersion;
    }

    public class WriteEEPromEventArgs : EventArgs
    {
        public WriteEEProm WriteStatus;
    }

    public class EEPROMTargetSizeEventArgs : EventArgs
    {
        public UInt16 EEPROMSize;
    }

    public class PrintControlEventArgs : EventArgs
    {
        public Byte PrintState;
    }

    /// <summary>
    /// TaskHandle uses the same 32-bit type as the TaskHandle fields in PrintControlRequest and
    /// TaskControl.
    /// </summary>
    public class RTOSStatisticsEventArgs : EventArgs
    {
        public String RTOSTaskName;
        public UInt16 RTOSStackHighWaterMark;
        public UInt16 TaskNumber;
        public UInt32 TaskHandle;
        public Byte PrintSwitch;
        public Byte IsSuspended;
    }

    public class PWMPeriodEventArgs : EventArgs
    {
        public UInt32 PWMFrequency;
    }

    public class RequestADCDataEventArgs : EventArgs
    {
        /// <summary>
        /// The scaled array and the raw-count array are independent, and nothing ties their lengths
        /// to each other.
        /// </summary>
        public float[] MchannelData;
        public ushort[] ADCRawCounts;
    }

    public class CalibrationMessageEventArgs : EventArgs
    {
        public CalibrationComplete CalibrationResponse;
    }

    public class RetrieveIOStateEventArgs : EventArgs
    {
        public UInt32 StatusWord;
    }

    public class EEPROMVersionNumberEventArgs : EventArgs
    {
        public UInt16 EEPROMVersionResponse;
    }

    public class ReadEEPROMEventArgs : EventArgs
    {
        public Byte EEPROMSection;
        /// <summary>
        /// A single byte can express a section size of at most 255, and nothing compares it with
        /// EEPROMData.Length.
        /// </summary>
        public Byte EEPROMSectionSize;
        public Byte EEPROMLastSection;
        public Byte[] EEPROMData;
    }

    public class AccessSystemSectionEventArgs : EventArgs
    {
        public Byte[] ReadSystemData;
        public Byte ReadSection;
    }

    public class SelfTestEventArgs : EventArgs
    {
        public SelfTestEnumeration TestType;
        public Byte TestResult;
        /// <summary>
        /// TestMessage holds signed bytes rather than a string, so showing it as text needs an
        /// explicit conversion.
        /// </summary>
        public SByte[] TestMessage;
    }

    public class GetDSMDataEventArgs : EventArgs
    {
        public float[] Results;
        public Byte ProductType;
    }


    /// <summary>
    /// This class and the ones after it up to KFactor have no EventArgs base. They only group
    /// values into one object.
    /// </summary>
    public class SetAnalogOutput
    {
        public Byte AOSetCurrent;
        public Byte AOChannelSelect;
        public Byte AOSetVoltage;
    }

    public class SetPWMDutyCycle
    {
        public Byte Channel;
        public UInt32 PWMDutyCycle;
    }

    public class RTDBroadcast
    {
        /// <summary>
        /// Four separate byte fields are used rather than one packed value, so each one is assigned
        /// on its own.
        /// </summary>
        public Byte RTD_CALOFF, RTD_CALZERO, RTD_CALSPAN, RTD_ENABLE;
    }

    public class CommitToEEPROM
    {
        public WriteEEProm EEPROMWriteResponse;
    }

    public class SetAnalogInput
    {
        /// <summary>
        /// The field name is spelled as it stands here, and its type is the same ADC enum that
        /// RequestADCDataRequest uses.
        /// </summary>
        public ZENTELIX.USB.ADC AnanlogInput;
    }

    public class TaskControl
    {
        public UInt32 TaskHandle;
        public Byte TaskSuspendState;
    }

    public class SolenoidControl
    {
        public Byte SelectSolenoid;
    }
    
    public class SetTemperature
    {
        public float TemperatureValue;
    }

    public class DynamicCharacterization
    {
        public float ReferenceValue;
        public Byte MethodType;
        public Byte DuctSelectType;
    }

    public class FieldCharacterizationControl
    {
        public Byte DuctSelect;
        public Byte Control;
    }

    public class ManualCharacterization
    {
        /// <summary>
        /// ReferenceValues and MeasuredValues are separate arrays, and this type does not require
        /// them to have equal lengths.
        /// </summary>
        public float[] ReferenceValues;
        public float[] MeasuredValues;
        public Byte MethodType;
        public Byte DuctSelectType;
        public Byte Units;
    }

    public class LCDBacklight
    {
        public UInt16 LCDBacklightValue;
    }

    public class TransducerCalibration
    {
        /// <summary>
        /// Both voltage limits are plain floats, so nothing here ensures VoltageLow is below
        /// VoltageHigh.
        /// </summary>
        public float VoltageLow, VoltageHigh;
        public Byte XdcrType;
    }

    public class ControlAnalogOutputTask
    {
        public Byte TaskState;
    }

    public class CheckAnalogOutputs
    {
        public AnalogOutputMode OutputMode;
        public AnalogOutputValue AnalogOutputValue;
    }

    public class KFactor
    {
        /// <summary>
        /// Each element is limited to 0 to 65535, and the two arrays' lengths are not tied
        /// together.
        /// </summary>
        public UInt16[] RefFPM;
        public UInt16[] EF2FPM;
        public Byte KFactorControl;
    }
    
    /// <summary>
    /// Most request classes from here to GetDSMDataRequest wrap a single enum or byte selector. A
    /// few of them add payload fields.
    /// </summary>
    public class GetFreeRTOSVersionRequest
    {
        public FreeRTOSVersion GetFreeRTOSVersion;
    }

    public class GetEmWinVersionRequest
    {
        public EMWinVersion GetEmWinVersion;
    }

    public class GetUSBStackVersionRequest
    {
        public USBFirmwareVersion GetUSBStackVersion;
    }

    public class GetOAMIIFirmwareVersionRequest
    {
        public OAMIIVersion GetOAMIIFirmwareVersion;
        public Byte OAMIIHardwareVersion;
    }

    public class WriteEEPromRequest
    {
        /// <summary>
        /// ByteCount is stored apart from EEPromData.Length, and nothing here keeps the two equal.
        /// As a UInt16 it can go no higher than 65535.
        /// </summary>
        public UInt16 ByteCount;
        public Byte SectionType;
        public Byte[] EEPromData;
    }

    public class EEPROMTargetSizeRequest
    {
        public EEPROMSizeEnum EEPROMSizeRequest;
    }

    public class PrintControlRequest
    {
        public UInt32 TaskHandle;
        public Byte PrintState;
    }

    public class RTOSStatisticsRequest
    {
        public RTOSStats RTOSStatistics;
    }

    public class PWMPeriodRequest
    {
        public PWMPeriodEnum PWMPeriod;
    }

    public class RequestADCDataRequest
    {
        public ZENTELIX.USB.ADC MChannelEnum;
    }

    public class CalibrationMessageRequest
    {
        public Byte CalibrationEnumeration;
        public Byte Channel;
    }

    public class RetrieveIOStateRequest
    {
        public Byte PortNumber;
    }

    public class EEPROMVersionNumberRequest
    {
        public EEPROMVersionRequest EEPROMVersion;
    }

    public class ReadEEPROMRequest
    {
        public ReadEEPROM ReadEPPROMCommand;
    }

    public class AccessSystemSectionRequest
    {
        public SystemInformation ReadWriteSystemInformation;
        public Byte Section;
        /// <summary>
        /// This is the only payload array on the request, and nothing here requires it to be set.
        /// </summary>
        public Byte[] WriteSystemData;
    }

    public class SelfTestRequest
    {
        public SelfTestEnumeration TestType;
    }

    public class GetDSMDataRequest
    {
        public Byte DSMDataRequest;
    }

    /// <summary>
    /// Each response class from here on repeats, type for type, the fields of its matching
    /// EventArgs class above.
    /// </summary>
    public class GetFreeRTOSVersionResponse
    {
        public UInt16 FreeRTOSVersion;
    }

    public class GetEmWinVersionResponse
    {
        public UInt16 EmWinVersion;
    }

    public class GetUSBStackVersionResponse
    {
        public UInt16 USBHalVersion, USBPortVersion, USBUserVersion;
    }

    public class GetOAMIIFirmwareVersionResponse
    {
        public byte[] OAMIIFirmwareVersion;
    }

    public class WriteEEPromResponse
    {
        public WriteEEProm WriteStatus;
    }

    public class EEPROMTargetSizeResponse
    {
        public UInt16 EEPROMSize;
    }

    public class PrintControlResponse
    {
        public Byte PrintState;
    }

    public class RTOSStatisticsResponse
    {
        /// <summary>
        /// RTOSTaskName is a string here, unlike TestMessage, which holds signed bytes.
        /// </summary>
        public String RTOSTaskName;
        public UInt16 RTOSStackHighWaterMark;
        public UInt16 TaskNumber;
        public UInt32 TaskHandle;
        public Byte PrintSwitch;
        public Byte IsSuspended;
    }

    public class PWMPeriodResponse
    {
        public UInt32 PWMFrequency;
    }

    public class RequestADCDataResponse
    {
        public float[] MchannelData;
        public ushort[] ADCRawCounts;
    }

    public class CalibrationMessageResponse
    {
        public CalibrationComplete CalibrationResponse;
    }

    public class RetrieveIOStateResponse
    {
        public UInt32 StatusWord;
    }

    public class EEPROMVersionNumberResponse
    {
        public UInt16 EEPROMVersionResponse;
    }

    public class ReadEEPROMResponse
    {
        public Byte EEPROMSection;
        public Byte EEPROMSectionSize;
        public Byte EEPROMLastSection;
        /// <summary>
        /// The EEPROMData length is independent of the EEPROMSectionSize byte, just as it is in
        /// ReadEEPROMEventArgs.
        /// </summary>
        public Byte[] EEPROMData;
    }

    public class AccessSystemSectionResponse
    {
        public Byte[] ReadSystemData;
        public Byte ReadSection;
    }

    public class SelfTestResponse
    {
        public SelfTestEnumeration TestType;
        public Byte TestResult;
        public SByte[] TestMessage;
    }

    public class GetDSMDataResponse
    {
        public float[] Results;
        public Byte ProductType;
    }
}
