/*
 * Holds four device counters parsed from a 16-byte status payload; DeviceAPI.ReadStatistics checks
 * the length before it calls FromBinary.
 */
using System;

namespace ZENTELIX.USB
{
    public sealed class DeviceStatistics
    {
        public uint MessagesReceived
        {
            get;
            set;
        }

        public uint MessagesTransmitted
        {
            get;
            set;
        }

        public uint ReceiveOverflows
        {
            get;
            set;
        }

        public uint TransmitOverflows
        {
            get;
            set;
        }

        /// <summary>
        /// Four little-endian UInt32 counts: messages received, messages transmitted, receive
        /// overflows and transmit overflows.
        /// </summary>
        public static DeviceStatistics FromBinary(byte[] data)
        {
            // Needs at least 16 bytes; with a shorter array, BitConverter throws when it reads
            // past the end.
            DeviceStatistics statistics = new DeviceStatistics();
            statistics.MessagesReceived = BitConverter.ToUInt32(data, 0);
            statistics.MessagesTransmitted = BitConverter.ToUInt32(data, 4);
            statistics.ReceiveOverflows = BitConverter.ToUInt32(data, 8);
            statistics.TransmitOverflows = BitConverter.ToUInt32(data, 12);
            return statistics;
        }
    }
}
