/*
 * Runs the firmware update worker and the port's bootloader commands against the emulated
 * instrument, then checks the emulator's flash. Each test gets a freshly reset emulator, a started
 * port and a private temp folder. WriteHex turns a byte image into an Intel HEX file in that
 * folder. Update hands the file to a FirmwareUpdateWorker and blocks until the worker completes.
 * The worker's outcome comes back as the exception carried by its completion event, so tests
 * assert on that exception's type instead of catching it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;
using ZENTELIX.USB;
using ZENTELIX.USB.Security;
using ZENTELIX.USB.Win32;

namespace AMigoCompanion.Tests
{
    public class FirmwareUpdateTests : IDisposable
    {
        private readonly USBPort port = new USBPort();
        /// <summary>
        /// Random folder under the temp path, created in the constructor and deleted with its
        /// contents in Dispose, so hex, key and encrypted files don't collide between tests.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public FirmwareUpdateTests()
        {
            EmulatedInstrument.Reset();
            Directory.CreateDirectory(this.folder);
            // Hardware IDs 0, 0 select the emulated instrument, so it is connected once Start
            // returns.
            this.port.Start(0, 0);
            // A plain SynchronizationContext posts callbacks to the thread pool, so the worker's
            // progress and completion events can run while Update blocks the test thread.
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
        }

        public void Dispose()
        {
            this.port.Dispose();
            Directory.Delete(this.folder, true);
        }

        private static byte[] Image(int size)
        {
            // Gives a deterministic pattern, e.g. index 0 gives 3, 1 gives 10 and 37 gives 262
            // truncated to 6, so shifted or misplaced bytes show up in the comparisons.
            return Enumerable.Range(0, size).Select(i => (byte)(i * 7 + 3)).ToArray();
        }

        private string WriteHex(int address, byte[] data)
        {
            List<string> lines = new List<string>();
            for (int offset = 0; offset < data.Length; offset += 16)
            {
                int a = address + offset;
                // Builds the Intel HEX data record header: byte count (16, or the remainder on the
                // last line), address high byte, address low byte, record type 0. Only the low 16
                // bits of the address are written and no extended address record is emitted, so
                // 0x1FFF0 appears as 0xFFF0.
                byte[] record = new byte[] { (byte)Math.Min(16, data.Length - offset), (byte)(a >> 8), (byte)a, 0 }
                    .Concat(data.Skip(offset).Take(16)).ToArray();
                // The checksum is the two's complement of the low byte of the sum of all record
                // bytes, so record bytes plus checksum add to zero modulo 256.
                lines.Add(":" + string.Concat(record.Select(b => b.ToString("X2"))) + ((byte)-record.Sum(b => b)).ToString("X2"));
            }
            // End-of-file record; every call rewrites the same firmware.hex, so a second call
            // replaces the first file.
            lines.Add(":00000001FF");
            string path = Path.Combine(this.folder, "firmware.hex");
            File.WriteAllLines(path, lines);
            return path;
        }

        /// <summary>
        /// Runs one worker to completion and returns the exception from its completion event, or
        /// null on success; progress percentages are collected into the caller's list.
        /// </summary>
        private Exception Update(string filename, bool encrypted, bool verify, List<int> progress)
        {
            Exception error = null;
            ManualResetEvent done = new ManualResetEvent(false);
            FirmwareUpdateWorker worker = new FirmwareUpdateWorker(this.port, EmulatedInstrument.Path, filename, encrypted, verify);
            // Progress events may arrive on pool threads, hence the lock around the shared list.
            worker.ProgressChanged += (s, e) => { lock (progress) progress.Add(e.ProgressPercentage); };
            worker.RunWorkerCompleted += (s, e) => { error = e.Error; done.Set(); };

            worker.RunWorkerAsync();

            // Fails the test if the worker hasn't completed within 30 seconds; error is read only
            // after the completion event has set the signal.
            Assert.True(done.WaitOne(30000));
            return error;
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void HexImageIsWrittenIntoTheInstrument(bool encrypted)
        {
            byte[] image = Image(0x300);
            string filename = this.WriteHex(0x7F00, image);
            if (encrypted)
            {
                string key = Path.Combine(this.folder, "key.xml");
                new SecurityKey { Values = EmulatedInstrument.SecurityKey }.Save(key);
                // The encrypted image starts at 0x4000 with 0x3F00 filler bytes, so the tested
                // image still lands at 0x4000 + 0x3F00 = 0x7F00, the same place as in the plain
                // case.
                filename = this.WriteHex(0x4000, Image(0x3F00).Concat(image).ToArray());
                filename = FileCryptography.ProcessFile(filename, key, CryptographyOperation.Encrypt);
            }
            List<int> progress = new List<int>();

            Exception error = this.Update(filename, encrypted, true, progress);

            Assert.Null(error);
            Assert.Equal(image, EmulatedInstrument.ReadFlash(0x7F00, image.Length));
            Assert.Equal(100, progress.Max());
            // Waits up to five seconds for the instrument to come back in its user application;
            // the wait's result is not asserted, because the two checks below do that.
            SpinWait.SpinUntil(() => this.port.GetConnections(DeviceApplication.User).Contains(EmulatedInstrument.Path), 5000);
            Assert.False(EmulatedInstrument.RunningBootloader);
            Assert.Equal(DeviceApplication.User, this.port.GetExecutingApplication(EmulatedInstrument.Path));
        }

        [Theory]
        [InlineData(0x4000, ":10000000000102030405060708090A0B0C0D0E0F00")]
        [InlineData(0x3F00, null)]
        [InlineData(0x1FFF0, null)]
        public void BadImagesEndWithBadFirmwareImageException(int address, string badLine)
        {
            string filename = this.WriteHex(address, Image(0x20));
            if (badLine != null)
            {
                File.AppendAllLines(filename, new[] { badLine });
            }

            Exception error = this.Update(filename, false, false, new List<int>());

            Assert.IsType<BadFirmwareImageException>(error);
            // Erased flash reads 0xFF, so this checks that nothing was written at the image
            // address.
            Assert.Equal(new byte[] { 0xFF, 0xFF }, EmulatedInstrument.ReadFlash(address, 2));
        }

        [Fact]
        public void VerifyFailsWhenTheFlashReadsBackDifferently()
        {
            // Makes the emulator store flash differently from what was sent, so only the verify
            // pass requested below can notice.
            EmulatedInstrument.FlashWriteFault = true;
            string filename = this.WriteHex(0x4000, Image(0x40));

            Exception error = this.Update(filename, false, true, new List<int>());

            Assert.IsType<DeviceResponseInvalidException>(error);
            Assert.Contains("Verification failed", error.Message);
        }

        [Fact]
        public void ProgramFlashFromAnOffsetWritesOnlyTheRestOfTheData()
        {
            this.port.ExecuteApplication(EmulatedInstrument.Path, DeviceApplication.Bootloader);
            Assert.True(SpinWait.SpinUntil(() => this.port.GetConnections(DeviceApplication.Bootloader).Contains(EmulatedInstrument.Path), 5000));
            int bufferSize = this.port.ReadBootInformation(EmulatedInstrument.Path).BufferSize;
            byte[] data = Image(bufferSize * 2);
            // Erasing first leaves 0xFF everywhere, which the second assert relies on to show the
            // first buffer was skipped.
            this.port.EraseMemory(EmulatedInstrument.Path, 1);

            // Starting at offset bufferSize within two buffers of data, only the second half is
            // programmed, at 0x4000 + bufferSize.
            this.port.ProgramFlash(EmulatedInstrument.Path, 1, 0x4000, data, bufferSize, bufferSize, 64, false);

            Assert.Equal(data.Skip(bufferSize), EmulatedInstrument.ReadFlash(0x4000 + bufferSize, bufferSize));
            Assert.Equal(Enumerable.Repeat((byte)0xFF, bufferSize), EmulatedInstrument.ReadFlash(0x4000, bufferSize));
        }

        [Fact]
        public void RefusedBootCommandThrowsWithTheDeviceMessage()
        {
            this.port.ExecuteApplication(EmulatedInstrument.Path, DeviceApplication.Bootloader);
            Assert.True(SpinWait.SpinUntil(() => this.port.GetConnections(DeviceApplication.Bootloader).Contains(EmulatedInstrument.Path), 5000));

            // The emulator refuses sector 42, and the exception carries the device's own text.
            DeviceResponseInvalidException error = Assert.Throws<DeviceResponseInvalidException>(() => this.port.EraseMemory(EmulatedInstrument.Path, 42));

            Assert.Equal("Invalid sector specified", error.Message);
        }
    }
}
