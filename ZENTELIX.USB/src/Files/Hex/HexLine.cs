/*
 * Parses and writes single Intel hex records. The string constructor checks the framing, the byte
 * count, the checksum and the record type before it fills Address, Type and Data, and it throws
 * BadFirmwareImageException on any failure. ToString rebuilds the record text and its checksum
 * from the same three properties, so a parsed line formats back to the same record in upper-case
 * hex digits.
 */
namespace ZENTELIX.Files.Hex
{
    using System;
    using System.Globalization;
    using System.Text;
    using ZENTELIX.USB;

    public class HexLine
    {
        private int address;
        private HexLineType type;
        private byte[] data;

        /// <summary>
        /// Leaves Data null, so DataLength is 0 and ToString writes a record with no data bytes.
        /// </summary>
        public HexLine()
        {
        }

        /// <summary>
        /// Parses a record of the form :LLAAAATT followed by LL data bytes and a checksum byte,
        /// all as hex digits. The checksum makes the sum of all record bytes zero.
        /// </summary>
        public HexLine(string line)
        {
            // Eleven characters is the colon plus ten hex digits: the count, two address bytes,
            // the type and the checksum of a record with no data.
            if ((line.Length < 11) || (line[0] != ':'))
            {
                throw new BadFirmwareImageException(string.Format("The line '{0}' is not a hex record", line));
            }
            byte[] bytes = ParseBytes(line.Substring(1));
            // The parsed length must equal the data length in bytes[0] plus five bytes for the
            // count, address, type and checksum; null means an odd digit count or a pair that is
            // not hex.
            if ((bytes == null) || (bytes.Length != (bytes[0] + 5)))
            {
                throw new BadFirmwareImageException(string.Format("The line '{0}' is not a hex record", line));
            }
            byte sum = 0;
            foreach (byte b in bytes)
            {
                // Byte addition wraps modulo 256; for :0100000055AA the bytes 01+00+00+00+55+AA
                // sum to 0x100, which wraps to 0.
                sum += b;
            }
            if (sum != 0)
            {
                throw new BadFirmwareImageException(string.Format("The line '{0}' has an invalid checksum", line));
            }
            // Types 0 through 5 are accepted, matching the HexLineType values.
            if (bytes[3] > (byte) HexLineType.StartLinearAddress)
            {
                throw new BadFirmwareImageException(string.Format("The line '{0}' has an unknown record type", line));
            }
            // Only the record's 16-bit address field is stored; no extended address is applied
            // here.
            this.Address = (bytes[1] << 8) | bytes[2];
            this.Type = (HexLineType) bytes[3];
            this.Data = new byte[bytes[0]];
            Buffer.BlockCopy(bytes, 4, this.Data, 0, bytes[0]);
        }

        public int Address
        {
            get
            {
                return this.address;
            }
            set
            {
                this.address = value;
            }
        }

        public HexLineType Type
        {
            get
            {
                return this.type;
            }
            set
            {
                this.type = value;
            }
        }

        public byte[] Data
        {
            get
            {
                return this.data;
            }
            set
            {
                this.data = value;
            }
        }

        public int DataLength
        {
            get
            {
                if (this.Data != null)
                {
                    return this.Data.Length;
                }
                return 0;
            }
        }

        /// <summary>
        /// Returns null on an odd length or on any pair that is not two hex digits, and the
        /// constructor reports either case as a malformed record.
        /// </summary>
        private static byte[] ParseBytes(string text)
        {
            if ((text.Length % 2) != 0)
            {
                return null;
            }
            byte[] bytes = new byte[text.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                if (!byte.TryParse(text.Substring(i * 2, 2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out bytes[i]))
                {
                    return null;
                }
            }
            return bytes;
        }

        public override string ToString()
        {
            byte[] bytes = new byte[this.DataLength + 5];
            bytes[0] = (byte) this.DataLength;
            // The address is written high byte first, and only its low 16 bits are kept.
            bytes[1] = (byte) (this.Address >> 8);
            bytes[2] = (byte) this.Address;
            bytes[3] = (byte) this.Type;
            if (this.DataLength > 0)
            {
                Buffer.BlockCopy(this.Data, 0, bytes, 4, this.DataLength);
            }
            byte sum = 0;
            for (int i = 0; i < (bytes.Length - 1); i++)
            {
                sum += bytes[i];
            }
            // Negating the sum makes all record bytes total zero; data 55 at address 0 with type 0
            // sums to 0x56, so the checksum is 0xAA.
            bytes[bytes.Length - 1] = (byte) -sum;
            StringBuilder builder = new StringBuilder(":");
            foreach (byte b in bytes)
            {
                builder.Append(b.ToString("X2"));
            }
            return builder.ToString();
        }
    }
}
