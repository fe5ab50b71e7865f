/*
 * Copies configuration from an instrument model into a pressure-product object, writing each
 * field's Value as a string. The public entry stores the instrument in a static property and then
 * runs a fixed sequence of section mappers on the same product. Each mapper reads that shared
 * property rather than a parameter. Most sections read only the first element of Fan4s; the second
 * element is read only by the process-temperature helpers for system 2 on a dual-family
 * instrument. Grid-shaped sections are rebuilt by helpers that copy the product's template list
 * into a new list, overwrite selected entries, and hand the new list back to replace the template.
 */
using System.Collections.Generic;
using System.Net.NetworkInformation;
using BraretecInstrumentEepromModels5;
using AMigoJsonAPIObjects;
using LanvoTor;

namespace GarvaRex {
    class F4ToAmigoMapper {

        /// <summary>
        /// Holds the instrument from the most recent non-null call to GetFan4FromAmigo. Every
        /// private mapper reads it, so it must be set before any of them runs, and it keeps its
        /// value after the call returns.
        /// </summary>
        public static BraretecInstrument Instrument { get; set; }

        /// <summary>
        /// Returns the same product it was given. With a null instrument nothing is mapped and
        /// Instrument keeps its previous value. The atmospheric-pressure step runs last and zeroes
        /// its grids whatever was there before.
        /// </summary>
        public static F4PressureProduct GetFan4FromAmigo(F4PressureProduct fan4, BraretecInstrument instrument) {

            if (instrument != null) {
                Instrument = instrument;

                MapProductConfig(ref fan4);
                MapUserConfig(ref fan4);
                MapFlowSettings(ref fan4);
                MapFlowConfiguration(ref fan4);
                MapDisplayConfiguration(ref fan4);
                MapAnalogOutputConfig(ref fan4);
                MapFieldCharacterizationConfig(ref fan4);
                MapTransducerConfig(ref fan4);
                MapNetworkConfig(ref fan4);
                MapCalibrationCoeffs(ref fan4);
                MapProcessTempOption(ref fan4);
                MapAtmPressAndTempOption(ref fan4);

                return fan4;
            }

            return fan4;
        }

        /// <summary>
        /// Builds the enabled and process-temperature grids for system 1 only, each from a fresh
        /// list of two placeholders. The list must be at least as long as the product's template
        /// grid, so a template with more than two entries makes the helper throw.
        /// </summary>
        private static void MapProcessTempOption(ref F4PressureProduct fan4) {

            var envlist = new List<DataGridControl>(2);
            for (var i = 0; i < 2; i++) {
                envlist.Add(new DataGridControl());
            }

            fan4.ProcessTempOption.IsEnabled.ControlSetup.ControlArrayTitles.DataGridControl = MapNoRtdEnabled(1, envlist, fan4.ProcessTempOption.IsEnabled.ControlSetup.ControlArrayTitles.DataGridControl);

            var dlist = new List<DataGridControl>(2);
            for (var i = 0; i < 2; i++) {
                dlist.Add(new DataGridControl());
            }

            fan4.ProcessTempOption.ProcessTemperature.ControlSetup.ControlArrayTitles.DataGridControl = MapNoRtdProcessTemp(1, dlist, fan4.ProcessTempOption.ProcessTemperature.ControlSetup.ControlArrayTitles.DataGridControl);
        }

        /// <summary>
        /// Copies each template entry into the same index of noRtdenableds, then sets one entry to
        /// "1" or "0" from a channel's Rtd flag. System 1 writes index 0 from Fan4s[0]. System 2
        /// copies and writes index 1 from Fan4s[1], but only for a DpDual family. Otherwise the
        /// placeholders come back untouched, as they do for any other system number. Example:
        /// system 1 with Rtd true gives entry 0 the value "1".
        /// </summary>
        private static List<DataGridControl> MapNoRtdEnabled(int system, List<DataGridControl> noRtdenableds, List<DataGridControl> templateList) {
            int index;
            switch (system) {
                case 1:
                    index = 0;
                    // Setting by index needs noRtdenableds to already hold at least
                    // templateList.Count entries, which is why callers pre-fill it; a shorter list
                    // throws ArgumentOutOfRangeException.
                    for (var i = 0; i < templateList.Count; i++) {
                        noRtdenableds[i] = templateList[i];
                    }
                    noRtdenableds[index].Value = Instrument.Fan4s[0].Rtd
                        ? "1"
                        : "0";
                    break;
                case 2:
                    if (Instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DpDual) {
                        index = 1;
                        for (var i = 0; i < templateList.Count; i++) {
                            noRtdenableds[i] = templateList[i];
                        }
                        noRtdenableds[index].Value = Instrument.Fan4s[1].Rtd
                            ? "1"
                            : "0";
                    }
                    break;
            }

            return noRtdenableds;
        }

        /// <summary>
        /// Uses the same selection as MapNoRtdEnabled, but the chosen entry receives the channel's
        /// NoRtdprocessTemp as text. System 1 writes index 0 from Fan4s[0], and system 2 writes
        /// index 1 from Fan4s[1] only on a DpDual family.
        /// </summary>
        private static List<DataGridControl> MapNoRtdProcessTemp(int system, List<DataGridControl> noRtdProcessTemps, List<DataGridControl> templateList) {
            int index;
            switch (system) {
                case 1:
                    index = 0;
                    for (var i = 0; i < templateList.Count; i++) {
                        noRtdProcessTemps[i] = templateList[i];
                    }
                    noRtdProcessTemps[index].Value = Instrument.Fan4s[0].NoRtdprocessTemp.ToString();
                    break;
                case 2:
                    if (Instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DpDual) {
                        index = 1;
                        for (var i = 0; i < templateList.Count; i++) {
                            noRtdProcessTemps[i] = templateList[i];
                        }
                        noRtdProcessTemps[index].Value = Instrument.Fan4s[1].NoRtdprocessTemp.ToString();
                    }
                    break;
            }
            return noRtdProcessTemps;
        }

        /// <summary>
        /// Writes "0" into every entry of the atmospheric-pressure and RTD coefficient grids
        /// regardless of the instrument. The grids keep their template length, and an empty grid is
        /// left as it is.
        /// </summary>
        private static void MapAtmPressAndTempOption(ref F4PressureProduct fan4) {
            for (var i = 0; i < fan4.AtmPressTempCorrections.AtmPressCoeffs.ControlSetup.ControlArrayTitles.DataGridControl.Count; i++) {
                fan4.AtmPressTempCorrections.AtmPressCoeffs.ControlSetup.ControlArrayTitles.DataGridControl[i].Value = 0.ToString();
            }
            for (var i = 0; i < fan4.AtmPressTempCorrections.RTDCoeffs.ControlSetup.ControlArrayTitles.DataGridControl.Count; i++) {
                fan4.AtmPressTempCorrections.RTDCoeffs.ControlSetup.ControlArrayTitles.DataGridControl[i].Value = 0.ToString();
            }
        }

        private static void MapCalibrationCoeffs(ref F4PressureProduct fan4) {
        }

        /// <summary>
        /// The network type is assigned as it stands, while the numeric bus settings are converted
        /// with ToString.
        /// </summary>
        private static void MapNetworkConfig(ref F4PressureProduct fan4) {

            fan4.NetworkConfig.Addr.Value = Instrument.BaseInstrument.NetDevAddress.ToString();
            fan4.NetworkConfig.Baud.Value = Instrument.BaseInstrument.Baud.ToString();
            fan4.NetworkConfig.InstanceID.Value = Instrument.BaseInstrument.NetDevId.ToString();
            fan4.NetworkConfig.MaxMasters.Value = Instrument.BaseInstrument.MaxMasters.ToString();
            fan4.NetworkConfig.Parity.Value = Instrument.BaseInstrument.Parity.ToString();
            fan4.NetworkConfig.Type.Value = Instrument.BaseInstrument.NetworkType;
        }

        private static void MapTransducerConfig(ref F4PressureProduct fan4) {
            fan4.TransducerConfig.Transducer1Span.Value = Instrument.Fan4s[0].Transducer1Range.ToString();
            fan4.TransducerConfig.Transducer2Span.Value = Instrument.Fan4s[0].Transducer2Range.ToString();
            fan4.TransducerConfig.Transducer3Span.Value = Instrument.Fan4s[0].Transducer3Range.ToString();
            fan4.TransducerConfig.Transducer4Span.Value = Instrument.Fan4s[0].Transducer4Range.ToString();
        }

        private static void MapFieldCharacterizationConfig(ref F4PressureProduct fan4) {
        }

        private static void MapAnalogOutputConfig(ref F4PressureProduct fan4) {
            fan4.AnalogOutputConfig.Device1Params.Value = Instrument.Fan4s[0].AnalogParamOut1.ToString();
            fan4.AnalogOutputConfig.Device2Params.Value = Instrument.Fan4s[0].AnalogParamOut2.ToString();
            fan4.AnalogOutputConfig.Device3Params.Value = Instrument.Fan4s[0].AnalogParamOut3.ToString();
            fan4.AnalogOutputConfig.Device4Params.Value = Instrument.Fan4s[0].AnalogParamOut4.ToString();
            fan4.AnalogOutputConfig.Mode.Value = Instrument.Fan4s[0].AnalogOutputsMode.ToString();
        }

        /// <summary>
        /// Brightness and timeout come from the base instrument, while the display filter comes
        /// from the first channel.
        /// </summary>
        private static void MapDisplayConfiguration(ref F4PressureProduct fan4) {
            fan4.DisplayConfiguration.Brightness.Value = Instrument.BaseInstrument.DisplayBrightness.ToString();
            fan4.DisplayConfiguration.DisplayFilter.Value = Instrument.Fan4s[0].DisplayFilter.ToString();
            fan4.DisplayConfiguration.Timeout.Value = Instrument.BaseInstrument.DisplayTimeout.ToString();

        }

        /// <summary>
        /// Writes the type-independent flow values first, then branches on the first channel's
        /// Type. Type 1 fills the four flow areas, the exponent grid and the gain grid. Any other
        /// Type fills the four group fan counts and the gain grid with group factors instead.
        /// InletType1 always receives the raw Type.
        /// </summary>
        private static void MapFlowConfiguration(ref F4PressureProduct fan4) {

            fan4.FlowConfiguration.DesignFlowMax1Channel.Value = Instrument.Fan4s[0].MaxCfmfanG1.ToString();
            fan4.FlowConfiguration.DesignFlowMax2Channel.Value = Instrument.Fan4s[0].MaxCfmfanG2.ToString();
            fan4.FlowConfiguration.DesignFlowMax3Channel.Value = Instrument.Fan4s[0].MaxCfmfanG3.ToString();
            fan4.FlowConfiguration.DesignFlowMax4Channel.Value = Instrument.Fan4s[0].MaxCfmfanG4.ToString();
            fan4.FlowConfiguration.Lockdown1Channel.Value = Instrument.Fan4s[0].LockdownValue.ToString();
            fan4.FlowConfiguration.ProcessFilter1.Value = Instrument.Fan4s[0].AnalogOutputsFilter.ToString();
            fan4.FlowConfiguration.InletType1.Value = Instrument.Fan4s[0].Type.ToString();
            fan4.FlowConfiguration.SystemMaxFlow.Value = Instrument.Fan4s[0].SysFlowMax.ToString();


            if (Instrument.Fan4s[0].Type == 1) {
                fan4.FlowConfiguration.Area1Channel.Value = Instrument.Fan4s[0].FlowArea1.ToString();
                fan4.FlowConfiguration.Area2Channel.Value = Instrument.Fan4s[0].FlowArea2.ToString();
                fan4.FlowConfiguration.Area3Channel.Value = Instrument.Fan4s[0].FlowArea3.ToString();
                fan4.FlowConfiguration.Area4Channel.Value = Instrument.Fan4s[0].FlowArea4.ToString();

                // Only four placeholders are added despite the capacity of 8, so MapInletCoeffs
                // can copy a template of up to four entries; a longer template makes it throw.
                var clist = new List<DataGridControl>(8);
                for (var i = 0; i < 4; i++) {
                    clist.Add(new DataGridControl());
                }

                fan4.FlowConfiguration.InletCoeffExponent.ControlSetup.ControlArrayTitles.DataGridControl = MapInletCoeffs(clist, fan4.FlowConfiguration.InletCoeffExponent.ControlSetup.ControlArrayTitles.DataGridControl);

                var gList = new List<DataGridControl>(4);
                for (var i = 0; i < 4; i++) {
                    gList.Add(new DataGridControl());
                }

                fan4.FlowConfiguration.InletCoeffGain.ControlSetup.ControlArrayTitles.DataGridControl = MapInletGains(gList, fan4.FlowConfiguration.InletCoeffGain.ControlSetup.ControlArrayTitles.DataGridControl);
            }
            else {
                // This branch leaves the areas and the exponent grid as they already were in the
                // product.
                fan4.FlowConfiguration.Group1Fans.Value = Instrument.Fan4s[0].PiezoG1fans.ToString();
                fan4.FlowConfiguration.Group2Fans.Value = Instrument.Fan4s[0].PiezoG2fans.ToString();
                fan4.FlowConfiguration.Group3Fans.Value = Instrument.Fan4s[0].PiezoG3fans.ToString();
                fan4.FlowConfiguration.Group4Fans.Value = Instrument.Fan4s[0].PiezoG4fans.ToString();

                var gList = new List<DataGridControl>(4);
                for (var i = 0; i < 4; i++) {
                    gList.Add(new DataGridControl());
                }

                fan4.FlowConfiguration.InletCoeffGain.ControlSetup.ControlArrayTitles.DataGridControl = MapInletGains(gList, fan4.FlowConfiguration.InletCoeffGain.ControlSetup.ControlArrayTitles.DataGridControl);
            }
        }

        /// <summary>
        /// Reads the first channel's Type itself, so its branch agrees with the one in
        /// MapFlowConfiguration. After copying the template, indices 0 to 3 receive Gain1 to Gain4
        /// for Type 1, or Group1Factor to Group4Factor otherwise. With a template shorter than
        /// four, the remaining placeholders carry those values.
        /// </summary>
        private static List<DataGridControl> MapInletGains(List<DataGridControl> gains, List<DataGridControl> templateList) {
            var type = Instrument.Fan4s[0].Type;
            for (var i = 0; i < templateList.Count; i++) {
                gains[i] = templateList[i];
            }
            if (type == 1) {
                gains[0].Value = Instrument.Fan4s[0].Gain1.ToString();
                gains[1].Value = Instrument.Fan4s[0].Gain2.ToString();
                gains[2].Value = Instrument.Fan4s[0].Gain3.ToString();
                gains[3].Value = Instrument.Fan4s[0].Gain4.ToString();
            }
            else {
                gains[0].Value = Instrument.Fan4s[0].Group1Factor.ToString();
                gains[1].Value = Instrument.Fan4s[0].Group2Factor.ToString();
                gains[2].Value = Instrument.Fan4s[0].Group3Factor.ToString();
                gains[3].Value = Instrument.Fan4s[0].Group4Factor.ToString();
            }

            return gains;
        }

        /// <summary>
        /// Copies the template into coeffs, then puts Expo1 to Expo4 of the first channel into
        /// indices 0 to 3. coeffs must already hold at least four entries and at least as many as
        /// the template.
        /// </summary>
        private static List<DataGridControl> MapInletCoeffs(List<DataGridControl> coeffs, List<DataGridControl> templateList) {
            for (var i = 0; i < templateList.Count; i++) {
                coeffs[i] = templateList[i];
            }

            coeffs[0].Value = Instrument.Fan4s[0].Expo1.ToString();
            coeffs[1].Value = Instrument.Fan4s[0].Expo2.ToString();
            coeffs[2].Value = Instrument.Fan4s[0].Expo3.ToString();
            coeffs[3].Value = Instrument.Fan4s[0].Expo4.ToString();

            return coeffs;
        }

        /// <summary>
        /// With density compensation on, Conditions becomes "0" and both unit codes shift: flow by
        /// 10 and velocity by 16. For example, a flow unit of 2 is sent as "12" and a velocity unit
        /// of 1 as "17". With compensation off, the stored codes pass through unchanged.
        /// </summary>
        private static void MapFlowSettings(ref F4PressureProduct fan4) {
            fan4.FlowSettings.Conditions.Value = Instrument.OperatingConditions.DensityCompensation
                ? "0"
                : "1";
            fan4.FlowSettings.SiteElevation.Value = Instrument.OperatingConditions.Elevation.ToString();
            // The comparison is exact and case-sensitive: only "US" gives "0", and anything else,
            // including null, gives "1".
            fan4.FlowSettings.UnitsSystem.Value = Instrument.OperatingConditions.UnitSystem == "US"
                ? "0"
                : "1";
            if (Instrument.OperatingConditions.DensityCompensation) {
                fan4.FlowSettings.FlowUnits.Value = (Instrument.OperatingConditions.FlowUnits + 10).ToString();
                fan4.FlowSettings.VelocityUnits.Value = (Instrument.OperatingConditions.VelocityUnits + 16).ToString();
            }
            else {
                fan4.FlowSettings.FlowUnits.Value = Instrument.OperatingConditions.FlowUnits.ToString();
                fan4.FlowSettings.VelocityUnits.Value = Instrument.OperatingConditions.VelocityUnits.ToString();
            }
        }

        private static void MapUserConfig(ref F4PressureProduct fan4) {
            fan4.UserConfig.CustomID1.Value = Instrument.Fan4s[0].CustomId1;
            fan4.UserConfig.CustomID2.Value = Instrument.Fan4s[0].CustomId2;
            fan4.UserConfig.CustomID3.Value = Instrument.Fan4s[0].CustomId3;
            fan4.UserConfig.CustomID4.Value = Instrument.Fan4s[0].CustomId4;
            fan4.UserConfig.DeviceID.Value = Instrument.Fan4s[0].DevCustomId;
            // A null stored password becomes an empty string, so this field never receives null.
            fan4.UserConfig.Password.Value = Instrument.BaseInstrument.PasswordValue ?? string.Empty;
            // PasswordEnable is written as "1" for true and "0" for false.
            fan4.UserConfig.IsPasswordBypassed.Value = Instrument.BaseInstrument.PasswordEnable ? "1" : "0";
        }

        /// <summary>
        /// The EEPROM version and equipment type are fixed at "1" here, while the heater field
        /// takes the first channel's SensorTypeAndHeater as a number.
        /// </summary>
        private static void MapProductConfig(ref F4PressureProduct fan4) {
            fan4.ProductConfig.EEPROMVersion.Value = "1";
            fan4.ProductConfig.EquipmentType.Value = "1";
            fan4.ProductConfig.HeaterInstalled.Value = Instrument.Fan4s[0].SensorTypeAndHeater.ToString();
            fan4.ProductConfig.WorkOrder.Value = Instrument.BraretecWorkOrder;
        }

    }
}
