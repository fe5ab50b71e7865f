/*
 * Device application kind, USB bus speed and the HID report kinds used internally.
 */
namespace ZENTELIX.USB
{
    public enum DeviceApplication
    {
        User,
        Bootloader
    }

    public enum USBSpeed
    {
        Full,
        High
    }

    internal enum HIDReportType
    {
        Input,
        Output,
        Feature
    }
}
