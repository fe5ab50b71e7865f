/*
 * Drives a device's bootloader over the message layer of Device. Each operation builds a
 * USBMessage whose ID is a BootCommands value and sends it through Device.Exchange, which collects
 * replies carrying the same ID. A missing reply becomes DeviceTimeoutException, and a wrong size
 * or a nonzero status byte becomes DeviceResponseInvalidException. Most replies start with one
 * status byte, where zero means success and other codes are turned into text by
 * GetDeviceErrorMessage. ProgramFlash works in windows: for each window it clears the device
 * buffer, fills it with write messages cut to the message size, then commits it with a flash
 * request. All of these go out in one batched exchange.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZENTELIX.USB.Win32;

namespace ZENTELIX.USB.Boot
{
    /// <summary>
    /// Command numbers carried in the USBMessage ID; replies are matched and dispatched on this
    /// same number.
    /// </summary>
    enum BootCommands
    {
        Information = 0,
        Execute = 1,
        Descriptor = 2,
        Erase = 3,
        ReadUnsecure = 4,
        ReadSecure = 5,
        BufferClear = 6,
        WriteUnsecureBuffer = 7,
        WriteSecureBuffer = 8,
        FlashBuffer = 9,
        ResetSecurity = 10
    }

    internal static class BootAPI
    {
        /// <summary>
        /// Waits up to 500 ms. A reply shorter than BootInformation.BinarySize is rejected before
        /// parsing, while a longer one is accepted and its whole data is handed to FromBinary.
        /// </summary>
        public static BootInformation ReadBootInformation(Device device)
        {
            USBMessage response = device.Exchange(new USBMessage((int)BootCommands.Information), 500);
            
            if (response != null)
            {
                if (response.Size >= BootInformation.BinarySize)
                {
                    return BootInformation.FromBinary(response.Data);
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
        /// Unlike ReadBootInformation, no size check is made here; the raw reply data goes straight
        /// to MemoryDescriptor.FromBinary.
        /// </summary>
        public static MemoryDescriptor ReadMemoryDescriptor(Device device)
        {
            USBMessage response = device.Exchange(new USBMessage((int)BootCommands.Descriptor), 500);

            if (response != null)
            {
                return MemoryDescriptor.FromBinary(response.Data);
            }
            else
            {
                throw new DeviceTimeoutException("No device response");
            }
        }
		
        /// <summary>
        /// Success needs exactly one reply byte and it must be zero; a nonzero code is reported in
        /// hex rather than through GetDeviceErrorMessage.
        /// </summary>
        public static void ResetSecurityKey(Device device)
        {
            USBMessage response = device.Exchange(new USBMessage((int)BootCommands.ResetSecurity), 500);
            
            if (response != null)
            {
                if (response.Size == 1)
                {
                    if (response.Data[0] != 0)
                    {
                        throw new DeviceResponseInvalidException(string.Format("Invalid device response of error code '0x{0:X2}'.", response.Data[0]));
                    }
                }
                else
                {
                    throw new DeviceResponseInvalidException("Invalid device response size");
                }
            }
            else
            {
                throw new DeviceTimeoutException("No device response");
            }
        }
		
        /// <summary>
        /// Uses Send rather than Exchange, so no reply is awaited and none is checked.
        /// </summary>
        public static void ExecuteUserApplication(Device device)
        {
            device.Send(new USBMessage((int)BootCommands.Execute));
        }

        /// <summary>
        /// Turns a status byte into text. Zero gives an empty string, and codes above 11 fall to
        /// the default, which prints the byte as eight hex digits, e.g. 0x0000000C for 12.
        /// </summary>
        private static string GetDeviceErrorMessage(byte code)
        {
            switch (code)
            {
                case 1: return "Invalid user application";
                case 2: return "Invalid count specified";
                case 3: return "Invalid size specified";
                case 4: return "Invalid address specified";
                case 5: return "Invalid sector specified";
                case 6: return "Erase failed in hardware layer";
                case 7: return "Read failed in hardware layer";
                case 8: return "Write failed in hardware layer";
                case 9: return "Operation failed due to full buffer";
                case 10: return "Operation failed due to empty buffer";
                case 11: return "Device does not support unsecured access";
                case 0: return "";
                default: return string.Format("Unknown response device code of '0x{0:X8}'", code);
            }
        }

        /// <summary>
        /// Erase gets a longer 2000 ms wait than the simple queries. Only the first reply byte is
        /// checked, so any nonempty reply with status zero counts as success.
        /// </summary>
        public static void EraseMemory(Device device, byte sectorNumber)
        {
            USBMessage request = new USBMessage((int)BootCommands.Erase, 1);
            request.Data[0] = sectorNumber;
            USBMessage response = device.Exchange(request, 2000);

            if (response != null)
            {
                if (response.Size > 0)
                {
                    if (response.Data[0] != 0)
                        throw new DeviceResponseInvalidException(GetDeviceErrorMessage(response.Data[0]));
                }
                else
                {
                    throw new DeviceResponseInvalidException("Device response was empty");
                }
            }
            else
            {
                throw new DeviceTimeoutException("No device response");
            }
        }

        /// <summary>
        /// Cuts one bufferSize-wide window of data, starting at offset, into write messages. i
        /// counts the bytes taken from the window, and each message is the smallest of messageSize,
        /// the bytes left in the array after offset + i, and the room left in the window. Example:
        /// 100 bytes, offset 0, bufferSize 64 and messageSize 30 give 30, 30 and 4. With offset 64,
        /// the remaining 36 bytes give 30 and 6, and then the array runs out.
        /// </summary>
        private static USBMessage[] CreateWriteBufferRequests(byte[] data, int offset, int bufferSize, int messageSize, bool secured)
        {
            List<USBMessage> messages = new List<USBMessage>();

            int i = 0;
            while (i < bufferSize)
            {
                int size = Math.Min((data.Length - i) - offset, messageSize);

                if (size > bufferSize)
                {
                    size = bufferSize;
                }

                if (size > bufferSize - i)
                {
                    size = bufferSize - i;
                }

                // Zero or less means the array ran out before the window was full, so the last
                // chunk is shorter than the window.
                if (size <= 0)
                {
                    break;
                }

                USBMessage message = new USBMessage(secured ? (int)BootCommands.WriteSecureBuffer : (int)BootCommands.WriteUnsecureBuffer, size);
                Buffer.BlockCopy(data, offset + i, message.Data, 0, size);

                messages.Add(message);

                i += size;
            }

            return messages.ToArray();
        }

        /// <summary>
        /// Payload is 5 bytes: the sector at index 0, then the 32-bit address in BitConverter's
        /// machine byte order at indexes 1 to 4.
        /// </summary>
        private static USBMessage CreateFlashBufferRequest(byte sectorNumber, int address)
        {
            USBMessage message = new USBMessage((int)BootCommands.FlashBuffer, 5);
            message.Data[0] = sectorNumber;
            BitConverter.GetBytes(address).CopyTo(message.Data, 1);
            return message;
        }

        /// <summary>
        /// Each pass sends one batch: a clear, the writes for the window at offset, and a flash of
        /// that window to address + offset. It then waits up to 2000 ms for replies to those IDs.
        /// Example: 100 bytes with offset 0 and bufferSize 64 take two passes, flashing to address
        /// and then to address + 64.
        /// </summary>
        public static void ProgramFlash(Device device, byte sectorNumber, Int32 address, byte[] data, int offset, int bufferSize, int messageSize, bool secured)
        {
            // index and offset start equal and advance together, so index only serves the loop
            // test while offset picks the window and the flash address.
            int index = offset;

            while (index < data.Length)
            {
                List<USBMessage> requests = new List<USBMessage>();

                requests.Add(new USBMessage((int)BootCommands.BufferClear));
                requests.AddRange(CreateWriteBufferRequests(data, offset, bufferSize, messageSize, secured));
                requests.Add(CreateFlashBufferRequest(sectorNumber, address + offset));

                // A null result from Exchange is treated as a timeout for the whole batch.
                USBMessage[] responses = device.Exchange(requests.ToArray(), 2000);

                if (responses != null)
                {
                    foreach (USBMessage response in responses)
                    {
                        if (response.Size > 0)
                        {
                            // Every reply must be nonempty. Only write and flash replies must also
                            // carry status zero; BufferClear replies and any other ID pass once
                            // they are nonempty.
                            switch ((BootCommands)response.ID)
                            {
                                case BootCommands.WriteUnsecureBuffer:
                                case BootCommands.WriteSecureBuffer:
                                    if (response.Data[0] != 0)
                                    {
                                        throw new DeviceResponseInvalidException(GetDeviceErrorMessage(response.Data[0]));
                                    }
                                    break;
                                case BootCommands.FlashBuffer:
                                    if (response.Data[0] != 0)
                                    {
                                        throw new DeviceResponseInvalidException(GetDeviceErrorMessage(response.Data[0]));
                                    }
                                    break;
                            }
                        }
                        else
                        {
                            throw new DeviceResponseInvalidException("Device response was empty");
                        }
                    }

                    index += bufferSize;
                    offset += bufferSize;
                }
                else
                {
                    throw new DeviceTimeoutException("No device response");
                }
            }
        }

        /// <summary>
        /// The request payload is 6 bytes: a 32-bit address, then a 16-bit length. A good reply is
        /// exactly len + 1 bytes, a status byte followed by the data. For len 16 the reply must be
        /// 17 bytes, and bytes 1 to 16 are returned.
        /// </summary>
        public static byte[] ReadMemory(Device device, uint address, ushort len, bool secure)
        {
            USBMessage request = new USBMessage(
                secure ? (int)BootCommands.ReadSecure :
                         (int)BootCommands.ReadUnsecure);
            request.Data = new byte[6];
            BitConverter.GetBytes(address).CopyTo(request.Data, 0);
            BitConverter.GetBytes(len).CopyTo(request.Data, 4);

            USBMessage response = device.Exchange(request, 500);

            if (response != null)
            {
                if (response.Size == len + 1)
                {
                    byte errorCode = response.Data[0];

                    if (errorCode == 0)
                    {
                        byte[] data = new byte[len];
                        Buffer.BlockCopy(response.Data, 1, data, 0, len);
                        return data;
                    }
                    else
                    {
                        throw new DeviceResponseInvalidException(GetDeviceErrorMessage(response.Data[0]));
                    }
                }
                else
                {
                    throw new DeviceResponseInvalidException("The response size was not as expected");
                }
            }
            else
            {
                throw new DeviceTimeoutException("No device response");
            }
        }
    }
}
