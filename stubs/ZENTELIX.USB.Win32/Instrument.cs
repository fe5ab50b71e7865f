// Stand-in for the instrument's firmware: its USB port, user application, bootloader and re-enumeration.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32.SafeHandles;

namespace ZENTELIX.USB.Win32
{
    internal static class Instrument
    {
        private sealed class Port
        {
            public readonly Queue<byte[]> Reports = new Queue<byte[]>();
            public bool Reader;
            public bool Cancelled;
        }

        public const short InputReportLength = 65;
        public const short OutputReportLength = 33;
        public const int SectorSize = 0x4000;
        public const int SectorCount = 8;
        public const int UserAddress = SectorSize;
        public const int BufferSize = 256;
        private const int EepromSectionSize = 100;

        public static readonly Guid HidGuid = new Guid("4d1e55b2-f16f-11cf-88cb-001111000030");
        public static readonly string Path = @"\\?\hid#vid_0000&pid_0000#emulated#{4d1e55b2-f16f-11cf-88cb-001111000030}";
        public static readonly object Sync = new object();

        private static readonly Dictionary<long, Port> ports = new Dictionary<long, Port>();
        private static readonly Dictionary<long, IntPtr> windows = new Dictionary<long, IntPtr>();
        private static long nextHandle = 0x10000;
        private static readonly MemoryStream frame = new MemoryStream();
        private static bool inFrame;
        private static bool escaped;
        private static readonly List<byte> buffer = new List<byte>();
        private static byte[] pendingEeprom;
        private static int readOffset;
        private static bool bufferSecured;
        private static uint received;
        private static uint transmitted;

        public static bool Plugged;
        public static bool Bootloader;
        public static byte[] Eeprom;
        public static byte[] Record;
        public static string WorkOrder;
        public static string FirmwareVersion;
        public static byte[] Key;
        public static byte[] Flash;
        public static bool FlashFault;

        static Instrument()
        {
            SetDefaults();
            Plugged = true;
        }

        private static void SetDefaults()
        {
            Bootloader = false;
            Eeprom = Enumerable.Repeat((byte)0xFF, 512).ToArray();
            Record = new byte[68];
            Record[0] = 1;
            Encoding.ASCII.GetBytes("PN-EMU-0001").CopyTo(Record, 1);
            Encoding.ASCII.GetBytes("SN-EMU-0000001").CopyTo(Record, 17);
            Encoding.ASCII.GetBytes("ZENTELIX").CopyTo(Record, 33);
            Record[41] = 1;
            BitConverter.GetBytes((ushort)2024).CopyTo(Record, 44);
            Record[46] = 1;
            Record[47] = 15;
            Record[48] = 12;
            Encoding.ASCII.GetBytes("EMULATED-BOARD").CopyTo(Record, 50);
            WorkOrder = "WO-EMU-0001";
            FirmwareVersion = "1.0.0";
            Key = new byte[32];
            for (int i = 0; i < Key.Length; i++)
            {
                Key[i] = (byte)(0x5A + 7 * i);
            }
            Flash = Enumerable.Repeat((byte)0xFF, SectorCount * SectorSize).ToArray();
            FlashFault = false;
            pendingEeprom = null;
            readOffset = 0;
            ResetLink();
        }

        private static void ResetLink()
        {
            frame.SetLength(0);
            inFrame = false;
            escaped = false;
            buffer.Clear();
            received = 0;
            transmitted = 0;
        }

        public static void SetEeprom(byte[] data)
        {
            lock (Sync)
            {
                Eeprom = data;
                pendingEeprom = null;
                readOffset = 0;
            }
        }

        public static SafeFileHandle Open(string path, uint access)
        {
            lock (Sync)
            {
                if (!Plugged || !string.Equals(path, Path, StringComparison.OrdinalIgnoreCase))
                {
                    return new SafeFileHandle(new IntPtr(-1), false);
                }
                long n = nextHandle++;
                ports[n] = new Port { Reader = (access & Kernel32.GENERIC_READ) != 0 };
                return new SafeFileHandle(new IntPtr(n), false);
            }
        }

        private static Port Find(SafeFileHandle handle)
        {
            Port port;
            return handle != null && ports.TryGetValue(handle.DangerousGetHandle().ToInt64(), out port) ? port : null;
        }

        public static bool IsOpen(SafeFileHandle handle)
        {
            lock (Sync)
            {
                return Find(handle) != null;
            }
        }

        public static bool Read(SafeFileHandle handle, byte[] data, int count, out int read)
        {
            read = 0;
            lock (Sync)
            {
                Port port = Find(handle);
                if (port == null)
                {
                    return false;
                }
                port.Reader = true;
                while (port.Reports.Count == 0 && !port.Cancelled && Find(handle) == port)
                {
                    Monitor.Wait(Sync);
                }
                if (port.Cancelled || Find(handle) != port)
                {
                    return false;
                }
                byte[] report = port.Reports.Dequeue();
                read = Math.Min(count, report.Length);
                Array.Copy(report, data, read);
                return true;
            }
        }

        public static bool Write(SafeFileHandle handle, byte[] data, int count, out int written)
        {
            written = 0;
            lock (Sync)
            {
                if (Find(handle) == null || count < 2)
                {
                    return false;
                }
                int length = Math.Min(data[1], count - 2);
                for (int i = 0; i < length; i++)
                {
                    Decode(data[2 + i]);
                }
                written = count;
                return true;
            }
        }

        public static bool Cancel(SafeFileHandle handle)
        {
            lock (Sync)
            {
                Port port = Find(handle);
                if (port == null)
                {
                    return false;
                }
                port.Cancelled = true;
                Monitor.PulseAll(Sync);
                return true;
            }
        }

        public static bool Close(SafeFileHandle handle)
        {
            lock (Sync)
            {
                bool removed = handle != null && ports.Remove(handle.DangerousGetHandle().ToInt64());
                Monitor.PulseAll(Sync);
                return removed;
            }
        }

        public static IntPtr Register(IntPtr window)
        {
            lock (Sync)
            {
                long n = nextHandle++;
                windows[n] = window;
                return new IntPtr(n);
            }
        }

        public static bool Unregister(IntPtr handle)
        {
            lock (Sync)
            {
                return windows.Remove(handle.ToInt64());
            }
        }

        public static void Plug()
        {
            lock (Sync)
            {
                if (Plugged)
                {
                    return;
                }
                ResetLink();
                Plugged = true;
            }
            Broadcast(SetupAPI.DBT_DEVICEARRIVAL);
        }

        public static void Unplug()
        {
            lock (Sync)
            {
                if (!Plugged)
                {
                    return;
                }
                Disappear();
            }
            Broadcast(SetupAPI.DBT_DEVICEREMOVECOMPLETE);
        }

        public static void Reset()
        {
            bool removal, arrival;
            lock (Sync)
            {
                removal = Plugged && Bootloader;
                arrival = !Plugged || Bootloader;
                if (removal)
                {
                    Disappear();
                }
                SetDefaults();
            }
            if (removal)
            {
                Broadcast(SetupAPI.DBT_DEVICEREMOVECOMPLETE);
            }
            if (arrival)
            {
                lock (Sync)
                {
                    Plugged = true;
                }
                Broadcast(SetupAPI.DBT_DEVICEARRIVAL);
            }
        }

        private static void Disappear()
        {
            Plugged = false;
            ports.Clear();
            Monitor.PulseAll(Sync);
        }

        private static void Restart(bool bootloader)
        {
            Thread thread = new Thread(() =>
            {
                Thread.Sleep(50);
                lock (Sync)
                {
                    if (!Plugged)
                    {
                        return;
                    }
                    Disappear();
                }
                Broadcast(SetupAPI.DBT_DEVICEREMOVECOMPLETE);
                Thread.Sleep(50);
                lock (Sync)
                {
                    ResetLink();
                    Bootloader = bootloader;
                    Plugged = true;
                }
                Broadcast(SetupAPI.DBT_DEVICEARRIVAL);
            });
            thread.IsBackground = true;
            thread.Start();
        }

        private static void Broadcast(int eventType)
        {
            List<IntPtr> targets;
            lock (Sync)
            {
                targets = new List<IntPtr>(windows.Values);
            }
            MethodInfo wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic, null, new Type[] { typeof(Message).MakeByRefType() }, null);
            SetupAPI.DEV_BROADCAST_DEVICEINTERFACE info = new SetupAPI.DEV_BROADCAST_DEVICEINTERFACE();
            info.dbcc_size = Marshal.SizeOf(typeof(SetupAPI.DEV_BROADCAST_DEVICEINTERFACE));
            info.dbcc_devicetype = SetupAPI.DBT_DEVTYP_DEVICEINTERFACE;
            info.dbcc_classguid = HidGuid;
            info.dbcc_name = Path;
            foreach (IntPtr window in targets)
            {
                Control control = Control.FromHandle(window);
                if (control == null)
                {
                    continue;
                }
                IntPtr ptr = Marshal.AllocHGlobal(info.dbcc_size);
                try
                {
                    Marshal.StructureToPtr(info, ptr, false);
                    object[] args = new object[] { Message.Create(window, SetupAPI.WM_DEVICECHANGE, new IntPtr(eventType), ptr) };
                    wndProc.Invoke(control, args);
                }
                finally
                {
                    Marshal.FreeHGlobal(ptr);
                }
            }
        }

        private static void Decode(byte value)
        {
            if (value == 0xC0)
            {
                if (inFrame && frame.Length > 0)
                {
                    byte[] message = frame.ToArray();
                    frame.SetLength(0);
                    if (message.Length >= 4)
                    {
                        received++;
                        Dispatch(BitConverter.ToInt32(message, 0), new BinaryReader(new MemoryStream(message, 4, message.Length - 4)));
                    }
                }
                inFrame = true;
                escaped = false;
            }
            else if (inFrame)
            {
                if (escaped)
                {
                    frame.WriteByte(value == 0xDC ? (byte)0xC0 : value == 0xDD ? (byte)0xDB : value);
                    escaped = false;
                }
                else if (value == 0xDB)
                {
                    escaped = true;
                }
                else
                {
                    frame.WriteByte(value);
                }
            }
        }

        private static void Reply(int id, byte[] payload)
        {
            transmitted++;
            List<byte> slip = new List<byte> { 0xC0 };
            byte[] message = new byte[4 + payload.Length];
            BitConverter.GetBytes(id).CopyTo(message, 0);
            payload.CopyTo(message, 4);
            foreach (byte b in message)
            {
                if (b == 0xC0 || b == 0xDB)
                {
                    slip.Add(0xDB);
                    slip.Add(b == 0xC0 ? (byte)0xDC : (byte)0xDD);
                }
                else
                {
                    slip.Add(b);
                }
            }
            slip.Add(0xC0);
            for (int offset = 0; offset < slip.Count; offset += InputReportLength - 2)
            {
                byte[] report = new byte[InputReportLength];
                int length = Math.Min(InputReportLength - 2, slip.Count - offset);
                report[0] = 1;
                report[1] = (byte)length;
                slip.CopyTo(offset, report, 2, length);
                foreach (Port port in ports.Values)
                {
                    if (port.Reader)
                    {
                        port.Reports.Enqueue(report);
                    }
                }
            }
            Monitor.PulseAll(Sync);
        }

        private static void Dispatch(int id, BinaryReader request)
        {
            MemoryStream payload = new MemoryStream();
            BinaryWriter response = new BinaryWriter(payload);
            switch (id)
            {
                case -1:
                    response.Write(new byte[] { 0, 1, 0, 1, 0, 1 });
                    response.Write((byte)((Bootloader ? 0x01 : 0) | 0x02 | 0x04));
                    response.Write((byte)0);
                    response.Write(BufferSize);
                    response.Write(16);
                    response.Write(16);
                    break;
                case -3:
                    response.Write(received);
                    response.Write(transmitted);
                    response.Write(0u);
                    response.Write(0u);
                    break;
                case -2:
                    if (!Bootloader)
                    {
                        Restart(true);
                    }
                    return;
                default:
                    if (!(Bootloader ? Boot(id, request, response) : User(id, request, response)))
                    {
                        return;
                    }
                    break;
            }
            Reply(id, payload.ToArray());
        }

        private static bool User(int id, BinaryReader request, BinaryWriter response)
        {
            switch (id)
            {
                case 4:
                    WriteArray(response, Encoding.ASCII.GetBytes(FirmwareVersion));
                    return true;
                case 6:
                    response.Write((ushort)Eeprom.Length);
                    return true;
                case 22:
                    response.Write((ushort)1);
                    return true;
                case 5:
                    ushort count = request.ReadUInt16();
                    byte page = request.ReadByte();
                    byte[] data = ReadArray(request);
                    if (page == 0)
                    {
                        pendingEeprom = new byte[0];
                    }
                    if (count != data.Length)
                    {
                        response.Write((byte)2);
                    }
                    else if (pendingEeprom == null || pendingEeprom.Length + data.Length > Eeprom.Length)
                    {
                        response.Write((byte)1);
                    }
                    else
                    {
                        byte[] image = new byte[pendingEeprom.Length + data.Length];
                        pendingEeprom.CopyTo(image, 0);
                        data.CopyTo(image, pendingEeprom.Length);
                        pendingEeprom = image;
                        response.Write((byte)0);
                    }
                    return true;
                case 13:
                    if (request.ReadByte() == 0 && pendingEeprom != null)
                    {
                        pendingEeprom.CopyTo(Eeprom, 0);
                        pendingEeprom = null;
                    }
                    return false;
                case 23:
                    int size = Math.Min(EepromSectionSize, Eeprom.Length - readOffset);
                    bool last = readOffset + size >= Eeprom.Length;
                    byte[] section = new byte[size];
                    Array.Copy(Eeprom, readOffset, section, 0, size);
                    response.Write((byte)(readOffset / EepromSectionSize));
                    response.Write((byte)size);
                    response.Write((byte)(last ? 1 : 0));
                    WriteArray(response, section);
                    readOffset = last ? 0 : readOffset + size;
                    return true;
                case 29:
                    bool write = request.ReadByte() == 1;
                    byte number = request.ReadByte();
                    byte[] record = ReadArray(request);
                    if (write)
                    {
                        Record = record;
                    }
                    WriteArray(response, Record);
                    response.Write(number);
                    return true;
                case 30:
                    response.Write(request.ReadByte());
                    response.Write((byte)0);
                    WriteArray(response, Encoding.ASCII.GetBytes(WorkOrder));
                    return true;
            }
            return false;
        }

        private static bool Boot(int id, BinaryReader request, BinaryWriter response)
        {
            switch (id)
            {
                case 0:
                    response.Write(UserAddress);
                    response.Write(Flash.Length - UserAddress);
                    response.Write(BufferSize);
                    break;
                case 1:
                    response.Write((byte)0);
                    Restart(false);
                    break;
                case 2:
                    response.Write((byte)SectorCount);
                    for (int i = 0; i < SectorCount; i++)
                    {
                        response.Write(i * SectorSize);
                        response.Write(SectorSize);
                    }
                    break;
                case 3:
                    byte sector = request.ReadByte();
                    if (sector == 0 || sector >= SectorCount)
                    {
                        response.Write((byte)5);
                        break;
                    }
                    Array.Copy(Enumerable.Repeat((byte)0xFF, SectorSize).ToArray(), 0, Flash, sector * SectorSize, SectorSize);
                    response.Write((byte)0);
                    break;
                case 4:
                case 5:
                    int address = (int)request.ReadUInt32();
                    int length = request.ReadUInt16();
                    if (address < (id == 5 ? UserAddress : 0) || address + length > Flash.Length)
                    {
                        response.Write((byte)4);
                        break;
                    }
                    byte[] data = new byte[length];
                    Array.Copy(Flash, address, data, 0, length);
                    response.Write((byte)0);
                    response.Write(id == 5 ? Cipher(data, address - UserAddress, true) : data);
                    break;
                case 6:
                    buffer.Clear();
                    response.Write((byte)0);
                    break;
                case 7:
                case 8:
                    byte[] chunk = request.ReadBytes(BufferSize + 1);
                    if (buffer.Count + chunk.Length > BufferSize)
                    {
                        response.Write((byte)9);
                        break;
                    }
                    buffer.AddRange(chunk);
                    bufferSecured = id == 8;
                    response.Write((byte)0);
                    break;
                case 9:
                    byte target = request.ReadByte();
                    int start = request.ReadInt32();
                    response.Write(Program(target, start));
                    break;
                case 10:
                    response.Write((byte)0);
                    break;
                default:
                    return false;
            }
            return true;
        }

        private static byte Program(byte sector, int address)
        {
            if (sector == 0 || sector >= SectorCount)
            {
                return 5;
            }
            if (buffer.Count == 0)
            {
                return 10;
            }
            if (address < sector * SectorSize || address + buffer.Count > (sector + 1) * SectorSize)
            {
                return 4;
            }
            byte[] data = buffer.ToArray();
            if (bufferSecured)
            {
                data = Cipher(data, address - UserAddress, false);
            }
            for (int i = 0; i < data.Length; i++)
            {
                Flash[address + i] = FlashFault ? (byte)(data[i] & 0xFE) : data[i];
            }
            return 0;
        }

        private static byte[] Cipher(byte[] data, int position, bool encrypt)
        {
            uint sum = 0;
            for (int i = 0; i < position; i++)
            {
                sum += Key[i % Key.Length];
            }
            byte[] result = new byte[data.Length];
            for (int i = 0; i < data.Length; i++)
            {
                byte k = Key[(position + i) % Key.Length];
                sum += k;
                result[i] = encrypt ? (byte)((byte)(data[i] - sum) ^ k) : (byte)((byte)(data[i] ^ k) + sum);
            }
            return result;
        }

        private static void WriteArray(BinaryWriter writer, byte[] data)
        {
            writer.Write((ushort)data.Length);
            writer.Write(data);
        }

        private static byte[] ReadArray(BinaryReader reader)
        {
            return reader.ReadBytes(reader.ReadUInt16());
        }
    }
}
