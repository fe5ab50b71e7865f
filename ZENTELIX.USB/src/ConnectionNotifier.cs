/*
 * Registers a WinForms window for Windows device-interface notifications filtered on the HID class
 * GUID, and republishes WM_DEVICECHANGE messages as four events. Registration happens in the
 * constructor, and reading Handle there creates the window handle if it does not exist yet. The
 * returned notification handle is kept until Dispose unregisters it. WndProc sorts each
 * device-change message by its wParam event code, raises the matching event with the raw Message,
 * and then passes every message on to the base Form.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ZENTELIX.USB.Win32;

namespace ZENTELIX.USB
{
    internal class ConnectionNotifier : Form
    {
        /// <summary>
        /// Handle from RegisterDeviceNotification; zero means not registered or already released.
        /// </summary>
        private IntPtr notificationHandle;

        public event MessageEventHandler DeviceArrival;

        public event MessageEventHandler DeviceRemovalPending;

        public event MessageEventHandler DeviceRemovalComplete;

        public event MessageEventHandler DeviceNodesChanged;

        public ConnectionNotifier()
        {
            IntPtr ptr = IntPtr.Zero;
            
            try
            {
                // Unmanaged copy of the filter struct for the native call. It is freed in finally
                // whether or not registration succeeds.
                ptr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(SetupAPI.DEV_BROADCAST_DEVICEINTERFACE)));

                var deviceInterface = new SetupAPI.DEV_BROADCAST_DEVICEINTERFACE();
                deviceInterface.dbcc_devicetype = SetupAPI.DBT_DEVTYP_DEVICEINTERFACE;
                deviceInterface.dbcc_classguid = HID.ReadGuid();
                // dbcc_size is the marshalled struct size, the same size allocated above.
                deviceInterface.dbcc_size = Marshal.SizeOf(typeof(SetupAPI.DEV_BROADCAST_DEVICEINTERFACE));

                Marshal.StructureToPtr(deviceInterface, ptr, false);

                // Flags 0 names a window handle as the recipient, so notifications arrive as
                // messages in WndProc.
                notificationHandle = User32.RegisterDeviceNotification(Handle, ptr, 0);
            }
            finally
            {
                Marshal.FreeHGlobal(ptr);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The zero check and the reset keep a repeated Dispose from unregistering twice.
                if (notificationHandle != IntPtr.Zero)
                {
                    User32.UnregisterDeviceNotification(notificationHandle);
                    notificationHandle = IntPtr.Zero;
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The handler is copied to a local so an unsubscribe between the null check and the call
        /// cannot null it; the three raisers below use the same pattern.
        /// </summary>
        protected virtual void OnDeviceArrival(MessageEventArgs e)
        {
            MessageEventHandler handler = DeviceArrival;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void OnDeviceRemovalPending(MessageEventArgs e)
        {
            MessageEventHandler handler = DeviceRemovalPending;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void OnDeviceRemovalComplete(MessageEventArgs e)
        {
            MessageEventHandler handler = DeviceRemovalComplete;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void OnDeviceNodesChanged(MessageEventArgs e)
        {
            MessageEventHandler handler = DeviceNodesChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == SetupAPI.WM_DEVICECHANGE)
            {
                // Other wParam codes raise nothing and only reach the base WndProc.
                switch ((int)m.WParam)
                {
                    case SetupAPI.DBT_DEVICEARRIVAL:
                        OnDeviceArrival(new MessageEventArgs(m));
                        break;
                    case SetupAPI.DBT_DEVICEREMOVEPENDING:
                        OnDeviceRemovalPending(new MessageEventArgs(m));
                        break;
                    case SetupAPI.DBT_DEVICEREMOVECOMPLETE:
                        OnDeviceRemovalComplete(new MessageEventArgs(m));
                        break;
                    case SetupAPI.DBT_DEVNODES_CHANGED:
                        OnDeviceNodesChanged(new MessageEventArgs(m));
                        break;
                }
            }
            base.WndProc(ref m);
        }
    }

    /// <summary>
    /// Carries the whole window message so handlers can read its wParam and lParam themselves.
    /// </summary>
    public class MessageEventArgs : EventArgs
    {
        public Message Message
        {
            get;
            private set;
        }

        public MessageEventArgs(Message message)
        {
            this.Message = message;
        }

    }


}
