/*
 * Fills a dual-channel product object from an instrument model, converting each setting to the
 * string form its fields hold. The entry method stores the instrument in a static property and
 * runs thirteen section mappers in order, all of which read that property. Channel-specific blocks
 * read G5s[0] for the first block and G5s[1] for the second, so the instrument needs at least two
 * entries there. Several settings are translated rather than copied: analog output modes shift
 * down by one, duct shape text becomes numeric codes, and flow and velocity units are re-coded
 * through enums with fallbacks.
 */
using System.Net.NetworkInformation;
using System.Windows;
using BraretecInstrumentEepromModels2;
using AMigoJsonAPIObjects;

namespace GarvaRex {
    internal class G5DualToAmigoMapper {
        /// <summary>
        /// Holds the instrument from the last non-null call to GetG5DualFromAmigo. The private
        /// mappers read only this property, so it must be set before they run.
        /// </summary>
        public static BraretecInstrument Instrument { get; set; }

        /// <summary>
        /// Returns the filled product, or null when no instrument is given. In that case g5 is not
        /// touched and Instrument keeps its previous value.
        /// </summary>
        public static G5DualProduct GetG5DualFromAmigo(G5DualProduct g5, BraretecInstrument instrument) {

            if (instrument != null) {
                Instrument = instrument;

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

        /// <summary>
        /// The device name comes from the first channel's custom identifier, while the other bus
        /// settings come from the base instrument.
        /// </summary>
        private static void MapNetworkConfig(ref G5DualProduct g5) {
            g5.NetworkConfig.Baud.Value = Instrument.BaseInstrument.Baud.ToString();
            g5.NetworkConfig.DeviceID.Value = Instrument.BaseInstrument.NetDevId.ToString();
            g5.NetworkConfig.DeviceName.Value = Instrument.G5s[0].CustomId;
            g5.NetworkConfig.MSTPMac.Value = Instrument.BaseInstrument.NetDevAddress.ToString();
            g5.NetworkConfig.MSTPMaxMaster.Value = Instrument.BaseInstrument.MaxMasters.ToString();
            g5.NetworkConfig.NetworkType.Value = Instrument.BaseInstrument.NetworkType;
            g5.NetworkConfig.Parity.Value = Instrument.BaseInstrument.Parity.ToString();
        }

        /// <summary>
        /// Both output blocks follow the same pattern for channels 0 and 1: the lockdown flag as
        /// "1" or "0", the lockdown value and output parameters as numbers, and the output mode
        /// passed through MapAnalogOutputMode.
        /// </summary>
        private static void MapAnalogOutputConfig(ref G5DualProduct g5) {
            g5.AnalogOutputConfig1.IsLockDownEnable.Value = Instrument.G5s[0].LockdownEnable ? "1" : "0";
            g5.AnalogOutputConfig1.LockdownValue.Value = Instrument.G5s[0].LockdownValue.ToString();
            g5.AnalogOutputConfig1.Output1Param.Value = Instrument.G5s[0].AnalogParamOut1.ToString();
            g5.AnalogOutputConfig1.Output2Param.Value = Instrument.G5s[0].AnalogParamOut2.ToString();
            g5.AnalogOutputConfig1.OutputType.Value = MapAnalogOutputMode(Instrument.G5s[0].AnalogOutputsMode).ToString();

            g5.AnalogOutputConfig2.IsLockDownEnable.Value = Instrument.G5s[1].LockdownEnable ? "1" : "0";
            g5.AnalogOutputConfig2.LockdownValue.Value = Instrument.G5s[1].LockdownValue.ToString();
            g5.AnalogOutputConfig2.Output1Param.Value = Instrument.G5s[1].AnalogParamOut1.ToString();
            g5.AnalogOutputConfig2.Output2Param.Value = Instrument.G5s[1].AnalogParamOut2.ToString();
            g5.AnalogOutputConfig2.OutputType.Value = MapAnalogOutputMode(Instrument.G5s[1].AnalogOutputsMode).ToString();
        }

        /// <summary>
        /// Subtracts one from positive modes and turns zero or negative modes into 0. So 3 becomes
        /// 2, 1 becomes 0, and both 0 and -4 become 0.
        /// </summary>
        private static int MapAnalogOutputMode(int amigoMode) {
            var t = 0;
            if (amigoMode > 0) {
                amigoMode -= 1;
                t = amigoMode;
            }

            return t;
        }

        /// <summary>
        /// Each block takes its display filter from its own channel, while both blocks share the
        /// base instrument's process filter.
        /// </summary>
        private static void MapAveragFilterConfig(ref G5DualProduct g5) {
            g5.AveragFilterConfig1.DisplayFilterParam.Value = Instrument.G5s[0].DisplayFilter.ToString();
            g5.AveragFilterConfig1.ProcessFilterParam.Value = Instrument.BaseInstrument.ProcessFilter.ToString();
            g5.AveragFilterConfig1.DisplayFilterParam.Value = Instrument.G5s[0].DisplayFilter.ToString();
            g5.AveragFilterConfig1.ProcessFilterParam.Value = Instrument.BaseInstrument.ProcessFilter.ToString();

            g5.AveragFilterConfig2.DisplayFilterParam.Value = Instrument.G5s[1].DisplayFilter.ToString();
            g5.AveragFilterConfig2.ProcessFilterParam.Value = Instrument.BaseInstrument.ProcessFilter.ToString();
            g5.AveragFilterConfig2.DisplayFilterParam.Value = Instrument.G5s[1].DisplayFilter.ToString();
            g5.AveragFilterConfig2.ProcessFilterParam.Value = Instrument.BaseInstrument.ProcessFilter.ToString();
        }

        private static void MapFactoryCharacConfig(ref G5DualProduct g5) {
            
        }

        /// <summary>
        /// Each block reads DuctShape twice, once through MapDiameterShapes for the shape code and
        /// once through MapFlowType for the duct type, so one stored text drives both fields.
        /// </summary>
        private static void MapFlowConfig(ref G5DualProduct g5) {
            g5.FlowConfig1.Diameter.Value = Instrument.G5s[0].DuctDiameter.ToString();
            g5.FlowConfig1.DuctShape.Value = MapDiameterShapes(Instrument.G5s[0].DuctShape).ToString();
            g5.FlowConfig1.DuctType.Value = MapFlowType(Instrument.G5s[0].DuctShape).ToString();
            g5.FlowConfig1.Height.Value = Instrument.G5s[0].DuctHeight.ToString();
            g5.FlowConfig1.MaxFlow.Value = Instrument.G5s[0].FlowMax.ToString();
            g5.FlowConfig1.NumbearOfInlets.Value = Instrument.G5s[0].NumberOfInlets.ToString();
            g5.FlowConfig1.Width.Value = Instrument.G5s[0].DuctWidth.ToString();

            g5.FlowConfig2.Diameter.Value = Instrument.G5s[1].DuctDiameter.ToString();
            g5.FlowConfig2.DuctShape.Value = MapDiameterShapes(Instrument.G5s[1].DuctShape).ToString();
            g5.FlowConfig2.DuctType.Value = MapFlowType(Instrument.G5s[1].DuctShape).ToString();
            g5.FlowConfig2.Height.Value = Instrument.G5s[1].DuctHeight.ToString();
            g5.FlowConfig2.MaxFlow.Value = Instrument.G5s[1].FlowMax.ToString();
            g5.FlowConfig2.NumbearOfInlets.Value = Instrument.G5s[1].NumberOfInlets.ToString();
            g5.FlowConfig2.Width.Value = Instrument.G5s[1].DuctWidth.ToString();
        }

        /// <summary>
        /// Converts shape text to a byte by exact, case-sensitive match: "Rectangular" gives 0,
        /// "Circular" gives 1 and "Other" gives 3. Any other text, including null, falls through to
        /// 0, the same as "Rectangular".
        /// </summary>
        private static byte MapDiameterShapes(string amigoDuctShape) {
            byte t = 0;

            switch (amigoDuctShape) {
                case "Rectangular":
                    break;
                case "Circular":
                    t = 1;
                    break;
                case "Other":
                    t = 3;
                    break;
            }
            
            return t;
        }

        /// <summary>
        /// Returns 1 only when the text is exactly "Inlet"; the listed shape names and every other
        /// value, including null, give 0. For example, "Circular" yields 0 here but 1 in
        /// MapDiameterShapes.
        /// </summary>
        private static byte MapFlowType(string amigoDuctShape) {
            byte t = 0;

            switch (amigoDuctShape) {
                case "Inlet":
                    t = 1;
                    break;
                case "Rectangular":
                    break;
                case "Circular":
                    break;
                case "Other":
                    break;
            }

            return t;
        }

        /// <summary>
        /// Brightness and timeout come from the base instrument and the two custom texts from
        /// channels 0 and 1. All four line parameters come from channel 0 only.
        /// </summary>
        private static void MapDisplayConfig(ref G5DualProduct g5) {
            g5.DisplayConfig.Brightness.Value = Instrument.BaseInstrument.DisplayBrightness.ToString();
            g5.DisplayConfig.CustText1.Value = Instrument.G5s[0].CustomId;
            g5.DisplayConfig.CustText2.Value = Instrument.G5s[1].CustomId;
            g5.DisplayConfig.InactivityTimeout.Value = Instrument.BaseInstrument.DisplayTimeout.ToString();
            g5.DisplayConfig.Line1Param.Value = Instrument.G5s[0].DisplayParamLine1.ToString();
            g5.DisplayConfig.Line2Param.Value = Instrument.G5s[0].DisplayParamLine2.ToString();
            g5.DisplayConfig.Line3Param.Value = Instrument.G5s[0].DisplayParamLine3.ToString();
            g5.DisplayConfig.Line4Param.Value = Instrument.G5s[0].DisplayParamLine4.ToString();
        }

        /// <summary>
        /// ParamToAlarmOn receives the stored alarm parameter as it is, while the limits are
        /// converted with ToString.
        /// </summary>
        private static void MapAlarmConfig(ref G5DualProduct g5) {
            g5.AlarmConfig1.ParamToAlarmOn.Value = Instrument.G5s[0].AlarmParameter;
            g5.AlarmConfig1.LowerLimit.Value = Instrument.G5s[0].AlarmLower.ToString();
            g5.AlarmConfig1.UpperLimit.Value = Instrument.G5s[0].AlarmUpper.ToString();

            g5.AlarmConfig2.ParamToAlarmOn.Value = Instrument.G5s[1].AlarmParameter;
            g5.AlarmConfig2.LowerLimit.Value = Instrument.G5s[1].AlarmLower.ToString();
            g5.AlarmConfig2.UpperLimit.Value = Instrument.G5s[1].AlarmUpper.ToString();
        }

        /// <summary>
        /// Re-codes the stored flow unit into the product's enum for the unit system, chosen by an
        /// exact match of UnitSystem against "US". For US, CFM and CFH map to themselves and
        /// anything else to CFM. For other systems, LM and LS map to themselves, and M3H, 14 and
        /// anything else map to M3H. An unknown code therefore never leaves the field unset.
        /// </summary>
        private static void MapFlowUnitsConfig(ref G5DualProduct g5) {
            if (Instrument.OperatingConditions.UnitSystem == "US") {
                switch (Instrument.OperatingConditions.FlowUnits) {
                    case (int)UsFlowUnit.CFM:
                        g5.FlowUnitsConfig.Units.Value = ((int)EF2UsFlowUnits.CFM).ToString();
                        break;
                    case (int)UsFlowUnit.CFH:
                        g5.FlowUnitsConfig.Units.Value = ((int)EF2UsFlowUnits.CFH).ToString();
                        break;
                    default:
                        g5.FlowUnitsConfig.Units.Value = ((int)EF2UsFlowUnits.CFM).ToString();
                        break;
                }
                
            }
            else {
                switch (Instrument.OperatingConditions.FlowUnits) {
                    case (int)SiFlowUnit.LM:
                        g5.FlowUnitsConfig.Units.Value = ((int)Ef2SiFlowUnits.LM).ToString();
                        break;
                    case (int)SiFlowUnit.LS:
                        g5.FlowUnitsConfig.Units.Value = ((int)Ef2SiFlowUnits.LS).ToString();
                        break;
                    case (int)SiFlowUnit.M3H:
                    // The literal 14 shares the M3H branch, giving the same result as the default.
                    case 14:
                        g5.FlowUnitsConfig.Units.Value = ((int)Ef2SiFlowUnits.M3H).ToString();
                        break;
                    default:
                        g5.FlowUnitsConfig.Units.Value = ((int)Ef2SiFlowUnits.M3H).ToString();
                        break;
                }
                
            }
        }

        /// <summary>
        /// Follows the flow-unit pattern. For US, FPM and FPS map directly with FPS as the
        /// fallback. For other systems, MPS and MPM map directly with MPM as the fallback.
        /// </summary>
        private static void MapVelocityUnitsConfig(ref G5DualProduct g5) {
            if (Instrument.OperatingConditions.UnitSystem == "US") {

                switch (Instrument.OperatingConditions.VelocityUnits) {
                    case (int)UsVelUnit.FPM:
                        g5.VelocityUnitsConfig.Units.Value = ((int)EF2UsVelocityUnits.FPM).ToString();
                        break;
                    case (int)UsVelUnit.FPS:
                        g5.VelocityUnitsConfig.Units.Value = ((int)EF2UsVelocityUnits.FPS).ToString();
                        break;
                    default:
                        g5.VelocityUnitsConfig.Units.Value = ((int)EF2UsVelocityUnits.FPS).ToString();
                        break;
                }
                
            }
            else {
                switch (Instrument.OperatingConditions.VelocityUnits) {
                    case (int)SiVelUnit.MPS:
                        g5.VelocityUnitsConfig.Units.Value = ((int)EF2SiVelocityUnits.MPS).ToString();
                        break;
                    case (int)SiVelUnit.MPM:
                        g5.VelocityUnitsConfig.Units.Value = ((int)EF2SiVelocityUnits.MPM).ToString();
                        break;
                    default:
                        g5.VelocityUnitsConfig.Units.Value = ((int)EF2SiVelocityUnits.MPM).ToString();
                        break;
                }
                
            }
        }

        /// <summary>
        /// Only the exact text "US" gives "0"; any other value, including null, gives "1".
        /// </summary>
        private static void MapUnitSystemConfig(ref G5DualProduct g5) {
            g5.UnitSystemConfig.UnitSystem.Value = Instrument.OperatingConditions.UnitSystem == "US" ? "0" : "1";
        }

        /// <summary>
        /// Density compensation on is written as "1" and off as "0", and the elevation is copied as
        /// a number.
        /// </summary>
        private static void MapCompensationConfig(ref G5DualProduct g5) {
            g5.CompensationConfig.Conditions.Value = Instrument.OperatingConditions.DensityCompensation ? "1" : "0";
            g5.CompensationConfig.Elevation.Value = Instrument.OperatingConditions.Elevation.ToString();
        }

        /// <summary>
        /// Each customer identifier comes from its own channel. The password is assigned as stored,
        /// so a null value reaches the field as null.
        /// </summary>
        private static void MapUserConfig(ref G5DualProduct g5) {
            g5.UserConfig.CustomerID1.Value = Instrument.G5s[0].CustomId;
            g5.UserConfig.CustomerID2.Value = Instrument.G5s[1].CustomId;
            g5.UserConfig.IsPwdBypassed.Value = Instrument.BaseInstrument.PasswordEnable ? "1" : "0";
            g5.UserConfig.Password.Value = Instrument.BaseInstrument.PasswordValue;

        }

        /// <summary>
        /// Both system blocks get the fixed version "2" and the same work order, with probe counts
        /// from channels 0 and 1 respectively. NumberOfSensors takes NodesPerProbe.
        /// </summary>
        private static void MapSystemConfig(ref G5DualProduct g5) {
            g5.SystemConfig1.EEPromVersion.Value = "2";
            g5.SystemConfig1.NumberOfProbes.Value = Instrument.G5s[0].NumberOfProbes.ToString();
            g5.SystemConfig1.NumberOfSensors.Value = Instrument.G5s[0].NodesPerProbe.ToString();
            g5.SystemConfig1.WorkOrder.Value = Instrument.BraretecWorkOrder.ToString();

            g5.SystemConfig2.EEPromVersion.Value = "2";
            g5.SystemConfig2.NumberOfProbes.Value = Instrument.G5s[1].NumberOfProbes.ToString();
            g5.SystemConfig2.NumberOfSensors.Value = Instrument.G5s[1].NodesPerProbe.ToString();
            g5.SystemConfig2.WorkOrder.Value = Instrument.BraretecWorkOrder.ToString();
        }
    }
}
