/*
 * Parses and writes single Motorola S-records. The constructor takes the type digit, checks the
 * count and the checksum, then splits the payload into a big-endian address and the data bytes,
 * and it throws BadFirmwareImageException on any failure. Type folds the digit into a LineType,
 * and ToString rebuilds the record text, recomputing the count and checksum from the stored digit,
 * Address and Data.
 */
namespace ZENTELIX.Files.SRecord
{
    using System;
    using System.Globalization;
    using System.Text;
    using ZENTELIX.USB;

    public class SRecordLine
    {
        private int recordType;
        private int address;
        private byte[] data;

        /// <summary>
        /// Parses a record of the form Sn, a count byte, an address of 2 (S0, S1, S5, S9), 3 (S2,
        /// S6, S8) or 4 (S3, S7) bytes, the data and a checksum byte, all as hex digits. The count
        /// covers the address, data and checksum; the checksum is the ones' complement of the sum of
        /// the count, address and data bytes.
        /// </summary>
        public SRecordLine(string line)
        {
            // A type digit with no address size, such as S4 or a character that is not a digit,
            // fails here before any bytes are parsed.
            if ((line.Length < 4) || (line[0] != 'S') || (GetAddressSize(line[1] - '0') == 0))
            {
                throw new BadFirmwareImageException(string.Format("The line '{0}' is not an S-record", line));
            }
            this.recordType = line[1] - '0';
            int addressSize = GetAddressSize(this.recordType);
            byte[] bytes = ParseBytes(line.Substring(2));
            // The count byte must equal the number of bytes after it and be at least the address
            // size plus one for the checksum; S10400105596 has count 04 followed by four bytes.
            if ((bytes == null) || (bytes.Length != (bytes[0] + 1)) || (bytes[0] < (addressSize + 1)))
            {
                throw new BadFirmwareImageException(string.Format("The line '{0}' is not an S-record", line));
            }
            byte sum = 0;
            foreach (byte b in bytes)
            {
                // The sum wraps modulo 256, and the ones' complement checksum brings it to 0xFF:
                // 04+00+10+55 = 0x69, and 0x69+0x96 = 0xFF.
                sum += b;
            }
            if (sum != 0xff)
            {
                throw new BadFirmwareImageException(string.Format("The line '{0}' has an invalid checksum", line));
            }
            for (int i = 0; i < addressSize; i++)
            {
                // Address bytes are read most significant first, so the S1 field 0010 gives
                // 0x0010; the shift relies on the field starting at zero.
                this.address = (this.address << 8) | bytes[1 + i];
            }
            // Data is what remains after the count byte, the address and the checksum;
            // S10400105596 leaves one byte, 0x55.
            this.Data = new byte[bytes.Length - addressSize - 2];
            Buffer.BlockCopy(bytes, 1 + addressSize, this.Data, 0, this.Data.Length);
        }

        public LineType Type
        {
            get
            {
                // S1 to S3 fall through to DataSequence; S4 never reaches here because the
                // constructor rejects it.
                switch (this.recordType)
                {
                    case 0:
                        return LineType.Header;

                    case 5:
                    case 6:
                        return LineType.Count;

                    case 7:
                    case 8:
                    case 9:
                        return LineType.Termination;
                }
                return LineType.DataSequence;
            }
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
        /// Returns 0 for any type with no defined address size, and the constructor treats that as
        /// invalid.
        /// </summary>
        private static int GetAddressSize(int recordType)
        {
            switch (recordType)
            {
                case 0:
                case 1:
                case 5:
                case 9:
                    return 2;

                case 2:
                case 6:
                case 8:
                    return 3;

                case 3:
                case 7:
                    return 4;
            }
            return 0;
        }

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
            int addressSize = GetAddressSize(this.recordType);
            // One count byte, then the address, the data and one checksum byte.
            byte[] bytes = new byte[addressSize + this.DataLength + 2];
            // The count covers every byte except itself.
            bytes[0] = (byte) (bytes.Length - 1);
            for (int i = 0; i < addressSize; i++)
            {
                // The least significant address byte goes last, giving big-endian order; bits
                // above the address width are dropped.
                bytes[addressSize - i] = (byte) (this.Address >> (8 * i));
            }
            if (this.DataLength > 0)
            {
                Buffer.BlockCopy(this.Data, 0, bytes, 1 + addressSize, this.DataLength);
            }
            byte sum = 0;
            for (int i = 0; i < (bytes.Length - 1); i++)
            {
                sum += bytes[i];
            }
            // The ones' complement of the summed count, address and data bytes, so a sum of 0x69
            // gives 0x96.
            bytes[bytes.Length - 1] = (byte) ~sum;
            StringBuilder builder = new StringBuilder("S");
            builder.Append(this.recordType);
            foreach (byte b in bytes)
            {
                builder.Append(b.ToString("X2"));
            }
            return builder.ToString();
        }
    }
}
