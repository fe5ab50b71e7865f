using System;
using System.Threading;
using Microsoft.Win32.SafeHandles;
using ZENTELIX.USB.Win32;

namespace ZENTELIX.USB
{
    /// <summary>
    /// Reads whole input reports from a HID device on its own thread until a read fails.
    /// </summary>
    internal sealed class HIDReader : IDisposable
    {
        private SafeFileHandle handle;
        private Thread thread;

        public event HIDReportEventHandler ReportReceived;

        public string Path
        {
            get;
            private set;
        }

        public int ReportSize
        {
            get;
            private set;
        }

        public HIDReader(string path)
        {
            this.Path = path;
            this.ReportSize = HID.ReadCapabilities(path).InputReportByteLength;
        }

        public void Connect()
        {
            SafeFileHandle h = Kernel32.CreateFile(this.Path, Kernel32.GENERIC_READ, Kernel32.FILE_SHARE_READ | Kernel32.FILE_SHARE_WRITE, IntPtr.Zero, Kernel32.OPEN_EXISTING, 0, 0);

            if (h.IsInvalid)
            {
                throw new DeviceIOException("The device could not be opened for reading");
            }

            this.handle = h;
            this.thread = new Thread(() => this.ReadThreadProc(h));
            this.thread.IsBackground = true;
            this.thread.Start();
        }

        public void Disconnect()
        {
            if (this.handle != null)
            {
                Kernel32.CancelIoEx(this.handle, IntPtr.Zero);
                Kernel32.CloseHandle(this.handle);
                this.handle = null;
            }

            if (this.thread != null && this.thread != Thread.CurrentThread)
            {
                this.thread.Join(1000);
            }
            this.thread = null;
        }

        public void Dispose()
        {
            this.Disconnect();
        }

        private void ReadThreadProc(SafeFileHandle h)
        {
            byte[] buffer = new byte[this.ReportSize];
            int read;

            while (Kernel32.ReadFile(h, buffer, buffer.Length, out read, IntPtr.Zero))
            {
                HIDReport report = new HIDReport(buffer);
                report.Timestamp = DateTime.Now;

                HIDReportEventHandler handler = this.ReportReceived;
                if (handler != null)
                {
                    handler(this, new HIDReportEventArgs(report));
                }
            }
        }
    }
}
