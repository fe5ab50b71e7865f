/*
 * Console example that starts a USBPort, prints the hardware information of every connected device
 * and, when a hex file path is given as the first argument, updates the firmware of the first
 * listed device. The update runs on a FirmwareUpdateWorker while the main thread blocks on a
 * ManualResetEvent that the completion handler sets, so the process ends only after the worker has
 * finished. The exit code is 0 on success and 1 when no device is connected or the update fails.
 */
using System;
using System.Threading;
using ZENTELIX.USB;

namespace ZENTELIX.USB.Example
{
    /// <summary>
    /// Lists the connected devices and their hardware information. Given a .hex file, downloads
    /// it into the first device through its bootloader.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// Returns the process exit code; the using block disposes the port on every return path,
        /// including the early return for no device.
        /// </summary>
        private static int Main(string[] args)
        {
            using (USBPort port = new USBPort())
            {
                port.Start(0, 0);

                string[] paths = port.GetConnections();
                if (paths.Length == 0)
                {
                    Console.WriteLine("No device connected.");
                    return 1;
                }

                foreach (string path in paths)
                {
                    HardwareInformation information = port.GetHardwareInformation(path);
                    Console.WriteLine(path);
                    Console.WriteLine("  Application:      {0}", information.Application);
                    Console.WriteLine("  Core version:     {0}", information.CoreVersion);
                    Console.WriteLine("  BSP version:      {0}", information.BSPVersion);
                    Console.WriteLine("  User version:     {0}", information.UserVersion);
                    Console.WriteLine("  Max message size: {0}", information.MaxMessageSize);
                    Console.WriteLine("  Manufacturer:     {0}", information.ManufacturerName);
                    Console.WriteLine("  Product:          {0}", information.ProductName);
                    Console.WriteLine("  Serial number:    {0}", information.SerialNumber);
                }

                // Only the first connected path is updated, even when several devices are listed.
                if (args.Length > 0)
                {
                    return UpdateFirmware(port, paths[0], args[0]);
                }
            }
            return 0;
        }

        /// <summary>
        /// Runs the update synchronously: returns 0 when the worker completes without an error,
        /// otherwise prints the error message and returns 1.
        /// </summary>
        private static int UpdateFirmware(USBPort port, string path, string filename)
        {
            Exception error = null;
            // The worker is built with encryption off and verification on, which are the last two
            // constructor arguments.
            using (ManualResetEvent completed = new ManualResetEvent(false))
            using (FirmwareUpdateWorker worker = new FirmwareUpdateWorker(port, path, filename, false, true))
            {
                // Prints the percent right-aligned in three columns, then the
                // FirmwareUpdateOperation passed as user state, for example " 37% Programming".
                worker.ProgressChanged += (sender, e) => Console.WriteLine("{0,3}% {1}", e.ProgressPercentage, e.UserState);
                worker.RunWorkerCompleted += (sender, e) =>
                {
                    // The error is stored before the event is set, so the waiting thread reads it
                    // only after WaitOne returns; it is null when the work succeeded.
                    error = e.Error;
                    completed.Set();
                };

                // The port's window gave this thread a Windows Forms context that nothing pumps
                // here; without a context the worker raises its events on pool threads.
                SynchronizationContext.SetSynchronizationContext(null);
                worker.RunWorkerAsync();
                // Blocks until RunWorkerCompleted has run; there is no timeout.
                completed.WaitOne();
            }

            if (error != null)
            {
                Console.WriteLine("Firmware update failed: {0}", error.Message);
                return 1;
            }
            Console.WriteLine("Firmware update complete.");
            return 0;
        }
    }
}
