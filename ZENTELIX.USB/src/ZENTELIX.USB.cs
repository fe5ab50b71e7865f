/*
 * Provides Windows USB HID access and the data formats built around it. The HID class finds
 * present HID interfaces through the SetupAPI and HID functions and reads identity strings,
 * features and reports by device path. HIDPort joins a reader and a writer on one path and
 * re-raises their report events. USBMessage packs a 4-byte ID with a payload, and Encoder frames
 * bytes with escape codes. FileCryptography encrypts or decrypts raw, S-record and Intel HEX
 * firmware images with a SecurityKey stored through DataContract serialization.
 */
namespace ZENTELIX.USB
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Linq;
    using System.Resources;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.Serialization;
    using System.Runtime.Versioning;
    using System.Security;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;

    /// <summary>
    /// Owns one HIDReader and one HIDWriter opened on the same device path, and exposes them as a
    /// single port; callers subscribe to ReportReceived and ReportSent here rather than on the
    /// reader and writer.
    /// </summary>
    internal sealed class HIDPort : IDisposable
    {
        private bool disposed;
        private HIDReader reader;
        private HIDWriter writer;
        private bool connected;
        private string path;

        public bool Connected
        {
            get
            {
                return this.connected;
            }
            private set
            {
                this.connected = value;
            }
        }

        public string Path
        {
            get
            {
                return this.path;
            }
            private set
            {
                this.path = value;
            }
        }

        /// <summary>
        /// Reports the reader's report size while the reader exists, and 0 once Dispose has
        /// released it; WriteSize follows the same rule for the writer.
        /// </summary>
        public int ReadSize
        {
            get
            {
                if (this.reader != null)
                {
                    return this.reader.ReportSize;
                }
                return 0;
            }
        }

        public int WriteSize
        {
            get
            {
                if (this.writer != null)
                {
                    return this.writer.ReportSize;
                }
                return 0;
            }
        }

        /// <summary>
        /// Both events are raised with this port as the sender, not the inner reader or writer, so
        /// handlers can tell which port a report came from.
        /// </summary>
        public event HIDReportEventHandler ReportReceived;

        public event HIDReportEventHandler ReportSent;

        /// <summary>
        /// The reader and writer are created but not opened here; Connect must be called before
        /// traffic flows. The handlers wired here are the only route by which inner events reach
        /// this port's subscribers.
        /// </summary>
        public HIDPort(string path)
        {
            this.Path = path;
            this.reader = new HIDReader(path);
            this.reader.ReportReceived += new HIDReportEventHandler(this.reader_ReportReceived);
            this.writer = new HIDWriter(path);
            this.writer.ReportSent += new HIDReportEventHandler(this.writer_ReportSent);
        }

        /// <summary>
        /// The finalizer path passes false, so it only marks the port as disposed and leaves the
        /// reader and writer alone, since they may already have been finalized.
        /// </summary>
        ~HIDPort()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Runs once, guarded by disposed. It disconnects first so both sides stop before being
        /// disposed, then nulls the fields, which turns ReadSize, WriteSize and Write into harmless
        /// no-ops afterwards.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    this.Disconnect();
                    if (this.reader != null)
                    {
                        this.reader.Dispose();
                        this.reader = null;
                    }
                    if (this.writer != null)
                    {
                        this.writer.Dispose();
                        this.writer = null;
                    }
                }
                this.disposed = true;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// Opens the reader and then the writer. Connected is set only after both calls return, so
        /// if either call throws, the flag keeps its previous value.
        /// </summary>
        public void Connect()
        {
            if (this.reader != null)
            {
                this.reader.Connect();
            }
            if (this.writer != null)
            {
                this.writer.Connect();
            }
            this.Connected = true;
        }

        /// <summary>
        /// Clears Connected before closing the reader and the writer, so the flag already reads
        /// false while they are shutting down.
        /// </summary>
        public void Disconnect()
        {
            this.Connected = false;
            if (this.reader != null)
            {
                this.reader.Disconnect();
            }
            if (this.writer != null)
            {
                this.writer.Disconnect();
            }
        }

        private void OnReportReceived(HIDReportEventArgs e)
        {
            // The delegate is copied to a local so that a handler removed on another thread
            // between the null check and the call cannot leave a null delegate to invoke.
            HIDReportEventHandler handler = this.ReportReceived;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void OnReportSent(HIDReportEventArgs e)
        {
            HIDReportEventHandler handler = this.ReportSent;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Forwards the reader's event through OnReportReceived, replacing the sender with this
        /// port; writer_ReportSent does the same for sent reports.
        /// </summary>
        private void reader_ReportReceived(object sender, HIDReportEventArgs e)
        {
            this.OnReportReceived(e);
        }

        private void writer_ReportSent(object sender, HIDReportEventArgs e)
        {
            this.OnReportSent(e);
        }

        /// <summary>
        /// Passes the report to the writer. When the writer has been released by Dispose the call
        /// does nothing and raises no error; the array overload behaves the same way.
        /// </summary>
        public void Write(HIDReport report)
        {
            if (this.writer != null)
            {
                this.writer.Write(report);
            }
        }

        public void Write(HIDReport[] reports)
        {
            if (this.writer != null)
            {
                this.writer.Write(reports);
            }
        }
    }
}

namespace ZENTELIX.USB
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Base of the device error family. DeviceNotFoundException, DeviceTimeoutException and
    /// DeviceResponseInvalidException derive from it, so one catch of this type handles all three.
    /// </summary>
    public class DeviceIOException : Exception
    {
        public DeviceIOException()
        {
        }

        public DeviceIOException(string message) : base(message)
        {
        }

        public DeviceIOException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}

namespace ZENTELIX.USB
{
    using System;
    using System.Runtime.Serialization;

    public class DeviceNotFoundException : DeviceIOException
    {
        public DeviceNotFoundException()
        {
        }

        public DeviceNotFoundException(string message) : base(message)
        {
        }

        public DeviceNotFoundException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}

namespace ZENTELIX.USB
{
    using System;
    using System.Runtime.Serialization;

    public class DeviceTimeoutException : DeviceIOException
    {
        public DeviceTimeoutException()
        {
        }

        public DeviceTimeoutException(string message) : base(message)
        {
        }

        public DeviceTimeoutException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}

namespace ZENTELIX.USB
{
    using System;
    using System.Runtime.Serialization;

    public class DeviceResponseInvalidException : DeviceIOException
    {
        public DeviceResponseInvalidException()
        {
        }

        public DeviceResponseInvalidException(string message) : base(message)
        {
        }

        public DeviceResponseInvalidException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}

namespace ZENTELIX.USB
{
    using System;

    /// <summary>
    /// Derives from Exception directly rather than from DeviceIOException, so a handler that
    /// catches only device errors will not catch an image error.
    /// </summary>
    public class BadFirmwareImageException : Exception
    {
        public BadFirmwareImageException()
        {
        }

        public BadFirmwareImageException(string message) : base(message)
        {
        }

        public BadFirmwareImageException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}

namespace ZENTELIX.USB
{
    using System;
    using System.IO;
    using System.IO.Pipes;

    /// <summary>
    /// Sends byte blocks to a local named pipe server, opening a new client connection for each
    /// write. It keeps no connection between calls.
    /// </summary>
    internal class MessageForwardingClient : IDisposable
    {
        private const string pipeName = "ZENTELIX USBPort Message Forwarding";
        /// <summary>
        /// Holds the time of the last failed send, or null after a success. Write uses it to pause
        /// attempts for two seconds after a failure.
        /// </summary>
        private DateTime? failedConnectTime;
        private bool disposed;

        public MessageForwardingClient()
        {
        }

        ~MessageForwardingClient()
        {
            this.Dispose(false);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only sets the flag, because the client holds no connection between writes.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                this.disposed = true;
            }
        }

        public void Write(byte[] data)
        {
            // Skips the send while a failure happened at most two seconds ago. For example, after
            // a failure at t=0, a write at t=1.5 s is dropped and a write at t=2.1 s tries again.
            // Data given during the pause is not kept.
            if (!(this.failedConnectTime.HasValue && ((DateTime.Now - this.failedConnectTime.Value) <= TimeSpan.FromSeconds(2.0))))
            {
                try
                {
                    using (NamedPipeClientStream stream = new NamedPipeClientStream(pipeName))
                    {
                        // Waits at most 50 milliseconds for a server, so an absent listener delays
                        // the caller only briefly before the failure path runs.
                        stream.Connect(50);
                        stream.Write(data, 0, data.Length);
                    }
                    this.failedConnectTime = null;
                }
                catch (Exception)
                {
                    // Any failure, whether a connect timeout or a write error, is swallowed. Its
                    // time is recorded to start the two-second pause, so callers never see an
                    // exception from Write.
                    this.failedConnectTime = DateTime.Now;
                }
            }
        }
    }

}

namespace ZENTELIX.USB
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Message carried over the USB link: an integer ID plus an optional payload, with a timestamp
    /// kept only in the DataContract form and not in the binary form.
    /// </summary>
    [DataContract]
    public sealed class USBMessage
    {
        /// <summary>
        /// Number of bytes the ID takes at the front of the binary form; it matches the size of an
        /// Int32.
        /// </summary>
        public const int IDSize = 4;
        private DateTime timestamp;
        private int id;
        private byte[] data;

        public USBMessage()
        {
        }

        public USBMessage(int id)
        {
            this.ID = id;
        }

        public USBMessage(int id, int size)
        {
            this.ID = id;
            this.Data = new byte[size];
        }

        public USBMessage(int id, byte[] data)
        {
            this.ID = id;
            this.Data = data;
        }

        [DataMember]
        public DateTime Timestamp
        {
            get
            {
                return this.timestamp;
            }
            set
            {
                this.timestamp = value;
            }
        }

        [DataMember]
        public int ID
        {
            get
            {
                return this.id;
            }
            set
            {
                this.id = value;
            }
        }

        [DataMember]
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

        /// <summary>
        /// A message with null Data has Size 0; the binary conversions rely on this to write or
        /// read the ID alone.
        /// </summary>
        public int Size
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
        /// Lays out the ID in the machine's byte order, then the payload. For example, ID 5 with
        /// Data {0xAA, 0xBB} on a little-endian machine gives 05 00 00 00 AA BB, six bytes in all.
        /// </summary>
        public byte[] ToBinary()
        {
            byte[] binary = new byte[this.Size + IDSize];
            BitConverter.GetBytes(this.ID).CopyTo(binary, 0);
            if (this.Size > 0)
            {
                Buffer.BlockCopy(this.Data, 0, binary, IDSize, this.Data.Length);
            }
            return binary;
        }

        /// <summary>
        /// Inverse of ToBinary. Input shorter than four bytes throws InvalidOperationException.
        /// Exactly four bytes yield a message with null Data, and the Timestamp stays at its
        /// default.
        /// </summary>
        public static USBMessage FromBinary(byte[] data)
        {
            if (data.Length >= IDSize)
            {
                USBMessage message = new USBMessage();
                message.ID = BitConverter.ToInt32(data, 0);
                // Everything after the ID becomes the payload. For example, 6 input bytes give a
                // 2-byte Data copied into a new array, so later changes to the input do not affect
                // the message.
                int length = data.Length - IDSize;
                if (length > 0)
                {
                    message.Data = new byte[length];
                    Buffer.BlockCopy(data, IDSize, message.Data, 0, length);
                }
                return message;
            }
            throw new InvalidOperationException(string.Format("There must be at least '{0}' bytes of data to create a USBMessage", IDSize));
        }
    }
}

namespace ZENTELIX.USB.Security
{
    using ZENTELIX.Files.Hex;
    using ZENTELIX.Files.SRecord;
    using System;
    using System.IO;

    /// <summary>
    /// Turns a firmware image file into an encrypted or decrypted copy next to it, picking the
    /// parser by file extension and transforming only payload bytes so the file keeps its format.
    /// </summary>
    public static class FileCryptography
    {
        /// <summary>
        /// Returns the extension in lower case, so "FW.HEX" and "fw.hex" choose the same handler.
        /// An empty path or a file with no extension throws ArgumentException.
        /// </summary>
        private static string GetExtension(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentException("The specified file name was null or empty");
            }
            string extension = Path.GetExtension(path);
            if (string.IsNullOrEmpty(extension))
            {
                throw new ArgumentException("The specified file has a null or empty extension");
            }
            return extension.ToLower();
        }

        /// <summary>
        /// Dispatches on the extension: ".bin" goes to the raw handler, ".srec", ".s19", ".s28" and
        /// ".s37" to the S-record handler, and ".hex" to the Intel HEX handler; anything else
        /// throws NotSupportedException. Returns the path of the file written.
        /// </summary>
        public static string ProcessFile(string path, string keyPath, CryptographyOperation operation)
        {
            string extension = GetExtension(path);
            if (extension == null)
            {
                throw new NotSupportedException("The specified file type is not supported");
            }
            if (!(extension == ".bin"))
            {
                if (((extension != ".srec") && (extension != ".s19")) && ((extension != ".s28") && (extension != ".s37")))
                {
                    if (extension == ".hex")
                    {
                        return ProcessHex(path, keyPath, operation);
                    }
                    throw new NotSupportedException("The specified file type is not supported");
                }
                return ProcessSRecord(path, keyPath, operation);
            }
            return ProcessBinary(path, keyPath, operation);
        }

        /// <summary>
        /// Builds the sibling output name with a suffix set by the operation. For example,
        /// "C:\fw\app.hex" with Encrypt gives "C:\fw\app_encrypted.hex". The original extension's
        /// case is kept, and any existing file of that name is replaced by the callers.
        /// </summary>
        private static string GetOutputFileName(string path, CryptographyOperation operation)
        {
            string directoryName = Path.GetDirectoryName(path);
            string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(path);
            string extension = Path.GetExtension(path);
            string suffix = (operation == CryptographyOperation.Encrypt) ? "_encrypted" : "_decrypted";
            return Path.Combine(directoryName, fileNameWithoutExtension + suffix + extension);
        }

        /// <summary>
        /// Any operation value other than Encrypt or Decrypt throws NotSupportedException instead
        /// of passing data through unchanged.
        /// </summary>
        private static byte[] ProcessData(CryptographyOperation operation, CryptographyContext context, byte[] data, int offset, int count)
        {
            switch (operation)
            {
                case CryptographyOperation.Encrypt:
                    return Cryptography.Encrypt(context, data, offset, count);

                case CryptographyOperation.Decrypt:
                    return Cryptography.Decrypt(context, data, offset, count);
            }
            throw new NotSupportedException("The specified operation is not supported");
        }

        /// <summary>
        /// Streams the whole file in 4096-byte chunks and writes each processed chunk as returned,
        /// so the output length is the sum of the returned lengths. For example, a 10000-byte input
        /// is handled as 4096, 4096 and 1808 bytes.
        /// </summary>
        private static string ProcessBinary(string path, string keyPath, CryptographyOperation operation)
        {
            string name;
            using (FileStream input = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                using (FileStream output = new FileStream(GetOutputFileName(path, operation), FileMode.Create))
                {
                    // The key file is read once, and the same context is passed for every chunk in
                    // file order.
                    CryptographyContext context = new CryptographyContext(SecurityKey.FromFile(keyPath));
                    byte[] buffer = new byte[0x1000];
                    int count = input.Read(buffer, 0, 0x1000);
                    while (count > 0)
                    {
                        byte[] processed = ProcessData(operation, context, buffer, 0, count);
                        output.Write(processed, 0, processed.Length);
                        count = input.Read(buffer, 0, 0x1000);
                    }
                    // FileStream.Name gives the path the output stream was opened with, which
                    // becomes the return value.
                    name = output.Name;
                }
            }
            return name;
        }

        /// <summary>
        /// Copies an S-record file line by line, transforming only the bytes of data sequence
        /// records. Addresses and all other record types are written back as read.
        /// </summary>
        private static string ProcessSRecord(string path, string keyPath, CryptographyOperation operation)
        {
            using (SRecordStreamReader reader = new SRecordStreamReader(path))
            {
                using (SRecordStreamWriter writer = new SRecordStreamWriter(GetOutputFileName(path, operation)))
                {
                    CryptographyContext context = new CryptographyContext(SecurityKey.FromFile(keyPath));
                    while (!reader.EndOfStream)
                    {
                        SRecordLine line = reader.ReadLine();
                        // A blank line is read as null and written back as an empty line, so the
                        // output keeps the input's line layout.
                        if (line == null)
                        {
                            writer.WriteLine();
                            continue;
                        }
                        switch (line.Type)
                        {
                            case LineType.DataSequence:
                                // Data records with no bytes are written unchanged rather than
                                // passed through the cipher.
                                if (line.DataLength > 0)
                                {
                                    line.Data = ProcessData(operation, context, line.Data, 0, line.Data.Length);
                                }
                                writer.WriteLine(line);
                                break;

                            default:
                                writer.WriteLine(line);
                                break;
                        }
                    }
                    // Returns the name computed from the input path rather than one reported by
                    // the writer; it is the same name the writer was opened with.
                    return GetOutputFileName(path, operation);
                }
            }
        }

        /// <summary>
        /// Same flow as the S-record handler, for Intel HEX: only data records with bytes are
        /// transformed, and blank lines are written back empty.
        /// </summary>
        private static string ProcessHex(string path, string keyPath, CryptographyOperation operation)
        {
            using (HexStreamReader reader = new HexStreamReader(path))
            {
                using (HexStreamWriter writer = new HexStreamWriter(GetOutputFileName(path, operation)))
                {
                    CryptographyContext context = new CryptographyContext(SecurityKey.FromFile(keyPath));
                    while (!reader.EndOfStream)
                    {
                        HexLine line = reader.ReadLine();
                        if (line == null)
                        {
                            writer.WriteLine();
                            continue;
                        }
                        switch (line.Type)
                        {
                            case HexLineType.DataRecord:
                                if (line.DataLength > 0)
                                {
                                    line.Data = ProcessData(operation, context, line.Data, 0, line.Data.Length);
                                }
                                writer.WriteLine(line);
                                break;

                            default:
                                writer.WriteLine(line);
                                break;
                        }
                    }
                    return GetOutputFileName(path, operation);
                }
            }
        }
    }
}

namespace ZENTELIX.Files.Hex
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// Reads Intel HEX text one record at a time and tracks extended address records. It rewrites
    /// the address of each later data record into a full address.
    /// </summary>
    internal class HexStreamReader : StreamReader
    {
        private HexStreamState state = HexStreamState.Normal;
        /// <summary>
        /// The 16-bit value from the last accepted extended address record; how it is combined
        /// depends on state.
        /// </summary>
        private ushort upperAddress;

        public HexStreamReader(Stream stream) : base(stream)
        {
        }

        public HexStreamReader(string path) : base(path)
        {
        }

        public HexLine ReadLine()
        {
            return this.ReadLine(false);
        }

        /// <summary>
        /// Returns null for an empty line and at end of stream, so callers check EndOfStream to
        /// tell the two apart. A data record is adjusted with the address state set by earlier
        /// records. The address-record switch runs afterwards, so a new base applies only to the
        /// records that follow it.
        /// </summary>
        public HexLine ReadLine(bool includeExtendedAddressing)
        {
            string text = base.ReadLine();
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }
            HexLine line = new HexLine(text);
            if (line.Type == HexLineType.DataRecord)
            {
                switch (this.state)
                {
                    case HexStreamState.ExtendedLinearAddressing:
                        // Linear mode puts the upper value in the top 16 bits. For example, upper
                        // 0x0001 and record address 0x2000 give 0x00012000.
                        line.Address = (this.upperAddress << 0x10) | line.Address;
                        break;

                    case HexStreamState.ExtendedSegmentAddressing:
                        // Segment mode shifts the upper value by four and adds. For example, upper
                        // 0x1000 and record address 0x0010 give 0x10010.
                        line.Address = (this.upperAddress << 4) + line.Address;
                        break;
                }
            }
            switch (line.Type)
            {
                case HexLineType.ExtendedSegmentAddress:
                    if (line.DataLength == 2)
                    {
                        // Record bytes are big-endian, so they are reversed before BitConverter
                        // reads them on a little-endian machine. For example, data {0x12, 0x34}
                        // becomes {0x34, 0x12}, read as 0x1234. Records without exactly two data
                        // bytes leave the state unchanged.
                        this.upperAddress = BitConverter.ToUInt16(line.Data.Reverse().ToArray(), 0);
                        this.state = HexStreamState.ExtendedSegmentAddressing;
                    }
                    break;

                case HexLineType.ExtendedLinearAddress:
                    if (line.DataLength == 2)
                    {
                        this.upperAddress = BitConverter.ToUInt16(line.Data.Reverse().ToArray(), 0);
                        this.state = HexStreamState.ExtendedLinearAddressing;
                    }
                    break;
            }
            return line;
        }

        private byte[] EndianSwap(byte[] data)
        {
            byte[] buffer = new byte[data.Length];
            for (int i = 0; i < data.Length; i++)
            {
                buffer[i] = data[(data.Length - i) - 1];
            }
            return buffer;
        }
    }
}

namespace ZENTELIX.Files.Hex
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// Writes Intel HEX records as text. When asked, it can insert extended linear address records
    /// so that addresses above 16 bits fit the 16-bit address field.
    /// </summary>
    internal class HexStreamWriter : StreamWriter
    {
        private HexStreamState state = HexStreamState.Normal;
        private short upperAddress;

        public HexStreamWriter(Stream stream) : base(stream)
        {
        }

        public HexStreamWriter(string path) : base(path)
        {
        }

        public void WriteLine(HexLine line)
        {
            this.WriteLine(line, false);
        }

        /// <summary>
        /// Without includeExtendedAddressing, or for records other than data records, the record is
        /// written exactly as its ToString gives it. Note that this overload also writes the line,
        /// so the record object may be changed by the address masking below.
        /// </summary>
        public void WriteLine(HexLine line, bool includeExtendedAddressing)
        {
            if (includeExtendedAddressing && (line.Type == HexLineType.DataRecord))
            {
                if (line.Address > 0xffff)
                {
                    // A new extended linear address record is emitted only when the upper 16 bits
                    // change. For example, data at 0x12345 and then 0x12400 produce one record
                    // with upper value 0x0001 before the first of them.
                    if (this.upperAddress != (line.Address >> 0x10))
                    {
                        this.upperAddress = (short) (line.Address >> 0x10);
                        HexLine addressLine = new HexLine();
                        addressLine.Address = 0;
                        addressLine.Type = HexLineType.ExtendedLinearAddress;
                        // The upper value is stored in big-endian order in the record. For
                        // example, 0x0001 becomes the bytes {0x00, 0x01}.
                        addressLine.Data = BitConverter.GetBytes(this.upperAddress).Reverse().ToArray();
                        this.WriteLine(addressLine.ToString());
                        this.state = HexStreamState.ExtendedLinearAddressing;
                    }
                }
                if (this.state == HexStreamState.ExtendedLinearAddressing)
                {
                    // Keeps only the low 16 bits in the written record. For example, 0x12345 is
                    // written with address 0x2345 after its address record.
                    line.Address = line.Address & 0xffff;
                }
            }
            base.WriteLine(line.ToString());
        }
    }
}

namespace ZENTELIX.USB.Boot
{
    using System;

    /// <summary>
    /// Boot parameters decoded from a fixed 12-byte block: the application start address, its
    /// maximum size and a buffer size.
    /// </summary>
    public sealed class BootInformation
    {
        public const int BinarySize = 12;
        private int userApplicationAddress;
        private int userApplicationMaximumSize;
        private int bufferSize;

        public int UserApplicationAddress
        {
            get
            {
                return this.userApplicationAddress;
            }
            set
            {
                this.userApplicationAddress = value;
            }
        }

        public int UserApplicationMaximumSize
        {
            get
            {
                return this.userApplicationMaximumSize;
            }
            set
            {
                this.userApplicationMaximumSize = value;
            }
        }

        public int BufferSize
        {
            get
            {
                return this.bufferSize;
            }
            set
            {
                this.bufferSize = value;
            }
        }

        /// <summary>
        /// Reads three Int32 values at offsets 0, 4 and 8 in the machine's byte order. Input
        /// shorter than 12 bytes makes BitConverter throw; bytes past the twelfth are ignored.
        /// </summary>
        public static BootInformation FromBinary(byte[] data)
        {
            return new BootInformation { UserApplicationAddress = BitConverter.ToInt32(data, 0), UserApplicationMaximumSize = BitConverter.ToInt32(data, 4), BufferSize = BitConverter.ToInt32(data, 8) };
        }
    }
}

namespace ZENTELIX.USB.Security
{
    using System;
    using System.IO;
    using System.Runtime.Serialization;
    using System.Security.Cryptography;

    /// <summary>
    /// Key material as a byte array, 32 bytes by default. Only Values is serialized, so Size and
    /// BitSize are derived from it after loading.
    /// </summary>
    [DataContract]
    public sealed class SecurityKey
    {
        public const int DefaultSize = 0x20;
        private byte[] values;

        public SecurityKey()
        {
            this.SetSize(DefaultSize);
        }

        public SecurityKey(int size)
        {
            this.SetSize(size);
        }

        /// <summary>
        /// Sizes of zero or less throw ArgumentException. Resizing keeps the leading bytes. For
        /// example, a 32-byte key cut to 16 keeps its first 16 bytes, and one grown to 48 gains 16
        /// zero bytes at the end.
        /// </summary>
        public void SetSize(int size)
        {
            if (size <= 0)
            {
                throw new ArgumentException("The size for a key must be larger than zero");
            }
            byte[] resized = new byte[size];
            if (this.Values != null)
            {
                Buffer.BlockCopy(this.Values, 0, resized, 0, Math.Min(this.Size, size));
            }
            this.Values = resized;
        }

        public static SecurityKey NewRandom()
        {
            return NewRandom(DefaultSize);
        }

        /// <summary>
        /// Fills a new key of the given size from the platform's cryptographic random generator;
        /// the size rules are those of SetSize.
        /// </summary>
        public static SecurityKey NewRandom(int size)
        {
            SecurityKey key = new SecurityKey(size);
            using (RandomNumberGenerator generator = RandomNumberGenerator.Create())
            {
                generator.GetBytes(key.Values);
            }
            return key;
        }

        public void Save(string filename)
        {
            using (FileStream stream = new FileStream(filename, FileMode.Create))
            {
                this.Save(stream);
            }
        }

        /// <summary>
        /// Writes the key as DataContract XML, the form that FromStream and FromFile read back.
        /// </summary>
        public void Save(Stream stream)
        {
            new DataContractSerializer(typeof(SecurityKey)).WriteObject(stream, this);
        }

        public static SecurityKey FromFile(string filename)
        {
            using (FileStream stream = new FileStream(filename, FileMode.Open, FileAccess.Read))
            {
                return FromStream(stream);
            }
        }

        /// <summary>
        /// Returns null, not an exception, when the stream holds a valid object of another type,
        /// because of the as cast.
        /// </summary>
        public static SecurityKey FromStream(Stream stream)
        {
            return (new DataContractSerializer(typeof(SecurityKey)).ReadObject(stream) as SecurityKey);
        }

        public int Size
        {
            get
            {
                if (this.Values != null)
                {
                    return this.Values.Length;
                }
                return 0;
            }
        }

        /// <summary>
        /// Key length in bits, for example 256 for the default 32 bytes.
        /// </summary>
        public int BitSize
        {
            get
            {
                return (this.Size * 8);
            }
        }

        [DataMember]
        public byte[] Values
        {
            get
            {
                return this.values;
            }
            set
            {
                this.values = value;
            }
        }
    }

}

namespace ZENTELIX.USB
{
    using System;

    /// <summary>
    /// One HID report with its bytes, a direction or kind, a timestamp and a free-form tag for
    /// callers.
    /// </summary>
    internal sealed class HIDReport
    {
        private DateTime timestamp;
        private HIDReportType type;
        private object tag;
        private byte[] data;

        public HIDReport()
        {
        }

        public HIDReport(int size)
        {
            this.Data = new byte[size];
        }

        /// <summary>
        /// Copies the input, so later changes to the caller's array do not reach the report. A null
        /// or empty input leaves Data null, giving Size 0 and Empty true.
        /// </summary>
        public HIDReport(byte[] data)
        {
            if ((data != null) && (data.Length > 0))
            {
                this.Data = new byte[data.Length];
                Array.Copy(data, this.Data, data.Length);
            }
        }

        public DateTime Timestamp
        {
            get
            {
                return this.timestamp;
            }
            set
            {
                this.timestamp = value;
            }
        }

        public HIDReportType Type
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

        public object Tag
        {
            get
            {
                return this.tag;
            }
            set
            {
                this.tag = value;
            }
        }

        /// <summary>
        /// Returns false when Data holds bytes, and true when it is null or has zero length.
        /// </summary>
        public bool Empty
        {
            get
            {
                if ((this.Data != null) && (this.Data.Length > 0))
                {
                    return false;
                }
                return true;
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

        public int Size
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
    }
}

namespace ZENTELIX.USB
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.Text;

    /// <summary>
    /// Frames a byte block for a serial-style stream: the frame starts and ends with END, and bytes
    /// equal to END or ESC inside the frame are replaced by two-byte escape sequences.
    /// </summary>
    internal static class Encoder
    {
        private const byte END = 0xc0;
        private const byte ESC = 0xdb;
        private const byte ESC_END = 0xdc;
        private const byte ESC_ESC = 0xdd;

        /// <summary>
        /// For example, {0x01, 0xC0, 0xDB} encodes to C0 01 DB DC DB DD C0, and an empty input
        /// gives C0 C0. The output grows by two framing bytes plus one byte for each escaped byte,
        /// and data must not be null.
        /// </summary>
        public static byte[] Encode(byte[] data)
        {
            List<byte> list = new List<byte>();
            list.Add(END);
            foreach (byte value in data)
            {
                switch (value)
                {
                    case ESC:
                        list.Add(ESC);
                        list.Add(ESC_ESC);
                        break;

                    case END:
                        list.Add(ESC);
                        list.Add(ESC_END);
                        break;

                    default:
                        list.Add(value);
                        break;
                }
            }
            list.Add(END);
            return list.ToArray();
        }
    }
}

namespace ZENTELIX.USB
{
    using Microsoft.Win32.SafeHandles;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Text;

    /// <summary>
    /// Static helpers over the Windows HID and SetupAPI functions. Each query opens its own
    /// short-lived handle on the device path and closes it before returning.
    /// </summary>
    internal sealed class HID
    {
        private const int FILE_SHARE_READ_WRITE = 3;
        private const int OPEN_EXISTING = 3;
        private const int DIGCF_PRESENT = 0x02;
        private const int DIGCF_DEVICEINTERFACE = 0x10;

        /// <summary>
        /// Asks the HID library for the device interface class GUID used to enumerate HID devices
        /// and to filter device-change broadcasts.
        /// </summary>
        internal static Guid ReadGuid()
        {
            Guid hidGuid = Guid.Empty;
            ZENTELIX.USB.Win32.HID.HidD_GetHidGuid(ref hidGuid);
            return hidGuid;
        }

        /// <summary>
        /// Opens the path with zero desired access and shared read and write, which allows
        /// attribute and string queries while other programs hold the device. Callers check
        /// IsInvalid or the call results, since a failed open is not thrown.
        /// </summary>
        private static SafeFileHandle CreateFile(string path)
        {
            return ZENTELIX.USB.Win32.Kernel32.CreateFile(path, 0u, FILE_SHARE_READ_WRITE, IntPtr.Zero, OPEN_EXISTING, 0, 0);
        }

        /// <summary>
        /// Frees the preparsed data before returning; the capabilities struct is copied out by
        /// value, so it stays valid after the free.
        /// </summary>
        internal static ZENTELIX.USB.Win32.HID.HIDP_CAPS ReadCapabilities(string path)
        {
            using (SafeFileHandle handle = CreateFile(path))
            {
                IntPtr preparsedData = new IntPtr();
                ZENTELIX.USB.Win32.HID.HidD_GetPreparsedData(handle, ref preparsedData);
                ZENTELIX.USB.Win32.HID.HIDP_CAPS capabilities = new ZENTELIX.USB.Win32.HID.HIDP_CAPS();
                ZENTELIX.USB.Win32.HID.HidP_GetCaps(preparsedData, ref capabilities);
                ZENTELIX.USB.Win32.HID.HidD_FreePreparsedData(preparsedData);
                return capabilities;
            }
        }

        /// <summary>
        /// Returns the interface path at deviceIndex, or an empty string when the enumeration has
        /// no interface at that index, which is how Search knows to stop.
        /// </summary>
        private static string ReadDevicePath(Guid hidGuid, IntPtr deviceInfoSet, int deviceIndex)
        {
            IntPtr detailData = IntPtr.Zero;
            string result;
            try
            {
                ZENTELIX.USB.Win32.SetupAPI.SP_DEVICE_INTERFACE_DATA interfaceData = default(ZENTELIX.USB.Win32.SetupAPI.SP_DEVICE_INTERFACE_DATA);
                interfaceData.cbSize = Marshal.SizeOf(interfaceData);
                if (!ZENTELIX.USB.Win32.SetupAPI.SetupDiEnumDeviceInterfaces(deviceInfoSet, IntPtr.Zero, ref hidGuid, deviceIndex, ref interfaceData))
                {
                    result = "";
                }
                else
                {
                    int requiredSize = 0;
                    // The first call is made with a null buffer only to learn the required size in
                    // requiredSize; its return value is expected to be false and is ignored.
                    ZENTELIX.USB.Win32.SetupAPI.SetupDiGetDeviceInterfaceDetail(deviceInfoSet, ref interfaceData, IntPtr.Zero, 0, ref requiredSize, IntPtr.Zero);
                    detailData = Marshal.AllocHGlobal(requiredSize);
                    // Sets the cbSize field that the detail structure requires: 8 in a 64-bit
                    // process, and 4 plus one character in a 32-bit one, matching that structure's
                    // packing.
                    Marshal.WriteInt32(detailData, (IntPtr.Size == 4) ? (4 + Marshal.SystemDefaultCharSize) : 8);
                    ZENTELIX.USB.Win32.SetupAPI.SetupDiGetDeviceInterfaceDetail(deviceInfoSet, ref interfaceData, detailData, requiredSize, ref requiredSize, IntPtr.Zero);
                    // The path text starts right after the 4-byte cbSize field; it is read as a
                    // null-terminated string in the platform's default character set.
                    IntPtr ptr = new IntPtr(detailData.ToInt64() + 4);
                    result = Marshal.PtrToStringAuto(ptr);
                }
            }
            finally
            {
                if (detailData != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(detailData);
                }
            }
            return result;
        }

        /// <summary>
        /// Size must be set before the call, since the HID function checks it. Returns false if the
        /// attributes cannot be read.
        /// </summary>
        private static bool ReadHidAttributes(string path, ref ZENTELIX.USB.Win32.HID.HIDD_ATTRIBUTES attr)
        {
            using (SafeFileHandle handle = CreateFile(path))
            {
                attr.Size = Marshal.SizeOf(attr);
                return ZENTELIX.USB.Win32.HID.HidD_GetAttributes(handle, ref attr);
            }
        }

        /// <summary>
        /// Returns null when the attributes cannot be read, so devices that cannot be queried are
        /// left out of search results.
        /// </summary>
        internal static HIDIdentity GetIdentity(string path)
        {
            ZENTELIX.USB.Win32.HID.HIDD_ATTRIBUTES attr = default(ZENTELIX.USB.Win32.HID.HIDD_ATTRIBUTES);
            return (ReadHidAttributes(path, ref attr) ? new HIDIdentity { Path = path, VendorID = attr.VendorID, ProductID = attr.ProductID } : null);
        }

        /// <summary>
        /// Reads one input report into the caller's buffer, which must be sized for the device
        /// report including its leading report ID byte. GetFeature and SetFeature use the same
        /// buffer rule.
        /// </summary>
        internal static bool GetInputReport(string path, byte[] buffer)
        {
            using (SafeFileHandle handle = CreateFile(path))
            {
                return ZENTELIX.USB.Win32.HID.HidD_GetInputReport(handle, buffer, buffer.Length);
            }
        }

        internal static bool GetFeature(string path, byte[] buffer)
        {
            using (SafeFileHandle handle = CreateFile(path))
            {
                return ZENTELIX.USB.Win32.HID.HidD_GetFeature(handle, buffer, buffer.Length);
            }
        }

        internal static bool SetFeature(string path, byte[] data)
        {
            using (SafeFileHandle handle = CreateFile(path))
            {
                return ZENTELIX.USB.Win32.HID.HidD_SetFeature(handle, data, data.Length);
            }
        }

        /// <summary>
        /// Decodes up to 256 bytes as UTF-16 and trims the trailing NUL padding. Returns an empty
        /// string when the handle is invalid or the call fails; the three string readers below
        /// follow the same rule.
        /// </summary>
        internal static string GetSerialNumber(string path)
        {
            using (SafeFileHandle handle = CreateFile(path))
            {
                if (!handle.IsInvalid)
                {
                    byte[] buffer = new byte[0x100];
                    if (ZENTELIX.USB.Win32.HID.HidD_GetSerialNumberString(handle, buffer, 0x100))
                    {
                        return Encoding.Unicode.GetString(buffer).TrimEnd(new char[] { '\0' });
                    }
                }
            }
            return "";
        }

        internal static string GetPhysicalDescriptor(string path)
        {
            using (SafeFileHandle handle = CreateFile(path))
            {
                if (!handle.IsInvalid)
                {
                    byte[] buffer = new byte[0x100];
                    if (ZENTELIX.USB.Win32.HID.HidD_GetPhysicalDescriptor(handle, buffer, 0x100))
                    {
                        return Encoding.Unicode.GetString(buffer).TrimEnd(new char[] { '\0' });
                    }
                }
            }
            return "";
        }

        internal static string GetManufacturerString(string path)
        {
            using (SafeFileHandle handle = CreateFile(path))
            {
                if (!handle.IsInvalid)
                {
                    byte[] buffer = new byte[0x100];
                    if (ZENTELIX.USB.Win32.HID.HidD_GetManufacturerString(handle, buffer, 0x100))
                    {
                        return Encoding.Unicode.GetString(buffer).TrimEnd(new char[] { '\0' });
                    }
                }
            }
            return "";
        }

        internal static string GetProductString(string path)
        {
            using (SafeFileHandle handle = CreateFile(path))
            {
                if (!handle.IsInvalid)
                {
                    byte[] buffer = new byte[0x100];
                    if (ZENTELIX.USB.Win32.HID.HidD_GetProductString(handle, buffer, 0x100))
                    {
                        return Encoding.Unicode.GetString(buffer).TrimEnd(new char[] { '\0' });
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// Takes a pointer to a device-change broadcast and returns the lower-cased interface path
        /// when it is a HID interface, otherwise an empty string.
        /// </summary>
        internal static string GetDevicePath(IntPtr lparam)
        {
            // Only a device interface header is followed by a class GUID and a name, so other
            // broadcast types must not be read as that structure.
            if (GetDevBroadcastHdr(lparam).dbch_devicetype == ZENTELIX.USB.Win32.SetupAPI.DBT_DEVTYP_DEVICEINTERFACE)
            {
                ZENTELIX.USB.Win32.SetupAPI.DEV_BROADCAST_DEVICEINTERFACE devBroadcastDevIntf = GetDevBroadcastDevIntf(lparam);
                // Filters out broadcasts for interfaces of other classes, so only HID arrivals and
                // removals yield a path.
                if (devBroadcastDevIntf.dbcc_classguid == ReadGuid())
                {
                    if (!string.IsNullOrEmpty(devBroadcastDevIntf.dbcc_name))
                    {
                        // Lower-cased to match the paths stored by Search, so a broadcast path can
                        // be compared with found devices by ordinal string equality.
                        return devBroadcastDevIntf.dbcc_name.ToLower();
                    }
                }
            }
            return "";
        }

        private static ZENTELIX.USB.Win32.SetupAPI.DEV_BROADCAST_HDR GetDevBroadcastHdr(IntPtr lparam)
        {
            return (ZENTELIX.USB.Win32.SetupAPI.DEV_BROADCAST_HDR) Marshal.PtrToStructure(lparam, typeof(ZENTELIX.USB.Win32.SetupAPI.DEV_BROADCAST_HDR));
        }

        private static ZENTELIX.USB.Win32.SetupAPI.DEV_BROADCAST_DEVICEINTERFACE GetDevBroadcastDevIntf(IntPtr lparam)
        {
            return (ZENTELIX.USB.Win32.SetupAPI.DEV_BROADCAST_DEVICEINTERFACE) Marshal.PtrToStructure(lparam, typeof(ZENTELIX.USB.Win32.SetupAPI.DEV_BROADCAST_DEVICEINTERFACE));
        }

        /// <summary>
        /// Enumerates present HID interfaces by index until no path is returned, and collects an
        /// identity for each one whose attributes can be read. The device info set is always
        /// destroyed, even when an enumeration call throws.
        /// </summary>
        internal static HIDIdentity[] Search()
        {
            List<HIDIdentity> list = new List<HIDIdentity>();
            IntPtr deviceInfoSet = new IntPtr();
            try
            {
                Guid hidGuid = ReadGuid();
                deviceInfoSet = ZENTELIX.USB.Win32.SetupAPI.SetupDiGetClassDevs(ref hidGuid, IntPtr.Zero, IntPtr.Zero, DIGCF_PRESENT | DIGCF_DEVICEINTERFACE);
                int deviceIndex = 0;
                bool more = true;
                while (true)
                {
                    string path = ReadDevicePath(hidGuid, deviceInfoSet, deviceIndex);
                    if (string.IsNullOrEmpty(path))
                    {
                        more = false;
                    }
                    else
                    {
                        // Stored in lower case so it matches paths returned by GetDevicePath.
                        path = path.ToLower();
                        HIDIdentity item = GetIdentity(path);
                        if (item != null)
                        {
                            list.Add(item);
                        }
                        // The index advances even when the identity cannot be read, so one device
                        // that cannot be queried does not stop the enumeration.
                        deviceIndex++;
                    }
                    if (!more)
                    {
                        break;
                    }
                }
            }
            finally
            {
                if (deviceInfoSet != IntPtr.Zero)
                {
                    ZENTELIX.USB.Win32.SetupAPI.SetupDiDestroyDeviceInfoList(deviceInfoSet);
                }
            }
            return list.ToArray();
        }
    }
}
