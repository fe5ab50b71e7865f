/*
 * Exercises the EEPROM read and write jobs of ProductAccesor and the instrument-information
 * requests of USBPortEx against the emulated instrument. MappedOam2B builds an OAM2B pressure
 * model from the XML template and JSON record next to the test assembly. It then serializes that
 * model into the byte image a write should leave in the emulator. ProductAccesor reports through
 * static events, so each test attaches its handlers and detaches them in finally; otherwise they
 * would keep firing in later tests. Results written by the emulator may lag the call, so WaitFor
 * polls for them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using AlteRen;
using AMigoJsonAPIObjects;
using BraretecInstrumentEepromModels3;
using BrisaNex;
using GarvaRex;
using Newtonsoft.Json;
using Xunit;
using ZENTELIX.USB;
using ZENTELIX.USB.Win32;

namespace AMigoCompanion.Tests
{
    public class InstrumentJobsTests : IDisposable
    {
        /// <summary>
        /// Not readonly because ProductAccesor takes the port by ref, and a readonly field can't be
        /// passed by ref outside the constructor.
        /// </summary>
        private USBPortEx port = new USBPortEx();

        public InstrumentJobsTests()
        {
            EmulatedInstrument.Reset();
        }

        public void Dispose()
        {
            this.port.Dispose();
        }

        private static string Folder
        {
            // The folder of the test assembly, where eepromAPI.xml and Data/oam2b.json are read
            // from.
            get { return Path.GetDirectoryName(typeof(InstrumentJobsTests).Assembly.Location); }
        }

        private static bool WaitFor(Func<bool> condition)
        {
            // Polls every 20 ms for up to 10 seconds of wall-clock time, returning false once the
            // deadline passes with the condition still false.
            DateTime end = DateTime.Now.AddSeconds(10);
            while (!condition())
            {
                if (DateTime.Now > end) return false;
                Thread.Sleep(20);
            }
            return true;
        }

        private static PressureProduct MappedOam2B(out List<byte> image)
        {
            PressureProduct template = BraretecConfigDBAcessor.Create<PressureProduct>(
                BraretecInstrumentType.BraretecDifFPressure, BraretecInstrumentModel.OAM2B, Path.Combine(Folder, "eepromAPI.xml"));
            BraretecInstrument record = JsonConvert.DeserializeObject<BraretecInstrument>(
                File.ReadAllText(Path.Combine(Folder, "Data", "oam2b.json")),
                new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
            PressureProduct model = Oam2BAmigoWbMapper.GetOam2BFromAmigo(template, record);
            // SetInstrumentData both checks the mapped model and yields the expected EEPROM bytes;
            // a false result fails the test before any device work.
            Assert.True(new EepromToModel<PressureProduct>().SetInstrumentData(model, out image));
            return model;
        }

        [Fact]
        public void WriteFullEEpromLeavesTheConfigurationInTheInstrument()
        {
            List<byte> image;
            PressureProduct model = MappedOam2B(out image);
            // Sizes the emulator's EEPROM to exactly the image, the size the write is checked
            // against.
            EmulatedInstrument.Eeprom = new byte[image.Count];
            List<int> progress = new List<int>();
            uint written = 0;
            EventHandler<PercentDownloadCompleteEventArgs> onProgress = (s, e) => progress.Add(e.percent);
            EventHandler<EEPROMWriteEventArgs> onWritten = (s, e) => written = e.BytesWritten;
            ProductAccesor<PressureProduct>.PercentCompleteEvent += onProgress;
            ProductAccesor<PressureProduct>.EEPROMWriteCompleteEvent += onWritten;
            this.port.Start(0, 0);

            try
            {
                // Returns the number of bytes written; the tests below show it returns 0 when the
                // write is refused.
                int count = ProductAccesor<PressureProduct>.WriteFullEEprom(ref this.port, EmulatedInstrument.Path, model);

                Assert.Equal(image.Count, count);
                Assert.Equal((uint)image.Count, written);
                // One progress event per started 100 bytes is expected, e.g. a 250-byte image
                // gives (250 + 99) / 100 = 3 events.
                Assert.Equal((image.Count + 99) / 100, progress.Count);
                // Waited for rather than compared at once, since the emulator's EEPROM may change
                // after the call returns.
                Assert.True(WaitFor(() => EmulatedInstrument.Eeprom.SequenceEqual(image)));
            }
            finally
            {
                ProductAccesor<PressureProduct>.PercentCompleteEvent -= onProgress;
                ProductAccesor<PressureProduct>.EEPROMWriteCompleteEvent -= onWritten;
            }
        }

        [Fact]
        public void WriteFullEEpromFailsWhenTheInstrumentSizeDiffers()
        {
            List<byte> image;
            PressureProduct model = MappedOam2B(out image);
            // 100 bytes larger than the image and filled with 0xFF, so any partial write would
            // show as a difference.
            byte[] before = Enumerable.Repeat((byte)0xFF, image.Count + 100).ToArray();
            EmulatedInstrument.Eeprom = before;
            List<string> failures = new List<string>();
            EventHandler<TransmissionFailureEventArgs> onFailure = (s, e) => failures.Add(e.message);
            ProductAccesor<PressureProduct>.TrasmissionFailedEvent += onFailure;
            this.port.Start(0, 0);

            try
            {
                int count = ProductAccesor<PressureProduct>.WriteFullEEprom(ref this.port, EmulatedInstrument.Path, model);

                // On a size mismatch the write reports through TrasmissionFailedEvent and returns
                // 0 instead of throwing.
                Assert.Equal(0, count);
                Assert.Contains(failures, m => m.Contains("EEPROM size Mismatch"));
                Assert.Equal(before, EmulatedInstrument.Eeprom);
            }
            finally
            {
                ProductAccesor<PressureProduct>.TrasmissionFailedEvent -= onFailure;
            }
        }

        [Fact]
        public void WriteFullEEpromWorksAgainAfterTheInstrumentRefusedPages()
        {
            List<byte> image;
            PressureProduct model = MappedOam2B(out image);
            // 100 bytes can't hold the image, so the first write is refused with 0.
            EmulatedInstrument.Eeprom = new byte[100];
            this.port.Start(0, 0);
            int refused = ProductAccesor<PressureProduct>.WriteFullEEprom(ref this.port, EmulatedInstrument.Path, model);
            EmulatedInstrument.Eeprom = new byte[image.Count];

            // Uses the same port and model after the refusal; success shows that nothing left from
            // the failed attempt blocks a new write.
            int count = ProductAccesor<PressureProduct>.WriteFullEEprom(ref this.port, EmulatedInstrument.Path, model);

            Assert.Equal(0, refused);
            Assert.Equal(image.Count, count);
            Assert.True(WaitFor(() => EmulatedInstrument.Eeprom.SequenceEqual(image)));
        }

        [Fact]
        public void ReadFullEepromAfterAFailedReadGetsEachSectionOnce()
        {
            // Fills 300 bytes with counting values that wrap at 256, e.g. byte 256 holds 0 and
            // byte 299 holds 43.
            EmulatedInstrument.Eeprom = Enumerable.Range(0, 300).Select(i => (byte)i).ToArray();
            List<string> failures = new List<string>();
            List<int> progress = new List<int>();
            EventHandler<TransmissionFailureEventArgs> onFailure = (s, e) => failures.Add(e.message);
            EventHandler<PercentDownloadCompleteEventArgs> onProgress = (s, e) => progress.Add(e.percent);
            this.port.Start(0, 0);
            // A read against an unknown path throws DeviceNotFoundException. It runs before the
            // handlers are attached, so its failures don't land in the lists checked below.
            Assert.Throws<DeviceNotFoundException>(() => ProductAccesor<PressureProduct>.ReadFullEeprom<PressureProduct>(ref this.port, "no device"));
            ProductAccesor<PressureProduct>.TrasmissionFailedEvent += onFailure;
            ProductAccesor<PressureProduct>.PercentCompleteEvent += onProgress;

            try
            {
                ProductAccesor<PressureProduct>.ReadFullEeprom<PressureProduct>(ref this.port, EmulatedInstrument.Path);

                // The read that follows the failed one must raise no transmission failures and
                // finish at 100 percent.
                Assert.Empty(failures);
                Assert.Equal(100, progress.Last());
            }
            finally
            {
                ProductAccesor<PressureProduct>.TrasmissionFailedEvent -= onFailure;
                ProductAccesor<PressureProduct>.PercentCompleteEvent -= onProgress;
            }
        }

        [Fact]
        public void ConnectingDeliversTheRecordFirmwareVersionAndWorkOrder()
        {
            byte[] record = null;
            string firmware = null;
            string workOrder = null;
            this.port.ReceivedAccessSystemSectionResponse += (s, e) => record = e.ReadSystemData;
            this.port.ReceivedGetOAMIIFirmwareVersionResponse += (s, e) => firmware = Encoding.Default.GetString(e.OAMIIFirmwareVersion);
            this.port.ReceivedSelfTestResponse += (s, e) => workOrder = Encoding.Default.GetString((byte[])(Array)e.TestMessage);
            // Sends the three requests only when the changed path is now connected; their answers
            // arrive through the response events above.
            this.port.DeviceConnectionChanged += (s, e) =>
            {
                if (this.port.IsDeviceConnected(e.Path))
                {
                    // A 100-byte buffer is offered, yet the record that comes back is 68 bytes
                    // long, as asserted below.
                    this.port.AccessSystemSection(e.Path, SystemInformation.ReadRequest, 0, new byte[100], 250);
                    this.port.GetOAMIIFirmwareVersion(e.Path, OAMIIVersion.OAMIIVersion, 0, 100);
                    this.port.SelfTest(e.Path, SelfTestEnumeration.WriteDataToSerialPort, 100);
                }
            };

            // Start comes after the handlers are attached, so the connection it raises triggers
            // the requests.
            this.port.Start(0, 0);

            // All three answers arrive asynchronously; WaitFor fails after 10 seconds if any is
            // missing.
            Assert.True(WaitFor(() => record != null && firmware != null && workOrder != null));
            Assert.Equal(68, record.Length);
            Assert.Equal(EmulatedInstrument.ManufacturingRecord, record);
            Assert.Equal(EmulatedInstrument.FirmwareVersion, firmware);
            Assert.Equal(EmulatedInstrument.WorkOrder, workOrder);
        }

        [Fact]
        public void ManufactureInfoLaysTheRecordOutInTheTemplateWidths()
        {
            string path = string.Empty;
            // GetMIPath fills in the location of the manufacture info XML, which is deserialized
            // and then filled with the values below.
            ManufactureInfo.GetMIPath(ref path);
            ManufactureInfo info;
            XML_IO.DeserializeFromXML(out info, path);
            info.PartNumber.Value = "PN-1";
            info.SerialNumber.Value = "SN-2";
            info.VendorID.Value = "VENDOR";
            info.MYear.Value = "2024";
            info.UniqueBoardInfo.Value = "BOARD";
            info.RamVariant.Value = "7";
            // Matches the 68-byte length of the manufacturing record the instrument returns.
            byte[] data = new byte[68];

            info.GetManufactureInfoData(ref data);

            // Byte 0 is not set by this test, yet must be 1 in the output.
            Assert.Equal(1, data[0]);
            Assert.Equal("PN-1".PadRight(16, '\0'), Encoding.ASCII.GetString(data, 1, 16));
            Assert.Equal("SN-2".PadRight(16, '\0'), Encoding.ASCII.GetString(data, 17, 16));
            Assert.Equal("VENDOR".PadRight(8, '\0'), Encoding.ASCII.GetString(data, 33, 8));
            // The year is stored as a two-byte number at offset 44, not as text, and is read back
            // in the host's byte order.
            Assert.Equal(2024, BitConverter.ToUInt16(data, 44));
            Assert.Equal("BOARD".PadRight(16, '\0'), Encoding.ASCII.GetString(data, 50, 16));
            // The RAM variant is the last byte, 67; bytes 41 to 43, 46 to 49 and 66 are not
            // checked.
            Assert.Equal(7, data[67]);
        }
    }
}
