/*
 * Copies an instrument record into the sections of a G5 EEPROM model, writing every field as a
 * string. GetG5FromAmigo stores the record in the static Instrument property and then runs one Map
 * step per section. Each step reads that property, so it must be set before any step runs, and two
 * calls running at once share it. Per-probe fields come only from the first entry of G5s.
 * Password, display, filter and network values come from BaseInstrument, and unit settings from
 * OperatingConditions. Unit and duct-shape choices become small numeric codes through switch
 * statements and lookup helpers.
 */
using AMigoJsonAPIObjects;
using BraretecInstrumentEepromModels1;

namespace GarvaRex
{
    public static class G5AMigoWBMapper
    {
        /// <summary>
        /// Shared by every Map step of this class. It holds the record from the latest
        /// GetG5FromAmigo call with a non-null instrument and stays set after that call returns.
        /// </summary>
        public static BraretecInstrument Instrument { get; set; }
        
        /// <summary>
        /// Fills the given model in place and returns that same model. When instrument is null it
        /// returns null and leaves the model untouched. A null g5, or a record with an empty G5s
        /// collection, throws partway through, and sections already written stay written.
        /// </summary>
        public static G5EepromModel GetG5FromAmigo(G5EepromModel g5, BraretecInstrument instrument)
        {
            if (instrument != null)
            {
                Instrument = instrument;
                // No step reads what another step wrote, and each writes its own section, so
                // reordering the steps does not change the result; only the Instrument assignment
                // above has to come first.
                MapSystemConfig(ref g5);
                MapUserConfig(ref g5);
                MapCompensationConfig(ref g5);
                MapUnitSystemConfig(ref g5);
                MapVelocityUnitsConfig(ref g5);
                MapFlowUnitsConfig(ref g5);
                MapAlarmConfig(ref g5);
                MapDisplayConfig(ref g5);
                MapFlowConfig(ref g5);
                MapFactoryCharacConfig(ref g5);
                MapAveragFilterConfig(ref g5);
                MapAnalogOutputConfig(ref g5);
                MapNetworkConfig(ref g5);
                

                return g5;
            }
            return null;
        }

        private static void MapSystemConfig(ref G5EepromModel g5)
        {
                g5.SystemConfig.EEPromVersion.Value = "1";
                g5.SystemConfig.NumberOfProbes.Value = Instrument.G5s[0].NumberOfProbes.ToString();
                // The sensor count is taken from NodesPerProbe of the first G5 entry.
                g5.SystemConfig.NumberOfSensors.Value = Instrument.G5s[0].NodesPerProbe.ToString();
                g5.SystemConfig.WorkOrder.Value = Instrument.BraretecWorkOrder.ToString();
        }
        
        private static void MapUserConfig(ref G5EepromModel g5)
        {
            
            // A null custom id becomes an empty string. The same id is also written to the
            // display's second custom text and to the network device name.
            g5.UserConfig.CustomerID.Value = Instrument.G5s[0].CustomId ?? string.Empty;
            // Writes "1" when PasswordEnable is true and "0" otherwise.
            g5.UserConfig.IsPwdBypassed.Value = Instrument.BaseInstrument.PasswordEnable ? "1" : "0";
            g5.UserConfig.Password.Value = Instrument.BaseInstrument.PasswordValue ?? string.Empty;
        }

        private static void MapCompensationConfig(ref G5EepromModel g5)
        {
            // Density compensation on writes "1" here; the OAM2B mapper writes the opposite digit
            // for the same flag.
            g5.CompensationConfig.Conditions.Value = Instrument.OperatingConditions.DensityCompensation ? "1" : "0";
            g5.CompensationConfig.Elevation.Value = Instrument.OperatingConditions.Elevation.ToString() ?? "0";
        }

        private static void MapUnitSystemConfig(ref G5EepromModel g5)
        {
            // Only the exact, case-sensitive text "US" selects code "0". Any other text, null
            // included, selects "1". The velocity and flow steps test the same string, so their
            // code sets follow this choice.
            g5.UnitSystemConfig.UnitSystem.Value = Instrument.OperatingConditions.UnitSystem == "US" ? "0" : "1";
        }

        private static void MapVelocityUnitsConfig(ref G5EepromModel g5)
        {
            // US velocity codes are "0" and "1" and SI codes are "2" and "3", so a stored code
            // alone tells which system it belongs to. For example, SI with VelocityUnits equal to
            // MPS writes "3".
            if (Instrument.OperatingConditions.UnitSystem == "US")
                switch (Instrument.OperatingConditions.VelocityUnits)
                {
                    case (int)UsVelUnit.FPM:
                        g5.VelocityUnitsConfig.Units.Value = "0";
                        break;
                    case (int)UsVelUnit.FPS:
                    // Any US code other than FPM, FPH included, falls here and writes "1".
                    default:
                        g5.VelocityUnitsConfig.Units.Value = "1";
                        break;
                }
            else
                switch (Instrument.OperatingConditions.VelocityUnits)
                {
                    case (int)SiVelUnit.MPS:
                        g5.VelocityUnitsConfig.Units.Value = "3";
                        break;
                    case (int)SiVelUnit.MPM:
                    // Any SI code other than MPS, such as MPH, writes "2".
                    default:
                        g5.VelocityUnitsConfig.Units.Value = "2";
                        break;
                }
        }

        private static void MapFlowUnitsConfig(ref G5EepromModel g5)
        {
            // US flow codes are "0" and "1" and SI codes run from "2" to "4". Each switch compares
            // the integer unit code with enum members cast to int.
            if (Instrument.OperatingConditions.UnitSystem == "US")
                switch (Instrument.OperatingConditions.FlowUnits)
                {
                    case (int)UsFlowUnit.CFH:
                        g5.FlowUnitsConfig.Units.Value = "1";
                        break;
                    case (int)UsFlowUnit.CFM:
                    // CFM and every unmatched US code write "0".
                    default:
                        g5.FlowUnitsConfig.Units.Value = "0";
                        break;
                }
            else
                switch (Instrument.OperatingConditions.FlowUnits)
                {
                    case (int)SiFlowUnit.LM:
                        g5.FlowUnitsConfig.Units.Value = "3";
                        break;
                    case (int)SiFlowUnit.LS:
                        g5.FlowUnitsConfig.Units.Value = "2";
                        break;
                    // M3H, code 14 and every other SI code, M3M included, write "4".
                    case (int)SiFlowUnit.M3H:
                    case 14:
                    default:
                        g5.FlowUnitsConfig.Units.Value = "4";
                        break;
                }
        }

        private static void MapAlarmConfig(ref G5EepromModel g5)
        {
            // The alarm parameter is assigned without ToString, while both limits are formatted
            // with ToString.
            g5.AlarmConfig.ParamToAlarmOn.Value = Instrument.G5s[0].AlarmParameter;
            g5.AlarmConfig.LowerLimit.Value = Instrument.G5s[0].AlarmLower.ToString();
            g5.AlarmConfig.UpperLimit.Value = Instrument.G5s[0].AlarmUpper.ToString();
        }

        private static void MapDisplayConfig(ref G5EepromModel g5)
        {
            // Brightness and timeout come from BaseInstrument; the four line parameters come from
            // the first G5 entry.
            g5.DisplayConfig.Brightness.Value = Instrument.BaseInstrument.DisplayBrightness.ToString();
            g5.DisplayConfig.CustText2.Value = Instrument.G5s[0].CustomId ?? string.Empty;
            g5.DisplayConfig.InactivityTimeout.Value = Instrument.BaseInstrument.DisplayTimeout.ToString();
            g5.DisplayConfig.Line1Param.Value = Instrument.G5s[0].DisplayParamLine1.ToString();
            g5.DisplayConfig.Line2Param.Value = Instrument.G5s[0].DisplayParamLine2.ToString();
            g5.DisplayConfig.Line3Param.Value = Instrument.G5s[0].DisplayParamLine3.ToString();
            g5.DisplayConfig.Line4Param.Value = Instrument.G5s[0].DisplayParamLine4.ToString();
        }

        private static void MapFlowConfig(ref G5EepromModel g5)
        {
            g5.FlowConfig.Diameter.Value = Instrument.G5s[0].DuctDiameter.ToString();
            // Shape and duct type are both derived from the same DuctShape text, so one string
            // sets two codes. For "Inlet", the shape code is 0 and the type code is 1.
            g5.FlowConfig.DuctShape.Value = MapDiameterShapes(Instrument.G5s[0].DuctShape).ToString();
            g5.FlowConfig.DuctType.Value = MapFlowType(Instrument.G5s[0].DuctShape).ToString();
            g5.FlowConfig.Height.Value = Instrument.G5s[0].DuctHeight.ToString();
            g5.FlowConfig.MaxFlow.Value = Instrument.G5s[0].FlowMax.ToString();
            g5.FlowConfig.NumbearOfInlets.Value = Instrument.G5s[0].NumberOfInlets.ToString();
        }

        /// <summary>
        /// Turns a duct-shape name into a shape code: "Rectangular" gives 0, "Circular" gives 1 and
        /// "Other" gives 3. Matching is exact and case-sensitive. Any other text, null included,
        /// leaves the code at 0, the same as "Rectangular".
        /// </summary>
        private static byte MapDiameterShapes(string amigoDuctShape)
        {
            byte slot = 0;
            switch (amigoDuctShape)
            {
                case "Rectangular":
                    break;
                case "Circular":
                    slot = 1;
                    break;
                case "Other":
                    slot = 3;
                    break;
            }

            return slot;
        }

        /// <summary>
        /// Returns 1 only for "Inlet" and 0 for every other text, null included. The three named
        /// shape cases change nothing.
        /// </summary>
        private static byte MapFlowType(string amigoDuctShape)
        {
            byte slot = 0;
            switch (amigoDuctShape)
            {
                case "Inlet":
                    slot = 1;
                    break;
                case "Rectangular":
                    break;
                case "Circular":
                    break;
                case "Other":
                    break;
            }

            return slot;
        }

        private static void MapFactoryCharacConfig(ref G5EepromModel g5)
        {
        }

        private static void MapAveragFilterConfig(ref G5EepromModel g5)
        {
            // The display filter is per probe and comes from the first G5 entry; the process
            // filter comes from BaseInstrument.
            g5.AveragFilterConfig.DisplayFilterParam.Value = Instrument.G5s[0].DisplayFilter.ToString();
            g5.AveragFilterConfig.ProcessFilterParam.Value = Instrument.BaseInstrument.ProcessFilter.ToString();
        }

        private static void MapAnalogOutputConfig(ref G5EepromModel g5)
        {
            // Lockdown enable is stored as "1" when true and "0" when false.
            g5.AnalogOutputConfig.IsLockDownEnable.Value = Instrument.G5s[0].LockdownEnable ? "1" : "0";
            g5.AnalogOutputConfig.LockdownValue.Value = Instrument.G5s[0].LockdownValue.ToString();
            g5.AnalogOutputConfig.Output1Param.Value = Instrument.G5s[0].AnalogParamOut1.ToString();
            g5.AnalogOutputConfig.Output2Param.Value = Instrument.G5s[0].AnalogParamOut2.ToString();
            // Record modes above zero are stored one lower. For example, mode 2 writes "1", and
            // mode 0 writes "0".
            if (Instrument.G5s[0].AnalogOutputsMode > 0)
            {
                g5.AnalogOutputConfig.OutputType.Value = (Instrument.G5s[0].AnalogOutputsMode - 1).ToString();
            }
            else
                g5.AnalogOutputConfig.OutputType.Value = Instrument.G5s[0].AnalogOutputsMode.ToString();
        }

        private static void MapNetworkConfig(ref G5EepromModel g5)
        {
            // Every network setting comes from BaseInstrument except the device name. That name
            // reuses the first G5 entry's custom id without the empty-string fallback used in the
            // user step, so a null id is written as null.
            g5.NetworkConfig.Baud.Value = Instrument.BaseInstrument.Baud.ToString();
            g5.NetworkConfig.DeviceID.Value = Instrument.BaseInstrument.NetDevId.ToString();
            g5.NetworkConfig.DeviceName.Value = Instrument.G5s[0].CustomId;
            g5.NetworkConfig.MSTPMac.Value = Instrument.BaseInstrument.NetDevAddress.ToString();
            g5.NetworkConfig.MSTPMaxMaster.Value = Instrument.BaseInstrument.MaxMasters.ToString();
            // Network type is assigned directly, without ToString.
            g5.NetworkConfig.NetworkType.Value = Instrument.BaseInstrument.NetworkType;
            g5.NetworkConfig.Parity.Value = Instrument.BaseInstrument.Parity.ToString();
        }
    }

}
