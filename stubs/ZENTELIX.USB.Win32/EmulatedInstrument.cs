// Stand-in for the instrument: the one device behind the emulated HID, SetupAPI, kernel32 and user32.
using System;

namespace ZENTELIX.USB.Win32
{
    public static class EmulatedInstrument
    {
        public const string Manufacturer = "ZENTELIX";
        public const string Product = "Emulated Instrument";
        public const string SerialNumber = "EMU0000001";

        public static string Path
        {
            get { return Instrument.Path; }
        }

        public static bool IsPlugged
        {
            get { return Instrument.Plugged; }
        }

        public static bool RunningBootloader
        {
            get { return Instrument.Bootloader; }
        }

        public static int UserApplicationAddress
        {
            get { return Instrument.UserAddress; }
        }

        public static byte[] Eeprom
        {
            get { lock (Instrument.Sync) { return (byte[])Instrument.Eeprom.Clone(); } }
            set { Instrument.SetEeprom((byte[])value.Clone()); }
        }

        public static byte[] ManufacturingRecord
        {
            get { lock (Instrument.Sync) { return (byte[])Instrument.Record.Clone(); } }
            set { lock (Instrument.Sync) { Instrument.Record = (byte[])value.Clone(); } }
        }

        public static string WorkOrder
        {
            get { return Instrument.WorkOrder; }
            set { Instrument.WorkOrder = value; }
        }

        public static string FirmwareVersion
        {
            get { return Instrument.FirmwareVersion; }
            set { Instrument.FirmwareVersion = value; }
        }

        public static byte[] SecurityKey
        {
            get { lock (Instrument.Sync) { return (byte[])Instrument.Key.Clone(); } }
            set { lock (Instrument.Sync) { Instrument.Key = (byte[])value.Clone(); } }
        }

        public static bool FlashWriteFault
        {
            get { return Instrument.FlashFault; }
            set { Instrument.FlashFault = value; }
        }

        public static byte[] ReadFlash(int address, int count)
        {
            lock (Instrument.Sync)
            {
                byte[] data = new byte[count];
                Array.Copy(Instrument.Flash, address, data, 0, count);
                return data;
            }
        }

        public static void Plug()
        {
            Instrument.Plug();
        }

        public static void Unplug()
        {
            Instrument.Unplug();
        }

        public static void Reset()
        {
            Instrument.Reset();
        }
    }
}
