/*
 * Copies an instrument record into a V3PressureProduct configuration tree, turning its numeric,
 * boolean and text settings into the product's string Value fields. GetVeltron3FromAmigo stores
 * the instrument in the static Instrument property and then runs one Map step per product section.
 * Every step reads that shared property rather than a parameter, so none may run before it is set.
 * Settings are resolved per channel: system 1 comes from veltron3s[0], and system 2 from
 * veltron3s[1] only when InstrumentFamily is DpDual or DpSplit, with some steps limited to DpDual.
 * Grid-backed settings go through helpers that rebuild the section's DataGridControl list and
 * write one value into a slot chosen from the channel's type codes.
 */
using LanvoTor;
using AMigoJsonAPIObjects;
using System.Collections.Generic;

namespace GarvaRex
{
    /// <summary>
    /// Holds no instance state: every member is static, and the private steps share data only
    /// through Instrument.
    /// </summary>
    class Veltron3AmigoWbMapper
    {
        /// <summary>
        /// The instrument being mapped. It is static with a public setter, so its value persists
        /// after a call and is shared by every user of the class until the next non-null call
        /// replaces it.
        /// </summary>
        public static BraretecInstrument Instrument { get; set; }


        /// <summary>
        /// Fills the sections of veltron3 in place and returns that same object. A null instrument
        /// skips all mapping and returns veltron3 untouched, leaving Instrument at whatever an
        /// earlier call stored. Every family needs at least one entry in veltron3s, and DpDual and
        /// DpSplit need two, because the steps index the list directly without checking its length.
        /// </summary>
        public static V3PressureProduct GetVeltron3FromAmigo(V3PressureProduct veltron3, BraretecInstrument instrument)
        {
            if (instrument != null)
            {
                // Must be assigned before the first Map step, since each step reads Instrument
                // instead of receiving the instrument as an argument.
                Instrument = instrument;
                // Each step writes its own section of veltron3, so the steps do not read one
                // another's output. The ref parameters are passed through, but no step replaces
                // the object itself.
                MapProductConfig(ref veltron3);
                MapUserConfig(ref veltron3);
                MapFlowSettings(ref veltron3);
                MapFlowConfiguration(ref veltron3);
                MapDisplayConfiguration(ref veltron3);
                MapAnalogOutputConfig(ref veltron3);
                MapFieldCharacterizationConfig(ref veltron3);
                MapTransducerConfig(ref veltron3);
                MapAutoZeroConfig(ref veltron3);
                MapNetworkConfig(ref veltron3);
                MapCalibrationCoeffs(ref veltron3);
                MapRhCorrection(ref veltron3);
                MapProcessTempOption(ref veltron3);
                MapAtmPressAndTempOption(ref veltron3);
            }
            // This is the same reference the caller passed in, whether or not mapping ran.
            return veltron3;
        }


        /// <summary>
        /// Rebuilds the four RH-correction grids: application and zone with one slot per channel,
        /// and RH low and RH high with eight slots. Each grid is built by calling its helper twice,
        /// first for system 1 and then for system 2, against a fresh list.
        /// </summary>
        private static void MapRhCorrection(ref V3PressureProduct veltron3)
        {
            // The fresh two-slot list becomes the section's new grid. Its length caps how many
            // existing grid entries can be carried over, because the helper writes applications[j]
            // for every j in the existing grid.
            List<DataGridControl> appTemplateList = new List<DataGridControl>(2);
            for (int i = 0; i < 2; i++)
            {
                appTemplateList.Add(new DataGridControl());
            }
            // The first call copies each existing grid entry (the helper's templateList argument)
            // into the fresh list by reference. The Value it writes therefore lands on the same
            // DataGridControl objects the old grid held, and the fresh list is then stored as the
            // grid.
            veltron3.RhCorrection.Application.ControlSetup.ControlArrayTitles.DataGridControl =
                MapApplication(1, appTemplateList, veltron3.RhCorrection.Application.ControlSetup.ControlArrayTitles.DataGridControl);

            // By this point the grid and appTemplateList are the same list, so the second call
            // copies the list onto itself and only adds the system 2 slot. On families other than
            // DpDual and DpSplit it returns the list unchanged.
            veltron3.RhCorrection.Application.ControlSetup.ControlArrayTitles.DataGridControl =
                MapApplication(2, appTemplateList, veltron3.RhCorrection.Application.ControlSetup.ControlArrayTitles.DataGridControl);


            var zoneTemplateList = new List<DataGridControl>(2);
            for (var i = 0; i < 2; i++)
            {
                zoneTemplateList.Add(new DataGridControl());
            }
            veltron3.RhCorrection.Zone.ControlSetup.ControlArrayTitles.DataGridControl =
                MapZone(1, zoneTemplateList, veltron3.RhCorrection.Zone.ControlSetup.ControlArrayTitles.DataGridControl);

            veltron3.RhCorrection.Zone.ControlSetup.ControlArrayTitles.DataGridControl =
                MapZone(2, zoneTemplateList, veltron3.RhCorrection.Zone.ControlSetup.ControlArrayTitles.DataGridControl);


            // Eight slots: MapRhLow puts channel 1 in slots 0 to 3 and channel 2 in slots 4 to 7.
            var rhLowTemplateList = new List<DataGridControl>(8);
            for (var i = 0; i < 8; i++)
            {
                rhLowTemplateList.Add(new DataGridControl());
            }
            veltron3.RhCorrection.RelativeHumidityLow.ControlSetup.ControlArrayTitles.DataGridControl =
                MapRhLow(1, rhLowTemplateList, veltron3.RhCorrection.RelativeHumidityLow.ControlSetup.ControlArrayTitles.DataGridControl);

            veltron3.RhCorrection.RelativeHumidityLow.ControlSetup.ControlArrayTitles.DataGridControl =
                MapRhLow(2, rhLowTemplateList, veltron3.RhCorrection.RelativeHumidityLow.ControlSetup.ControlArrayTitles.DataGridControl);

            var rhHighTemplateList = new List<DataGridControl>(8);
            for (var i = 0; i < 8; i++)
            {
                rhHighTemplateList.Add(new DataGridControl());
            }
            veltron3.RhCorrection.RelativeHumidityHigh.ControlSetup.ControlArrayTitles.DataGridControl =
                MapRhHigh(1, rhHighTemplateList, veltron3.RhCorrection.RelativeHumidityHigh.ControlSetup.ControlArrayTitles.DataGridControl);

            veltron3.RhCorrection.RelativeHumidityHigh.ControlSetup.ControlArrayTitles.DataGridControl =
                MapRhHigh(2, rhHighTemplateList, veltron3.RhCorrection.RelativeHumidityHigh.ControlSetup.ControlArrayTitles.DataGridControl);
        }

        /// <summary>
        /// Returns rhLows after overwriting its first templateList.Count slots with the existing
        /// grid entries and writing the channel's RhLow into one slot. System 1 uses slots 0 to 3
        /// and system 2 uses slots 4 to 7, so the two channels never collide. A system number other
        /// than 1 or 2 returns rhLows untouched.
        /// </summary>
        private static List<DataGridControl> MapRhLow(int system, List<DataGridControl> rhLows, List<DataGridControl> templateList)
        {
            var i = 0;
            switch (system)
            {
                case 1:
                    // AppZoneType 0 to 2 keeps its own slot, and every higher code shares slot 3.
                    // For example, AppZoneType 2 gives slot 2 and AppZoneType 6 gives slot 3. The
                    // code is used directly as the index, so it is assumed to be non-negative.
                    i = Instrument.veltron3s[0].AppZoneType <= 2 ? Instrument.veltron3s[0].AppZoneType : 3;
                    // Copies by reference. rhLows must be at least as long as templateList, or the
                    // indexed write goes out of range.
                    for (int j = 0; j < templateList.Count; j++)
                    {
                        rhLows[j] = templateList[j];
                    }
                    rhLows[i].Value = Instrument.veltron3s[0].RhLow.ToString();
                    break;
                case 2:
                    if (Instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DpDual || Instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DpSplit)
                    {
                        // This is the system 1 rule shifted by four: AppZoneType 1 gives slot 5,
                        // and any code above 2 gives slot 7.
                        i = Instrument.veltron3s[1].AppZoneType <= 2 ? (4 + Instrument.veltron3s[1].AppZoneType) : 7;
                        for (int j = 0; j < templateList.Count; j++)
                        {
                            rhLows[j] = templateList[j];
                        }
                        rhLows[i].Value = Instrument.veltron3s[1].RhLow.ToString();
                    }
                    break;
            }
            return rhLows;
        }


        /// <summary>
        /// Uses the same slot layout, copy step and family check as MapRhLow, but writes RhHigh
        /// instead of RhLow.
        /// </summary>
        private static List<DataGridControl> MapRhHigh(int system, List<DataGridControl> rhHighs, List<DataGridControl> templateList)
        {
            var i = 0;
            switch (system)
            {
                case 1:
                    i = Instrument.veltron3s[0].AppZoneType <= 2 ? Instrument.veltron3s[0].AppZoneType : 3;
                    for (int j = 0; j < templateList.Count; j++)
                    {
                        rhHighs[j] = templateList[j];
                    }
                    rhHighs[i].Value = Instrument.veltron3s[0].RhHigh.ToString();
                    break;
                case 2:
                    if (Instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DpDual || Instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DpSplit)
                    {
                        i = Instrument.veltron3s[1].AppZoneType <= 2 ? (4 + Instrument.veltron3s[1].AppZoneType) : 7;
                        for (int j = 0; j < templateList.Count; j++)
                        {
                            rhHighs[j] = templateList[j];
                        }
                        rhHighs[i].Value = Instrument.veltron3s[1].RhHigh.ToString();
                    }
                    break;
            }
            return rhHighs;
        }


        /// <summary>
        /// Writes the channel's application class into slot 0 (system 1) or slot 1 (system 2) of
        /// applications, after overwriting its first templateList.Count slots with the existing
        /// grid entries. The caller passes the fresh list as applications and the current grid as
        /// templateList. System 2 on a single-channel family, or any other system number, returns
        /// applications as passed.
        /// </summary>
        private static List<DataGridControl> MapApplication(int system, List<DataGridControl> applications, List<DataGridControl> templateList)
        {
            var i = 0;
            switch (system)
            {
                case 1:
                    i = 0;
                    for (int j = 0; j < templateList.Count; j++)
                    {
                        applications[j] = templateList[j];
                    }
                    // AppZoneType values up to 2 pass through as text, and anything higher
                    // collapses to "3": AppZoneType 1 gives "1", and AppZoneType 5 gives "3".
                    applications[i].Value = Instrument.veltron3s[0].AppZoneType <= 2 ? Instrument.veltron3s[0].AppZoneType.ToString() : "3";
                    break;
                case 2:
                    if (Instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DpDual || Instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DpSplit)
                    {
                        i = 1;
                        for (int j = 0; j < templateList.Count; j++)
                        {
                            applications[j] = templateList[j];
                        }
                        applications[i].Value = Instrument.veltron3s[1].AppZoneType <= 2 ? Instrument.veltron3s[1].AppZoneType.ToString() : "3";
                    }
                    break;
            }
            return applications;
        }


        /// <summary>
        /// Same copy-and-slot pattern as MapApplication, with slot 0 for system 1 and slot 1 for
        /// system 2, but the written value is the zone number derived from AppZoneType.
        /// </summary>
        private static List<DataGridControl> MapZone(int system, List<DataGridControl> zones, List<DataGridControl> templateList)
        {
            var i = 0;

            switch (system)
            {
                case 1:
                    i = 0;
                    for (int j = 0; j < templateList.Count; j++)
                    {
                        zones[j] = templateList[j];
                    }
                    zones[i].Value = ConverAppZonTypeToZone(Instrument.veltron3s[0].AppZoneType);
                    break;
                case 2:
                    if (Instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DpDual || Instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DpSplit)
                    {
                        i = 1;
                        for (int j = 0; j < templateList.Count; j++)
                        {
                            zones[j] = templateList[j];
                        }
                        zones[i].Value = ConverAppZonTypeToZone(Instrument.veltron3s[1].AppZoneType);
                    }
                    break;
            }
            return zones;
        }


        /// <summary>
        /// Maps AppZoneType 3 through 8 to zone "0" through "5", which is appZone minus 3. Codes 0
        /// to 2, and any code outside 0 to 8, give an empty string. Together with MapApplication
        /// this splits one code into two fields: AppZoneType 5 yields application "3" and zone "2",
        /// while AppZoneType 1 yields application "1" and an empty zone.
        /// </summary>
        private static string ConverAppZonTypeToZone(int appZone)
        {
            string zone;
            switch (appZone)
            {
                case 0:
                case 1:
                case 2:
                    zone = string.Empty;
                    break;
                case 3:
                    zone = "0";
                    break;
                case 4:
                    zone = "1";
                    break;
                case 5:
                    zone = "2";
                    break;
                case 6:
                    zone = "3";
                    break;
                case 7:
                    zone = "4";
                    break;
                case 8:
                    zone = "5";
                    break;
                default:
                    zone = string.Empty;
                    break;
            }
            return zone;
        }


        /// <summary>
        /// Fills the two-slot RTD-enabled and process-temperature grids using the same fresh-list
        /// and shared-reference pattern as MapRhCorrection, with slot 0 for system 1 and slot 1 for
        /// system 2.
        /// </summary>
        private static void MapProcessTempOption(ref V3PressureProduct veltron3)
        {
            var noRtdenabledTemplateList = new List<DataGridControl>(2);
            for (var i = 0; i < 2; i++)
            {
                noRtdenabledTemplateList.Add(new DataGridControl());
            }
            veltron3.ProcessTempOption.IsEnabled.ControlSetup.ControlArrayTitles.DataGridControl =
                MapNoRtdEnabled(1, noRtdenabledTemplateList, veltron3.ProcessTempOption.IsEnabled.ControlSetup.ControlArrayTitles.DataGridControl);

            veltron3.ProcessTempOption.IsEnabled.ControlSetup.ControlArrayTitles.DataGridControl =
                MapNoRtdEnabled(2, noRtdenabledTemplateList, veltron3.ProcessTempOption.IsEnabled.ControlSetup.ControlArrayTitles.DataGridControl);

            var noRtdProcessTempTemplateList = new List<DataGridControl>(2);
            for (var i = 0; i < 2; i++)
            {
                noRtdProcessTempTemplateList.Add(new DataGridControl());
            }
            veltron3.ProcessTempOption.ProcessTemperature.ControlSetup.ControlArrayTitles.DataGridControl =
                MapNoRtdProcessTemp(1, noRtdProcessTempTemplateList, veltron3.ProcessTempOption.ProcessTemperature.ControlSetup.ControlArrayTitles.DataGridControl);

            veltron3.ProcessTempOption.ProcessTemperature.ControlSetup.ControlArrayTitles.DataGridControl =
                MapNoRtdProcessTemp(2, noRtdProcessTempTemplateList, veltron3.ProcessTempOption.ProcessTemperature.ControlSetup.ControlArrayTitles.DataGridControl);
        }


        /// <summary>
        /// Copies the existing grid entries into noRtdenableds and writes the channel's RTD flag
        /// into that channel's slot.
        /// </summary>
        private static List<DataGridControl> MapNoRtdEnabled(int system, List<DataGridControl> noRtdenableds, List<DataGridControl> templateList)
        {
            var i = 0;
            switch (system)
            {
                case 1:
                    i = 0;
                    for (int j = 0; j < templateList.Count; j++)
                    {
                        noRtdenableds[j] = templateList[j];
                    }
                    // The boolean becomes "1" when an RTD is present and "0" otherwise.
                    noRtdenableds[i].Value = Instrument.veltron3s[0].RTD ? "1" : "0";
                    break;
                case 2:
                    // Unlike most two-channel steps, system 2 is written only for DpDual. On
                    // DpSplit, slot 1 keeps whatever the system 1 call copied into it.
                    if (Instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DpDual)
                    {
                        i = 1;
                        for (int j = 0; j < templateList.Count; j++)
                        {
                            noRtdenableds[j] = templateList[j];
                        }
                        noRtdenableds[i].Value = Instrument.veltron3s[1].RTD ? "1" : "0";
                    }
                    break;
            }
            return noRtdenableds;
        }


        /// <summary>
        /// Uses the same slots and the same DpDual-only rule for system 2 as MapNoRtdEnabled,
        /// writing NoRtdprocessTemp as text.
        /// </summary>
        private static List<DataGridControl> MapNoRtdProcessTemp(int system, List<DataGridControl> noRtdProcessTemps, List<DataGridControl> templateList)
        {
            var i = 0;
            switch (system)
            {
                case 1:
                    i = 0;
                    for (int j = 0; j < templateList.Count; j++)
                    {
                        noRtdProcessTemps[j] = templateList[j];
                    }
                    noRtdProcessTemps[i].Value = Instrument.veltron3s[0].NoRtdprocessTemp.ToString();
                    break;
                case 2:
                    if (Instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DpDual)
                    {
                        i = 1;
                        for (int j = 0; j < templateList.Count; j++)
                        {
                            noRtdProcessTemps[j] = templateList[j];
                        }
                        noRtdProcessTemps[i].Value = Instrument.veltron3s[1].NoRtdprocessTemp.ToString();
                    }
                    break;
            }
            return noRtdProcessTemps;
        }


        /// <summary>
        /// Sets every existing entry of the atmospheric-pressure and RTD coefficient grids to "0"
        /// without reading Instrument. Unlike the other grid steps, it keeps the existing lists and
        /// their lengths, and an empty grid stays empty.
        /// </summary>
        private static void MapAtmPressAndTempOption(ref V3PressureProduct veltron3)
        {
            for (int i = 0; i < veltron3.AtmPressTempCorrections.AtmPressCoeffs.ControlSetup.ControlArrayTitles.DataGridControl.Count; i++)
            {
                veltron3.AtmPressTempCorrections.AtmPressCoeffs.ControlSetup.ControlArrayTitles.DataGridControl[i].Value = 0.ToString();
            }
            for (int i = 0; i < veltron3.AtmPressTempCorrections.RTDCoeffs.ControlSetup.ControlArrayTitles.DataGridControl.Count; i++)
            {
                veltron3.AtmPressTempCorrections.RTDCoeffs.ControlSetup.ControlArrayTitles.DataGridControl[i].Value = 0.ToString();
            }
        }


        /// <summary>
        /// Copies identity fields. EEPROM version and heater come from the first channel only, and
        /// the work order comes from the instrument record.
        /// </summary>
        private static void MapProductConfig(ref V3PressureProduct veltron3)
        {
            veltron3.ProductConfig.EEPROMVersion.Value = Instrument.veltron3s[0].EePromVersion.ToString();
            // EquipmentType carries InstrumentFamily's integer value as text.
            veltron3.ProductConfig.EquipmentType.Value = Instrument.BaseInstrument.InstrumentFamily.ToString();
            // The same SensorTypeAndHeater code also decides auto-zero in MapAutoZeroConfig.
            veltron3.ProductConfig.HeaterInstalled.Value = Instrument.veltron3s[0].SensorTypeAndHeater.ToString();
            veltron3.ProductConfig.WorkOrder.Value = Instrument.BraretecWorkOrder.ToString();
        }


        /// <summary>
        /// Translates the three DP families to "1", "2" and "3". Any other InstrumentTypes value
        /// returns an empty string.
        /// </summary>
        private static string MapEquipmenType(InstrumentTypes amigoType)
        {
            string type = string.Empty;
            switch (amigoType)
            {
                case InstrumentTypes.DpSingle:
                    type = "1";
                    break;
                case InstrumentTypes.DpDual:
                    type = "2";
                    break;
                case InstrumentTypes.DpSplit:
                    type = "3";
                    break;
            }
            return type;
        }


        /// <summary>
        /// Sets the two custom IDs per channel, plus the password and its enable flag from the base
        /// instrument.
        /// </summary>
        private static void MapUserConfig(ref V3PressureProduct veltron3)
        {
            veltron3.UserConfig.CustomID1.Value = MapCustomId(1);
            veltron3.UserConfig.CustomID2.Value = MapCustomId(2);
            // A null password is stored as an empty string, so this Value is never null.
            veltron3.UserConfig.Password.Value =
                Instrument.BaseInstrument.PasswordValue ?? string.Empty;
            // Written as "1" when PasswordEnable is true and "0" otherwise.
            veltron3.UserConfig.IsPasswordBypassed.Value =
                Instrument.BaseInstrument.PasswordEnable ? "1" : "0";
        }


        /// <summary>
        /// System 1 always takes the first channel's ID. System 2 takes the second channel's ID on
        /// DpDual and repeats the first channel's ID on DpSplit. Any other family or system number
        /// gives an empty string, and a null CustomId is returned as null.
        /// </summary>
        private static string MapCustomId(int system)
        {
            var chId = string.Empty;
            switch (system)
            {
                case 1:
                    chId = Instrument.veltron3s[0].CustomId;
                    break;
                case 2:
                    if (Instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DpDual)
                    {
                        chId = Instrument.veltron3s[1].CustomId;
                    }
                    else if (Instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DpSplit)
                    {
                        chId = Instrument.veltron3s[0].CustomId;
                    }
                    break;
            }
            return chId;
        }



        /// <summary>
        /// Copies the operating conditions. Two fields are inverted flags, and the flow and
        /// velocity unit codes depend on density compensation.
        /// </summary>
        private static void MapFlowSettings(ref V3PressureProduct veltron3)
        {
            // The flag is inverted: density compensation on gives "0", and off gives "1".
            veltron3.FlowSettings.Conditions.Value = Instrument.OperatingConditions.DensityCompensation ? "0" : "1";
            veltron3.FlowSettings.SiteElevation.Value = Instrument.OperatingConditions.Elevation.ToString();
            // Gives "0" only for the exact, case-sensitive string "US". Any other value, including
            // null, gives "1".
            veltron3.FlowSettings.UnitsSystem.Value = Instrument.OperatingConditions.UnitSystem == "US" ? "0" : "1";
            // With density compensation the unit codes are offset, flow by 10 and velocity by 6.
            // For example, FlowUnits 2 and VelocityUnits 1 are written as "12" and "7"; without
            // compensation they pass through unchanged.
            if (Instrument.OperatingConditions.DensityCompensation)
            {
                veltron3.FlowSettings.FlowUnits.Value = (Instrument.OperatingConditions.FlowUnits + 10).ToString();
                veltron3.FlowSettings.VelocityUnits.Value = (Instrument.OperatingConditions.VelocityUnits + 6).ToString();
            }
            else
            {
                veltron3.FlowSettings.FlowUnits.Value = Instrument.OperatingConditions.FlowUnits.ToString();
                veltron3.FlowSettings.VelocityUnits.Value = Instrument.OperatingConditions.VelocityUnits.ToString();
            }
            // Area, pressure and atmospheric pressure unit codes pass through unchanged in both
            // cases.
            veltron3.FlowSettings.AreaUnits.Value = Instrument.OperatingConditions.AreaUnits.ToString();
            veltron3.FlowSettings.PressureUnits.Value = Instrument.OperatingConditions.PressureUnits.ToString();
            veltron3.FlowSettings.AtmPressureUnits.Value = Instrument.OperatingConditions.AtmPressureUnits.ToString();
        }


        /// <summary>
        /// Fills per-channel scalar fields through the MapX(system) helpers, which return an empty
        /// string for a second channel the family lacks. It also rebuilds the two eight-slot inlet
        /// grids with the same fresh-list pattern as MapRhCorrection.
        /// </summary>
        private static void MapFlowConfiguration(ref V3PressureProduct veltron3)
        {
            veltron3.FlowConfiguration.Area1Channel.Value = MapArea(1);
            veltron3.FlowConfiguration.Area2Channel.Value = MapArea(2);
            veltron3.FlowConfiguration.DesignFlowMax1Channel.Value = MapDesignFlowMax(1);
            veltron3.FlowConfiguration.DesignFlowMax2Channel.Value = MapDesignFlowMax(2);

            // Eight slots indexed by inlet type code. Both channels write into this one list, one
            // slot each.
            var inletCoeffsTemplateList = new List<DataGridControl>(8);
            for (int i = 0; i < 8; i++)
            {
                inletCoeffsTemplateList.Add(new DataGridControl());
            }
            veltron3.FlowConfiguration.InletCoeffExponent.ControlSetup.ControlArrayTitles.DataGridControl =
                MapInletCoeffs(1, inletCoeffsTemplateList, veltron3.FlowConfiguration.InletCoeffExponent.ControlSetup.ControlArrayTitles.DataGridControl);

            veltron3.FlowConfiguration.InletCoeffExponent.ControlSetup.ControlArrayTitles.DataGridControl =
                MapInletCoeffs(2, inletCoeffsTemplateList, veltron3.FlowConfiguration.InletCoeffExponent.ControlSetup.ControlArrayTitles.DataGridControl);


            var inletGainTemplateList = new List<DataGridControl>(8);
            for (int i = 0; i < 8; i++)
            {
                inletGainTemplateList.Add(new DataGridControl());
            }
            veltron3.FlowConfiguration.InletCoeffGain.ControlSetup.ControlArrayTitles.DataGridControl =
                MapInletGains(1, inletGainTemplateList, veltron3.FlowConfiguration.InletCoeffGain.ControlSetup.ControlArrayTitles.DataGridControl);

            veltron3.FlowConfiguration.InletCoeffGain.ControlSetup.ControlArrayTitles.DataGridControl =
                MapInletGains(2, inletGainTemplateList, veltron3.FlowConfiguration.InletCoeffGain.ControlSetup.ControlArrayTitles.DataGridControl);
            // The InletType fields carry the raw type code. They do not use the 5-to-6 remapping
            // applied to channel 2's slot in the coefficient grids.
            veltron3.FlowConfiguration.InletType1.Value = MapInletType(1);
            veltron3.FlowConfiguration.InletType2.Value = MapInletType(2);
            veltron3.FlowConfiguration.Lockdown1Channel.Value = MapLockdown(1);
            veltron3.FlowConfiguration.Lockdown2Channel.Value = MapLockdown(2);
            veltron3.FlowConfiguration.ProcessFilter1.Value = Instrument.veltron3s[0].AnalogOutputsFilter.ToString();
            // ProcessFilter2 is written only for two-channel families; otherwise it keeps the
            // value veltron3 already had.
            if (Instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DpDual || Instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DpSplit)
            {
                veltron3.FlowConfiguration.ProcessFilter2.Value = Instrument.veltron3s[1].AnalogOutputsFilter.ToString();
            }
        }


        /// <summary>
        /// Copies the existing grid entries and writes the channel's inlet gain into the slot named
        /// by its inlet type code. The code must therefore fall between 0 and 7 to fit the
        /// eight-slot list.
        /// </summary>
        private static List<DataGridControl> MapInletGains(int system, List<DataGridControl> gains, List<DataGridControl> templateList)
        {
            int i = 0;
            switch (system)
            {
                case 1:
                    // Channel 1 uses the type code directly as the slot, with no remapping.
                    i = Instrument.veltron3s[0].DPInlineInletType.Type;
                    for (int j = 0; j < templateList.Count; j++)
                    {
                        gains[j] = templateList[j];
                    }
                    gains[i].Value = Instrument.veltron3s[0].DPInlineInletType.Gain.ToString();
                    break;
                case 2:
                    if (Instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DpDual || Instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DpSplit)
                    {
                        // For channel 2, type 5 moves to slot 6 and every other type keeps its own
                        // slot: type 5 gives slot 6, and type 3 gives slot 3.
                        i = Instrument.veltron3s[1].DPInlineInletType.Type == 5 ? 6 : Instrument.veltron3s[1].DPInlineInletType.Type;
                        for (int j = 0; j < templateList.Count; j++)
                        {
                            gains[j] = templateList[j];
                        }
                        gains[i].Value = Instrument.veltron3s[1].DPInlineInletType.Gain.ToString();
                    }
                    break;
            }
            return gains;
        }


        /// <summary>
        /// Uses the same slot choice and family check as MapInletGains, but writes the inlet
        /// exponent instead of the gain.
        /// </summary>
        private static List<DataGridControl> MapInletCoeffs(int system, List<DataGridControl> coeffs, List<DataGridControl> templateList)
        {
            int i = 0;
            switch (system)
            {
                case 1:
                    i = Instrument.veltron3s[0].DPInlineInletType.Type;
                    for (int j = 0; j < templateList.Count; j++)
                    {
                        coeffs[j] = templateList[j];
                    }
                    coeffs[i].Value = Instrument.veltron3s[0].DPInlineInletType.Exponent.ToString();
                    break;
                case 2:
                    if (Instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DpDual || Instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DpSplit)
                    {
                        i = Instrument.veltron3s[1].DPInlineInletType.Type == 5 ? 6 : Instrument.veltron3s[1].DPInlineInletType.Type;
                        for (int j = 0; j < templateList.Count; j++)
                        {
                            coeffs[j] = templateList[j];
                        }
                        coeffs[i].Value = Instrument.veltron3s[1].DPInlineInletType.Exponent.ToString();
                    }
                    break;
            }
            return coeffs;
        }


        /// <summary>
        /// Returns the channel's inlet type code as text. System 2 on a family other than DpDual or
        /// DpSplit, or any other system number, gives an empty string.
        /// </summary>
        private static string MapInletType(int system)
        {
            string inletType = string.Empty;
            switch (system)
            {
                case 1:
                    inletType = Instrument.veltron3s[0].DPInlineInletType.Type.ToString();
                    break;
                case 2:
                    if (Instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DpDual || Instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DpSplit)
                    {
                        inletType = Instrument.veltron3s[1].DPInlineInletType.Type.ToString();
                    }
                    break;
            }
            return inletType;
        }


        /// <summary>
        /// Returns the channel's LockdownValue as text, with an empty string for a second channel
        /// the family lacks.
        /// </summary>
        private static string MapLockdown(int system)
        {
            var lockdown = string.Empty;
            switch (system)
            {
                case 1:
                    lockdown = Instrument.veltron3s[0].LockdownValue.ToString();
                    break;
                case 2:
                    if (Instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DpDual || Instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DpSplit)
                    {
                        lockdown = Instrument.veltron3s[1].LockdownValue.ToString();
                    }
                    break;
            }
            return lockdown;
        }


        /// <summary>
        /// Returns the channel's FlowArea as text. System 2 is read only for DpDual and DpSplit,
        /// and an empty string is returned otherwise.
        /// </summary>
        private static string MapArea(int system)
        {
            string area = string.Empty;
            switch (system)
            {
                case 1:
                    area = Instrument.veltron3s[0].FlowArea.ToString();
                    break;
                case 2:
                    if (Instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DpDual || Instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DpSplit)
                    {
                        area = Instrument.veltron3s[1].FlowArea.ToString();
                    }
                    break;
            }
            return area;
        }


        /// <summary>
        /// Returns the channel's FlowMax as text, following the same empty-string rule as MapArea.
        /// </summary>
        private static string MapDesignFlowMax(int system)
        {
            string max = string.Empty;
            switch (system)
            {
                case 1:
                    max = Instrument.veltron3s[0].FlowMax.ToString();
                    break;
                case 2:
                    if (Instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DpDual || Instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DpSplit)
                    {
                        max = Instrument.veltron3s[1].FlowMax.ToString();
                    }
                    break;
            }
            return max;
        }


        private static void MapDisplayConfiguration(ref V3PressureProduct veltron3)
        {
            // Brightness and timeout come from the base instrument, and the display filter from
            // the first channel only, whatever the family.
            veltron3.DisplayConfiguration.Brightness.Value = Instrument.BaseInstrument.DisplayBrightness.ToString();
            veltron3.DisplayConfiguration.DisplayFilter.Value = Instrument.veltron3s[0].DisplayFilter.ToString();
            if (Instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DpDual || Instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DpSplit)
            {
                veltron3.DisplayConfiguration.Line1Parameter.Value = Instrument.veltron3s[0].DisplayParamLine1.ToString();
                veltron3.DisplayConfiguration.Line2Parameter.Value = Instrument.veltron3s[0].DisplayParamLine2.ToString();
                veltron3.DisplayConfiguration.Line3Parameter.Value = Instrument.veltron3s[1].DisplayParamLine3.ToString();
                veltron3.DisplayConfiguration.Line4Parameter.Value = Instrument.veltron3s[1].DisplayParamLine4.ToString();
            }
            else
            {
                veltron3.DisplayConfiguration.Line1Parameter.Value = Instrument.veltron3s[0].DisplayParamLine1.ToString();
                veltron3.DisplayConfiguration.Line2Parameter.Value = Instrument.veltron3s[0].DisplayParamLine2.ToString();
                veltron3.DisplayConfiguration.Line3Parameter.Value = Instrument.veltron3s[0].DisplayParamLine3.ToString();
                veltron3.DisplayConfiguration.Line4Parameter.Value = Instrument.veltron3s[0].DisplayParamLine4.ToString();
            }
            veltron3.DisplayConfiguration.Timeout.Value = Instrument.BaseInstrument.DisplayTimeout.ToString();
        }


        private static void MapAnalogOutputConfig(ref V3PressureProduct veltron3)
        {
            // As with the display lines, two-channel families take outputs 1 and 2 from the first
            // channel and outputs 3 and 4 from the second; other families take all four from the
            // first channel.
            if (Instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DpDual || Instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DpSplit)
            {
                veltron3.AnalogOutputConfig.Device1Params.Value = Instrument.veltron3s[0].AnalogParamOut1.ToString();
                veltron3.AnalogOutputConfig.Device2Params.Value = Instrument.veltron3s[0].AnalogParamOut2.ToString();
                veltron3.AnalogOutputConfig.Device3Params.Value = Instrument.veltron3s[1].AnalogParamOut3.ToString();
                veltron3.AnalogOutputConfig.Device4Params.Value = Instrument.veltron3s[1].AnalogParamOut4.ToString();
            }
            else
            {
                veltron3.AnalogOutputConfig.Device1Params.Value = Instrument.veltron3s[0].AnalogParamOut1.ToString();
                veltron3.AnalogOutputConfig.Device2Params.Value = Instrument.veltron3s[0].AnalogParamOut2.ToString();
                veltron3.AnalogOutputConfig.Device3Params.Value = Instrument.veltron3s[0].AnalogParamOut3.ToString();
                veltron3.AnalogOutputConfig.Device4Params.Value = Instrument.veltron3s[0].AnalogParamOut4.ToString();
            }
            // The output mode is shared and always comes from the first channel.
            veltron3.AnalogOutputConfig.Mode.Value = Instrument.veltron3s[0].AnalogOutputsMode.ToString();
        }


        private static void MapFieldCharacterizationConfig(ref V3PressureProduct veltron3)
        {
        }


        private static void MapTransducerConfig(ref V3PressureProduct veltron3)
        {
            // Spans 1 and 2 come from the first channel and spans 3 and 4 from the second on
            // two-channel families; otherwise all four come from the first channel.
            if (Instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DpDual || Instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DpSplit)
            {
                veltron3.TransducerConfig.Transducer1Span.Value = Instrument.veltron3s[0].Transducer1Range.ToString();
                veltron3.TransducerConfig.Transducer2Span.Value = Instrument.veltron3s[0].Transducer2Range.ToString();
                veltron3.TransducerConfig.Transducer3Span.Value = Instrument.veltron3s[1].Transducer3Range.ToString();
                veltron3.TransducerConfig.Transducer4Span.Value = Instrument.veltron3s[1].Transducer4Range.ToString();
            }
            else
            {
                veltron3.TransducerConfig.Transducer1Span.Value = Instrument.veltron3s[0].Transducer1Range.ToString();
                veltron3.TransducerConfig.Transducer2Span.Value = Instrument.veltron3s[0].Transducer2Range.ToString();
                veltron3.TransducerConfig.Transducer3Span.Value = Instrument.veltron3s[0].Transducer3Range.ToString();
                veltron3.TransducerConfig.Transducer4Span.Value = Instrument.veltron3s[0].Transducer4Range.ToString();
            }
        }


        /// <summary>
        /// Decides auto-zero from the first channel's SensorTypeAndHeater only. A sensor code
        /// outside the listed cases writes neither field, so both keep their previous values.
        /// </summary>
        private static void MapAutoZeroConfig(ref V3PressureProduct veltron3)
        {
            switch (Instrument.veltron3s[0].SensorTypeAndHeater)
            {
                // The two FS sensor types disable auto-zero and leave AutoZeroPeriod as it was.
                case (int)DPTransducerTypes.FS_LME:
                case (int)DPTransducerTypes.FS_LMI:
                    veltron3.AutoZeroConfig.AutoZeroEnabled.Value = "0";
                    break;
                // The SU_SPI sensor types enable auto-zero and set AutoZeroPeriod to the fixed
                // count 20736000, written as text.
                case (int)DPTransducerTypes.SU_SPI_VN:
                case (int)DPTransducerTypes.SU_SPI_HV:
                case (int)DPTransducerTypes.SU_SPI_ND:
                case (int)DPTransducerTypes.SU_SPI_Z78:
                case (int)DPTransducerTypes.SU_SPI_Z85:
                    veltron3.AutoZeroConfig.AutoZeroEnabled.Value = "1";
                    veltron3.AutoZeroConfig.AutoZeroPeriod.Value = 20736000.ToString();
                    break;
            }
        }


        /// <summary>
        /// Copies the base instrument's network settings, converting each to text with ToString
        /// except NetworkType.
        /// </summary>
        private static void MapNetworkConfig(ref V3PressureProduct veltron3)
        {
            veltron3.NetworkConfig.Addr.Value = Instrument.BaseInstrument.NetDevAddress.ToString();
            veltron3.NetworkConfig.Baud.Value = Instrument.BaseInstrument.Baud.ToString();
            veltron3.NetworkConfig.InstanceID.Value = Instrument.BaseInstrument.NetDevId.ToString();
            veltron3.NetworkConfig.MaxMasters.Value = Instrument.BaseInstrument.MaxMasters.ToString();
            veltron3.NetworkConfig.Parity.Value = Instrument.BaseInstrument.Parity.ToString();
            // NetworkType is assigned directly rather than converted with ToString like the other
            // network fields.
            veltron3.NetworkConfig.Type.Value = Instrument.BaseInstrument.NetworkType;
        }


        private static void MapCalibrationCoeffs(ref V3PressureProduct veltron3)
        {
        }
    }
}
