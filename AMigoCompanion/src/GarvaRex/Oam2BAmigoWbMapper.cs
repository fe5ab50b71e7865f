/*
 * Fills a pressure-product EEPROM model from an instrument record, writing each setting as a
 * string. GetOam2BFromAmigo stores the record in the static Instrument property and runs one Map
 * step per section, and every step reads that property. The record carries channel entries in
 * Oam2Bs. The first entry is always read. The second is read only when InstrumentFamily is DpDual,
 * DpSplit or DCAS, so for those families Oam2Bs must hold at least two entries. Per-channel values
 * go through helpers that take a system number, 1 or 2, and return an empty string for system 2 on
 * other families.
 */
using System;
using System.Collections.Generic;
using AMigoJsonAPIObjects;
using BraretecInstrumentEepromModels3;
using LanvoTor;

namespace GarvaRex
{
    /// <summary>
    /// All members are static, so instances of the class carry no state of their own.
    /// </summary>
    class Oam2BAmigoWbMapper
    {
        /// <summary>
        /// Set by GetOam2BFromAmigo before any Map step runs and left in place afterwards. Every
        /// step and helper reads channel data through it.
        /// </summary>
        public static BraretecInstrument Instrument { get; set; }
        /// <summary>
        /// Fills the given model in place and returns it. When instrument is null, no step runs,
        /// the same model comes back unchanged, and Instrument keeps its previous value.
        /// </summary>
        public static PressureProduct GetOam2BFromAmigo(PressureProduct oam2B, BraretecInstrument instrument)
        {
            if (instrument != null)
            {
                Instrument = instrument;
                // The steps write separate sections and none reads another's output, so their
                // order does not change the result; the Instrument assignment must still come
                // first.
                MapProductConfig(ref oam2B);
                MapUserConfig(ref oam2B);
                MapFlowSettings(ref oam2B);
                MapFlowConfiguration(ref oam2B);
                MapDisplayConfiguration(ref oam2B);
                MapAnalogOutputConfig(ref oam2B);
                MapFieldCharacterizationConfig(ref oam2B);
                MapTransducerConfig(ref oam2B);
                MapAutoZeroConfig(ref oam2B);
                MapNetworkConfig(ref oam2B);
                MapCalibrationCoeffs(ref oam2B);

                return oam2B;
            }
            return oam2B;
        }

        private static void MapProductConfig(ref PressureProduct oam2B)
        {
            oam2B.ProductConfig.EEPROMVersion.Value = "1";
            // EquipmentType is the family's integer code as text. HeaterInstalled takes the first
            // channel's SensorTypeAndHeater value.
            oam2B.ProductConfig.EquipmentType.Value = Instrument.BaseInstrument.InstrumentFamily.ToString();
            oam2B.ProductConfig.HeaterInstalled.Value = Instrument.Oam2Bs[0].SensorTypeAndHeater.ToString();
            oam2B.ProductConfig.WorkOrder.Value = Instrument.BraretecWorkOrder.ToString();
        }

        private static string MapEquipmenType(InstrumentTypes amigoType)
        {
            var equipType = string.Empty;
            switch (amigoType)
            {
                case InstrumentTypes.DpSingle:
                    equipType = "1";
                    break;
                case InstrumentTypes.DpDual:
                    equipType = "2";
                    break;
                case InstrumentTypes.DpSplit:
                    equipType = "3";
                    break;
            }
            return equipType;
        }

        private static void MapUserConfig(ref PressureProduct oam2B)
        {
            oam2B.UserConfig.CustomID1.Value = MapCustomId(1);
            oam2B.UserConfig.CustomID2.Value = MapCustomId(2);
            // A null password becomes empty text, and PasswordEnable true writes "1".
            oam2B.UserConfig.Password.Value = Instrument.BaseInstrument.PasswordValue ?? string.Empty;
            oam2B.UserConfig.IsPasswordBypassed.Value = Instrument.BaseInstrument.PasswordEnable ? "1" : "0";
        }

        /// <summary>
        /// For system 1, returns the first channel's id. For system 2, DpDual and DCAS take the
        /// second channel's id, and DpSplit repeats the first channel's id. Any other family, or
        /// any system number other than 1 or 2, gives an empty string. A null CustomId is returned
        /// as null.
        /// </summary>
        private static string MapCustomId(int system)
        {
            var customId = string.Empty;
            switch (system)
            {
                case 1:
                    customId = (Instrument.Oam2Bs[0].CustomId);
                    break;
                case 2:
                    if (Instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DpDual || Instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DCAS)
                    {
                        customId = (Instrument.Oam2Bs[1].CustomId);
                    }
                    else if (Instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DpSplit)
                    {
                        customId = (Instrument.Oam2Bs[0].CustomId);
                    }
                    break;
            }

            return customId;
        }

        private static void MapFlowSettings(ref PressureProduct oam2B)
        {
            // Compensation on writes "0" and off writes "1", the reverse of the G5 mapper. The
            // exact text "US" gives units system "0"; anything else gives "1".
            oam2B.FlowSettings.Conditions.Value = (Instrument.OperatingConditions.DensityCompensation ? 0 : 1).ToString();
            oam2B.FlowSettings.SiteElevation.Value = (Instrument.OperatingConditions.Elevation).ToString();
            oam2B.FlowSettings.UnitsSystem.Value = (Instrument.OperatingConditions.UnitSystem == "US" ? 0 : 1).ToString();
            // With compensation on, the flow and velocity codes are written as they are; with it
            // off, 10 is added to each. For example, FlowUnits 2 and VelocityUnits 1 become "12"
            // and "11".
            if (Instrument.OperatingConditions.DensityCompensation)
            {
                oam2B.FlowSettings.FlowUnits.Value = Instrument.OperatingConditions.FlowUnits.ToString();
                oam2B.FlowSettings.VelocityUnits.Value = Instrument.OperatingConditions.VelocityUnits.ToString();
            }
            else
            {
                oam2B.FlowSettings.FlowUnits.Value = (Instrument.OperatingConditions.FlowUnits + 10).ToString();
                oam2B.FlowSettings.VelocityUnits.Value = (Instrument.OperatingConditions.VelocityUnits + 10).ToString();
            }
        }

        private static void MapFlowConfiguration(ref PressureProduct oam2B)
        {
            // Area, design flow, inlet type and lockdown each take a channel number. Channel 2
            // comes back empty unless the family is DpDual, DpSplit or DCAS.
            oam2B.FlowConfiguration.Area1Channel.Value = MapArea(1);
            oam2B.FlowConfiguration.Area2Channel.Value = MapArea(2);
            oam2B.FlowConfiguration.DesignFlowMax1Channel.Value = MapDesignFlowMax(1);
            oam2B.FlowConfiguration.DesignFlowMax2Channel.Value = MapDesignFlowMax(2);

            // Builds eight fresh grid cells as the working list for the exponent grid. The model's
            // template list must hold no more than eight items, or the copy loop in MapInletCoeffs
            // indexes past the end.
            var coeffValues = new List<DataGridControl>(8);
            for (int i = 0; i < 8; i++)
            {
                coeffValues.Add(new DataGridControl());
            }
            // The first call copies the template cells into the working list and sets channel 1's
            // exponent at its inlet-type index; the result replaces the model's list. The second
            // call then passes that same list as both target and template, so its copy loop
            // changes nothing and it only sets channel 2's exponent. If both channels share an
            // inlet type, channel 2's value overwrites channel 1's in that cell.
            oam2B.FlowConfiguration.InletCoeffExponent.ControlSetup.ControlArrayTitles.DataGridControl = MapInletCoeffs(1, coeffValues, oam2B.FlowConfiguration.InletCoeffExponent.ControlSetup.ControlArrayTitles.DataGridControl);
            oam2B.FlowConfiguration.InletCoeffExponent.ControlSetup.ControlArrayTitles.DataGridControl = MapInletCoeffs(2, coeffValues, oam2B.FlowConfiguration.InletCoeffExponent.ControlSetup.ControlArrayTitles.DataGridControl);

            // The gain grid follows the same two-call pattern with its own eight-cell list.
            var gainValues = new List<DataGridControl>(8);
            for (int i = 0; i < 8; i++)
            {
                gainValues.Add(new DataGridControl());
            }

            oam2B.FlowConfiguration.InletCoeffGain.ControlSetup.ControlArrayTitles.DataGridControl = MapInletGains(1, gainValues, oam2B.FlowConfiguration.InletCoeffGain.ControlSetup.ControlArrayTitles.DataGridControl);
            oam2B.FlowConfiguration.InletCoeffGain.ControlSetup.ControlArrayTitles.DataGridControl = MapInletGains(2, gainValues, oam2B.FlowConfiguration.InletCoeffGain.ControlSetup.ControlArrayTitles.DataGridControl);

            oam2B.FlowConfiguration.InletType1.Value = MapInletType(1);
            oam2B.FlowConfiguration.InletType2.Value = MapInletType(2);
            oam2B.FlowConfiguration.Lockdown1Channel.Value = MapLockdown(1);
            oam2B.FlowConfiguration.Lockdown2Channel.Value = MapLockdown(2);
            oam2B.FlowConfiguration.ProcessFilter1.Value = Instrument.Oam2Bs[0].AnalogOutputsFilter.ToString();
            // ProcessFilter2 is written only for DpDual, DpSplit and DCAS; for other families it
            // keeps whatever value the model already held.
            if (Instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DpDual || Instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DpSplit || Instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DCAS)
            {
                oam2B.FlowConfiguration.ProcessFilter2.Value = Instrument.Oam2Bs[1].AnalogOutputsFilter.ToString();
            }
        }

        /// <summary>
        /// Puts the template cells into the first slots of gains, then writes one channel's Gain
        /// into the cell at index DPInlineInletType.Type, so that type must lie between 0 and
        /// gains.Count - 1. Setting Value through the list indexer compiles only for a reference
        /// type, so the copied cells are the template's own objects, and setting Value also changes
        /// the template cell. For system 2 on other families, or for any other system number, gains
        /// comes back untouched.
        /// </summary>
        private static List<DataGridControl> MapInletGains(int system, List<DataGridControl> gains, List<DataGridControl> templateList)
        {
            int inletType;
            switch (system)
            {
                case 1:
                    inletType = Instrument.Oam2Bs[0].DPInlineInletType.Type;
                    for (int i = 0; i < templateList.Count; i++)
                    {
                        gains[i] = templateList[i];
                    }
                    gains[inletType].Value = Instrument.Oam2Bs[0].DPInlineInletType.Gain.ToString();
                    break;
                case 2:
                    if (Instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DpDual || Instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DpSplit || Instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DCAS)
                    {
                        inletType = Instrument.Oam2Bs[1].DPInlineInletType.Type;
                        for (int i = 0; i < templateList.Count; i++)
                        {
                            gains[i] = templateList[i];
                        }
                        gains[inletType].Value = Instrument.Oam2Bs[1].DPInlineInletType.Gain.ToString();
                    }
                    break;
            }

            return gains;
        }

        /// <summary>
        /// Works like MapInletGains but writes the channel's Exponent instead of its Gain.
        /// </summary>
        private static List<DataGridControl> MapInletCoeffs(int system, List<DataGridControl> coeffs, List<DataGridControl> templateList)
        {
            int inletType;
            switch (system)
            {
                case 1:
                    inletType = Instrument.Oam2Bs[0].DPInlineInletType.Type;
                    for (int i = 0; i < templateList.Count; i++)
                    {
                        coeffs[i] = templateList[i];
                    }
                    coeffs[inletType].Value = Instrument.Oam2Bs[0].DPInlineInletType.Exponent.ToString();
                    break;
                case 2:
                    if (Instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DpDual || Instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DpSplit || Instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DCAS)
                    {
                        inletType = Instrument.Oam2Bs[1].DPInlineInletType.Type;
                        for (int i = 0; i < templateList.Count; i++)
                        {
                            coeffs[i] = templateList[i];
                        }
                        coeffs[inletType].Value = Instrument.Oam2Bs[1].DPInlineInletType.Exponent.ToString();
                    }
                    break;
            }

            return coeffs;
        }

        /// <summary>
        /// Returns the channel's inlet type code as text; the same number serves as the grid index
        /// in MapInletGains and MapInletCoeffs.
        /// </summary>
        private static string MapInletType(int system)
        {
            string inletType = string.Empty;
            switch (system)
            {
                case 1:
                    inletType = Instrument.Oam2Bs[0].DPInlineInletType.Type.ToString();
                    break;
                case 2:
                    if (Instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DpDual || Instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DpSplit || Instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DCAS)
                    {
                        inletType = Instrument.Oam2Bs[1].DPInlineInletType.Type.ToString();
                    }
                    break;
            }

            return inletType;
        }

        /// <summary>
        /// Like MapArea and MapDesignFlowMax below, returns the first channel's value for system 1,
        /// and returns empty text for system 2 unless the family is DpDual, DpSplit or DCAS.
        /// </summary>
        private static string MapLockdown(int system)
        {
            string lockdown = string.Empty;
            switch (system)
            {
                case 1:
                    lockdown = Instrument.Oam2Bs[0].LockdownValue.ToString();
                    break;
                case 2:
                    if (Instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DpDual || Instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DpSplit || Instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DCAS)
                    {
                        lockdown = Instrument.Oam2Bs[1].LockdownValue.ToString();
                    }
                    break;
            }

            return lockdown;
        }

        private static string MapArea(int system)
        {
            var area = string.Empty;
            switch (system)
            {
                case 1:
                    area = Instrument.Oam2Bs[0].FlowArea.ToString();
                    break;
                case 2:
                    if (Instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DpDual || Instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DpSplit || Instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DCAS)
                    {
                        area = Instrument.Oam2Bs[1].FlowArea.ToString();
                    }
                    break;
            }

            return area;
        }

        private static string MapDesignFlowMax(int system)
        {
            var designFlowMax = string.Empty;
            switch (system)
            {
                case 1:
                    designFlowMax = Instrument.Oam2Bs[0].FlowMax.ToString();
                    break;
                case 2:
                    if (Instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DpDual || Instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DpSplit || Instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DCAS)
                    {
                        designFlowMax = Instrument.Oam2Bs[1].FlowMax.ToString();
                    }
                    break;
            }

            return designFlowMax;
        }

        private static void MapDisplayConfiguration(ref PressureProduct oam2B)
        {
            oam2B.DisplayConfiguration.Brightness.Value = Instrument.BaseInstrument.DisplayBrightness.ToString();
            oam2B.DisplayConfiguration.DisplayFilter.Value = Instrument.Oam2Bs[0].DisplayFilter.ToString();
            if (Instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DpDual || Instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DpSplit || Instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DCAS
            )
            {
                oam2B.DisplayConfiguration.Line1Parameter.Value = Instrument.Oam2Bs[0].DisplayParamLine1.ToString();
                oam2B.DisplayConfiguration.Line2Parameter.Value = Instrument.Oam2Bs[0].DisplayParamLine2.ToString();
                oam2B.DisplayConfiguration.Line3Parameter.Value = Instrument.Oam2Bs[1].DisplayParamLine3.ToString();
                oam2B.DisplayConfiguration.Line4Parameter.Value = Instrument.Oam2Bs[1].DisplayParamLine4.ToString();
            }
            else
            {
                oam2B.DisplayConfiguration.Line1Parameter.Value = Instrument.Oam2Bs[0].DisplayParamLine1.ToString();
                oam2B.DisplayConfiguration.Line2Parameter.Value = Instrument.Oam2Bs[0].DisplayParamLine2.ToString();
                oam2B.DisplayConfiguration.Line3Parameter.Value = Instrument.Oam2Bs[0].DisplayParamLine3.ToString();
                oam2B.DisplayConfiguration.Line4Parameter.Value = Instrument.Oam2Bs[0].DisplayParamLine4.ToString();
            }

            oam2B.DisplayConfiguration.Timeout.Value = Instrument.BaseInstrument.DisplayTimeout.ToString();
        }

        private static void MapAnalogOutputConfig(ref PressureProduct oam2B)
        {
            // For the same three families, outputs 1 and 2 come from the first channel, and
            // outputs 3 and 4 come from the second channel's outputs 1 and 2. Other families read
            // outputs 1 to 4 from the first channel.
            if (Instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DpDual || Instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DpSplit || Instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DCAS)
            {
                oam2B.AnalogOutputConfig.Device1Params.Value = Instrument.Oam2Bs[0].AnalogParamOut1.ToString();
                oam2B.AnalogOutputConfig.Device2Params.Value = Instrument.Oam2Bs[0].AnalogParamOut2.ToString();
                oam2B.AnalogOutputConfig.Device3Params.Value = Instrument.Oam2Bs[1].AnalogParamOut1.ToString();
                oam2B.AnalogOutputConfig.Device4Params.Value = Instrument.Oam2Bs[1].AnalogParamOut2.ToString();
            }
            else
            {
                oam2B.AnalogOutputConfig.Device1Params.Value = Instrument.Oam2Bs[0].AnalogParamOut1.ToString();
                oam2B.AnalogOutputConfig.Device2Params.Value = Instrument.Oam2Bs[0].AnalogParamOut2.ToString();
                oam2B.AnalogOutputConfig.Device3Params.Value = Instrument.Oam2Bs[0].AnalogParamOut3.ToString();
                oam2B.AnalogOutputConfig.Device4Params.Value = Instrument.Oam2Bs[0].AnalogParamOut4.ToString();
            }
            // The output mode comes from the first channel only and is written unchanged, unlike
            // the G5 mapper, which lowers modes above zero by one.
            oam2B.AnalogOutputConfig.Mode.Value = Instrument.Oam2Bs[0].AnalogOutputsMode.ToString();
        }

        private static void MapFieldCharacterizationConfig(ref PressureProduct oam2B)
        {

        }

        private static void MapTransducerConfig(ref PressureProduct oam2B)
        {
            // Spans follow the same split. For the three families, transducers 1 and 2 come from
            // the first channel, and 3 and 4 from the second channel's Transducer3Range and
            // Transducer4Range. Otherwise all four come from the first channel.
            if (Instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DpDual || Instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DpSplit || Instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DCAS)
            {
                oam2B.TransducerConfig.Transducer1Span.Value = Instrument.Oam2Bs[0].Transducer1Range.ToString();
                oam2B.TransducerConfig.Transducer2Span.Value = Instrument.Oam2Bs[0].Transducer2Range.ToString();
                oam2B.TransducerConfig.Transducer3Span.Value = Instrument.Oam2Bs[1].Transducer3Range.ToString();
                oam2B.TransducerConfig.Transducer4Span.Value = Instrument.Oam2Bs[1].Transducer4Range.ToString();
            }
            else
            {
                oam2B.TransducerConfig.Transducer1Span.Value = Instrument.Oam2Bs[0].Transducer1Range.ToString();
                oam2B.TransducerConfig.Transducer2Span.Value = Instrument.Oam2Bs[0].Transducer2Range.ToString();
                oam2B.TransducerConfig.Transducer3Span.Value = Instrument.Oam2Bs[0].Transducer3Range.ToString();
                oam2B.TransducerConfig.Transducer4Span.Value = Instrument.Oam2Bs[0].Transducer4Range.ToString();
            }
        }

        private static void MapAutoZeroConfig(ref PressureProduct oam2B)
        {

        }

        private static void MapNetworkConfig(ref PressureProduct oam2B)
        {
            // Every network value comes from BaseInstrument, so both channels share them; Type is
            // assigned without ToString.
            oam2B.NetworkConfig.Addr.Value = Instrument.BaseInstrument.NetDevAddress.ToString();
            oam2B.NetworkConfig.Baud.Value = Instrument.BaseInstrument.Baud.ToString();
            oam2B.NetworkConfig.InstanceID.Value = Instrument.BaseInstrument.NetDevId.ToString();
            oam2B.NetworkConfig.MaxMasters.Value = Instrument.BaseInstrument.MaxMasters.ToString();
            oam2B.NetworkConfig.Parity.Value = Instrument.BaseInstrument.Parity.ToString();
            oam2B.NetworkConfig.Type.Value = Instrument.BaseInstrument.NetworkType;
        }

        private static void MapCalibrationCoeffs(ref PressureProduct oam2B)
        {

        }
    }
}
