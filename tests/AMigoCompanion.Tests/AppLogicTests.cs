using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using AlteRen;
using AMigoJsonAPIObjects;
using BraretecInstrumentEepromModels1;
using BraretecInstrumentEepromModels2;
using BraretecInstrumentEepromModels3;
using BraretecInstrumentEepromModels5;
using BrisaNex;
using GarvaRex;
using LanvoTor;
using Newtonsoft.Json;
using Xunit;
using ZENTELIX.USB;

namespace AMigoCompanion.Tests
{
    public class AppLogicTests
    {
        private static readonly string Folder = Path.GetDirectoryName(typeof(AppLogicTests).Assembly.Location);

        private static T Template<T>(BraretecInstrumentModel model, string file)
        {
            BraretecInstrumentType type = model == BraretecInstrumentModel.G5 || model == BraretecInstrumentModel.G5Dual
                ? BraretecInstrumentType.BraretecThermal : BraretecInstrumentType.BraretecDifFPressure;
            return BraretecConfigDBAcessor.Create<T>(type, model, Path.Combine(Folder, file));
        }

        private static BraretecInstrument Record(string file)
        {
            return JsonConvert.DeserializeObject<BraretecInstrument>(File.ReadAllText(Path.Combine(Folder, "Data", file)),
                new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
        }

        private static string Cell(EquipmentType field, int index)
        {
            return field.ControlSetup.ControlArrayTitles.DataGridControl[index].Value;
        }

        private static byte[] Text(string value, int length)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(value);
            Array.Resize(ref bytes, length);
            return bytes;
        }

        private static List<KeyValuePair<string, int>> Layout(string file)
        {
            Dictionary<string, int> widths = new Dictionary<string, int>
            {
                { "Byte", 1 }, { "Boolean", 1 }, { "UInt16", 2 }, { "Int16", 2 }, { "UInt32", 4 }, { "Int32", 4 }, { "Float", 4 }
            };
            return XDocument.Load(Path.Combine(Folder, file)).Root.Elements().SelectMany(group => group.Elements()).Select(field =>
            {
                string type = field.Attribute("type").Value;
                int width = field.Element("ControlSetup").Attribute("ControlType").Value == "DataGridView"
                    ? field.Descendants("DataGridControl").Sum(cell => widths[cell.Attribute("type").Value])
                    : type == "String" ? int.Parse(field.Attribute("stringlength").Value) : widths[type];
                return new KeyValuePair<string, int>(field.Name.LocalName, width);
            }).ToList();
        }

        [Fact]
        public void EveryShippedTemplateLoadsIntoItsModel()
        {
            G5EepromModel g5 = Template<G5EepromModel>(BraretecInstrumentModel.G5, "eeprom_ef2.xml");
            G5DualProduct g5Dual = Template<G5DualProduct>(BraretecInstrumentModel.G5Dual, "eeprom_ef2_Dual.xml");
            PressureProduct oam2B = Template<PressureProduct>(BraretecInstrumentModel.OAM2B, "eepromAPI.xml");
            V3PressureProduct v3 = Template<V3PressureProduct>(BraretecInstrumentModel.V3, "V3eepromAPI.xml");
            F4PressureProduct f4 = Template<F4PressureProduct>(BraretecInstrumentModel.F4, "F4eepromAPI.xml");

            Assert.Equal("UInt32", g5.NetworkConfig.Baud.Type);
            Assert.Equal("9600", g5.NetworkConfig.Baud.Value);
            Assert.Equal("2", g5Dual.SystemConfig2.EEPromVersion.Value);
            Assert.Equal("16", g5Dual.SystemConfig2.WorkOrder.Stringlength);
            Assert.Equal("38400", oam2B.NetworkConfig.Baud.Value);
            Assert.Equal(8, oam2B.FlowConfiguration.InletCoeffGain.ControlSetup.ControlArrayTitles.DataGridControl.Count);
            Assert.Equal("20736000", v3.AutoZeroConfig.AutoZeroPeriod.Value);
            Assert.Equal("70", Cell(v3.ProcessTempOption.ProcessTemperature, 1));
            Assert.Equal("BACnet", f4.NetworkConfig.Type.Value);
            Assert.Equal("1", Cell(f4.FlowConfiguration.InletCoeffGain, 3));
        }

        [Fact]
        public void G5MapperCopiesTheRecordIntoTheModel()
        {
            G5EepromModel g5 = G5AMigoWBMapper.GetG5FromAmigo(Template<G5EepromModel>(BraretecInstrumentModel.G5, "eeprom_ef2.xml"), Record("g5.json"));

            Assert.Equal("3", g5.SystemConfig.NumberOfProbes.Value);
            Assert.Equal("4", g5.SystemConfig.NumberOfSensors.Value);
            Assert.Equal("WO-240517", g5.SystemConfig.WorkOrder.Value);
            Assert.Equal("AHU-1 Supply", g5.UserConfig.CustomerID.Value);
            Assert.Equal("1", g5.UserConfig.IsPwdBypassed.Value);
            Assert.Equal("5280", g5.CompensationConfig.Elevation.Value);
            Assert.Equal(1200.25.ToString(), g5.AlarmConfig.LowerLimit.Value);
            Assert.Equal(4500.5.ToString(), g5.FlowConfig.MaxFlow.Value);
            Assert.Equal("1", g5.AnalogOutputConfig.OutputType.Value);
            Assert.Equal("300", g5.DisplayConfig.InactivityTimeout.Value);
            Assert.Equal("76800", g5.NetworkConfig.Baud.Value);
            Assert.Equal("BACnet MS/TP", g5.NetworkConfig.NetworkType.Value);
        }

        [Fact]
        public void G5MapperGivesTheSameOutputTypeWhenTheRecordIsMappedAgain()
        {
            BraretecInstrument record = Record("g5.json");
            G5AMigoWBMapper.GetG5FromAmigo(Template<G5EepromModel>(BraretecInstrumentModel.G5, "eeprom_ef2.xml"), record);

            G5EepromModel again = G5AMigoWBMapper.GetG5FromAmigo(Template<G5EepromModel>(BraretecInstrumentModel.G5, "eeprom_ef2.xml"), record);

            Assert.Equal("1", again.AnalogOutputConfig.OutputType.Value);
        }

        [Fact]
        public void G5DualMapperFillsEachSystemFromItsOwnEntry()
        {
            G5DualProduct g5 = G5DualToAmigoMapper.GetG5DualFromAmigo(
                Template<G5DualProduct>(BraretecInstrumentModel.G5Dual, "eeprom_ef2_Dual.xml"), Record("g5dual.json"));

            Assert.Equal("3", g5.SystemConfig1.NumberOfProbes.Value);
            Assert.Equal("4", g5.SystemConfig2.NumberOfProbes.Value);
            Assert.Equal("AHU-2 Return", g5.UserConfig.CustomerID2.Value);
            Assert.Equal("AHU-2 Return", g5.DisplayConfig.CustText2.Value);
            Assert.Equal("1", g5.FlowConfig1.DuctShape.Value);
            Assert.Equal("1", g5.FlowConfig2.DuctType.Value);
            Assert.Equal("600", g5.FlowConfig2.Width.Value);
            Assert.Equal(1950.25.ToString(), g5.FlowConfig2.MaxFlow.Value);
            Assert.Equal("Velocity", g5.AlarmConfig2.ParamToAlarmOn.Value);
            Assert.Equal("0", g5.AnalogOutputConfig1.OutputType.Value);
            Assert.Equal("2", g5.AnalogOutputConfig2.OutputType.Value);
            Assert.Equal("15", g5.AveragFilterConfig2.DisplayFilterParam.Value);
            Assert.Equal("1", g5.UnitSystemConfig.UnitSystem.Value);
            Assert.Equal("3", g5.VelocityUnitsConfig.Units.Value);
            Assert.Equal("3", g5.FlowUnitsConfig.Units.Value);
        }

        [Fact]
        public void Oam2BMapperFillsSystemTwoAndTheDcasUnitsBranch()
        {
            PressureProduct oam2B = Oam2BAmigoWbMapper.GetOam2BFromAmigo(
                Template<PressureProduct>(BraretecInstrumentModel.OAM2B, "eepromAPI.xml"), Record("oam2b.json"));
            PressureProduct dcas = Oam2BAmigoWbMapper.GetOam2BFromAmigo(
                Template<PressureProduct>(BraretecInstrumentModel.OAM2B, "eepromAPI.xml"), Record("dcas.json"));

            Assert.Equal("2", oam2B.ProductConfig.EquipmentType.Value);
            Assert.Equal("3", oam2B.ProductConfig.HeaterInstalled.Value);
            Assert.Equal("AHU-2 SUPPLY", oam2B.UserConfig.CustomID2.Value);
            Assert.Equal("0", oam2B.FlowSettings.Conditions.Value);
            Assert.Equal("2", oam2B.FlowSettings.FlowUnits.Value);
            Assert.Equal(8.5.ToString(), oam2B.FlowConfiguration.Area2Channel.Value);
            Assert.Equal("24001", oam2B.FlowConfiguration.DesignFlowMax2Channel.Value);
            Assert.Equal("5", oam2B.FlowConfiguration.InletType2.Value);
            Assert.Equal("6", oam2B.FlowConfiguration.ProcessFilter2.Value);
            Assert.Equal(0.48.ToString(), Cell(oam2B.FlowConfiguration.InletCoeffExponent, 5));
            Assert.Equal(1.15.ToString(), Cell(oam2B.FlowConfiguration.InletCoeffGain, 2));
            Assert.Equal(0.92.ToString(), Cell(oam2B.FlowConfiguration.InletCoeffGain, 5));
            Assert.Equal("5", oam2B.DisplayConfiguration.Line3Parameter.Value);
            Assert.Equal("22", oam2B.AnalogOutputConfig.Device4Params.Value);
            Assert.Equal("20", oam2B.TransducerConfig.Transducer4Span.Value);

            Assert.Equal("1", dcas.FlowSettings.Conditions.Value);
            Assert.Equal("1", dcas.FlowSettings.UnitsSystem.Value);
            Assert.Equal("-20", dcas.FlowSettings.SiteElevation.Value);
            Assert.Equal("12", dcas.FlowSettings.FlowUnits.Value);
            Assert.Equal("13", dcas.FlowSettings.VelocityUnits.Value);
        }

        [Fact]
        public void Veltron3MapperFillsChannelTwoSlots()
        {
            V3PressureProduct v3 = Veltron3AmigoWbMapper.GetVeltron3FromAmigo(
                Template<V3PressureProduct>(BraretecInstrumentModel.V3, "V3eepromAPI.xml"), Record("v3.json"));

            Assert.Equal("3", v3.ProductConfig.EEPROMVersion.Value);
            Assert.Equal("768", v3.ProductConfig.HeaterInstalled.Value);
            Assert.Equal("AHU-1 RETURN", v3.UserConfig.CustomID2.Value);
            Assert.Equal("12", v3.FlowSettings.FlowUnits.Value);
            Assert.Equal("7", v3.FlowSettings.VelocityUnits.Value);
            Assert.Equal(5001.5.ToString(), v3.FlowConfiguration.DesignFlowMax2Channel.Value);
            Assert.Equal("301", v3.FlowConfiguration.Lockdown2Channel.Value);
            Assert.Equal(2.8125.ToString(), Cell(v3.FlowConfiguration.InletCoeffGain, 6));
            Assert.Equal("3", Cell(v3.RhCorrection.Application, 1));
            Assert.Equal("3", Cell(v3.RhCorrection.Zone, 1));
            Assert.Equal(22.25.ToString(), Cell(v3.RhCorrection.RelativeHumidityLow, 7));
            Assert.Equal(87.5.ToString(), Cell(v3.RhCorrection.RelativeHumidityHigh, 7));
            Assert.Equal(70.5.ToString(), Cell(v3.ProcessTempOption.ProcessTemperature, 1));
            Assert.Equal("1", v3.AutoZeroConfig.AutoZeroEnabled.Value);
        }

        [Fact]
        public void Fan4MapperCopiesTheChannelsOfTheFirstEntry()
        {
            F4PressureProduct f4 = F4ToAmigoMapper.GetFan4FromAmigo(
                Template<F4PressureProduct>(BraretecInstrumentModel.F4, "F4eepromAPI.xml"), Record("f4.json"));

            Assert.Equal("2", f4.ProductConfig.HeaterInstalled.Value);
            Assert.Equal("WO-2024-00912", f4.ProductConfig.WorkOrder.Value);
            Assert.Equal("AHU-7 FANWALL", f4.UserConfig.DeviceID.Value);
            Assert.Equal("FAN ARRAY 4", f4.UserConfig.CustomID4.Value);
            Assert.Equal("19", f4.FlowSettings.VelocityUnits.Value);
            Assert.Equal("42000", f4.FlowConfiguration.SystemMaxFlow.Value);
            Assert.Equal(3.25.ToString(), f4.FlowConfiguration.Area3Channel.Value);
            Assert.Equal(0.52.ToString(), Cell(f4.FlowConfiguration.InletCoeffExponent, 3));
            Assert.Equal(0.98.ToString(), Cell(f4.FlowConfiguration.InletCoeffGain, 1));
            Assert.Equal(68.5.ToString(), Cell(f4.ProcessTempOption.ProcessTemperature, 0));
            Assert.Equal("1", Cell(f4.ProcessTempOption.IsEnabled, 0));
            Assert.Equal("10", f4.TransducerConfig.Transducer4Span.Value);
        }

        [Fact]
        public void SavedConfigurationLoadsBackTheSame()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            string first = Path.Combine(folder, "v3.xml");
            string second = Path.Combine(folder, "again.xml");
            V3PressureProduct v3 = Veltron3AmigoWbMapper.GetVeltron3FromAmigo(
                Template<V3PressureProduct>(BraretecInstrumentModel.V3, "V3eepromAPI.xml"), Record("v3.json"));

            BraretecConfigDBAcessor.Save(v3, first);
            V3PressureProduct loaded = BraretecConfigDBAcessor.Create<V3PressureProduct>(
                BraretecInstrumentType.BraretecDifFPressure, BraretecInstrumentModel.V3, first);
            BraretecConfigDBAcessor.Save(loaded, second);

            Assert.Equal("AHU-1 RETURN", loaded.UserConfig.CustomID2.Value);
            Assert.Equal(22.25.ToString(), Cell(loaded.RhCorrection.RelativeHumidityLow, 7));
            Assert.Equal(File.ReadAllText(first), File.ReadAllText(second));
            Directory.Delete(folder, true);
        }

        [Fact]
        public void ElementRoundTripKeepsTextBeyondAscii()
        {
            EquipmentType field = new EquipmentType { Type = "String", Value = "Zoné 3 at 21 °C" };

            EquipmentType back = field.ToXElement().FromXElement<EquipmentType>();

            Assert.Equal("Zoné 3 at 21 °C", back.Value);
        }

        [Fact]
        public void MappedModelBecomesTheBytesOfItsTemplateFields()
        {
            PressureProduct oam2B = Oam2BAmigoWbMapper.GetOam2BFromAmigo(
                Template<PressureProduct>(BraretecInstrumentModel.OAM2B, "eepromAPI.xml"), Record("oam2b.json"));
            List<KeyValuePair<string, int>> layout = Layout("eepromAPI.xml");
            int grids = layout.TakeWhile(field => field.Key != "InletCoeffExponent").Sum(field => field.Value);

            List<byte> bytes;
            bool written = new EepromToModel<PressureProduct>().SetInstrumentData(oam2B, out bytes);
            File.Delete("temp.xml");

            Assert.True(written);
            Assert.Equal(layout.Sum(field => field.Value), bytes.Count);
            byte[] head = new byte[] { 1, 0, 2, 3, 0 }.Concat(Text("WO-2024-00871", 16)).Concat(Text("AHU-1 SUPPLY", 16)).ToArray();
            Assert.Equal(head, bytes.Take(head.Length));
            float[] cells = { 0, 0, 0.5f, 0, 0, 0.48f, 0, 0, 1, 1, 1.15f, 1, 1, 0.92f, 1, 1 };
            Assert.Equal(cells.SelectMany(BitConverter.GetBytes), bytes.Skip(grids).Take(cells.Length * 4));
        }

        [Fact]
        public void RequestBecomesItsWireBytes()
        {
            WriteEEPromRequest write = new WriteEEPromRequest { ByteCount = 0x0203, SectionType = 7, EEPromData = new byte[] { 0xAA, 0xBB, 0xCC } };
            AccessSystemSectionRequest read = new AccessSystemSectionRequest { ReadWriteSystemInformation = SystemInformation.WriteRequest, Section = 2 };

            Assert.Equal(new byte[] { 0x03, 0x02, 7, 3, 0, 0xAA, 0xBB, 0xCC }, DataReflector.GetBytes(write));
            Assert.Equal(new byte[] { 1, 2, 0, 0 }, DataReflector.GetBytes(read));
        }

        [Fact]
        public void ResponseBytesFillItsFieldsAndMissingOnesKeepDefaults()
        {
            SelfTestResponse selfTest = DataReflector.GetObject<SelfTestResponse>(new byte[] { 2, 9, 3, 0, 0x57, 0x4F, 0xFF });
            RTOSStatisticsResponse statistics = DataReflector.GetObject<RTOSStatisticsResponse>(new byte[] { 4, 0, 0x49, 0x44, 0x4C, 0x45, 0x10, 0x02 });

            Assert.Equal((SelfTestEnumeration)2, selfTest.TestType);
            Assert.Equal(9, selfTest.TestResult);
            Assert.Equal(new sbyte[] { 0x57, 0x4F, -1 }, selfTest.TestMessage);
            Assert.Equal("IDLE", statistics.RTOSTaskName);
            Assert.Equal(0x0210, statistics.RTOSStackHighWaterMark);
            Assert.Equal(0, statistics.TaskNumber);
            Assert.Equal(0u, statistics.TaskHandle);
        }
    }
}
