/*
 * Wraps one HID port as a message channel. Outgoing USBMessages are serialized, encoded by Encoder
 * and packed into output reports. Incoming reports are unwrapped and fed to Decoder, whose
 * completed frames become USBMessages. Both directions are kept in queues that callers drain, and
 * both are counted by a bandwidth calculator. Exchange gives request-reply by registering a
 * Listener for the request IDs before sending, and every decoded message is offered to listeners
 * before it is queued. Before Connect, Information is a blank default whose MaxMessageSize is 0,
 * so Send accepts only empty messages until a read succeeds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZENTELIX.USB.Win32;

namespace ZENTELIX.USB
{
    internal sealed class Device : IDisposable
    {
        /// <summary>
        /// Guards receiveQueue, transmitQueue, buffer and bufferedMessages; the timer callback runs
        /// on a thread-pool thread, and the listener list has its own lock.
        /// </summary>
        private readonly object syncRoot = new object();

        private Decoder decoder;

        private Queue<USBMessage> receiveQueue;

        private Queue<USBMessage> transmitQueue;

        private DeviceBandwidthCalculator bandwidth;

        /// <summary>
        /// Encoded bytes waiting to be packed into the next output report.
        /// </summary>
        private List<byte> buffer;

        /// <summary>
        /// Messages whose last encoded byte is in the current buffer. They go out as the report's
        /// Tag so the sent callback can log them.
        /// </summary>
        private List<USBMessage> bufferedMessages;

        private bool disposed;

        private HIDPort port;

        private List<Listener> listeners;

        /// <summary>
        /// Created with no due time, so it does not fire until Change arms it.
        /// </summary>
        private System.Threading.Timer bufferTimer;

        /// <summary>
        /// False while port is null, which is the case after Dispose.
        /// </summary>
        public bool Connected
        {
            get
            {
                if (port != null) return port.Connected;
                else return false;
            }
        }

        public event EventHandler ConnectedChanged;

        public HardwareInformation Information
        {
            get;
            private set;
        }

        public HardwareID Identity
        {
            get;
            private set;
        }

        public string Path
        {
            get;
            private set;
        }

        public int FeatureReportSize
        {
            get;
            private set;
        }

        public DeviceApplication Application
        {
            get
            {
                return this.Information.Application;
            }
        }

        /// <summary>
        /// Only the feature report length is kept from the HID capabilities. The port is created
        /// here but opened only by Connect.
        /// </summary>
        public Device(short vendorID, short productID, string path)
        {
            Identity = new HardwareID(vendorID, productID);
            Path = path;

            Information = new HardwareInformation();

            Win32.HID.HIDP_CAPS capabilities = HID.ReadCapabilities(path);
            FeatureReportSize = capabilities.FeatureReportByteLength;
			
            buffer = new List<byte>();
            bufferedMessages = new List<USBMessage>();
            bufferTimer = new System.Threading.Timer(new System.Threading.TimerCallback(BufferTimerCallback));

            receiveQueue = new Queue<USBMessage>();
            transmitQueue = new Queue<USBMessage>();

            decoder = new Decoder();
            decoder.DecodeCompleted += decoder_DecodeCompleted;

            port = new HIDPort(Path);
            port.ReportReceived += HIDPort_ReportReceived;
            port.ReportSent += HIDPort_ReportSent;

            listeners = new List<Listener>();

            this.bandwidth = new DeviceBandwidthCalculator();
        }

        /// <summary>
        /// The finalizer path still disconnects and disposes the port, but skips the managed timer
        /// and the bandwidth calculator.
        /// </summary>
        ~Device()
        {
            this.Dispose(false);
        }

        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                // Runs while port is still set, because Disconnect goes through it.
                Disconnect();

                if (disposing)
                {
                    if (this.bufferTimer != null)
                    {
                        this.bufferTimer.Dispose();
                        this.bufferTimer = null;
                    }

                    if (this.bandwidth != null)
                    {
                        this.bandwidth.Dispose();
                        this.bandwidth = null;
                    }
                }

                if (port != null)
                {
                    port.Dispose();
                    port = null;
                }

                disposed = true;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs once for each completed frame. Listeners see the message first so a waiting
        /// Exchange can collect it, and it is also kept in receiveQueue for GetReceivedMessages.
        /// </summary>
        private void decoder_DecodeCompleted(object sender, DecodeCompleteEventArgs e)
        {
            USBMessage message = USBMessage.FromBinary(e.Data);
            message.Timestamp = e.Timestamp;

            ProcessListeners(message);

            lock (syncRoot)
            {
                receiveQueue.Enqueue(message);
            }

            this.bandwidth.AddRxMessageCount(1);
        }

        /// <summary>
        /// Returns queued messages oldest first and empties the queue under the same lock, so no
        /// message is returned twice.
        /// </summary>
        public USBMessage[] GetReceivedMessages()
        {
            lock (syncRoot)
            {
                USBMessage[] result = receiveQueue.ToArray();
                receiveQueue.Clear();
                return result;
            }
        }

        public USBMessage[] GetTransmittedMessages()
        {
            lock (syncRoot)
            {
                USBMessage[] result = transmitQueue.ToArray();
                transmitQueue.Clear();
                return result;
            }
        }

        /// <summary>
        /// Any failure while opening or reading hardware information closes the port again and is
        /// swallowed, so the return value is the only report. Information is replaced only when the
        /// read succeeds.
        /// </summary>
        public bool Connect()
        {
            if (!Connected)
            {
                try
                {
                    port.Connect();

                    Information = DeviceAPI.ReadHardwareInformation(this);
                }
                catch (Exception)
                {
                    port.Disconnect();
                }
            }

            return Connected;
        }

        public void Disconnect()
        {
            this.port.Disconnect();
        }

        public HardwareInformation ReadHardwareInformation()
        {
            return DeviceAPI.ReadHardwareInformation(this);
        }

        private void RegisterListener(Listener listener)
        {
            lock (listeners)
            {
                listeners.Add(listener);
            }
        }

        private void UnregisterListener(Listener listener)
        {
            lock (listeners)
            {
                listeners.Remove(listener);
            }
        }

        /// <summary>
        /// Runs under the listeners lock, so registering or unregistering waits while a message is
        /// being offered.
        /// </summary>
        private void ProcessListeners(USBMessage message)
        {
            lock (listeners)
            {
                foreach (Listener listener in listeners)
                {
                    listener.Process(message);
                }
            }
        }

        private void HIDPort_ReportReceived(object sender, HIDReportEventArgs e)
        {
            ProcessReceivedReport(e.Report);
        }

        private void HIDPort_ReportSent(object sender, HIDReportEventArgs e)
        {
            ProcessTransmittedReport(e.Report);
        }

        /// <summary>
        /// In a report, byte 1 is the payload length and the payload starts at byte 2. A length of
        /// zero, or one that reaches ReadSize - 1, is dropped; with ReadSize 64, only lengths 1 to
        /// 62 are decoded. Bandwidth counts the whole report size.
        /// </summary>
        private void ProcessReceivedReport(HIDReport report)
        {
            int length = report.Data[1];

            if (length > 0 && length < port.ReadSize - 1)
            {
                byte[] buffer = new byte[length];
                Buffer.BlockCopy(report.Data, 2, buffer, 0, length);
                decoder.Decode(report.Timestamp, buffer);

                this.bandwidth.AddRxByteCount(report.Size);
            }
        }

        /// <summary>
        /// Only reports built by TransmitBuffer carry a USBMessage[] tag. Each message gets the
        /// report's send timestamp, and the byte count uses the whole report size.
        /// </summary>
        private void ProcessTransmittedReport(HIDReport report)
        {
            lock (syncRoot)
            {
                USBMessage[] messages = report.Tag as USBMessage[];
                if (messages != null)
                {
                    foreach (USBMessage message in messages)
                    {
                        message.Timestamp = report.Timestamp;
                        transmitQueue.Enqueue(message);
                    }

                    this.bandwidth.AddTxMessageCount(messages.Length);
                }
            }

            this.bandwidth.AddTxByteCount(report.Size);
        }

        private void OnConnectedChanged()
        {
            EventHandler handler = ConnectedChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Packs buffer into one output report: byte 0 is set to 1, byte 1 to the byte count, and
        /// the encoded bytes follow from byte 2. That two-byte header is why Send flushes at
        /// WriteSize - 2. Callers hold syncRoot.
        /// </summary>
        private void TransmitBuffer()
        {
            StopBufferTimer();

            HIDReport report = new HIDReport(port.WriteSize);
            byte[] data = buffer.ToArray();
            Buffer.BlockCopy(data, 0, report.Data, 2, data.Length);
            report.Data[0] = 1;
            report.Data[1] = (byte)data.Length;
            report.Tag = bufferedMessages.ToArray();

            port.Write(report);

            buffer.Clear();
            bufferedMessages.Clear();
        }

        /// <summary>
        /// Encoded bytes are appended one at a time, and a report goes out each time the buffer
        /// reaches WriteSize - 2. A message is attached only to the report holding its last byte.
        /// Example: with WriteSize 64, a 130-byte encoding goes out as 62, 62 and 6 bytes, and the
        /// message is tagged on the third report. The trailing flush sends any remainder, so each
        /// Send returns with the buffer empty.
        /// </summary>
        public void Send(USBMessage message)
        {
            lock (syncRoot)
            {
                if (message.Size <= Information.MaxMessageSize)
                {
                    byte[] binary = message.ToBinary();
                    binary = Encoder.Encode(binary);

                    for (int i = 0; i < binary.Length; i++)
                    {
                        buffer.Add(binary[i]);

                        if (buffer.Count >= port.WriteSize - 2)
                        {
                            if (i == binary.Length - 1)
                            {
                                this.bufferedMessages.Add(message);
                            }

                            TransmitBuffer();
                        }
                    }

                    if (buffer.Count > 0)
                    {
                        this.bufferedMessages.Add(message);
                        TransmitBuffer();
                    }
                }
                else
                {
                    throw new ArgumentException(string.Format("The message cannot be sent as it contains {0} bytes of data and the device only supports up to {1}", message.Size, Information.MaxMessageSize));
                }
            }
        }

        private void StartBufferTimer()
        {
            // Due in 5 ms, and period -1 makes it fire once.
            this.bufferTimer.Change(5, -1);
        }

        private void StopBufferTimer()
        {
            // A due time of -1 disarms the timer.
            this.bufferTimer.Change(-1, -1);
        }

        private void BufferTimerCallback(object state)
        {
            lock (syncRoot)
            {
                this.TransmitBuffer();
            }
        }

        public int GetTransmitReportSize()
        {
            return port.WriteSize;
        }

        public int GetReceiveReportSize()
        {
            return port.ReadSize;
        }

        /// <summary>
        /// The listener is registered before sending so that a reply decoded right after the send
        /// is not missed. Only the first collected reply is returned, and null means nothing
        /// arrived in time. finally unregisters on every path, including a Send that throws.
        /// </summary>
        internal USBMessage Exchange(USBMessage request, int timeout)
        {
            Listener listener = new Listener(new int[] { request.ID });

            try
            {
                RegisterListener(listener);
                Send(request);
                USBMessage[] responses = listener.Wait(timeout);

                if (responses != null && responses.Length > 0)
                {
                    return responses[0];
                }
                else
                {
                    return null;
                }
            }
            finally
            {
                UnregisterListener(listener);
            }
        }

        /// <summary>
        /// The listener tracks every request ID. The raw Wait result is returned, which may be
        /// null, so callers check each reply themselves.
        /// </summary>
        internal USBMessage[] Exchange(USBMessage[] requests, int timeout)
        {
            Listener listener = new Listener(requests.Select(r => r.ID).ToArray());
            try
            {
                RegisterListener(listener);
                foreach (USBMessage request in requests)
                {
                    Send(request);
                }
                return listener.Wait(timeout);
            }
            finally
            {
                UnregisterListener(listener);
            }
        }

        /// <summary>
        /// Refuses unless the last hardware information read reported statistics support.
        /// </summary>
        public DeviceStatistics ReadStatistics()
        {
            if (this.Information.StatisticsEnabled)
            {
                return DeviceAPI.ReadStatistics(this);
            }
            else throw new InvalidOperationException("The hardware device does not currently support statistics");
        }

        public BandwidthInformation GetBandwidthInfo()
        {
            return this.bandwidth.GetCurrent();
        }
    }

    /// <summary>
    /// Parsed hardware description; Device starts with an empty instance and replaces it when
    /// Connect's read succeeds.
    /// </summary>
    public sealed class HardwareInformation
    {
        public DeviceApplication Application
        {
            get;
            set;
        }

        public Version CoreVersion
        {
            get;
            set;
        }

        public Version BSPVersion
        {
            get;
            set;
        }

        public Version UserVersion
        {
            get;
            set;
        }

        public string Platform
        {
            get;
            set;
        }

        public USBSpeed Speed
        {
            get;
            set;
        }

        public bool StatisticsEnabled
        {
            get;
            set;
        }

        public bool BootloaderSupported
        {
            get;
            set;
        }

        public int MaxMessageSize
        {
            get;
            set;
        }

        public int ReceiveQueueSize
        {
            get;
            set;
        }

        public int TransmitQueueSize
        {
            get;
            set;
        }

        public string ManufacturerName
        {
            get;
            set;
        }

        public string ProductName
        {
            get;
            set;
        }

        public string SerialNumber
        {
            get;
            set;
        }
        
        /// <summary>
        /// Bytes 0-5 hold three versions as minor-then-major pairs, so bytes 3 and 1 give version
        /// 1.3.0.0. Byte 6 holds flags: bit 0 means the bootloader is running, bit 1 statistics,
        /// bit 2 bootloader support and bit 3 high speed. Byte 7 is not read, and bytes 8, 12 and
        /// 16 hold 32-bit sizes in BitConverter byte order, so data needs at least 20 bytes.
        /// </summary>
        public static HardwareInformation FromBinary(byte[] data)
        {
            HardwareInformation info = new HardwareInformation();
            info.CoreVersion = new Version(data[1], data[0], 0, 0);
            info.BSPVersion = new Version(data[3], data[2], 0, 0);
            info.UserVersion = new Version(data[5], data[4], 0, 0);
            info.Application = (data[6] & 0x01) != 0 ? DeviceApplication.Bootloader : DeviceApplication.User;
            info.StatisticsEnabled = (data[6] & 0x02) != 0;
            info.BootloaderSupported = (data[6] & 0x04) != 0;
            info.Speed = (data[6] & 0x08) == 0 ? USBSpeed.Full : USBSpeed.High;
            info.MaxMessageSize = BitConverter.ToInt32(data, 8);
            info.ReceiveQueueSize = BitConverter.ToInt32(data, 12);
            info.TransmitQueueSize = BitConverter.ToInt32(data, 16);
            return info;
        }
    }

}
