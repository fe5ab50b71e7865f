/*
 * Wraps the device-level commands, each sent as a USBMessage built from a DeviceCommands value.
 * The queries use Device.Exchange with a 500 ms timeout: a null response raises
 * DeviceTimeoutException, a response shorter than the expected payload raises
 * DeviceResponseInvalidException, and otherwise the payload is parsed. The boot command is only
 * sent, and no reply is awaited.
 */
using System;

namespace ZENTELIX.USB
{
    /// <summary>
    /// Command identifiers, all negative; each value is cast to int and passed to the USBMessage
    /// constructor.
    /// </summary>
    enum DeviceCommands
    {
        HardwareInformation = -1,
        ExecuteBoot = -2,
        Statistics = -3
    }

    internal static class DeviceAPI
    {
        /// <summary>
        /// Asks the device for its hardware information with a 500 ms timeout and adds the
        /// manufacturer, product and serial number strings of its HID interface.
        /// </summary>
        public static HardwareInformation ReadHardwareInformation(Device device)
        {
            USBMessage response = device.Exchange(new USBMessage((int)DeviceCommands.HardwareInformation), 500);

            if (response != null)
            {
                // At least 20 bytes must be present before HardwareInformation.FromBinary reads
                // the payload.
                if (response.Size >= 20)
                {
                    HardwareInformation info = HardwareInformation.FromBinary(response.Data);
                    // These strings come from the HID layer through the device path, not from the
                    // response payload.
                    info.ManufacturerName = HID.GetManufacturerString(device.Path);
                    info.ProductName = HID.GetProductString(device.Path);
                    info.SerialNumber = HID.GetSerialNumber(device.Path);
                    return info;
                }
                else
                {
                    throw new DeviceResponseInvalidException("The response size was not large enough");
                }
            }
            else
            {
                throw new DeviceTimeoutException("No device response");
            }
        }

        /// <summary>
        /// Sent without waiting: the device restarts into its bootloader and enumerates again.
        /// </summary>
        public static void ExecuteBootApplication(Device device)
        {
            device.Send(new USBMessage((int)DeviceCommands.ExecuteBoot));
        }

        public static DeviceStatistics ReadStatistics(Device device)
        {
            USBMessage response = device.Exchange(new USBMessage((int)DeviceCommands.Statistics), 500);

            if (response != null)
            {
                // DeviceStatistics.FromBinary reads four UInt32 values at offsets 0, 4, 8 and 12,
                // so 16 bytes is the minimum.
                if (response.Size >= 16)
                {
                    return DeviceStatistics.FromBinary(response.Data);
                }
                else
                {
                    throw new DeviceResponseInvalidException("The response size was not large enough");
                }
            }
            else
            {
                throw new DeviceTimeoutException("No device response");
            }
        }
    }
}
