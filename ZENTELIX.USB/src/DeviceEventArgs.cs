/*
 * Event payloads that carry a device's path and hardware identity; the message variant adds the
 * batch of messages that one polling pass collected for that device.
 */
namespace ZENTELIX.USB {
    public class DeviceEventArgs {
        public DeviceEventArgs(string path, HardwareID identity) {
            Path = path;
            Identity = identity;
        }

        public string Path { get; private set; }
        public HardwareID Identity { get; private set; }
    }

    public sealed class DeviceMessagesEventArgs : DeviceEventArgs {
        public DeviceMessagesEventArgs(string path, HardwareID identity, USBMessage[] messages)
            : base(path, identity) {
            Messages = messages;
        }

        public USBMessage[] Messages { get; private set; }
    }
}
