using System;

namespace ZENTELIX.USB.Boot
{
    public sealed class MemoryDescriptor
    {
        public MemorySector[] Sectors
        {
            get;
            private set;
        }

        /// <summary>
        /// Byte 0 is the sector count, followed by each sector's address and size as two
        /// little-endian Int32 values. A sector's number is its index.
        /// </summary>
        public static MemoryDescriptor FromBinary(byte[] data)
        {
            MemorySector[] sectors = new MemorySector[data[0]];

            for (int i = 0; i < sectors.Length; i++)
            {
                sectors[i] = new MemorySector
                {
                    Number = (byte)i,
                    Address = BitConverter.ToInt32(data, 1 + i * 8),
                    Size = BitConverter.ToInt32(data, 5 + i * 8)
                };
            }

            return new MemoryDescriptor { Sectors = sectors };
        }
    }

    public sealed class MemorySector
    {
        public byte Number
        {
            get;
            set;
        }

        public int Address
        {
            get;
            set;
        }

        public int Size
        {
            get;
            set;
        }
    }
}
