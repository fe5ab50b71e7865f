/*
 * Named constants grouped in three namespaces, covering instrument models, probe and duct types,
 * unit codes and byte-sized device command and result codes. Same-named members in different enums
 * are distinct values: BraretecInstrumentModel.G5 is 2 while InstrumentTypes.G5 is 200, so casting
 * between them does not map.
 */
namespace BrisaNex
{
	public enum BraretecInstrumentModel
	{
		OAM2A,
		OAM2B,
		G5,
		G5Dual,
		V3,
		F4
	}
	public enum BraretecInstrumentType
	{
		BraretecThermal,
		BraretecDifFPressure
	}
	

	public enum ControlType
	{
		Textbox,
		ComboBox,
		DataGridView
	}

}



namespace GarvaRex
{
	/// <summary>
	/// Unassigned members continue from the previous value: DpDual is 2, DCAS 4, F4 5, G5Dual 201.
	/// </summary>
	public enum InstrumentTypes
	{
		DpSingle = 1,
		DpDual,
		DpSplit = 3,
		DCAS,
		F4,
		DP2 = 100,
		G5 = 200,
		G5Dual
	}
	/// <summary>
	/// LoFlowStation jumps to 5, so VoluProbeFI is 6, Other 7 and NoYype 8, leaving 3 and 4
	/// unnamed.
	/// </summary>
	public enum ProbeTypes
	{
		VoluProbe1234,
		VoluProbe1AS,
		FanE,
		LoFlowStation = 5,
		VoluProbeFI,
		Other,
		NoYype
	}
	public enum UnitSystem
	{
		US,
		SI
	}
	public enum DuctShape
	{
		BraretecRectangular,
		BraretecCircular,
		BraretecFlatOval,
		BraretecOther,
		BraretecFanInletSingle,
		BraretecFanInletDouble,
		BraretecDuctShapeEnd
	}
	public enum UsVelUnit
	{
		FPS = 33,
		FPM,
		FPH
	}
	public enum UsFlowUnit
	{
		CFM = 10,
		CFH = 14
	}
	public enum UsAreaUnit
	{
		IN2 = 80,
		FT2
	}
	/// <summary>
	/// Percent here is 400, while SiPressureUnit.Percent follows KPa 300, Bar 301, MBar 302 to
	/// become 303.
	/// </summary>
	public enum UsPressureUnit
	{
		INH20 = 56,
		INHG = 53,
		PSI = 58,
		Percent = 400
	}
	/// <summary>
	/// Numbering is separate from UsVelUnit: FPM is 0 here but 34 there.
	/// </summary>
	public enum EF2UsVelocityUnits
	{
		FPM,
		FPS
	}
	public enum EF2UsTempUnits
	{
		Farenheit = 1
	}
	public enum EF2UsFlowUnits
	{
		CFM,
		CFH
	}
	public enum SiVelUnit
	{
		MPS = 30,
		MPM,
		MPH
	}
	public enum SiFlowUnit
	{
		LS = 15,
		LM = 12,
		M3M = 11,
		M3H = 13
	}
	public enum SiAreaUnit
	{
		CM2 = 82,
		M2
	}
	public enum SiPressureUnit
	{
		Pa = 50,
		MMH2O = 54,
		MMHG = 51,
		KPa = 300,
		Bar,
		MBar,
		Percent
	}
	public enum EF2SiVelocityUnits
	{
		MPM = 2,
		MPS
	}
	public enum EF2SiTempUnits
	{
		Celsius
	}
	/// <summary>
	/// LS is 2, so LM is 3 and M3H is 4.
	/// </summary>
	public enum Ef2SiFlowUnits
	{
		LS = 2,
		LM,
		M3H
	}
	public enum Fan4Type
	{
		Piezo,
		Custom
	}
	/// <summary>
	/// Named values after FS_LME rise in steps of 256; END_TYPE is 1537, one above SU_SPI_Z85.
	/// </summary>
	public enum DPTransducerTypes
	{
		FS_LME,
		FS_LMI = 256,
		SU_SPI_VN = 512,
		SU_SPI_HV = 768,
		SU_SPI_ND = 1024,
		SU_SPI_Z78 = 1280,
		SU_SPI_Z85 = 1536,
		END_TYPE = 1537
	}
	public enum Conditions
	{
		Standard,
		Actual
	}
	public enum FlowType
	{
		Ducted,
		FanInlet
	}
	/// <summary>
	/// INLETTYPE_OTHER2 is 5 and INLETTYPE_LISTEND 6; 3 and 4 are unnamed.
	/// </summary>
	public enum OamInletTypes
	{
		INLETTYPE_OTHER,
		INLETTYPE_DUCTED,
		INLETTYPE_INLET,
		INLETTYPE_OTHER2 = 5,
		INLETTYPE_LISTEND
	}

}
namespace ZENTELIX.USB
{
	/// <summary>
	/// The byte base type keeps each value in one byte, 0 to 7 here.
	/// </summary>
	public enum SelfTestEnumeration : byte
	{
		LCDConnections,
		RTDEndpointCheck,
		AnalogChannel1,
		AnalogChannel2,
		AnalogChannel3,
		Solenoid1,
		Solenoid2,
		WriteDataToSerialPort
	}
	public enum ReadEEPROM : byte
	{
		ReadEEPROMEnumeration
	}
	public enum EEPROMVersionRequest : byte
	{
		EEPROMVersionRequestEnum
	}
	public enum AnalogOutputMode : byte
	{
		Current,
		FullVoltage,
		HalfVoltage
	}
	
	public enum AnalogOutputValue : byte
	{
		AO_Minimum,
		AO_Half,
		AO_Maximum
	}
	public enum ADC : byte
	{
		XDCR1,
		XDCR2,
		VoltageFeedback1,
		VoltageFeedback2,
		VoltageFeedback3,
		VREF,
		Power3V3P,
		Power3V3N,
		Power12VDC,
		Power24VDC,
		RTD,
		BoardTemperature,
		Off
	}
	/// <summary>
	/// A single-member enum's only value is 0.
	/// </summary>
	public enum OAMIIVersion : byte
	{
		OAMIIVersion
	}
	public enum FreeRTOSVersion : byte
	{
		FreeRTOSVersion
	}
	public enum EMWinVersion : byte
	{
		EMWinVersion
	}
	public enum RTOSStats : byte
	{
		RTOSTaskStack
	}
	public enum USBFirmwareVersion : byte
	{
		USBFirmwareVersion
	}
	public enum EEPROMSizeEnum : byte
	{
		RequestEEPROMTargetSize
	}
	public enum WriteEEProm : byte
	{
		Success,
		InvalidMemoryLocation,
		InvalidCount,
		WriteVerificationFailed,
		EEpromErasedFailed
	}
	public enum CalibrationComplete : byte
	{
		CalibrationSuccess,
		CalibrationFailed
	}
	public enum SystemInformation : byte
	{
		ReadRequest,
		WriteRequest
	}
	public enum PWMPeriodEnum : byte
	{
		PWMPeriodEnum
	}
}
