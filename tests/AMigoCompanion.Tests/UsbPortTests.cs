/*
 * Checks USBPort's connection handling, message exchange, statistics and message forwarding
 * against the emulated instrument. ExchangePort opens Exchange to the tests so raw requests can be
 * sent and their answers inspected. Start(0, 0) selects the emulator's hardware IDs and connects
 * it before returning, so most tests act right after Start. Anything that follows unplugging or
 * needs elapsed time is polled with WaitFor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using Xunit;
using ZENTELIX.USB;
using ZENTELIX.USB.Win32;

namespace AMigoCompanion.Tests
{
    public class UsbPortTests : IDisposable
    {
        /// <summary>
        /// Exposes Exchange, which sends a request and waits up to the timeout for its response,
        /// through a public method.
        /// </summary>
        private class ExchangePort : USBPort
        {
            public USBMessage Ask(string path, USBMessage request, int timeout)
            {
                return this.Exchange(path, request, timeout);
            }
        }

        private readonly ExchangePort port = new ExchangePort();

        public UsbPortTests()
        {
            EmulatedInstrument.Reset();
        }

        public void Dispose()
        {
            this.port.Dispose();
        }

        private static bool WaitFor(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddSeconds(10);
            while (!condition())
            {
                if (DateTime.Now > end) return false;
                Thread.Sleep(20);
            }
            return true;
        }

        [Fact]
        public void StartConnectsTheInstrumentWithItsHardwareInformation()
        {
            List<string> connected = new List<string>();
            // Start raises DeviceConnected before it returns, so the assert below needs no
            // waiting.
            this.port.DeviceConnected += (s, e) => connected.Add(e.Path);

            this.port.Start(0, 0);

            Assert.Equal(EmulatedInstrument.Path, connected.Last());
            Assert.Equal(new[] { EmulatedInstrument.Path }, this.port.GetConnections());
            HardwareInformation info = this.port.GetHardwareInformation(EmulatedInstrument.Path);
            Assert.Equal(DeviceApplication.User, info.Application);
            Assert.Equal(256, info.MaxMessageSize);
            Assert.True(info.StatisticsEnabled);
            Assert.Equal(EmulatedInstrument.Manufacturer, info.ManufacturerName);
            Assert.Equal(EmulatedInstrument.Product, info.ProductName);
            Assert.Equal(EmulatedInstrument.SerialNumber, info.SerialNumber);
            // Transmit and receive report sizes differ, 33 and 65 bytes, so longer messages span
            // several reports.
            Assert.Equal(33, this.port.GetTransmitReportSize(EmulatedInstrument.Path));
            Assert.Equal(65, this.port.GetReceiveReportSize(EmulatedInstrument.Path));
        }

        [Fact]
        public void OtherHardwareIDsAreNotConnected()
        {
            // Hardware IDs other than the emulator's match nothing, so no device is connected.
            this.port.Start(1, 1);

            Assert.Empty(this.port.GetConnections());
        }

        [Fact]
        public void ExchangeSpanningSeveralReportsComesBackWhole()
        {
            this.port.Start(0, 0);
            // 68 bytes alternating 0xC0 and 0xDB (0xC0 + 0x1B), so a dropped or repeated byte
            // breaks the comparison.
            byte[] record = Enumerable.Range(0, 68).Select(i => (byte)(0xC0 + i % 2 * 0x1B)).ToArray();
            // 4 header bytes plus the record make 72 data bytes, more than one 33-byte transmit
            // report holds.
            byte[] request = new byte[] { 1, 7, 68, 0 }.Concat(record).ToArray();

            USBMessage response = this.port.Ask(EmulatedInstrument.Path, new USBMessage(29, request), 1000);

            Assert.Equal(29, response.ID);
            // The 71-byte answer also exceeds one 65-byte receive report and must come back
            // reassembled in order.
            Assert.Equal(new byte[] { 68, 0 }.Concat(record).Concat(new byte[] { 7 }), response.Data);
            // The emulator kept the record that was sent, which shows the request reached it
            // whole.
            Assert.Equal(record, EmulatedInstrument.ManufacturingRecord);
        }

        [Fact]
        public void UnansweredExchangeThrowsDeviceTimeoutException()
        {
            this.port.Start(0, 0);

            // The emulator gives no answer to message ID 99, so the 200 ms timeout expires.
            Assert.Throws<DeviceTimeoutException>(() => this.port.Ask(EmulatedInstrument.Path, new USBMessage(99), 200));
        }

        [Fact]
        public void StatisticsAndBandwidthCountTheMessages()
        {
            this.port.Start(0, 0);
            DeviceStatistics before = this.port.GetDeviceStatistics(EmulatedInstrument.Path);
            for (int i = 0; i < 3; i++)
            {
                this.port.Ask(EmulatedInstrument.Path, new USBMessage(4), 1000);
            }

            DeviceStatistics after = this.port.GetDeviceStatistics(EmulatedInstrument.Path);

            // The expected difference is four per direction, not three: one exchange besides the
            // three asks is counted between the two snapshots.
            Assert.Equal(4u, after.MessagesReceived - before.MessagesReceived);
            Assert.Equal(4u, after.MessagesTransmitted - before.MessagesTransmitted);
            // Bandwidth is a per-second rate, so it is polled until it has risen above zero.
            Assert.True(WaitFor(() => this.port.GetBandwidthInfo(EmulatedInstrument.Path).TxMessagesPerSecond > 0));
        }

        [Fact]
        public void UnpluggingDisconnectsAndPluggingReconnects()
        {
            List<string> events = new List<string>();
            this.port.DeviceDisconnected += (s, e) => events.Add("disconnected " + e.Path);
            this.port.DeviceConnected += (s, e) => events.Add("connected " + e.Path);
            this.port.Start(0, 0);
            // Clearing drops the connect event from Start, so the list holds only what unplugging
            // and plugging cause.
            events.Clear();

            EmulatedInstrument.Unplug();

            Assert.True(WaitFor(() => events.Count == 1));
            Assert.Equal("disconnected " + EmulatedInstrument.Path, events[0]);
            Assert.Empty(this.port.GetConnections());
            // Once disconnected, the path is unknown to the port, so queries on it throw instead
            // of returning the earlier information.
            Assert.Throws<DeviceNotFoundException>(() => this.port.GetHardwareInformation(EmulatedInstrument.Path));

            EmulatedInstrument.Plug();

            Assert.True(WaitFor(() => events.Count == 2));
            Assert.Equal("connected " + EmulatedInstrument.Path, events[1]);
            Assert.True(this.port.IsDeviceConnected(EmulatedInstrument.Path));
        }

        [Fact]
        public void SentMessagesAreForwardedToAPipeListener()
        {
            // The pipe server is created under this name before forwarding is enabled and the port
            // starts; it only reads.
            using (NamedPipeServerStream server = new NamedPipeServerStream("ZENTELIX USBPort Message Forwarding", PipeDirection.In))
            {
                this.port.EnableMessageForwarding = true;
                this.port.Start(0, 0);
                this.port.Send(EmulatedInstrument.Path, new USBMessage(77, new byte[] { 1, 2, 3 }));

                MessageForward forward = null;
                // Each accepted connection carries one serialized MessageForward, and other
                // messages may arrive first, so connections are accepted until one holds ID 77.
                while (forward == null || !forward.Messages.Any(m => m.ID == 77))
                {
                    IAsyncResult waiting = server.BeginWaitForConnection(null, null);
                    Assert.True(waiting.AsyncWaitHandle.WaitOne(5000));
                    server.EndWaitForConnection(waiting);
                    MemoryStream received = new MemoryStream();
                    // Reads the stream to its end; Disconnect then frees the server for the port's
                    // next connection.
                    server.CopyTo(received);
                    server.Disconnect();
                    received.Position = 0;
                    forward = (MessageForward)new DataContractSerializer(typeof(MessageForward)).ReadObject(received);
                }
                Assert.Equal(EmulatedInstrument.Path, forward.Path);
                Assert.Equal(new byte[] { 1, 2, 3 }, forward.Messages.Single(m => m.ID == 77).Data);
            }
        }
    }
}
