/*
 * Handler signatures for the library's device, message-list, single-message and internal HID
 * report events.
 */
namespace ZENTELIX.USB
{
    public delegate void DeviceEventHandler(object sender, DeviceEventArgs e);

    public delegate void DeviceMessagesEventHandler(object sender, DeviceMessagesEventArgs e);

    public delegate void MessageEventHandler(object sender, MessageEventArgs e);

    internal delegate void HIDReportEventHandler(object sender, HIDReportEventArgs e);
}
