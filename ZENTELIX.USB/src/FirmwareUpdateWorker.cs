/*
 * Runs a whole firmware update on a BackgroundWorker thread. OnDoWork first reads and merges the
 * hex file and switches the device into its bootloader if needed. It then checks the image against
 * the boot information, cuts the image into blocks bounded by sectors and by the buffer size, and
 * erases every touched sector before it programs any block. Finally it may read everything back,
 * and it starts the user application. All device traffic goes through the shared USBPort by device
 * path, and each erase, program and verify step advances one progress unit.
 */
namespace ZENTELIX.USB
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Linq;
    using System.Threading;
    using ZENTELIX.Files.Hex;
    using ZENTELIX.USB.Boot;

    /// <summary>
    /// Downloads an Intel hex image into a device through its bootloader. Progress is reported in
    /// percent with the current FirmwareUpdateOperation as the user state; errors end the work and
    /// are passed on in RunWorkerCompletedEventArgs.Error.
    /// </summary>
    public class FirmwareUpdateWorker : BackgroundWorker
    {
        /// <summary>
        /// Milliseconds that WaitForBootloader allows for the device to reappear as a bootloader
        /// connection.
        /// </summary>
        private const int BootloaderTimeout = 10000;
        private readonly USBPort port;
        private readonly string devicePath;
        private readonly string filename;
        /// <summary>
        /// Passed unchanged to ProgramFlash and ReadProgramMemory.
        /// </summary>
        private readonly bool encrypted;
        /// <summary>
        /// When false, the read-back pass is skipped and the progress total counts each block once.
        /// </summary>
        private readonly bool verify;

        public FirmwareUpdateWorker(USBPort port, string devicePath, string filename, bool encrypted, bool verify)
        {
            this.port = port;
            this.devicePath = devicePath;
            this.filename = filename;
            this.encrypted = encrypted;
            this.verify = verify;
            // Without this, ReportProgress throws InvalidOperationException.
            this.WorkerReportsProgress = true;
        }

        protected override void OnDoWork(DoWorkEventArgs e)
        {
            // The file is parsed before any device command, so a bad image fails without sending
            // the device into its bootloader.
            SortedDictionary<int, byte[]> image = this.ReadImage();
            if (this.port.GetExecutingApplication(this.devicePath) == DeviceApplication.User)
            {
                this.ReportProgress(0, FirmwareUpdateOperation.StartingBootloader);
                this.port.ExecuteApplication(this.devicePath, DeviceApplication.Bootloader);
                // The restart makes the device enumerate again, so work waits until the same path
                // is listed as a bootloader connection.
                this.WaitForBootloader();
            }
            BootInformation information = this.port.ReadBootInformation(this.devicePath);
            MemoryDescriptor descriptor = this.port.ReadMemoryDescriptor(this.devicePath);
            KeyValuePair<int, byte[]> last = image.Last();
            // The first run must start at or above the user application address, and the last run
            // must end within the maximum size; because the runs are sorted, these two checks
            // bound the whole image.
            if ((image.First().Key < information.UserApplicationAddress) || ((last.Key + last.Value.Length) > (information.UserApplicationAddress + information.UserApplicationMaximumSize)))
            {
                throw new BadFirmwareImageException("The firmware image lies outside the device's user application area");
            }
            // The payload space per message is the device's maximum message size less the ID
            // header.
            int messageSize = this.port.GetHardwareInformation(this.devicePath).MaxMessageSize - USBMessage.IDSize;
            List<Block> blocks = GetBlocks(image, descriptor, information.BufferSize);
            // Distinct keeps the order in which each sector's first block appears, and sectors are
            // erased in that order.
            byte[] sectors = blocks.Select(b => b.Sector).Distinct().ToArray();
            // One unit per sector erase and per block, with blocks counted twice when verifying; 2
            // sectors, 3 blocks and verify on give a total of 8 and steps of 0, 12, 25, 37, 50,
            // 62, 75 and 87 percent before the final 100.
            int total = sectors.Length + (blocks.Count * (this.verify ? 2 : 1));
            int done = 0;
            // Every sector is erased before any programming starts.
            foreach (byte sector in sectors)
            {
                this.ReportProgress((done++ * 100) / total, FirmwareUpdateOperation.Erasing);
                this.port.EraseMemory(this.devicePath, sector);
            }
            foreach (Block block in blocks)
            {
                this.ReportProgress((done++ * 100) / total, FirmwareUpdateOperation.Programming);
                this.port.ProgramFlash(this.devicePath, block.Sector, block.Address, block.Data, 0, information.BufferSize, messageSize, this.encrypted);
            }
            if (this.verify)
            {
                // Reads ask for one byte less than the payload space; with 60 bytes of payload, a
                // 128-byte block is read in chunks of 59, 59 and 10 bytes.
                int readSize = messageSize - 1;
                foreach (Block block in blocks)
                {
                    this.ReportProgress((done++ * 100) / total, FirmwareUpdateOperation.Verifying);
                    for (int offset = 0; offset < block.Data.Length; offset += readSize)
                    {
                        int count = Math.Min(readSize, block.Data.Length - offset);
                        byte[] read = this.port.ReadProgramMemory(this.devicePath, (uint) (block.Address + offset), (ushort) count, this.encrypted);
                        for (int i = 0; i < count; i++)
                        {
                            // The first mismatching byte ends the update with its absolute
                            // address, so the user application is not started.
                            if (read[i] != block.Data[offset + i])
                            {
                                throw new DeviceResponseInvalidException(string.Format("Verification failed: the device memory at 0x{0:X8} differs from the firmware image", block.Address + offset + i));
                            }
                        }
                    }
                }
            }
            this.ReportProgress(100, FirmwareUpdateOperation.StartingApplication);
            this.port.ExecuteApplication(this.devicePath, DeviceApplication.User);
        }

        /// <summary>
        /// Collects the data records by absolute address, joining records that follow each other
        /// into one run.
        /// </summary>
        private SortedDictionary<int, byte[]> ReadImage()
        {
            // Keyed by each record's Address; a later record at the same address replaces an
            // earlier one, and non-data or empty records are dropped.
            SortedDictionary<int, byte[]> records = new SortedDictionary<int, byte[]>();
            using (HexStreamReader reader = new HexStreamReader(this.filename))
            {
                while (!reader.EndOfStream)
                {
                    HexLine line = reader.ReadLine();
                    if ((line != null) && (line.Type == HexLineType.DataRecord) && (line.DataLength > 0))
                    {
                        records[line.Address] = line.Data;
                    }
                }
            }
            if (records.Count == 0)
            {
                throw new BadFirmwareImageException("The firmware image holds no data");
            }
            SortedDictionary<int, byte[]> image = new SortedDictionary<int, byte[]>();
            // Because the records are sorted, a record continues the run exactly when its address
            // equals the run start plus the bytes collected; 16-byte records at 0x0000 and 0x0010
            // plus one at 0x0040 give runs at 0x0000 (32 bytes) and 0x0040.
            int start = records.First().Key;
            List<byte> run = new List<byte>();
            foreach (KeyValuePair<int, byte[]> record in records)
            {
                // On the first record the run is empty and start equals its key, so no empty run
                // is stored.
                if (record.Key != (start + run.Count))
                {
                    image[start] = run.ToArray();
                    start = record.Key;
                    run.Clear();
                }
                run.AddRange(record.Value);
            }
            // Stores the run that is still open after the loop.
            image[start] = run.ToArray();
            return image;
        }

        /// <summary>
        /// Polls the port's bootloader connections every 100 ms and throws DeviceTimeoutException
        /// once more than BootloaderTimeout milliseconds have passed.
        /// </summary>
        private void WaitForBootloader()
        {
            Stopwatch stopwatch = Stopwatch.StartNew();
            while (!this.port.GetConnections(DeviceApplication.Bootloader).Contains(this.devicePath))
            {
                if (stopwatch.ElapsedMilliseconds > BootloaderTimeout)
                {
                    throw new DeviceTimeoutException("The device did not start its bootloader");
                }
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Splits each run of the image at sector boundaries and into pieces of at most one device
        /// buffer.
        /// </summary>
        private static List<Block> GetBlocks(SortedDictionary<int, byte[]> image, MemoryDescriptor descriptor, int bufferSize)
        {
            List<Block> blocks = new List<Block>();
            foreach (KeyValuePair<int, byte[]> run in image)
            {
                foreach (MemorySector sector in descriptor.Sectors)
                {
                    // start and end bound the overlap of the run with the sector; without an
                    // overlap start is not below end, so no block is made and bytes in no sector
                    // produce no block.
                    int start = Math.Max(run.Key, sector.Address);
                    int end = Math.Min(run.Key + run.Value.Length, sector.Address + sector.Size);
                    // A 0x300-byte run at 0x1000, a sector boundary at 0x1200 and a 0x100 buffer
                    // give blocks at 0x1000 and 0x1100 in the first sector and 0x1200 in the
                    // second.
                    for (int address = start; address < end; address += bufferSize)
                    {
                        Block block = new Block { Sector = sector.Number, Address = address, Data = new byte[Math.Min(bufferSize, end - address)] };
                        // address - run.Key is the block's offset within the run's bytes.
                        Buffer.BlockCopy(run.Value, address - run.Key, block.Data, 0, block.Data.Length);
                        blocks.Add(block);
                    }
                }
            }
            return blocks;
        }

        /// <summary>
        /// One unit of erase, program and verify work: the sector number, the absolute start
        /// address and the bytes.
        /// </summary>
        private sealed class Block
        {
            public byte Sector
            {
                get;
                set;
            }

            public int Address
            {
                get;
                set;
            }

            public byte[] Data
            {
                get;
                set;
            }
        }
    }
}
