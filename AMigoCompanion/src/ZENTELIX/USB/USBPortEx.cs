using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ZENTELIX.USB
{
    /// <summary>
    /// Extends the USBPort class by adding methods specific to ZENTELIX USB protocol.
    /// </summary>
    public class USBPortEx : USBPort
    {
        /// <summary>
        /// Identifies the Console broadcast message.
        /// </summary>
        public const int ConsoleID = 0;
        /// <summary>
        /// Identifies the SetAnalogOutput message exchange.
        /// </summary>
        public const int SetAnalogOutputID = 10;
        /// <summary>
        /// Identifies the SetPWMDutyCycle message exchange.
        /// </summary>
        public const int SetPWMDutyCycleID = 11;
        /// <summary>
        /// Identifies the RTDBroadcast message exchange.
        /// </summary>
        public const int RTDBroadcastID = 12;
        /// <summary>
        /// Identifies the CommitToEEPROM message exchange.
        /// </summary>
        public const int CommitToEEPROMID = 13;
        /// <summary>
        /// Identifies the SetAnalogInput message exchange.
        /// </summary>
        public const int SetAnalogInputID = 16;
        /// <summary>
        /// Identifies the TaskControl message exchange.
        /// </summary>
        public const int TaskControlID = 17;
        /// <summary>
        /// Identifies the Filtered Data broadcast message.
        /// </summary>
        public const int FilteredDataID = 18;
        /// <summary>
        /// Identifies the SolenoidControl message exchange.
        /// </summary>
        public const int SolenoidControlID = 20;
        /// <summary>
        /// Identifies the SetTemperature message exchange.
        /// </summary>
        public const int SetTemperatureID = 21;
        /// <summary>
        /// Identifies the DynamicCharacterization message exchange.
        /// </summary>
        public const int DynamicCharacterizationID = 24;
        /// <summary>
        /// Identifies the FieldCharacterizationControl message exchange.
        /// </summary>
        public const int FieldCharacterizationControlID = 25;
        /// <summary>
        /// Identifies the ManualCharacterization message exchange.
        /// </summary>
        public const int ManualCharacterizationID = 26;
        /// <summary>
        /// Identifies the LCD_Backlight message exchange.
        /// </summary>
        public const int LCDBacklightID = 27;
        /// <summary>
        /// Identifies the TransducerCalibration message exchange.
        /// </summary>
        public const int TransducerCalibrationID = 28;
        /// <summary>
        /// Identifies the Data_T Packet broadcast message.
        /// </summary>
        public const int Data_TPacketID = 31;
        /// <summary>
        /// Identifies the Control AnalogOutput Task message exchange.
        /// </summary>
        public const int ControlAnalogOutputTaskID = 32;
        /// <summary>
        /// Identifies the PercentComplete broadcast message.
        /// </summary>
        public const int PercentCompleteID = 33;
        /// <summary>
        /// Identifies the CheckAnalogOutputs message exchange.
        /// </summary>
        public const int CheckAnalogOutputsID = 35;
        /// <summary>
        /// Identifies the KFactor message exchange.
        /// </summary>
        public const int KFactorID = 36;
        /// <summary>
        /// Identifies the request for GetFreeRTOSVersion message exchange.
        /// </summary>
        public const int GetFreeRTOSVersionID = 1;
        /// <summary>
        /// Identifies the request for GetEmWinVersion message exchange.
        /// </summary>
        public const int GetEmWinVersionID = 2;
        /// <summary>
        /// Identifies the request for GetUSBStackVersion message exchange.
        /// </summary>
        public const int GetUSBStackVersionID = 3;
        /// <summary>
        /// Identifies the request for GetOAMIIFirmwareVersion message exchange.
        /// </summary>
        public const int GetOAMIIFirmwareVersionID = 4;
        /// <summary>
        /// Identifies the request for WriteEEProm message exchange.
        /// </summary>
        public const int WriteEEPromID = 5;
        /// <summary>
        /// Identifies the request for EEPROM Target Size message exchange.
        /// </summary>
        public const int EEPROMTargetSizeID = 6;
        /// <summary>
        /// Identifies the request for Print Control message exchange.
        /// </summary>
        public const int PrintControlID = 7;
        /// <summary>
        /// Identifies the request for RTOS statistics message exchange.
        /// </summary>
        public const int RTOSStatisticsID = 8;
        /// <summary>
        /// Identifies the request for PWM Period message exchange.
        /// </summary>
        public const int PWMPeriodID = 9;
        /// <summary>
        /// Identifies the request for Request ADC Data message exchange.
        /// </summary>
        public const int RequestADCDataID = 14;
        /// <summary>
        /// Identifies the request for Calibration Message message exchange.
        /// </summary>
        public const int CalibrationMessageID = 15;
        /// <summary>
        /// Identifies the request for Retrieve IO State message exchange.
        /// </summary>
        public const int RetrieveIOStateID = 19;
        /// <summary>
        /// Identifies the request for EEPROM Version Number message exchange.
        /// </summary>
        public const int EEPROMVersionNumberID = 22;
        /// <summary>
        /// Identifies the request for ReadEEPROM message exchange.
        /// </summary>
        public const int ReadEEPROMID = 23;
        /// <summary>
        /// Identifies the request for AccessSystemSection message exchange.
        /// </summary>
        public const int AccessSystemSectionID = 29;
        /// <summary>
        /// Identifies the request for SelfTest message exchange.
        /// </summary>
        public const int SelfTestID = 30;
        /// <summary>
        /// Identifies the request for GetDSMData message exchange.
        /// </summary>
        public const int GetDSMDataID = 34;

        /// <summary>
        /// Occurs when the 'Console' broadcast message has been received.
        /// </summary>
        [Category("Broadcasts"), Description("Occurs when the 'Console' broadcast message has been received.")]
        public event EventHandler<ConsoleEventArgs> ReceivedConsole;
        /// <summary>
        /// Occurs when the 'Filtered Data' broadcast message has been received.
        /// </summary>
        [Category("Broadcasts"), Description("Occurs when the 'Filtered Data' broadcast message has been received.")]
        public event EventHandler<FilteredDataEventArgs> ReceivedFilteredData;
        /// <summary>
        /// Occurs when the 'Data_T Packet' broadcast message has been received.
        /// </summary>
        [Category("Broadcasts"), Description("Occurs when the 'Data_T Packet' broadcast message has been received.")]
        public event EventHandler<Data_TPacketEventArgs> ReceivedData_TPacket;
        /// <summary>
        /// Occurs when the 'PercentComplete' broadcast message has been received.
        /// </summary>
        [Category("Broadcasts"), Description("Occurs when the 'PercentComplete' broadcast message has been received.")]
        public event EventHandler<PercentCompleteEventArgs> ReceivedPercentComplete;
        /// <summary>
        /// Occurs when the 'GetFreeRTOSVersion' message exchange response has been received.
        /// </summary>
        [Category("Exchanges"), Description("Occurs when the 'GetFreeRTOSVersion' message exchange response has been received.")]
        public event EventHandler<GetFreeRTOSVersionEventArgs> ReceivedGetFreeRTOSVersionResponse;
        /// <summary>
        /// Occurs when the 'GetEmWinVersion' message exchange response has been received.
        /// </summary>
        [Category("Exchanges"), Description("Occurs when the 'GetEmWinVersion' message exchange response has been received.")]
        public event EventHandler<GetEmWinVersionEventArgs> ReceivedGetEmWinVersionResponse;
        /// <summary>
        /// Occurs when the 'GetUSBStackVersion' message exchange response has been received.
        /// </summary>
        [Category("Exchanges"), Description("Occurs when the 'GetUSBStackVersion' message exchange response has been received.")]
        public event EventHandler<GetUSBStackVersionEventArgs> ReceivedGetUSBStackVersionResponse;
        /// <summary>
        /// Occurs when the 'GetOAMIIFirmwareVersion' message exchange response has been received.
        /// </summary>
        [Category("Exchanges"), Description("Occurs when the 'GetOAMIIFirmwareVersion' message exchange response has been received.")]
        public event EventHandler<GetOAMIIFirmwareVersionEventArgs> ReceivedGetOAMIIFirmwareVersionResponse;
        /// <summary>
        /// Occurs when the 'WriteEEProm' message exchange response has been received.
        /// </summary>
        [Category("Exchanges"), Description("Occurs when the 'WriteEEProm' message exchange response has been received.")]
        public event EventHandler<WriteEEPromEventArgs> ReceivedWriteEEPromResponse;
        /// <summary>
        /// Occurs when the 'EEPROM Target Size' message exchange response has been received.
        /// </summary>
        [Category("Exchanges"), Description("Occurs when the 'EEPROM Target Size' message exchange response has been received.")]
        public event EventHandler<EEPROMTargetSizeEventArgs> ReceivedEEPROMTargetSizeResponse;
        /// <summary>
        /// Occurs when the 'Print Control' message exchange response has been received.
        /// </summary>
        [Category("Exchanges"), Description("Occurs when the 'Print Control' message exchange response has been received.")]
        public event EventHandler<PrintControlEventArgs> ReceivedPrintControlResponse;
        /// <summary>
        /// Occurs when the 'RTOS statistics' message exchange response has been received.
        /// </summary>
        [Category("Exchanges"), Description("Occurs when the 'RTOS statistics' message exchange response has been received.")]
        public event EventHandler<RTOSStatisticsEventArgs> ReceivedRTOSStatisticsResponse;
        /// <summary>
        /// Occurs when the 'PWM Period' message exchange response has been received.
        /// </summary>
        [Category("Exchanges"), Description("Occurs when the 'PWM Period' message exchange response has been received.")]
        public event EventHandler<PWMPeriodEventArgs> ReceivedPWMPeriodResponse;
        /// <summary>
        /// Occurs when the 'Request ADC Data' message exchange response has been received.
        /// </summary>
        [Category("Exchanges"), Description("Occurs when the 'Request ADC Data' message exchange response has been received.")]
        public event EventHandler<RequestADCDataEventArgs> ReceivedRequestADCDataResponse;
        /// <summary>
        /// Occurs when the 'Calibration Message' message exchange response has been received.
        /// </summary>
        [Category("Exchanges"), Description("Occurs when the 'Calibration Message' message exchange response has been received.")]
        public event EventHandler<CalibrationMessageEventArgs> ReceivedCalibrationMessageResponse;
        /// <summary>
        /// Occurs when the 'Retrieve IO State' message exchange response has been received.
        /// </summary>
        [Category("Exchanges"), Description("Occurs when the 'Retrieve IO State' message exchange response has been received.")]
        public event EventHandler<RetrieveIOStateEventArgs> ReceivedRetrieveIOStateResponse;
        /// <summary>
        /// Occurs when the 'EEPROM Version Number' message exchange response has been received.
        /// </summary>
        [Category("Exchanges"), Description("Occurs when the 'EEPROM Version Number' message exchange response has been received.")]
        public event EventHandler<EEPROMVersionNumberEventArgs> ReceivedEEPROMVersionNumberResponse;
        /// <summary>
        /// Occurs when the 'ReadEEPROM' message exchange response has been received.
        /// </summary>
        [Category("Exchanges"), Description("Occurs when the 'ReadEEPROM' message exchange response has been received.")]
        public event EventHandler<ReadEEPROMEventArgs> ReceivedReadEEPROMResponse;
        /// <summary>
        /// Occurs when the 'AccessSystemSection' message exchange response has been received.
        /// </summary>
        [Category("Exchanges"), Description("Occurs when the 'AccessSystemSection' message exchange response has been received.")]
        public event EventHandler<AccessSystemSectionEventArgs> ReceivedAccessSystemSectionResponse;
        /// <summary>
        /// Occurs when the 'SelfTest' message exchange response has been received.
        /// </summary>
        [Category("Exchanges"), Description("Occurs when the 'SelfTest' message exchange response has been received.")]
        public event EventHandler<SelfTestEventArgs> ReceivedSelfTestResponse;
        /// <summary>
        /// Occurs when the 'GetDSMData' message exchange response has been received.
        /// </summary>
        [Category("Exchanges"), Description("Occurs when the 'GetDSMData' message exchange response has been received.")]
        public event EventHandler<GetDSMDataEventArgs> ReceivedGetDSMDataResponse;


        /// <summary>
        ///Sets the analog output.
        /// </summary>
        /// <param name="path">The USB path of the device for receiving the message.</param>
        /// <param name="aOSetCurrent">The output type either current or voltage (0-1)</param>
        /// <param name="aOChannelSelect">The output channel that is being addressed (0-3) </param>
        /// <param name="aOSetVoltage">Scale the output voltage 0-0xff to 0-10v</param>
        public  void SetAnalogOutput(string path , byte aOSetCurrent, byte aOChannelSelect, byte aOSetVoltage)
        {
            // This is a one-way command. Send is called and nothing is awaited, so a device that
            // rejects the values gives no result here. No argument is range-checked, so a channel
            // outside 0-3 is sent as given.
            USBMessage message = new USBMessage();
            SetAnalogOutput command = new SetAnalogOutput();
            command.AOSetCurrent = aOSetCurrent;
            command.AOChannelSelect = aOChannelSelect;
            // AOSetVoltage scales linearly from 0-0xff to 0-10 V. For example, 0x80 (128) gives
            // about 128 / 255 * 10 = 5.02 V, and 0xff gives the full 10 V.
            command.AOSetVoltage = aOSetVoltage;
            message.ID = SetAnalogOutputID;
            // DataReflector turns the command object into the payload bytes. The wire order
            // therefore follows the command type's layout, not the order in which the fields are
            // assigned here.
            message.Data = DataReflector.GetBytes(command);
            this.Send(path, message);
        }
        /// <summary>
        ///Sets the PWM duty cycle.
        /// </summary>
        /// <param name="path">The USB path of the device for receiving the message.</param>
        /// <param name="channel">Type of PWM output</param>
        /// <param name="pWMDutyCycle">Value of PWM duty cycle scaled 0-10000(Hex value) representing 0-100%.</param>
        public  void SetPWMDutyCycle(string path, byte channel, uint pWMDutyCycle)
        {
            USBMessage message = new USBMessage();
            SetPWMDutyCycle command = new SetPWMDutyCycle();
            command.Channel = channel;
            // The duty cycle is scaled so that 0 means 0% and the top of the 0-10000 range means
            // 100%. The value is passed through unchanged and is not clamped.
            command.PWMDutyCycle = pWMDutyCycle;
            message.ID = SetPWMDutyCycleID;
            message.Data = DataReflector.GetBytes(command);
            this.Send(path, message);
        }
        /// <summary>
        ///Sets the RTD calibration coefficients in the device. this is not a normal calibration run, the values are set and left in this state until they are changed, or a timeout occurs,No V3 responses within timeout period, and defaults are restored, no output can be seen using the elvis in this state.
        /// </summary>
        /// <param name="path">The USB path of the device for receiving the message.</param>
        /// <param name="rTD_CALOFF">Sets RTD-CALOFF line state, 0 = 0v, 1 = 5v</param>
        /// <param name="rTD_CALZERO">Sets RTD-CALZERO line state, 0 = 0v, 1 = 5v</param>
        /// <param name="rTD_CALSPAN">Sets RTD-CALSPAN line state, 0 = 0v, 1 = 5v</param>
        /// <param name="rTD_ENABLE">Sets RTD_ENABLE line state, 0 = 0v , 1 = 5v</param>
        public  void RTDBroadcast(string path, byte rTD_CALOFF, byte rTD_CALZERO, byte rTD_CALSPAN, byte rTD_ENABLE)
        {
            // The RTD line states stay on the device until changed again or until its timeout
            // restores the defaults. Sending this again before that timeout keeps the forced state
            // active.
            USBMessage message = new USBMessage();
            RTDBroadcast command = new RTDBroadcast();
            command.RTD_CALOFF = rTD_CALOFF;
            command.RTD_CALZERO = rTD_CALZERO;
            command.RTD_CALSPAN = rTD_CALSPAN;
            command.RTD_ENABLE = rTD_ENABLE;
            message.ID = RTDBroadcastID;
            message.Data = DataReflector.GetBytes(command);
            this.Send(path, message);
        }
        /// <summary>
        ///Commits pending data to EEPROM
        /// </summary>
        /// <param name="path">The USB path of the device for receiving the message.</param>
        /// <param name="eEPROMWriteResponse">Item 6 in the Write EEPROM response packet if a write was pending</param>
        public  void CommitToEEPROM(string path, WriteEEProm eEPROMWriteResponse)
        {
            // The WriteEEProm value given here is copied into the command as is. The commit is
            // meant to follow a WriteEEProm exchange that reported a pending write.
            USBMessage message = new USBMessage();
            CommitToEEPROM command = new CommitToEEPROM();
            command.EEPROMWriteResponse = eEPROMWriteResponse;
            message.ID = CommitToEEPROMID;
            message.Data = DataReflector.GetBytes(command);
            this.Send(path, message);
        }
        /// <summary>
        ///Sets the analog input.
        /// </summary>
        /// <param name="path">The USB path of the device for receiving the message.</param>
        /// <param name="ananlogInput">Analog input channel to be checked for reference input</param>
        public  void SetAnalogInput(string path, ADC ananlogInput)
        {
            USBMessage message = new USBMessage();
            SetAnalogInput command = new SetAnalogInput();
            command.AnanlogInput = ananlogInput;
            message.ID = SetAnalogInputID;
            message.Data = DataReflector.GetBytes(command);
            this.Send(path, message);
        }
      /// <summary>
      ///  Sends a packet to the device that requests a status for one of the manual suspend able tasks.
      /// </summary>
      /// <param name="path">The USB path of the device for receiving the message.</param>
      /// <param name="taskHandle">These handles are assigned in initialization to tasks that can be suspended</param>
      /// <param name="taskSuspendState">State of the task,if 1 task is suspended, if 0 then task is resumed</param>
        public  void TaskControl(string path, uint taskHandle, byte taskSuspendState)
        {
            // TaskHandle must be a handle the device assigned at initialization. A handle the
            // device does not know is still sent unchanged.
            USBMessage message = new USBMessage();
            TaskControl command = new TaskControl();
            command.TaskHandle = taskHandle;
            command.TaskSuspendState = taskSuspendState;
            message.ID = TaskControlID;
            message.Data = DataReflector.GetBytes(command);
            this.Send(path, message);
        }
        /// <summary>
        /// Sends a packet to the unit to set the solenoid conditions. 
        /// </summary>
        /// <param name="path">The USB path of the device for receiving the message.</param>
        /// <param name="selectSolenoid">0 = deassert solenoid contacts, 1=Assert Solenoid contacts </param>
        public  void SolenoidControl(string path, byte selectSolenoid)
        {
            USBMessage message = new USBMessage();
            SolenoidControl command = new SolenoidControl();
            command.SelectSolenoid = selectSolenoid;
            message.ID = SolenoidControlID;
            message.Data = DataReflector.GetBytes(command);
            this.Send(path, message);
        }
        /// <summary>
        ///  Sends a packet to the device that requests a temperature setup.
        /// </summary>
        /// <param name="path">The USB path of the device for receiving the message.</param>
        /// <param name="temperatureValue">Value in deg C</param>
        public  void SetTemperature(string path, float temperatureValue)
        {
            USBMessage message = new USBMessage();
            SetTemperature command = new SetTemperature();
            command.TemperatureValue = temperatureValue;
            message.ID = SetTemperatureID;
            message.Data = DataReflector.GetBytes(command);
            this.Send(path, message);
        }
       /// <summary>
       ///  Sends a packet to the device that requests a dynamic characterization.
       /// </summary>
       /// <param name="path">The USB path of the device for receiving the message.</param>
       /// <param name="referenceValue">The reference value in units requested</param>
       /// <param name="methodType">Characterization method type(0 = Traverse, 1 = CircStatic, 2 = RectStatic)</param>
       /// <param name="ductSelectType">Duct selection as defined by Duct Selection Enumeration(0 = Process, 1 = Alt)</param>
        public  void DynamicCharacterization(string path, float referenceValue, byte methodType, byte ductSelectType)
        {
            // MethodType and DuctSelectType are raw bytes. Only the values listed in the parameter
            // docs have a defined meaning, and nothing here rejects other values.
            USBMessage message = new USBMessage();
            DynamicCharacterization command = new DynamicCharacterization();
            command.ReferenceValue = referenceValue;
            command.MethodType = methodType;
            command.DuctSelectType = ductSelectType;
            message.ID = DynamicCharacterizationID;
            message.Data = DataReflector.GetBytes(command);
            this.Send(path, message);
        }
      /// <summary>
      /// Sends a packet to the device that initiates field characterization.
      /// </summary>
      /// <param name="path">The USB path of the device for receiving the message.</param>
      /// <param name="ductSelect">Duct selection as defined by Duct Selection Enumeration(0 = process, 1 = Alt)</param>
      /// <param name="control">Field characterization control(0 = stop, 1 = start).</param>
        public  void FieldCharacterizationControl(string path, byte ductSelect, byte control)
        {
            USBMessage message = new USBMessage();
            FieldCharacterizationControl command = new FieldCharacterizationControl();
            command.DuctSelect = ductSelect;
            command.Control = control;
            message.ID = FieldCharacterizationControlID;
            message.Data = DataReflector.GetBytes(command);
            this.Send(path, message);
        }
       /// <summary>
       /// Sends a packet to the device that initiates a manual characterization.
       /// </summary>
       /// <param name="path">The USB path of the device for receiving the message.</param>
       /// <param name="referenceValues">Reference values used for determine calibration coefficients.(Hex Value)</param>
       /// <param name="measuredValues">Measured Values for determining calibration coefficients.(Hex Value)</param>
       /// <param name="methodType">Characterization method type(0 = Traverse, 1 = CircStatic, 2 = RectStatic)</param>
       /// <param name="ductSelectType">Duct selection as defined by Duct Selection Enumeration(0 = process, 1 = alt.)</param>
       /// <param name="units">Determine if calculations are done in Metric, or English.(0 = metric, 3 = English)</param>
        public  void ManualCharacterization(string path, float[] referenceValues, float[] measuredValues, byte methodType, byte ductSelectType, byte units)
        {
            // Both arrays are serialized as given, including null or arrays of unequal length.
            // Whatever length the payload needs has to be met by the caller.
            USBMessage message = new USBMessage();
            ManualCharacterization command = new ManualCharacterization();
            command.ReferenceValues = referenceValues;
            command.MeasuredValues = measuredValues;
            command.MethodType = methodType;
            command.DuctSelectType = ductSelectType;
            command.Units = units;
            message.ID = ManualCharacterizationID;
            message.Data = DataReflector.GetBytes(command);
            this.Send(path, message);
        }
       /// <summary>
       /// Sends a packet to the device to set the LCD backlight state
       /// </summary>
       /// <param name="path">The USB path of the device for receiving the message.</param>
       /// <param name="lCDBacklightValue">LCD backlight setup mode(0 = force LCD backlight off, 1 = force LCD backlight on, >1 = unmodified backlight operation).</param>
        public  void LCDBacklight(string path, ushort lCDBacklightValue)
        {
            // Only 0 and 1 force the backlight off or on. Any value above 1 leaves normal
            // backlight operation unchanged.
            USBMessage message = new USBMessage();
            LCDBacklight command = new LCDBacklight();
            command.LCDBacklightValue = lCDBacklightValue;
            message.ID = LCDBacklightID;
            message.Data = DataReflector.GetBytes(command);
            this.Send(path, message);
        }
       /// <summary>
       /// Sends a packet to the device that commits the new value for either the V3 or MODBUS interface into the EEPROM.
       /// </summary>
       /// <param name="path">The USB path of the device for receiving the message.</param>
       /// <param name="voltageLow">Low volage input value( Voltage in floating point representation)</param>
       /// <param name="voltageHigh">High Voltage Input Value(voltage in floating point representation)</param>
       /// <param name="xdcrType">Sets the type of voltage being observed (0 = 10v, 1 = 5v)</param>
        public  void TransducerCalibration(string path, float voltageLow, float voltageHigh, byte xdcrType)
        {
            // VoltageLow and VoltageHigh are sent as floats without any ordering check. The
            // XdcrType byte selects a 10 V (0) or 5 V (1) range.
            USBMessage message = new USBMessage();
            TransducerCalibration command = new TransducerCalibration();
            command.VoltageLow = voltageLow;
            command.VoltageHigh = voltageHigh;
            command.XdcrType = xdcrType;
            message.ID = TransducerCalibrationID;
            message.Data = DataReflector.GetBytes(command);
            this.Send(path, message);
        }
      /// <summary>
      /// Sends a packet to the device that controls the analog output task.
      /// </summary>
      /// <param name="path">The USB path of the device for receiving the message.</param>
      /// <param name="taskState">Task state(0 = suspend, 1 = resume)</param>
        public  void ControlAnalogOutputTask(string path, byte taskState)
        {
            USBMessage message = new USBMessage();
            ControlAnalogOutputTask command = new ControlAnalogOutputTask();
            command.TaskState = taskState;
            message.ID = ControlAnalogOutputTaskID;
            message.Data = DataReflector.GetBytes(command);
            this.Send(path, message);
        }
       /// <summary>
       /// Sets the analog outputs to a level represented by the hex values.
       /// </summary>
       /// <param name="path">The USB path of the device for receiving the message.</param>
       /// <param name="outputMode">The output mode of the analog output</param>
       /// <param name="analogOutputValue">Output Value</param>
        public  void CheckAnalogOutputs(string path, AnalogOutputMode outputMode, AnalogOutputValue analogOutputValue)
        {
            USBMessage message = new USBMessage();
            CheckAnalogOutputs command = new CheckAnalogOutputs();
            command.OutputMode = outputMode;
            command.AnalogOutputValue = analogOutputValue;
            message.ID = CheckAnalogOutputsID;
            message.Data = DataReflector.GetBytes(command);
            this.Send(path, message);
        }
       /// <summary>
       ///Sets the k factor coefficients and control the automatic filling on Ref air flow or EF2 airflow. 
       /// </summary>
       /// <param name="path">The USB path of the device for receiving the message</param>
       /// <param name="refFPM">Array of reference FPM values</param>
       /// <param name="eF2FPM">Array of EF2 FPM values</param>
       /// <param name="kFactorControl">K factor control(0 = begin Auto-K using EF2 data, 1 = begin auto-K using reference data, 2 = write K factor arrays)</param>
        public  void KFactor(string path, ushort[] refFPM, ushort[] eF2FPM, byte kFactorControl)
        {
            // RefFPM and EF2FPM are serialized as given. Only control value 2 writes the arrays.
            // Values 0 and 1 start an automatic fill from EF2 or reference data.
            USBMessage message = new USBMessage();
            KFactor command = new KFactor();
            command.RefFPM = refFPM;
            command.EF2FPM = eF2FPM;
            command.KFactorControl = kFactorControl;
            message.ID = KFactorID;
            message.Data = DataReflector.GetBytes(command);
            this.Send(path, message);
        }
      /// <summary>
      /// Retrieves the FreeRTOS version
      /// </summary>
      /// <param name="path">The USB path of the device for receiving the message.</param>
      /// <param name="getFreeRTOSVersion">Arbitrary enumeration that must be incremented if there is any change (other than the time stamp) from the previous version</param>
      /// <param name="timeout">Exchange timeout in milliseconds.</param>
        public GetFreeRTOSVersionResponse GetFreeRTOSVersion(string path, FreeRTOSVersion getFreeRTOSVersion, int timeout)
        {
            // Request methods block in Exchange for at most timeout milliseconds. The response
            // payload is then read into the typed response, so the response layout must match the
            // device's reply for this ID.
            USBMessage message = new USBMessage();
            GetFreeRTOSVersionRequest request = new GetFreeRTOSVersionRequest();
            request.GetFreeRTOSVersion = getFreeRTOSVersion;
            message.ID = GetFreeRTOSVersionID;
            message.Data = DataReflector.GetBytes(request);
            // The returned message is used directly. If it were null, reading response.Data would
            // throw a NullReferenceException.
            USBMessage response = this.Exchange(path, message, timeout);
            return DataReflector.GetObject<GetFreeRTOSVersionResponse>(response.Data);
        }
       /// <summary>
       /// Retrieves the EMWin version
       /// </summary>
       /// <param name="path">The USB path of the device for receiving the message.</param>
       /// <param name="getEmWinVersion">Arbitrary enumeration that must be incremented if there is any change (other than the time stamp) from the previous version</param>
       /// <param name="timeout">Exchange timeout in milliseconds.</param>
        public GetEmWinVersionResponse GetEmWinVersion(string path, EMWinVersion getEmWinVersion, int timeout)
        {
            USBMessage message = new USBMessage();
            GetEmWinVersionRequest request = new GetEmWinVersionRequest();
            request.GetEmWinVersion = getEmWinVersion;
            message.ID = GetEmWinVersionID;
            message.Data = DataReflector.GetBytes(request);
            USBMessage response = this.Exchange(path, message, timeout);
            return DataReflector.GetObject<GetEmWinVersionResponse>(response.Data);
        }
       /// <summary>
       /// Retrieves the USB Stack version
       /// </summary>
       /// <param name="path">The USB path of the device for receiving the message.</param>
       /// <param name="getUSBStackVersion">Arbitrary enumeration that must be incremented if there is any change (other than the time stamp) from the previous version.</param>
       /// <param name="timeout">Exchange timeout in milliseconds.</param>
        public GetUSBStackVersionResponse GetUSBStackVersion(string path, USBFirmwareVersion getUSBStackVersion, int timeout)
        {
            USBMessage message = new USBMessage();
            GetUSBStackVersionRequest request = new GetUSBStackVersionRequest();
            request.GetUSBStackVersion = getUSBStackVersion;
            message.ID = GetUSBStackVersionID;
            message.Data = DataReflector.GetBytes(request);
            USBMessage response = this.Exchange(path, message, timeout);
            return DataReflector.GetObject<GetUSBStackVersionResponse>(response.Data);
        }
       /// <summary>
       /// Retrieves the OAM II version
       /// </summary>
       /// <param name="path">The USB path of the device for receiving the message.</param>
       /// <param name="getOAMIIFirmwareVersion">Arbitrary enumeration that must be incremented if there is any change (other than the time stamp) from the previous version.</param>
       /// <param name="oAMIIHardwareVersion">desired hardware version allows applications to query firmware version in the event of new hardware being used</param>
       /// <param name="timeout">Exchange timeout in milliseconds.</param>
        public GetOAMIIFirmwareVersionResponse GetOAMIIFirmwareVersion(string path, OAMIIVersion getOAMIIFirmwareVersion, byte oAMIIHardwareVersion, int timeout)
        {
            USBMessage message = new USBMessage();
            GetOAMIIFirmwareVersionRequest request = new GetOAMIIFirmwareVersionRequest();
            request.GetOAMIIFirmwareVersion = getOAMIIFirmwareVersion;
            request.OAMIIHardwareVersion = oAMIIHardwareVersion;
            message.ID = GetOAMIIFirmwareVersionID;
            message.Data = DataReflector.GetBytes(request);
            USBMessage response = this.Exchange(path, message, timeout);
            return DataReflector.GetObject<GetOAMIIFirmwareVersionResponse>(response.Data);
        }
        /// <summary>
        ///Request to write a block of data to the device EEPROM
        /// </summary>
        /// <param name="path">The USB path of the device for receiving the message.</param>
        /// <param name="byteCount">Number of bytes being written to the device.</param>
        /// <param name="sectionType">Section of the EEPROM where Data is being written.</param>
        /// <param name="eEPromData">Data being stored in EEProm</param>
        /// <param name="timeout">Exchange timeout in milliseconds.</param>
        public WriteEEPromResponse WriteEEProm(string path, ushort byteCount, byte sectionType, byte[] eEPromData, int timeout)
        {
            // ByteCount is sent exactly as supplied and is not taken from eEPromData.Length. The
            // caller keeps the count and the data length in agreement.
            USBMessage message = new USBMessage();
            WriteEEPromRequest request = new WriteEEPromRequest();
            request.ByteCount = byteCount;
            request.SectionType = sectionType;
            request.EEPromData = eEPromData;
            message.ID = WriteEEPromID;
            message.Data = DataReflector.GetBytes(request);
            USBMessage response = this.Exchange(path, message, timeout);
            return DataReflector.GetObject<WriteEEPromResponse>(response.Data);
        }
        /// <summary>
        /// Retrieves the EEPROM Target Size
        /// </summary>
        /// <param name="path">The USB path of the device for receiving the message.</param>
        /// <param name="eEPROMSizeRequest">Passed eeprom section size. (0 = System section, 1 = V3 Section, 2 = MODBUS section, 3 = Motherboard calibration Section, 4 = PA304-2-1-105-V1 Calibration data)</param>
        /// <param name="timeout">Exchange timeout in milliseconds.</param>
        public EEPROMTargetSizeResponse EEPROMTargetSize(string path, EEPROMSizeEnum eEPROMSizeRequest, int timeout)
        {
            // The enum value selects which EEPROM section's size is returned, using section
            // numbers 0 through 4.
            USBMessage message = new USBMessage();
            EEPROMTargetSizeRequest request = new EEPROMTargetSizeRequest();
            request.EEPROMSizeRequest = eEPROMSizeRequest;
            message.ID = EEPROMTargetSizeID;
            message.Data = DataReflector.GetBytes(request);
            USBMessage response = this.Exchange(path, message, timeout);
            return DataReflector.GetObject<EEPROMTargetSizeResponse>(response.Data);
        }
        /// <summary>
        /// Request to start a print job in the unit.
        /// </summary>
        /// <param name="path">The USB path of the device for receiving the message.</param>
        /// <param name="taskHandle">Task handle for requested task.</param>
        /// <param name="printState">Requested Print State</param>
        /// <param name="timeout">Exchange timeout in milliseconds.</param>
        public PrintControlResponse PrintControl(string path, uint taskHandle, byte printState, int timeout)
        {
            USBMessage message = new USBMessage();
            PrintControlRequest request = new PrintControlRequest();
            request.TaskHandle = taskHandle;
            request.PrintState = printState;
            message.ID = PrintControlID;
            message.Data = DataReflector.GetBytes(request);
            USBMessage response = this.Exchange(path, message, timeout);
            return DataReflector.GetObject<PrintControlResponse>(response.Data);
        }
        /// <summary>
        ///Allows Access to the runtime counters reset counters
        /// </summary>
        /// <param name="path">The USB path of the device for receiving the message.</param>
        /// <param name="rTOSStatistics">RTOS statistics request(0 = static task statistic read and overflow count reset, 1 = static task statistic read no task statistics overflow count read </param>
        /// <param name="timeout">Exchange timeout in milliseconds.</param>
        public RTOSStatisticsResponse RTOSStatistics(string path, RTOSStats rTOSStatistics, int timeout)
        {
            // Request value 0 also resets the overflow count, so reading statistics this way
            // changes device state.
            USBMessage message = new USBMessage();
            RTOSStatisticsRequest request = new RTOSStatisticsRequest();
            request.RTOSStatistics = rTOSStatistics;
            message.ID = RTOSStatisticsID;
            message.Data = DataReflector.GetBytes(request);
            USBMessage response = this.Exchange(path, message, timeout);
            return DataReflector.GetObject<RTOSStatisticsResponse>(response.Data);
        }
        /// <summary>
        /// Request to change the PWM period
        /// </summary>
        /// <param name="path">The USB path of the device for receiving the message.</param>
        /// <param name="pWMPeriod">Enumeration for PWM period selection(0 = set PWM to 40.96 msec, 1 = set PWM for 40.96/16)</param>
        /// <param name="timeout">Exchange timeout in milliseconds.</param>
        public PWMPeriodResponse PWMPeriod(string path, PWMPeriodEnum pWMPeriod, int timeout)
        {
            // Value 0 selects a 40.96 ms period. Value 1 selects 40.96 / 16 = 2.56 ms.
            USBMessage message = new USBMessage();
            PWMPeriodRequest request = new PWMPeriodRequest();
            request.PWMPeriod = pWMPeriod;
            message.ID = PWMPeriodID;
            message.Data = DataReflector.GetBytes(request);
            USBMessage response = this.Exchange(path, message, timeout);
            return DataReflector.GetObject<PWMPeriodResponse>(response.Data);
        }
        /// <summary>
        /// Retrieves the requested ADC data channel
        /// </summary>
        /// <param name="path">The USB path of the device for receiving the message.</param>
        /// <param name="mChannelEnum">MChannel enumeratin.</param>
        /// <param name="timeout">Exchange timeout in milliseconds.</param>
        public RequestADCDataResponse RequestADCData(string path, ADC mChannelEnum, int timeout)
        {
            USBMessage message = new USBMessage();
            RequestADCDataRequest request = new RequestADCDataRequest();
            request.MChannelEnum = mChannelEnum;
            message.ID = RequestADCDataID;
            message.Data = DataReflector.GetBytes(request);
            USBMessage response = this.Exchange(path, message, timeout);
            return DataReflector.GetObject<RequestADCDataResponse>(response.Data);
        }
      /// <summary>
      /// Sends a packet to the device that is used for NIST Calibration.
      /// </summary>
      /// <param name="path">The USB path of the device for receiving the message.</param>
      /// <param name="calibrationEnumeration">Calibration co-ordinates(0 = 0,0, 1 = 100,100, 2 = -60,60, 3 = 139,361).</param>
      /// <param name="channel">Pressure type(0 = pitot svp, 1 = avg pitot, 2 = total pressure, 3 = static pressure, 4 = velocity pressure, 5 = differential/centerline pressure).</param>
      /// <param name="timeout">Exchange timeout in milliseconds.</param>
        public CalibrationMessageResponse CalibrationMessage(string path, byte calibrationEnumeration, byte channel, int timeout)
        {
            // Both bytes are raw codes. CalibrationEnumeration selects one of four coordinate
            // pairs and Channel selects one of six pressure types, as listed in the parameter
            // docs.
            USBMessage message = new USBMessage();
            CalibrationMessageRequest request = new CalibrationMessageRequest();
            request.CalibrationEnumeration = calibrationEnumeration;
            request.Channel = channel;
            message.ID = CalibrationMessageID;
            message.Data = DataReflector.GetBytes(request);
            USBMessage response = this.Exchange(path, message, timeout);
            return DataReflector.GetObject<CalibrationMessageResponse>(response.Data);
        }
        /// <summary>
        /// Request for the Status of the main output Ports on the 1770 board.
        /// </summary>
        /// <param name="path">The USB path of the device for receiving the message.</param>
        /// <param name="portNumber">I/o port selection</param>
        /// <param name="timeout">Exchange timeout in milliseconds.</param>
        public RetrieveIOStateResponse RetrieveIOState(string path, byte portNumber, int timeout)
        {
            USBMessage message = new USBMessage();
            RetrieveIOStateRequest request = new RetrieveIOStateRequest();
            request.PortNumber = portNumber;
            message.ID = RetrieveIOStateID;
            message.Data = DataReflector.GetBytes(request);
            USBMessage response = this.Exchange(path, message, timeout);
            return DataReflector.GetObject<RetrieveIOStateResponse>(response.Data);
        }
      /// <summary>
      /// Sends a packet to the device requesting specific version information.
      /// </summary>
      /// <param name="path">The USB path of the device for receiving the message.</param>
      /// <param name="eEPROMVersion">EEPROM Version</param>
      /// <param name="timeout">Exchange timeout in milliseconds.</param>
        public EEPROMVersionNumberResponse EEPROMVersionNumber(string path, EEPROMVersionRequest eEPROMVersion, int timeout)
        {
            USBMessage message = new USBMessage();
            EEPROMVersionNumberRequest request = new EEPROMVersionNumberRequest();
            request.EEPROMVersion = eEPROMVersion;
            message.ID = EEPROMVersionNumberID;
            message.Data = DataReflector.GetBytes(request);
            USBMessage response = this.Exchange(path, message, timeout);
            return DataReflector.GetObject<EEPROMVersionNumberResponse>(response.Data);
        }
       /// <summary>
       /// Sends a packet to the unit to read a section of the EEPROM.
       /// </summary>
       /// <param name="path">The USB path of the device for receiving the message.</param>
       /// <param name="readEPPROMCommand">Read EEPROM message(0 = n/a, 3 = V3 cal read, 4 = Modbus cal read, 6 = Motherboard cal read, 8 = Adapter sensor cal read)</param>
       /// <param name="timeout">Exchange timeout in milliseconds.</param>
        public ReadEEPROMResponse ReadEEPROM(string path, ReadEEPROM readEPPROMCommand, int timeout)
        {
            // Only the codes listed in the parameter docs (3, 4, 6 and 8) name a calibration read.
            // Code 0 is marked n/a.
            USBMessage message = new USBMessage();
            ReadEEPROMRequest request = new ReadEEPROMRequest();
            request.ReadEPPROMCommand = readEPPROMCommand;
            message.ID = ReadEEPROMID;
            message.Data = DataReflector.GetBytes(request);
            USBMessage response = this.Exchange(path, message, timeout);
            return DataReflector.GetObject<ReadEEPROMResponse>(response.Data);
        }
        /// <summary>
        ///Request to read or write a section of the system EEPROM.
        /// </summary>
        /// <param name="path">The USB path of the device for receiving the message.</param>
        /// <param name="readWriteSystemInformation">(0 = read, 1 = write, 2 = n/a)</param>
        /// <param name="section">EEPROM section, (VERSION_INFO = 1, BAUD_INFO = 2, SERIAL_NUMBER = 3, MODEL_NUMBER = 4, CAL_INFO = 5)</param>
        /// <param name="writeSystemData">Data to be written to that section.</param>
        /// <param name="timeout">Exchange timeout in milliseconds.</param>
        public AccessSystemSectionResponse AccessSystemSection(string path, SystemInformation readWriteSystemInformation, byte section, byte[] writeSystemData, int timeout)
        {
            // WriteSystemData is serialized even when the request is a read. The caller may pass
            // data that the device ignores in that case.
            USBMessage message = new USBMessage();
            AccessSystemSectionRequest request = new AccessSystemSectionRequest();
            request.ReadWriteSystemInformation = readWriteSystemInformation;
            request.Section = section;
            request.WriteSystemData = writeSystemData;
            message.ID = AccessSystemSectionID;
            message.Data = DataReflector.GetBytes(request);
            USBMessage response = this.Exchange(path, message, timeout);
            return DataReflector.GetObject<AccessSystemSectionResponse>(response.Data);
        }
       /// <summary>
       ///  Causes device led and alarm to cycle
       /// </summary>
       /// <param name="path">The USB path of the device for receiving the message.</param>
       /// <param name="testType">Valid selection is 1 representing a request for test</param>
       /// <param name="timeout">Exchange timeout in milliseconds.</param>
        public SelfTestResponse SelfTest(string path, SelfTestEnumeration testType, int timeout)
        {
            // Only value 1 is documented as a valid test request. Any other enum value is sent
            // unchanged.
            USBMessage message = new USBMessage();
            SelfTestRequest request = new SelfTestRequest();
            request.TestType = testType;
            message.ID = SelfTestID;
            message.Data = DataReflector.GetBytes(request);
            USBMessage response = this.Exchange(path, message, timeout);
            return DataReflector.GetObject<SelfTestResponse>(response.Data);
        }
      /// <summary>
      /// Sends message to a device to get the DSM data.
      /// </summary>
      /// <param name="path">The USB path of the device for receiving the message.</param>
      /// <param name="dSMDataRequest">DSM data request</param>
      /// <param name="timeout">Exchange timeout in milliseconds.</param>
        public GetDSMDataResponse GetDSMData(string path, byte dSMDataRequest, int timeout)
        {
            USBMessage message = new USBMessage();
            GetDSMDataRequest request = new GetDSMDataRequest();
            request.DSMDataRequest = dSMDataRequest;
            message.ID = GetDSMDataID;
            message.Data = DataReflector.GetBytes(request);
            USBMessage response = this.Exchange(path, message, timeout);
            return DataReflector.GetObject<GetDSMDataResponse>(response.Data);
        }

        /// <summary>
        /// Raises the MessageReceived event.
        /// </summary>
        protected override void OnMessageReceived(DeviceMessagesEventArgs e)
        {
            // Each batch can hold several messages, and every one is dispatched on its own before
            // the base class is notified. All typed events for the batch therefore fire before the
            // base MessageReceived event does.
            foreach (USBMessage message in e.Messages)
            {
                // Broadcast IDs and exchange IDs share one number space, so every constant must
                // stay unique across both groups. A duplicate case value would not compile, and
                // reusing a number on the device side would route one message type into another's
                // event args.
                switch (message.ID)
                {
                    // Broadcast messages arrive without a request from this host. Their payload is
                    // read straight into the event args type, so that type's field layout must
                    // match the device's packet layout.
                    case ConsoleID:
                        this.OnReceivedConsole(DataReflector.GetObject<ConsoleEventArgs>(message.Data));
                        break;
                    case FilteredDataID:
                        this.OnReceivedFilteredData(DataReflector.GetObject<FilteredDataEventArgs>(message.Data));
                        break;
                    case Data_TPacketID:
                        this.OnReceivedData_TPacket(DataReflector.GetObject<Data_TPacketEventArgs>(message.Data));
                        break;
                    case PercentCompleteID:
                        this.OnReceivedPercentComplete(DataReflector.GetObject<PercentCompleteEventArgs>(message.Data));
                        break;
                    // Exchange responses also reach this dispatch. The typed Received...Response
                    // event fires for them as well, so a subscriber may see a response that the
                    // matching request method also returns to its caller.
                    case GetFreeRTOSVersionID:
                        this.OnReceivedGetFreeRTOSVersionResponse(DataReflector.GetObject<GetFreeRTOSVersionEventArgs>(message.Data));
                        break;
                    case GetEmWinVersionID:
                        this.OnReceivedGetEmWinVersionResponse(DataReflector.GetObject<GetEmWinVersionEventArgs>(message.Data));
                        break;
                    case GetUSBStackVersionID:
                        this.OnReceivedGetUSBStackVersionResponse(DataReflector.GetObject<GetUSBStackVersionEventArgs>(message.Data));
                        break;
                    case GetOAMIIFirmwareVersionID:
                        this.OnReceivedGetOAMIIFirmwareVersionResponse(DataReflector.GetObject<GetOAMIIFirmwareVersionEventArgs>(message.Data));
                        break;
                    case WriteEEPromID:
                        this.OnReceivedWriteEEPromResponse(DataReflector.GetObject<WriteEEPromEventArgs>(message.Data));
                        break;
                    case EEPROMTargetSizeID:
                        this.OnReceivedEEPROMTargetSizeResponse(DataReflector.GetObject<EEPROMTargetSizeEventArgs>(message.Data));
                        break;
                    case PrintControlID:
                        this.OnReceivedPrintControlResponse(DataReflector.GetObject<PrintControlEventArgs>(message.Data));
                        break;
                    case RTOSStatisticsID:
                        this.OnReceivedRTOSStatisticsResponse(DataReflector.GetObject<RTOSStatisticsEventArgs>(message.Data));
                        break;
                    case PWMPeriodID:
                        this.OnReceivedPWMPeriodResponse(DataReflector.GetObject<PWMPeriodEventArgs>(message.Data));
                        break;
                    case RequestADCDataID:
                        this.OnReceivedRequestADCDataResponse(DataReflector.GetObject<RequestADCDataEventArgs>(message.Data));
                        break;
                    case CalibrationMessageID:
                        this.OnReceivedCalibrationMessageResponse(DataReflector.GetObject<CalibrationMessageEventArgs>(message.Data));
                        break;
                    case RetrieveIOStateID:
                        this.OnReceivedRetrieveIOStateResponse(DataReflector.GetObject<RetrieveIOStateEventArgs>(message.Data));
                        break;
                    case EEPROMVersionNumberID:
                        this.OnReceivedEEPROMVersionNumberResponse(DataReflector.GetObject<EEPROMVersionNumberEventArgs>(message.Data));
                        break;
                    case ReadEEPROMID:
                        this.OnReceivedReadEEPROMResponse(DataReflector.GetObject<ReadEEPROMEventArgs>(message.Data));
                        break;
                    case AccessSystemSectionID:
                        this.OnReceivedAccessSystemSectionResponse(DataReflector.GetObject<AccessSystemSectionEventArgs>(message.Data));
                        break;
                    case SelfTestID:
                        this.OnReceivedSelfTestResponse(DataReflector.GetObject<SelfTestEventArgs>(message.Data));
                        break;
                    case GetDSMDataID:
                        this.OnReceivedGetDSMDataResponse(DataReflector.GetObject<GetDSMDataEventArgs>(message.Data));
                        break;

                    // IDs used only by one-way commands, such as SetAnalogOutputID or KFactorID,
                    // have no case here. Any message carrying one of those IDs, or an unknown ID,
                    // is dropped without raising an event.
                    default:
                        break;
                }
            }
            // The base call comes after the loop, so raw MessageReceived subscribers run last and
            // receive the whole batch unchanged. Moving this call earlier would reverse the order
            // in which typed and raw subscribers observe the same messages.
            base.OnMessageReceived(e);
        }
        /// <summary>
        /// Raises the ReceivedConsole event.
        /// </summary>
        protected virtual void OnReceivedConsole(ConsoleEventArgs e)
        {
            // The delegate is copied to a local before the null test. A subscriber removed on
            // another thread between the test and the call then cannot leave a null delegate to
            // invoke.
            EventHandler<ConsoleEventArgs> handler = this.ReceivedConsole;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        /// <summary>
        /// Raises the ReceivedFilteredData event.
        /// </summary>
        protected virtual void OnReceivedFilteredData(FilteredDataEventArgs e)
        {
            // The delegate is copied to a local so the null check and the invocation see the same
            // delegate.
            EventHandler<FilteredDataEventArgs> handler = this.ReceivedFilteredData;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        /// <summary>
        /// Raises the ReceivedData_TPacket event.
        /// </summary>
        protected virtual void OnReceivedData_TPacket(Data_TPacketEventArgs e)
        {
            // The delegate is copied to a local so the null check and the invocation see the same
            // delegate.
            EventHandler<Data_TPacketEventArgs> handler = this.ReceivedData_TPacket;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        /// <summary>
        /// Raises the ReceivedPercentComplete event.
        /// </summary>
        protected virtual void OnReceivedPercentComplete(PercentCompleteEventArgs e)
        {
            // The delegate is copied to a local so the null check and the invocation see the same
            // delegate.
            EventHandler<PercentCompleteEventArgs> handler = this.ReceivedPercentComplete;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        /// <summary>
        /// Raises the ReceivedGetFreeRTOSVersionResponse event.
        /// </summary>
        protected virtual void OnReceivedGetFreeRTOSVersionResponse(GetFreeRTOSVersionEventArgs e)
        {
            // The delegate is copied to a local so the null check and the invocation see the same
            // delegate.
            EventHandler<GetFreeRTOSVersionEventArgs> handler = this.ReceivedGetFreeRTOSVersionResponse;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        /// <summary>
        /// Raises the ReceivedGetEmWinVersionResponse event.
        /// </summary>
        protected virtual void OnReceivedGetEmWinVersionResponse(GetEmWinVersionEventArgs e)
        {
            EventHandler<GetEmWinVersionEventArgs> handler = this.ReceivedGetEmWinVersionResponse;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        /// <summary>
        /// Raises the ReceivedGetUSBStackVersionResponse event.
        /// </summary>
        protected virtual void OnReceivedGetUSBStackVersionResponse(GetUSBStackVersionEventArgs e)
        {
            EventHandler<GetUSBStackVersionEventArgs> handler = this.ReceivedGetUSBStackVersionResponse;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        /// <summary>
        /// Raises the ReceivedGetOAMIIFirmwareVersionResponse event.
        /// </summary>
        protected virtual void OnReceivedGetOAMIIFirmwareVersionResponse(GetOAMIIFirmwareVersionEventArgs e)
        {
            EventHandler<GetOAMIIFirmwareVersionEventArgs> handler = this.ReceivedGetOAMIIFirmwareVersionResponse;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        /// <summary>
        /// Raises the ReceivedWriteEEPromResponse event.
        /// </summary>
        protected virtual void OnReceivedWriteEEPromResponse(WriteEEPromEventArgs e)
        {
            EventHandler<WriteEEPromEventArgs> handler = this.ReceivedWriteEEPromResponse;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        /// <summary>
        /// Raises the ReceivedEEPROMTargetSizeResponse event.
        /// </summary>
        protected virtual void OnReceivedEEPROMTargetSizeResponse(EEPROMTargetSizeEventArgs e)
        {
            EventHandler<EEPROMTargetSizeEventArgs> handler = this.ReceivedEEPROMTargetSizeResponse;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        /// <summary>
        /// Raises the ReceivedPrintControlResponse event.
        /// </summary>
        protected virtual void OnReceivedPrintControlResponse(PrintControlEventArgs e)
        {
            EventHandler<PrintControlEventArgs> handler = this.ReceivedPrintControlResponse;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        /// <summary>
        /// Raises the ReceivedRTOSStatisticsResponse event.
        /// </summary>
        protected virtual void OnReceivedRTOSStatisticsResponse(RTOSStatisticsEventArgs e)
        {
            EventHandler<RTOSStatisticsEventArgs> handler = this.ReceivedRTOSStatisticsResponse;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        /// <summary>
        /// Raises the ReceivedPWMPeriodResponse event.
        /// </summary>
        protected virtual void OnReceivedPWMPeriodResponse(PWMPeriodEventArgs e)
        {
            EventHandler<PWMPeriodEventArgs> handler = this.ReceivedPWMPeriodResponse;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        /// <summary>
        /// Raises the ReceivedRequestADCDataResponse event.
        /// </summary>
        protected virtual void OnReceivedRequestADCDataResponse(RequestADCDataEventArgs e)
        {
            EventHandler<RequestADCDataEventArgs> handler = this.ReceivedRequestADCDataResponse;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        /// <summary>
        /// Raises the ReceivedCalibrationMessageResponse event.
        /// </summary>
        protected virtual void OnReceivedCalibrationMessageResponse(CalibrationMessageEventArgs e)
        {
            EventHandler<CalibrationMessageEventArgs> handler = this.ReceivedCalibrationMessageResponse;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        /// <summary>
        /// Raises the ReceivedRetrieveIOStateResponse event.
        /// </summary>
        protected virtual void OnReceivedRetrieveIOStateResponse(RetrieveIOStateEventArgs e)
        {
            EventHandler<RetrieveIOStateEventArgs> handler = this.ReceivedRetrieveIOStateResponse;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        /// <summary>
        /// Raises the ReceivedEEPROMVersionNumberResponse event.
        /// </summary>
        protected virtual void OnReceivedEEPROMVersionNumberResponse(EEPROMVersionNumberEventArgs e)
        {
            EventHandler<EEPROMVersionNumberEventArgs> handler = this.ReceivedEEPROMVersionNumberResponse;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        /// <summary>
        /// Raises the ReceivedReadEEPROMResponse event.
        /// </summary>
        protected virtual void OnReceivedReadEEPROMResponse(ReadEEPROMEventArgs e)
        {
            EventHandler<ReadEEPROMEventArgs> handler = this.ReceivedReadEEPROMResponse;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        /// <summary>
        /// Raises the ReceivedAccessSystemSectionResponse event.
        /// </summary>
        protected virtual void OnReceivedAccessSystemSectionResponse(AccessSystemSectionEventArgs e)
        {
            EventHandler<AccessSystemSectionEventArgs> handler = this.ReceivedAccessSystemSectionResponse;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        /// <summary>
        /// Raises the ReceivedSelfTestResponse event.
        /// </summary>
        protected virtual void OnReceivedSelfTestResponse(SelfTestEventArgs e)
        {
            EventHandler<SelfTestEventArgs> handler = this.ReceivedSelfTestResponse;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        /// <summary>
        /// Raises the ReceivedGetDSMDataResponse event.
        /// </summary>
        protected virtual void OnReceivedGetDSMDataResponse(GetDSMDataEventArgs e)
        {
            EventHandler<GetDSMDataEventArgs> handler = this.ReceivedGetDSMDataResponse;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
