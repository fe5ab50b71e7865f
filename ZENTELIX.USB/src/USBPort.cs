/*
 * Tracks connected HID devices whose vendor and product pair is on an allow list, and raises
 * connection and message events for them. Start subscribes to device arrival and removal
 * notifications, starts a background thread that polls every tracked device for sent and received
 * messages in passes 50 ms apart, then runs an initial Search. The devices dictionary is also the
 * lock that guards the allow list. Events go through Invoke, which posts them to
 * ContainerControl's thread when one is set and otherwise raises them on the current thread. Stop
 * tears all of this down and reports each remaining device as disconnected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ZENTELIX.USB;
using ZENTELIX.USB.Boot;

using System.ComponentModel;
using System.ComponentModel.Design;

using System.Windows.Forms;
using System.Runtime.Serialization;
using System.IO;

namespace ZENTELIX.USB {
    [Description("Provides a port for communicating with a ZENTELIX USBPort enabled hardware device."), DisplayName("ZENTELIX USBPort")]
    public class USBPort : Component {
        private ConnectionNotifier connectionNotifier;
        /// <summary>
        /// Connected devices keyed by HID path. The dictionary is also the lock object for
        /// hardwareIDs, so lock it before reading or changing either one.
        /// </summary>
        private Dictionary<string, Device> devices;
        /// <summary>
        /// Created by Start only when EnableMessageForwarding is true at that moment; turning the
        /// flag on later does not create a client.
        /// </summary>
        private MessageForwardingClient forwardingClient;
        private Thread thread;
        /// <summary>
        /// The allow list. A device is connected only when its pair is present here, and the list
        /// starts empty, so Start with no pairs added connects nothing.
        /// </summary>
        private List<HardwareID> hardwareIDs;

        /// <summary>
        /// Read in Start to decide whether to create the forwarding client, and again on each poll
        /// pass; only sent messages are forwarded.
        /// </summary>
        public bool EnableMessageForwarding { get; set; }
        /// <summary>
        /// When false, message events are raised only for devices running the User application;
        /// messages from other devices are still fetched each pass, but no event is raised for
        /// them.
        /// </summary>
        public bool RaiseBootMessageEvents { get; set; }

        [Browsable(false)]
        public bool IsRunning { get; private set; }
        [Browsable(false)]
        public ContainerControl ContainerControl { get; set; }

        #region Events
        [Category("Connection"), Description("Occurs when a device has been connected.")]
        public event DeviceEventHandler DeviceConnected;
        [Category("Connection"), Description("Occurs when a device has been disconnected.")]
        public event DeviceEventHandler DeviceDisconnected;
        [Category("Connection"), Description("Occurs when a device's connection status has changed.")]
        public event DeviceEventHandler DeviceConnectionChanged;
        [Category("Connection"), Description("Occurs when a device is connected but has failed to complete initialization.")]
        public event DeviceEventHandler DeviceFailedInitialization;
        [Category("Data"), Description("Occurs when one or more messages have been received from a hardware device.")]
        public event DeviceMessagesEventHandler MessageReceived;
        [Category("Data"), Description("Occurs when one or more messages have been sent to a hardware device.")]
        public event DeviceMessagesEventHandler MessageSent;
        #endregion

        public override ISite Site {
            get {
                return base.Site;
            }
            // When the component is sited in a designer whose root component is a
            // ContainerControl, that root becomes ContainerControl; otherwise the current value is
            // left unchanged.
            set {
                base.Site = value;

                if (base.Site != null) {
                    IDesignerHost h = base.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;

                    if (h != null) {
                        IComponent root = h.RootComponent;

                        if (root is ContainerControl) {
                            this.ContainerControl = root as ContainerControl;
                        }
                    }
                }
            }
        }

        public USBPort() {
            devices = new Dictionary<string, Device>();
            hardwareIDs = new List<HardwareID>();

            RaiseBootMessageEvents = false;
        }

        /// <summary>
        /// The finalizer reaches Stop as well, because Dispose(bool) calls Stop whatever the flag
        /// is.
        /// </summary>
        ~USBPort() {
            Dispose(false);
        }

        /// <summary>
        /// Throws InvalidOperationException if the port is already running. IsRunning is set first.
        /// The notifier is wired and the poll thread started before the initial Search, so devices
        /// found by Search are polled as soon as they are added. The thread is a background thread,
        /// so it does not keep the process alive.
        /// </summary>
        public void Start() {
            if (!IsRunning) {
                IsRunning = true;

                if (EnableMessageForwarding) {
                    forwardingClient = new MessageForwardingClient();
                }

                connectionNotifier = new ConnectionNotifier();
                connectionNotifier.DeviceArrival += connectionNotifier_DeviceArrival;
                connectionNotifier.DeviceRemovalComplete += connectionNotifier_DeviceRemovalComplete;

                thread = new Thread(ReceiveThreadProc);
                thread.IsBackground = true;
                thread.Start();

                Search();
            }
            else throw new InvalidOperationException("Cannot start; the port is already running.");
        }

        public void Start(short vendorID, short productID) {
            if (!IsRunning) {
                // IsRunning is still false here, so AddAllowableConnection does not search, and
                // Start's own Search is the only one.
                AddAllowableConnection(vendorID, productID);
                Start();
            }
            else throw new InvalidOperationException("Cannot start; the port is already running.");
        }

        /// <summary>
        /// Each resource is null-checked, so this also runs when the port was never started. The
        /// poll thread is aborted and joined before devices are disposed, so it is no longer
        /// sweeping the dictionary.
        /// </summary>
        public void Stop() {
            IsRunning = false;

            if (connectionNotifier != null) {
                connectionNotifier.Dispose();
                connectionNotifier = null;
            }

            if (thread != null) {
                thread.Abort();
                thread.Join();

                thread = null;
            }

            lock (devices) {
                // Without a ContainerControl, the disconnect handlers run synchronously while the
                // devices lock is still held.
                foreach (Device d in devices.Values) {
                    d.Dispose();

                    Invoke(() => {
                        OnDeviceDisconnected(new DeviceEventArgs(d.Path, d.Identity));
                    });

                    Invoke(() => {
                        OnDeviceConnectionChanged(new DeviceEventArgs(d.Path, d.Identity));
                    });
                }

                // The dictionary is cleared after the loop, because removing entries while
                // enumerating it would throw.
                devices.Clear();
            }

            if (forwardingClient != null) {
                forwardingClient.Dispose();
                forwardingClient = null;
            }
        }

        private void connectionNotifier_DeviceArrival(object sender, MessageEventArgs e) {
            // Notifications whose LParam yields no path or no HID identity are ignored. An allowed
            // arrival connects that one device without running a full Search.
            string path = HID.GetDevicePath(e.Message.LParam);

            if (!string.IsNullOrEmpty(path)) {
                HIDIdentity identity = HID.GetIdentity(path);

                if (identity != null) {
                    AttemptConnect(identity);
                }
            }
        }

        private void connectionNotifier_DeviceRemovalComplete(object sender, MessageEventArgs e) {
            string path = HID.GetDevicePath(e.Message.LParam);

            if (!string.IsNullOrEmpty(path)) {
                // Only paths already in the dictionary are removed; removal notices for unknown
                // devices do nothing.
                Device d = FindDeviceOrDefault(path);

                if (d != null) {
                    RemoveDevice(d);
                }
            }
        }

        #region Connection Management
        public HardwareID[] GetAllowableConnections() {
            lock (devices) {
                // Returns a copy taken under the devices lock, so later changes to the list do not
                // affect it.
                return hardwareIDs.ToArray();
            }
        }

        public void AddAllowableConnection(short vendorID, short productID) {
            lock (devices) {
                // Duplicates are not checked, so adding a pair twice stores it twice, and
                // RemoveAllowableConnection then removes only one copy.
                hardwareIDs.Add(new HardwareID(vendorID, productID));
            }

            if (IsRunning) Search();
        }

        /// <summary>
        /// Search disconnects every device and reconnects only allowed ones, so devices with the
        /// removed pair are dropped.
        /// </summary>
        public void RemoveAllowableConnection(short vendorID, short productID) {
            lock (devices) {
                HardwareID id = new HardwareID(vendorID, productID);

                if (hardwareIDs.Contains(id)) {
                    hardwareIDs.Remove(id);
                }
            }

            Search();
        }

        /// <summary>
        /// With the list empty, Search disconnects every device and reconnects none.
        /// </summary>
        public void ClearAllowableConnections() {
            lock (devices) {
                hardwareIDs.Clear();
            }

            Search();
        }

        public string[] GetConnections() {
            lock (devices) {
                return devices.Keys.ToArray();
            }
        }

        public string[] GetConnections(DeviceApplication application) {
            lock (devices) {
                // Filters by the application each device reports it is currently running.
                return (from d in devices.Values where d.Application == application select d.Path).ToArray();
            }
        }
        #endregion

        #region Communication
        public void Send(string path, USBMessage message) {
            FindDevice(path).Send(message);
        }

        protected USBMessage Exchange(string path, USBMessage request, int timeout) {
            USBMessage response = FindDevice(path).Exchange(request, timeout);

            // A null response from the device is treated as a timeout and raised as
            // DeviceTimeoutException.
            if (response == null) throw new DeviceTimeoutException("No device response was received");

            return response;
        }
        #endregion

        #region Device Information
        public int GetTransmitReportSize(string path) {
            return FindDevice(path).GetTransmitReportSize();
        }

        public int GetReceiveReportSize(string path) {
            return FindDevice(path).GetReceiveReportSize();
        }

        public HardwareInformation GetHardwareInformation(string path) {
            return FindDevice(path).Information;
        }

        public DeviceStatistics GetDeviceStatistics(string path) {
            return FindDevice(path).ReadStatistics();
        }

        public BandwidthInformation GetBandwidthInfo(string path) {
            return FindDevice(path).GetBandwidthInfo();
        }
        #endregion

        #region Device Application Management
        /// <summary>
        /// Returns false instead of throwing when the path is unknown.
        /// </summary>
        public bool IsDeviceConnected(string path) {
            Device d = FindDeviceOrDefault(path);

            if (d != null) {
                return d.Connected;
            }
            else return false;
        }

        public bool TryGetExecutingApplication(string path, out DeviceApplication application) {
            Device d = FindDeviceOrDefault(path);

            if (d != null) {
                application = d.Application;
                return true;
            }
            else {
                // User is assigned only to satisfy the out parameter; callers must check the
                // return value.
                application = DeviceApplication.User;
                return false;
            }
        }

        public DeviceApplication GetExecutingApplication(string path) {
            return FindDevice(path).Application;
        }

        /// <summary>
        /// Nothing is sent when the device already runs the requested application. Switching to
        /// User goes through the boot API and switching to Bootloader through the device API; any
        /// other value does nothing.
        /// </summary>
        public void ExecuteApplication(string path, DeviceApplication application) {
            Device d = FindDevice(path);

            if (d.Application != application) {
                switch (application) {
                    case DeviceApplication.User:
                        BootAPI.ExecuteUserApplication(d);
                        break;
                    case DeviceApplication.Bootloader:
                        DeviceAPI.ExecuteBootApplication(d);
                        break;
                }
            }
        }
        #endregion

        #region Boot Application Memory Management
        public BootInformation ReadBootInformation(string path) {
            return BootAPI.ReadBootInformation(FindDevice(path));
        }

        internal void ResetSecurityKey(string path) {
            BootAPI.ResetSecurityKey(FindDevice(path));
        }

        internal void EraseMemory(string path, byte sectorNumber) {
            BootAPI.EraseMemory(FindDevice(path), sectorNumber);
        }

        public MemoryDescriptor ReadMemoryDescriptor(string path) {
            return BootAPI.ReadMemoryDescriptor(FindDevice(path));
        }

        internal void ProgramFlash(string path, byte sectorNumber, int address, byte[] data, int offset, int bufferSize, int messageSize, bool secured) {
            BootAPI.ProgramFlash(FindDevice(path), sectorNumber, address, data, offset, bufferSize, messageSize, secured);
        }

        internal byte[] ReadProgramMemory(string path, uint address, ushort len, bool secured) {
            return BootAPI.ReadMemory(FindDevice(path), address, len, secured);
        }
        #endregion

        /// <summary>
        /// Runs until Stop aborts it. Each pass holds the devices lock for the whole sweep, so
        /// lookups and connection changes wait until the sweep ends. The sleep is outside the lock,
        /// which lets them in. Sent messages are raised and optionally forwarded; received ones are
        /// only raised.
        /// </summary>
        private void ReceiveThreadProc() {
            while (true) {
                lock (devices) {
                    foreach (Device d in devices.Values) {
                        USBMessage[] txMessages = d.GetTransmittedMessages();

                        if (txMessages.Length > 0) {
                            if (d.Application == DeviceApplication.User || RaiseBootMessageEvents) {
                                // With BeginInvoke the handler may run after the sweep has moved
                                // on; it uses the txMessages and device captured for this
                                // iteration.
                                Invoke(() => {
                                    OnMessageSent(new DeviceMessagesEventArgs(d.Path, d.Identity, txMessages));
                                });

                                if (EnableMessageForwarding) {
                                    ForwardMessages(d.Path, txMessages);
                                }
                            }
                        }

                        USBMessage[] rxMessages = d.GetReceivedMessages();

                        if (rxMessages.Length > 0) {
                            if (d.Application == DeviceApplication.User || RaiseBootMessageEvents) {
                                Invoke(() => {
                                    OnMessageReceived(new DeviceMessagesEventArgs(d.Path, d.Identity, rxMessages));
                                });
                            }
                        }
                    }
                }

                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// Stop runs before the base disposal, so devices are released and disconnect events are
        /// raised first.
        /// </summary>
        protected override void Dispose(bool disposing) {
            Stop();

            base.Dispose(disposing);
        }

        private void discoverTimer_Tick(object sender, EventArgs e) {
            Search();
        }

        /// <summary>
        /// Returns null for a null, empty or unknown path rather than throwing.
        /// </summary>
        private Device FindDeviceOrDefault(string path) {
            Device d = null;

            if (!string.IsNullOrEmpty(path)) {
                lock (devices) {
                    devices.TryGetValue(path, out d);
                }
            }

            return d;
        }

        /// <summary>
        /// Throws DeviceNotFoundException for a null, empty or unknown path; the public per-device
        /// methods rely on this to reject stale paths.
        /// </summary>
        private Device FindDevice(string path) {
            Device d;

            if (!string.IsNullOrEmpty(path)) {
                lock (devices) {
                    if (devices.TryGetValue(path, out d)) {
                        return d;
                    }
                }
            }

            throw new DeviceNotFoundException("No device found for the specified path");
        }

        /// <summary>
        /// With a ContainerControl on another thread, the call is queued and returns at once, so
        /// handlers may run after the caller has moved on. Otherwise the handler runs synchronously
        /// on the current thread.
        /// </summary>
        private void Invoke(ThreadStart method) {
            if (ContainerControl != null)
                if (ContainerControl.InvokeRequired)
                    ContainerControl.BeginInvoke(method);
                else
                    method();
            else
                method();
        }

        #region Event Functions
        private void AddDevice(Device device) {
            lock (devices) {
                // Dictionary.Add throws ArgumentException if the path is already tracked.
                devices.Add(device.Path, device);
            }
        }

        private void OnDeviceConnected(DeviceEventArgs e) {
            if (DeviceConnected != null) {
                DeviceConnected(this, e);
            }
        }

        private void OnDeviceDisconnected(DeviceEventArgs e) {
            if (DeviceDisconnected != null) {
                DeviceDisconnected(this, e);
            }
        }

        private void OnDeviceConnectionChanged(DeviceEventArgs e) {
            if (DeviceConnectionChanged != null) {
                DeviceConnectionChanged(this, e);
            }
        }

        private void OnDeviceFailedInitialization(DeviceEventArgs e) {
            if (DeviceFailedInitialization != null) {
                DeviceFailedInitialization(this, e);
            }
        }
        #endregion

        #region Message Events
        /// <summary>
        /// Virtual so subclasses can intercept message events; an override runs on whichever thread
        /// Invoke chose.
        /// </summary>
        protected virtual void OnMessageReceived(DeviceMessagesEventArgs e) {
            if (MessageReceived != null) {
                MessageReceived(this, e);
            }
        }

        protected virtual void OnMessageSent(DeviceMessagesEventArgs e) {
            if (MessageSent != null) {
                MessageSent(this, e);
            }
        }
        #endregion

        #region Connection Management
        private bool IsConnectionAllowed(short vendorID, short productID) {
            return IsConnectionAllowed(new HardwareID(vendorID, productID));
        }

        private bool IsConnectionAllowed(HardwareID id) {
            // Takes the devices lock because hardwareIDs shares it.
            lock (devices) {
                return hardwareIDs.Contains(id);
            }
        }

        /// <summary>
        /// Enumerates present HID devices, then disconnects every tracked device and reconnects
        /// each allowed one. A device that stays plugged in therefore raises Disconnected, followed
        /// by either Connected or FailedInitialization.
        /// </summary>
        private void Search() {
            HIDIdentity[] connections = HID.Search();

            RemoveDevices();

            foreach (HIDIdentity identity in connections) {
                AttemptConnect(identity);
            }
        }

        /// <summary>
        /// A device whose Connect fails is disposed, not added, and reported through
        /// DeviceFailedInitialization; a later arrival or Search tries it again.
        /// </summary>
        private void AttemptConnect(HIDIdentity identity) {
            if (IsConnectionAllowed(identity.VendorID, identity.ProductID)) {
                Device d = new Device(identity.VendorID, identity.ProductID, identity.Path);

                if (d.Connect()) {
                    AddDevice(d);

                    Invoke(() => {
                        OnDeviceConnected(new DeviceEventArgs(d.Path, d.Identity));
                    });

                    Invoke(() => {
                        OnDeviceConnectionChanged(new DeviceEventArgs(d.Path, d.Identity));
                    });
                }
                else {
                    d.Dispose();

                    Invoke(() => {
                        OnDeviceFailedInitialization(new DeviceEventArgs(d.Path, d.Identity));
                    });
                }
            }
        }

        private void RemoveDevices() {
            Device[] d;

            // Values are copied under the lock first, because RemoveDevice edits the dictionary
            // and would break an enumeration of it.
            lock (devices) {
                d = devices.Values.ToArray();
            }

            foreach (Device d2 in d) {
                RemoveDevice(d2);
            }
        }

        /// <summary>
        /// Disconnect, removal and disposal happen under one lock, so the poll thread never sees a
        /// disposed device in the dictionary. Events are raised only after the lock is released.
        /// </summary>
        private void RemoveDevice(Device device) {
            lock (devices) {
                device.Disconnect();
                devices.Remove(device.Path);
                device.Dispose();
            }

            Invoke(() => {
                OnDeviceDisconnected(new DeviceEventArgs(device.Path, device.Identity));
            });

            Invoke(() => {
                OnDeviceConnectionChanged(new DeviceEventArgs(device.Path, device.Identity));
            });
        }
        #endregion

        #region Messaging
        /// <summary>
        /// Serializes the path and messages as a MessageForward data contract into memory, then
        /// writes the bytes to the forwarding client as one block. Nothing happens when forwarding
        /// was off at Start.
        /// </summary>
        private void ForwardMessages(string path, USBMessage[] messages) {
            if (forwardingClient != null) {
                MessageForward fw = new MessageForward();

                fw.Path = path;
                fw.Messages = messages;

                DataContractSerializer ser = new DataContractSerializer(typeof(MessageForward));
                MemoryStream ms = new MemoryStream();

                ser.WriteObject(ms, fw);

                forwardingClient.Write(ms.ToArray());
            }
        }
        #endregion
    }
}
