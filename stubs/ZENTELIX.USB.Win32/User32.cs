// Stand-in for Windows' user32.dll: device notifications delivered to registered windows.
using System;

namespace ZENTELIX.USB.Win32
{
    public static class User32
    {
        public static IntPtr RegisterDeviceNotification(IntPtr hRecipient, IntPtr NotificationFilter, int Flags)
        {
            return Instrument.Register(hRecipient);
        }

        public static bool UnregisterDeviceNotification(IntPtr Handle)
        {
            return Instrument.Unregister(Handle);
        }
    }
}
