// Stand-in for Windows' kernel32.dll: file I/O on the emulated instrument's HID interface.
using System;
using Microsoft.Win32.SafeHandles;

namespace ZENTELIX.USB.Win32
{
    public static class Kernel32
    {
        public const uint GENERIC_READ = 0x80000000;
        public const uint GENERIC_WRITE = 0x40000000;
        public const int FILE_SHARE_READ = 1, FILE_SHARE_WRITE = 2, OPEN_EXISTING = 3;

        public static SafeFileHandle CreateFile(string lpFileName, uint dwDesiredAccess, int dwShareMode, IntPtr lpSecurityAttributes, int dwCreationDisposition, int dwFlagsAndAttributes, int hTemplateFile)
        {
            return Instrument.Open(lpFileName, dwDesiredAccess);
        }

        public static bool ReadFile(SafeFileHandle hFile, byte[] lpBuffer, int nNumberOfBytesToRead, out int lpNumberOfBytesRead, IntPtr lpOverlapped)
        {
            return Instrument.Read(hFile, lpBuffer, nNumberOfBytesToRead, out lpNumberOfBytesRead);
        }

        public static bool WriteFile(SafeFileHandle hFile, byte[] lpBuffer, int nNumberOfBytesToWrite, out int lpNumberOfBytesWritten, IntPtr lpOverlapped)
        {
            return Instrument.Write(hFile, lpBuffer, nNumberOfBytesToWrite, out lpNumberOfBytesWritten);
        }

        public static bool CancelIoEx(SafeFileHandle hFile, IntPtr lpOverlapped)
        {
            return Instrument.Cancel(hFile);
        }

        public static bool CloseHandle(SafeFileHandle hObject)
        {
            return Instrument.Close(hObject);
        }
    }
}
