/*
 * Lets an operator configure and update a USB-attached instrument from a tabbed window. USBPortEx
 * events keep the device path in the static usbConnection. A connection change sends a
 * system-section read, a firmware-version query and a self test, and their response handlers fill
 * the fields that the instrument-info tab shows. Template buttons load an XML template from the
 * working directory into one of the static template fields. Whichever template is non-null then
 * decides how a cloud JSON configuration is mapped, which local XML folder is used, which firmware
 * type is downloaded and which product image appears. The populated instance field is written to
 * the device EEPROM through ProductAccesor, and firmware runs on a FirmwareUpdateWorker; progress
 * reaches the UI through dispatcher callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

using ZENTELIX.USB;
using System.ComponentModel;

using System.Threading;
using System.IO;
using BraretecInstrumentEepromModels1;
using BraretecInstrumentEepromModels2;
using BrisaNex;
using AlteRen;
using BraretecInstrumentEepromModels3;
using Microsoft.Win32;
using GarvaRex;
using AMigoJsonAPIObjects;
using Newtonsoft.Json;
using LanvoTor;
using BraretecInstrumentEepromModels5;
using System.Reflection;
using System.Net.Http;
using System.Net;


namespace PridaRia
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    /// 
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Device path of the attached instrument, where an empty string means no device.
        /// UsbPort_DeviceConnected and SetUSBConnection set it, the disconnect and
        /// failed-initialization handlers clear it, and both download buttons check its length
        /// before writing anything.
        /// </summary>
        private static string usbConnection = string.Empty;

        /// <summary>
        /// Read-only view of the stored device path, used by the download buttons and passed to the
        /// firmware worker and EEPROM writer.
        /// </summary>
        public static string GetUSBConnection
        {
            get { return usbConnection; }
        }

        /// <summary>
        /// The single port object, created in the constructor and never replaced. WriteFullEEprom
        /// receives it by ref.
        /// </summary>
        private static USBPortEx usbPort;
        public static USBPortEx GetUSBPort
        {
            get { return usbPort; }
        }

        /// <summary>
        /// One HttpClient for the whole process. The constructor sets its base address and Accept
        /// header once, so every request in this class passes only a relative path.
        /// </summary>
        private static HttpClient httpClient = new HttpClient();
        public static HttpClient HttpClient
        {
            get { return httpClient; }
        }
   
        /// <summary>
        /// Holds the decoded firmware version text from the last version response and is read only
        /// when DisplayInstrumentInfo fills the labels.
        /// </summary>
        public string FirmwareVersion
        {
            get { return strFirmwareVersion; }
            set { strFirmwareVersion = value; }
        }

        /// <summary>
        /// Holds the text decoded from the last self-test response, shown as the work order label.
        /// </summary>
        public string WorkOrder
        {
            get { return strWorkOrder; }
            set { strWorkOrder = value; }
        }

        private string strFirmwareVersion;
        private string strWorkOrder;

        
        /// <summary>
        /// Filled from the system-section read response. PartNumber and SerialNumber stay null
        /// until a response has been parsed, so every reader checks for null first, and their
        /// values are padded with NUL characters that readers strip before display.
        /// </summary>
        private BrisaNex.ManufactureInfo manufactureInfo;

        // Since the window is loaded once, templates are global within the main window class.
        private static G5EepromModel G5Template = null;
        /// <summary>
        /// Which of these template fields is non-null selects the product path for cloud mapping,
        /// stored-file loading, firmware type and product image. Each check chain tests them in its
        /// own order.
        /// </summary>
        private static G5DualProduct G5DualTemplate = null;
        private static PressureProduct Oam2BTemplate = null;
        private static PressureProduct DCASTemplate = null;
        private static V3PressureProduct V3Template = null;
        private static F4PressureProduct F4Template = null;

        // The same global delcarations but for and instrument instance
        // The screen is shared by all products.
        private static G5EepromModel G5 = null;
        /// <summary>
        /// Instance fields holding the configuration that will be written or saved.
        /// btnConfigDownload_Click and btnSaveFactoryCfg_Click each test them in a fixed order, so
        /// the first non-null one in that order is the one used.
        /// </summary>
        private static G5DualProduct G5Dual = null;
        private static PressureProduct Oam2B = null;
        private static PressureProduct DCAS = null;
        private static V3PressureProduct V3 = null;
        private static F4PressureProduct F4 = null;

        /// <summary>
        /// Main window constructor
        /// </summary>
        public MainWindow()
        {
            // Must run first so that the named controls exist before any handler below touches
            // them.
            InitializeComponent();

            // The port is only created and wired here. SetupUSB starts it later, from
            // Window_Loaded.
            usbPort = new USBPortEx();
            manufactureInfo = new BrisaNex.ManufactureInfo();
            // Four device events drive the connection state: connected stores the path,
            // disconnected and failed initialization clear it, and connection changed re-queries
            // the device.
            usbPort.DeviceConnected += new DeviceEventHandler(UsbPort_DeviceConnected);
            usbPort.DeviceDisconnected += new DeviceEventHandler(UsbPort_DeviceDisconnected);
            usbPort.DeviceConnectionChanged += new DeviceEventHandler(UsbPort_DeviceConnectionChanged);
            usbPort.DeviceFailedInitialization += new DeviceEventHandler(UsbPort_DeviceFailedInitialization);

            // The |= adds TLS 1.0, 1.1 and 1.2 to whatever protocols are already enabled instead
            // of replacing them, so HTTPS requests can negotiate any of them.
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            // HttpClient only allows BaseAddress and the default headers to be changed before its
            // first request, and requests below use paths beginning with "/" that resolve against
            // this base's root.
            HttpClient.BaseAddress = new Uri("https://config-cloud.example/");
            // Clears any default Accept entries and then asks only for text/plain responses.
            HttpClient.DefaultRequestHeaders.Accept.Clear();
            HttpClient.DefaultRequestHeaders.Accept.Add(
               new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("text/plain"));
        }

        /// <summary>
        /// Waiting to see if connections problem come back so we can maintain
        /// connections that "talk" back, and still revert to normal reconnection
        /// procedures.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UsbPort_DeviceFailedInitialization(object sender, DeviceEventArgs e)
        {
            // The log text says disconnected; the only state change is clearing the path, which
            // makes the download buttons report that no device is present. The indicator and
            // labels are left as they are.
            Console.WriteLine("Status:  Device Disconnected");
            usbConnection = string.Empty;
        }


        /// <summary>
        /// If the port is still connected, just send a message to the 
        /// serial port; it will be routed to the connection up the chain
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UsbPort_DeviceConnectionChanged(object sender, DeviceEventArgs e)
        {
            // Re-queries only when the stored path still reports as connected, which avoids
            // sending requests to a path that has gone away.
            if (usbPort.IsDeviceConnected(usbConnection))
            {
                // Sends the information, firmware-version and self-test requests again, so the
                // cached fields are refreshed from their response handlers.
                SetUSBConnection();
            }
        }

        /// <summary>
        /// Show the instrument information when connected, clear it otherwise.
        /// </summary>
        /// <param name="IsConnected">Value true or false</param>
        private void DisplayInstrumentInfo(bool IsConnected)
        {
            // The connected branch shows cached values only. They come from asynchronous
            // responses, so they can be empty or from an earlier query if those responses have not
            // arrived yet.
            if (IsConnected)
            {
                // Load the labels for the instrument here.
                lblFirmwareVer.Content = FirmwareVersion;
                lblWorkOrder.Content = WorkOrder;
                
                // The fields are fixed-size strings padded with NUL, so the padding is removed for
                // display; for example "AB12\0\0\0" becomes "AB12". Nothing is shown while no
                // response has been parsed.
                if(manufactureInfo.PartNumber != null)
                    lblPartNumber.Content = manufactureInfo.PartNumber.Value.Replace("\0", string.Empty);
                if (manufactureInfo.SerialNumber != null)
                {
                    lblSerialNumber.Content = manufactureInfo.SerialNumber.Value.Replace("\0", string.Empty);
                }
            }
            else
            {
                // Clear the labels for the instrument here.
                lblFirmwareVer.Content = "";
                // Clearing also empties the product and equipment-type labels, which the connected
                // branch never sets.
                lblWorkOrder.Content = "";
                lblPartNumber.Content = "";
                lblSerialNumber.Content = "";
                lblProduct.Content = "";
                lblEquimentType.Content = "";
            }
        }

        /// <summary>
        /// On disconnect the path is cleared first, so a download started afterwards sees no
        /// device, and then the indicator turns red and every info label is emptied.
        /// </summary>
        private void UsbPort_DeviceDisconnected(object sender, DeviceEventArgs e)
        {
            usbConnection = string.Empty;
            SignalInstrumentConnected(false);
            DisplayInstrumentInfo(false);
        }

        /// <summary>
        /// Get the configration information using now the USB connection,
        /// Fill the main data structure that will allow for eaiser
        /// bookeeping.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UsbPort_DeviceConnected(object sender, DeviceEventArgs e)
        {
            // Stores the path reported by the event, which the download buttons and
            // IsDeviceConnected checks use from then on.
            usbConnection = e.Path;
            Console.WriteLine(e.Path);
            SignalInstrumentConnected(true);
            // Blocks the thread that raised the event for 200 ms before the cached values are
            // shown.
            Thread.Sleep(200);
            DisplayInstrumentInfo(true);
        }

        private void SetupUSB()
        {
            // Called once, from Window_Loaded, after the constructor has wired all the device
            // event handlers.
            usbPort.Start(0, 0);
        }

        private void SetUSBConnection()
        {
            // Buffer passed as the request payload for the system-section read.
            byte[] requestData = new byte[100];
            try
            {
                // Only the first listed connection is used and a second one is just logged. An
                // empty list makes the indexing below throw, which the final catch turns into a
                // disconnected indicator.
                string[] connectionList = usbPort.GetConnections();
                if(connectionList.Length > 1)
                {
                    Console.WriteLine(connectionList[1]);
                }
                
                usbConnection = connectionList[0];

                // Each handler is removed before it is added because this method runs on every
                // connection change. Without the removal, every call would add another
                // subscription and each response would be processed several times.
                usbPort.ReceivedAccessSystemSectionResponse -=
                    new EventHandler<AccessSystemSectionEventArgs>(UsbPort_ReceivedAccessSystemSectionResponse);
                usbPort.ReceivedAccessSystemSectionResponse +=
                    new EventHandler<AccessSystemSectionEventArgs>(UsbPort_ReceivedAccessSystemSectionResponse);
                // The response arrives through UsbPort_ReceivedAccessSystemSectionResponse, which
                // passes the bytes to manufactureInfo.
                usbPort.AccessSystemSection(usbConnection, SystemInformation.ReadRequest, 0, requestData, 250);
                usbPort.ReceivedGetOAMIIFirmwareVersionResponse -=
                    new EventHandler<GetOAMIIFirmwareVersionEventArgs>(UsbPort_ReceivedGetOAMIIFirmwareVersionResponse);
                usbPort.ReceivedGetOAMIIFirmwareVersionResponse +=
                    new EventHandler<GetOAMIIFirmwareVersionEventArgs>(UsbPort_ReceivedGetOAMIIFirmwareVersionResponse);
                // The reply is decoded into FirmwareVersion by
                // UsbPort_ReceivedGetOAMIIFirmwareVersionResponse.
                usbPort.GetOAMIIFirmwareVersion(
                    usbConnection,
                    OAMIIVersion.OAMIIVersion,
                    0,
                    100);
                usbPort.ReceivedSelfTestResponse -=
                    new EventHandler<SelfTestEventArgs>(UsbPort_ReceivedSelfTestResponse);
                usbPort.ReceivedSelfTestResponse += 
                    new EventHandler<SelfTestEventArgs>(UsbPort_ReceivedSelfTestResponse);
                // After selftest is invoked and acknowledged this will be the connection to the AMigo
                usbPort.SelfTest(usbConnection, SelfTestEnumeration.WriteDataToSerialPort, 100);
            }
            catch(DeviceTimeoutException)
            {
                // A timeout is reported as a bootloader being attached; the stored path and the
                // indicator are left unchanged.
                Console.WriteLine("Status:  Bootloader Attached");
            }
            catch
            {
                // Any other failure marks the UI disconnected but leaves usbConnection as it was.
                SignalInstrumentConnected(false);
            }
        }

        /// <summary>
        /// Method to indicate that the instrument is connected.
        /// </summary>
        /// <param name="IsConnected">Value true or false</param>
        private void SignalInstrumentConnected(bool IsConnected)
        {
            // Text and indicator colour always change together: green for connected, red for
            // disconnected.
            lblConnectionStatus.Text = IsConnected ? "Connected" : "Disconnected";

            if (IsConnected)
            {
                connectionIndicator.Fill = new SolidColorBrush(Colors.LightGreen);
            }
            else
            {
                connectionIndicator.Fill = new SolidColorBrush(Colors.Red);
            }
        }

        private void UsbPort_ReceivedSelfTestResponse(object sender, SelfTestEventArgs e)
        {
            // The cast through Array lets the compiler accept the conversion, and the runtime then
            // checks that the message array can be used as byte[]. Encoding.Default is the system
            // ANSI code page on .NET Framework and UTF-8 on .NET Core, and any NUL bytes stay in
            // the string.
            WorkOrder = System.Text.Encoding.Default.GetString((byte[])(Array)e.TestMessage);
           
        }

        private void UsbPort_ReceivedGetOAMIIFirmwareVersionResponse(object sender, GetOAMIIFirmwareVersionEventArgs e)
        {
            // Decoded with the same default encoding as the work order, with no trimming.
            FirmwareVersion = System.Text.Encoding.Default.GetString(e.OAMIIFirmwareVersion);
        }

        private void UsbPort_ReceivedAccessSystemSectionResponse(object sender, AccessSystemSectionEventArgs e)
        {
            // The copy is placed in an array sized to the response, at the index given by
            // ReadSection, and the whole array is then parsed by manufactureInfo.
            byte[] data = new byte[e.ReadSystemData.Length];

            e.ReadSystemData.CopyTo(data, (int)e.ReadSection);
            manufactureInfo.SetManufactureInfoData(data);
        }

        #region A-GUI VISUALS
        /// <summary>
        ///  Start the USB port when the window is loaded.
        /// </summary>
       
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Starting the port from Loaded means the device handlers, which write to the labels,
            // only run once the window's controls exist.
            SetupUSB();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Environment.Exit ends the whole process, including any foreground worker or
            // dispatcher threads that would otherwise keep it running after the window closes.
            Environment.Exit(0);
        }

        private void mainTabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged is a routed event that also bubbles up from nested selectors such
            // as lists or combo boxes inside the tabs. Both the type and the name are checked so
            // that only a tab change on mainTabControl reacts.
            if(e.Source is TabControl)
            {
                if((e.Source as TabControl).Name == "mainTabControl")
                {
                    switch((e.Source as TabControl).SelectedIndex)
                    {
                        // Tab 1 is the tab that the instrument-info buttons navigate to. Its
                        // labels are refilled or cleared according to whether the stored path is
                        // still connected.
                        case 1:
                            if (usbPort.IsDeviceConnected(usbConnection))
                            {
                                DisplayInstrumentInfo(true);
                            }
                            else
                            {
                                DisplayInstrumentInfo(false);
                            }
                            break;
                        case 2:
                            // Tab 2 pre-fills the serial box only when it is empty and a serial
                            // has been read, so a serial the user typed is never overwritten.
                            if(tbSerial.Text == string.Empty && manufactureInfo.SerialNumber != null)
                            {
                                tbSerial.Text = manufactureInfo.SerialNumber.Value.Replace("\0", string.Empty);
                            }
                            break;
                    }
                }
            }
        }

        private void lblFirmwareVer_DragOver(object sender, DragEventArgs e)
        {

        }

        private void tiInstrumentInfo_Initialized(object sender, EventArgs e)
        {

        }

        private void ConfigurationControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void btnDownloadApp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Both checks below show the same warning; the firmware update starts only when a
                // device path is stored.
                if (GetUSBConnection.Length == 0)
                {
                    MessageBox.Show("No Devices Detected! Try Again", "Warning",
                        MessageBoxButton.OK, MessageBoxImage.Warning);
                }
                else if (GetUSBConnection == "")
                {
                    MessageBox.Show("No Devices Detected! Try Again", "Warning",
                        MessageBoxButton.OK, MessageBoxImage.Warning);
                }
                else
                {
                    // The 0 to 100 range matches the ProgressPercentage values that
                    // worker_ProgressChanged copies in.
                    prgDownloadApp.Minimum = 0;
                    prgDownloadApp.Maximum = 100;
                    prgDownloadApp.Value = 0;
                    // Uses the port and path stored by the connection handlers and the file path
                    // in txtHexFile, with encryption and verification both off.
                    StartDeviceFirmwareUpdate(GetUSBPort, GetUSBConnection, txtHexFile.Text, false, false);
                }
            }
            catch (DeviceNotFoundException)
            {
                // Thrown when the device goes away during the start-up of the update.
                MessageBox.Show("No Devices Detected! Try Again", "Error",
                     MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        private void StartDeviceFirmwareUpdate(USBPort port, string devicePath, string filename, bool encrypted, bool verify)
        {
            // start the worker thread
            FirmwareUpdateWorker deviceFirmwareWorker = new FirmwareUpdateWorker(port, devicePath, filename, encrypted, verify);
            // Handlers are attached before RunWorkerAsync so that no progress or completion
            // notification can be missed. A new worker is created for every click.
            deviceFirmwareWorker.ProgressChanged += new ProgressChangedEventHandler(worker_ProgressChanged);
            deviceFirmwareWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);
            

            try
            {
                deviceFirmwareWorker.RunWorkerAsync();
            }
            catch (InvalidOperationException ex)
            {
                // RunWorkerAsync throws InvalidOperationException when the worker is already busy,
                // and its message is shown as-is.
                MessageBox.Show(ex.Message);
            }
        }

        private void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // The percentage is copied straight into the 0 to 100 firmware progress bar.
            prgDownloadApp.Value = e.ProgressPercentage;
        }

        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A null Error means the worker finished without throwing. Otherwise the full
            // exception text, stack trace included, is shown.
            if(e.Error == null)
            {
                Console.WriteLine("worker thread complete");
                MessageBox.Show("Firmware downloaded succefully.", "Download Status", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            else
            {
                MessageBox.Show(e.Error.ToString(), "Error",
                    MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        private void btnFindHexFile_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog dlg =
                new Microsoft.Win32.OpenFileDialog();
            // Default folder is the working directory plus the firmware type, for example
            // "<cwd>\G5" with "G5Firmware" as the suggested name. With no template the type is
            // empty and the path ends in a backslash, which points at the working directory
            // itself.
            string strFirmwareDir = Directory.GetCurrentDirectory() + "\\" + GetFirmwareType();

            // Create the default storage directory if it does not exist.
            if (!Directory.Exists(strFirmwareDir))
            {
                try
                {
                    // A failure to create the folder is ignored, and the dialog then opens with
                    // whatever InitialDirectory resolves to.
                    Directory.CreateDirectory(strFirmwareDir);
                }
                catch(Exception)
                {

                }
            }

            dlg.InitialDirectory = strFirmwareDir;
            dlg.FileName = GetFirmwareType() + "Firmware";
            dlg.DefaultExt = ".hex";
            dlg.Filter = "Text documents (.hex)|*.hex";

            // ShowDialog returns a nullable bool, and only true means the user picked a file, so
            // cancel and close leave txtHexFile unchanged.
            Nullable<bool> result = dlg.ShowDialog();
            if (result == true)
            {
                txtHexFile.Text = dlg.FileName;
            }
        }

        /// <summary>
        /// A serial typed into tbSerial takes priority over the one read from the device. If both
        /// are missing, nothing happens. The returned instrument is discarded because
        /// GetInstrumentConfig already stores its result in the static fields.
        /// </summary>
        private async void btnGetFactoryCfg_Click(object sender, RoutedEventArgs e)
        {
            // First use the serial number entered
            if (tbSerial.Text != string.Empty)
            {
                await GetInstrumentConfig(tbSerial.Text);
            }
            else if (manufactureInfo.SerialNumber != null)
            {
                await GetInstrumentConfig(manufactureInfo.SerialNumber.Value.Replace("\0", string.Empty));
            }
        }

        /// <summary>
        /// Method for getting the instrument configuration from the cloud.
        /// </summary>
        /// <param name="instSerial">The serial number of the instrument to get</param>
        /// <returns>An instance of the BRARETEC instrument class. May be null on a failure.</returns>
        private async Task<BraretecInstrument> GetInstrumentConfig(string instSerial)
        {
            // Stays null on any failure path, so callers get an instance only when deserialization
            // succeeded.
            BraretecInstrument instrument = null;
            try {
                // The serial is appended as-is to the request path.
                HttpResponseMessage response = await httpClient.GetAsync("/api/ConfigApi/GetJsonConfig/" + instSerial);
                // Any status outside 200 to 299 is treated as the instrument being unknown to the
                // database.
                if (response.IsSuccessStatusCode)
                {
                    // Get the response as a string.
                    string strResponse = await response.Content.ReadAsStringAsync();
                    // Catch possible deserialization errors.
                    try
                    {
                        // First make sure that a template has been selected
                        if (G5Template != null || G5DualTemplate != null || Oam2BTemplate != null || V3Template != null || DCASTemplate != null || F4Template != null)
                        {
                            // The response is shown in txtXMLConfig and then deserialized from
                            // that text box. NullValueHandling.Ignore skips JSON nulls, so those
                            // properties keep their default values instead of being set to null.
                            txtXMLConfig.Text = strResponse;
                            instrument = JsonConvert.DeserializeObject<BraretecInstrument>(txtXMLConfig.Text,
                                new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                            // Each template has a matching branch that maps the configuration and
                            // a mismatch branch that only shows an error. The first template
                            // tested that is non-null decides the outcome.
                            if (G5Template != null && instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.G5)
                            {
                                // The mapper combines the loaded template with the cloud data into
                                // a new instance. Clearing the other instance fields makes G5 the
                                // one that the download and save buttons pick.
                                G5 = G5AMigoWBMapper.GetG5FromAmigo(G5Template, instrument);
                                G5Dual = null;
                                Oam2B = null;
                                DCAS = null;
                                V3 = null;
                                F4 = null;
                            }
                            else if (G5Template != null && instrument.BaseInstrument.InstrumentFamily != (int)InstrumentTypes.G5)
                            {
                                MessageBox.Show("The configuration does not match the G5 template", "Error",
                                          MessageBoxButton.OK, MessageBoxImage.Hand);
                            }
                            else if (G5DualTemplate != null && instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.G5Dual)
                            {
                                // Same pattern for the dual variant; a configuration whose family
                                // is G5 alone does not match this template.
                                G5Dual = G5DualToAmigoMapper.GetG5DualFromAmigo(G5DualTemplate, instrument);
                                G5 = null;
                                Oam2B = null;
                                DCAS = null;
                                V3 = null;
                                F4 = null;
                            }
                            else if (G5DualTemplate != null && instrument.BaseInstrument.InstrumentFamily != (int)InstrumentTypes.G5Dual)
                            {
                                MessageBox.Show("The configuration does not match the G5 Dual template", "Error",
                                          MessageBoxButton.OK, MessageBoxImage.Hand);
                            }
                            else if (Oam2BTemplate != null && (instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DpSingle ||
                                instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DpDual || instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DpSplit))
                            {
                                // The Oam2B template accepts any of the three Dp families, all
                                // mapped through the Oam2B mapper.
                                Oam2B = Oam2BAmigoWbMapper.GetOam2BFromAmigo(Oam2BTemplate, instrument);
                                DCAS = null;
                                G5 = null;
                                G5Dual = null;
                                V3 = null;
                                F4 = null;
                            }
                            else if (Oam2BTemplate != null && (instrument.BaseInstrument.InstrumentFamily != (int)InstrumentTypes.DpSingle ||
                                instrument.BaseInstrument.InstrumentFamily != (int)InstrumentTypes.DpDual || instrument.BaseInstrument.InstrumentFamily != (int)InstrumentTypes.DpSplit))
                            {
                                MessageBox.Show("The configuration does not match the Oam2B template", "Error",
                                          MessageBoxButton.OK, MessageBoxImage.Hand);
                            }
                            else if (DCASTemplate != null && instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DCAS)
                            {
                                // DCAS is mapped through the same mapper as Oam2B because both use
                                // the PressureProduct model.
                                DCAS = Oam2BAmigoWbMapper.GetOam2BFromAmigo(DCASTemplate, instrument);
                                Oam2B = null;
                                G5 = null;
                                G5Dual = null;
                                V3 = null;
                            }
                            else if (DCASTemplate != null && instrument.BaseInstrument.InstrumentFamily != (int)InstrumentTypes.DCAS)
                            {
                                MessageBox.Show("The configuration does not match the DCAS template", "Error",
                                          MessageBoxButton.OK, MessageBoxImage.Hand);
                            }
                            else if (V3Template != null && (instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DpSingle ||
                                instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DpDual || instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.DpSplit))
                            {
                                F4 = null;
                                DCAS = null;
                                Oam2B = null;
                                G5 = null;
                                G5Dual = null;
                                // Here the other instance fields are cleared before the V3
                                // instance is assigned; the end state is the same, with only V3
                                // set among them.
                                V3 = Veltron3AmigoWbMapper.GetVeltron3FromAmigo(V3Template, instrument);
                            }
                            else if (V3Template != null && (instrument.BaseInstrument.InstrumentFamily != (int)InstrumentTypes.DpSingle ||
                                instrument.BaseInstrument.InstrumentFamily != (int)InstrumentTypes.DpDual || instrument.BaseInstrument.InstrumentFamily != (int)InstrumentTypes.DpSplit))
                            {
                                MessageBox.Show("The configuration does not match the V3 template", "Error",
                                         MessageBoxButton.OK, MessageBoxImage.Hand);
                            }
                            else if (F4Template != null && instrument.BaseInstrument.InstrumentFamily == (int)InstrumentTypes.F4)
                            {
                                // The F4 instance is built from F4Template through its own mapper.
                                F4 = F4ToAmigoMapper.GetFan4FromAmigo(F4Template, instrument);
                                DCAS = null;
                                Oam2B = null;
                                G5 = null;
                                G5Dual = null;
                                V3 = null;
                            }
                            else if (F4Template != null && instrument.BaseInstrument.InstrumentFamily != (int)InstrumentTypes.F4)
                            {
                                MessageBox.Show("The configuration does not match the Fan4 template", "Error",
                                          MessageBoxButton.OK, MessageBoxImage.Hand);
                            }
                        }
                        else
                        {
                            // Shown when no template field is set. The response is then not
                            // displayed and null is returned.
                            MessageBox.Show("Please select an instrument template", "Error",
                                            MessageBoxButton.OK, MessageBoxImage.Hand);
                        }
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.Message);
                        MessageBox.Show("The FSU contains an invalid field\n Please review it and try again", "Error",
                                            MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                }
                else
                {
                    // Passing this makes the message box owned by the main window.
                    MessageBox.Show(this, "Instrument is not in BRARETEC's DB!", "Error",
                                            MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
            catch (Exception ex)
            {
                // Outer catch for request failures such as no network or DNS errors. The inner
                // exception's message is appended when there is one, since it usually carries the
                // specific cause.
                string specificError = ex.Message;
                if(ex.InnerException != null)
                {
                    specificError = ex.Message + "\n" + ex.InnerException.Message;
                }
                MessageBox.Show(this, specificError + "\n Check Internet for Connection to AMigo", "Error",
                                        MessageBoxButton.OK, MessageBoxImage.Hand);
            }

            // Returns null after any mismatch, error or missing template.
            return instrument;
        }

        private void RefreshProductImage()
        {
            // The image file comes from the Images folder under the working directory and is
            // chosen by the first non-null template in this order. A DCAS template alone has no
            // branch here and falls to NoProd.png.
            BitmapImage logo = new BitmapImage();
            // If building the image throws, the method returns early and the previous image stays
            // displayed.
            try
            {
                if(G5Template != null)
                {
                    logo.BeginInit();
                    logo.UriSource = new Uri(Directory.GetCurrentDirectory() + "\\Images\\G5.png");
                    logo.EndInit();
                }
                else if (G5DualTemplate != null)
                {
                    logo.BeginInit();
                    logo.UriSource = new Uri(Directory.GetCurrentDirectory() + "\\Images\\G5Dual.png");
                    logo.EndInit();
                }
                else if (Oam2BTemplate != null)
                {
                    logo.BeginInit();
                    logo.UriSource = new Uri(Directory.GetCurrentDirectory() + "\\Images\\OAM2Image.png");
                    logo.EndInit();
                }
                else if (V3Template != null)
                {
                    logo.BeginInit();
                    logo.UriSource = new Uri(Directory.GetCurrentDirectory() + "\\Images\\V3ProdImage.png");
                    logo.EndInit();
                }
                else if (F4Template != null)
                {
                    logo.BeginInit();
                    logo.UriSource = new Uri(Directory.GetCurrentDirectory() + "\\Images\\F4ProdImage.png");
                    logo.EndInit();
                }
                else
                {
                    logo.BeginInit();
                    logo.UriSource = new Uri(Directory.GetCurrentDirectory() + "\\Images\\NoProd.png");
                    logo.EndInit();
                }
            }
            catch (Exception)
            {
                return;
            }

            // Assigned only after a successful build, so imgProduct never receives a
            // half-initialized bitmap.
            imgProduct.Source = logo;
        }

        private void btnG5Template_Click(object sender, RoutedEventArgs e)
        {
            // Templates are looked up in the current working directory, while the configuration
            // folders below use AppDomain BaseDirectory. The two differ when the program is
            // started from another folder.
            string strCurrentDir = Directory.GetCurrentDirectory();
            string strFileName = "\\eeprom_ef2.xml";
            if(File.Exists(strCurrentDir + strFileName))
            {
                tbLoadedTemplate.Text = "Loaded Template: " + strCurrentDir + strFileName;
                // Parses the XML template into the typed model for the G5 product path.
                G5Template = BraretecConfigDBAcessor.Create<BraretecInstrumentEepromModels1.G5EepromModel>(
                        BraretecInstrumentType.BraretecThermal, BraretecInstrumentModel.G5, strCurrentDir + strFileName);
                // Clears the other template fields listed here so that this template decides the
                // checks elsewhere, then updates the product image.
                Oam2BTemplate = null;
                G5DualTemplate = null;
                V3Template = null;
                DCASTemplate = null;
                RefreshProductImage();
            }
            else
            {
                // Owned by the window; the file check prevents Create from being called on a
                // missing template.
                MessageBox.Show(this, "G5 template missing!\n Reinstall AMigo Companion", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        private void btnG5DualTemplate_Click(object sender, RoutedEventArgs e)
        {
            string strCurrentDir = Directory.GetCurrentDirectory();
            string strFileName = "\\eeprom_ef2_Dual.xml";
            if (File.Exists(strCurrentDir + strFileName))
            {
                tbLoadedTemplate.Text = "Loaded Template: " + strCurrentDir + strFileName;
                // Loads the dual template with the G5Dual model and the thermal instrument type.
                G5DualTemplate = BraretecConfigDBAcessor.Create<BraretecInstrumentEepromModels2.G5DualProduct>(
                    BraretecInstrumentType.BraretecThermal, BraretecInstrumentModel.G5Dual, strCurrentDir + strFileName);
                Oam2BTemplate = null;
                G5Template = null;
                V3Template = null;
                DCASTemplate = null;
                RefreshProductImage();
            }
            else
            {
                MessageBox.Show(this, "G5Dual template missing!\n Reinstall AMigo Companion", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        private void btnOAM2BTemplate_Click(object sender, RoutedEventArgs e)
        {
            // Expect the xml template to exist, load it on successful file existence.
            string strCurrentDir = Directory.GetCurrentDirectory();
            // The OAM2B and DCAS buttons both read eepromAPI.xml with the PressureProduct model
            // and the OAM2B model value; the two differ only in which field holds the result.
            string strFileName = "\\eepromAPI.xml";
            if (File.Exists(strCurrentDir + strFileName))
            {
                tbLoadedTemplate.Text = "Loaded Template: " + strCurrentDir + strFileName;
                // Stored as the Oam2B template with the differential-pressure type.
                Oam2BTemplate = BraretecConfigDBAcessor.Create<BraretecInstrumentEepromModels3.PressureProduct>(
                    BraretecInstrumentType.BraretecDifFPressure, BraretecInstrumentModel.OAM2B, strCurrentDir + strFileName);
                G5DualTemplate = null;
                G5Template = null;
                V3Template = null;
                DCASTemplate = null;
                RefreshProductImage();
            }
            else
            {
                MessageBox.Show(this, "OAM2B template missing!\n Reinstall AMigo Companion", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        private void btnConfigDownload_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // As in btnDownloadApp_Click, an empty path in either form stops the write before
                // any EEPROM access.
                if (GetUSBConnection.Length == 0)
                {
                    MessageBox.Show("No Devices Detected! Try Again", "Warning",
                        MessageBoxButton.OK, MessageBoxImage.Warning);
                }
                else if (GetUSBConnection == "")
                {
                    MessageBox.Show("No Devices Detected! Try Again", "Warning",
                        MessageBoxButton.OK, MessageBoxImage.Warning);
                }
                else
                {
                    pgrConfigDownload.Minimum = 0;
                    pgrConfigDownload.Maximum = 150;
                    pgrConfigDownload.Value = 0;
                    // Instance fields are tried in the order Oam2B, G5, G5Dual, V3, DCAS, F4, so
                    // the first non-null one is written.
                    if (Oam2B != null)
                    {
                        // The events are static on each closed ProductAccesor<T> type, so every
                        // branch subscribes on the type that matches its model. Oam2B and DCAS
                        // share the PressureProduct events.
                        ProductAccesor<PressureProduct>.PercentCompleteEvent += FsuDownloadProgress;
                        ProductAccesor<PressureProduct>.EEPROMWriteCompleteEvent += WriteCompleteHandler;
                        // A return of 0 is reported as corrupted configuration data. The port is
                        // passed by ref to the writer.
                        if (ProductAccesor<PressureProduct>.WriteFullEEprom(ref MainWindow.usbPort, MainWindow.GetUSBConnection, Oam2B) == 0)
                        {
                            MessageBox.Show("There was a corruption problem with the configuration data", "Error",
                                    MessageBoxButton.OK, MessageBoxImage.Hand);
                        }
                    }
                    else if (G5 != null)
                    {
                        ProductAccesor<G5EepromModel>.PercentCompleteEvent += FsuDownloadProgress;
                        ProductAccesor<G5EepromModel>.EEPROMWriteCompleteEvent += WriteCompleteHandler;

                        if (ProductAccesor<G5EepromModel>.WriteFullEEprom(ref MainWindow.usbPort, MainWindow.GetUSBConnection, G5) == 0)
                        {
                            MessageBox.Show("There was a corruption problem with the configuration data", "Error",
                                    MessageBoxButton.OK, MessageBoxImage.Hand);
                        }
                    }
                    else if (G5Dual != null)
                    {
                        ProductAccesor<G5DualProduct>.PercentCompleteEvent += FsuDownloadProgress;
                        ProductAccesor<G5DualProduct>.EEPROMWriteCompleteEvent += WriteCompleteHandler;
                        if (ProductAccesor<G5DualProduct>.WriteFullEEprom(ref MainWindow.usbPort, MainWindow.GetUSBConnection, G5Dual) == 0)
                        {
                            MessageBox.Show("There was a corruption problem with the configuration data", "Error",
                                    MessageBoxButton.OK, MessageBoxImage.Hand);
                        }
                    }
                    else if (V3 != null)
                    {
                        ProductAccesor<V3PressureProduct>.PercentCompleteEvent += FsuDownloadProgress;
                        ProductAccesor<V3PressureProduct>.EEPROMWriteCompleteEvent += WriteCompleteHandler;
                        if (ProductAccesor<V3PressureProduct>.WriteFullEEprom(ref MainWindow.usbPort, MainWindow.GetUSBConnection, V3) == 0)
                        {
                            MessageBox.Show("There was a corruption problem with the configuration data", "Error",
                                    MessageBoxButton.OK, MessageBoxImage.Hand);
                        }
                    }
                    else if (DCAS != null)
                    {
                        ProductAccesor<PressureProduct>.PercentCompleteEvent += FsuDownloadProgress;
                        ProductAccesor<PressureProduct>.EEPROMWriteCompleteEvent += WriteCompleteHandler;
                        if (ProductAccesor<PressureProduct>.WriteFullEEprom(ref MainWindow.usbPort, MainWindow.GetUSBConnection, DCAS) == 0)
                        {
                            MessageBox.Show("There was a corruption problem with the configuration data", "Error",
                                    MessageBoxButton.OK, MessageBoxImage.Hand);
                        }
                    }
                    else if (F4 != null)
                    {
                        ProductAccesor<F4PressureProduct>.PercentCompleteEvent += FsuDownloadProgress;
                        ProductAccesor<F4PressureProduct>.EEPROMWriteCompleteEvent += WriteCompleteHandler;
                        if (ProductAccesor<F4PressureProduct>.WriteFullEEprom(ref MainWindow.usbPort, MainWindow.GetUSBConnection, F4) == 0)
                        {
                            MessageBox.Show("There was a corruption problem with the configuration data", "Error",
                                    MessageBoxButton.OK, MessageBoxImage.Hand);
                        }
                    }
                    else
                    {
                        // Reached when no configuration instance has been built or loaded, even if
                        // a template is selected.
                        MessageBox.Show("No Device Template Selected!", "Error",
                                    MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                }
            }
            catch (DeviceNotFoundException)
            {
                // Only a missing device is caught here; other exceptions from the write are not
                // handled in this method.
                MessageBox.Show("No Devices Detected! Try Again");
            }
        }

        /// <summary>
        /// Receive the performance complete event
        /// </summary>
        /// <param name="sender">Object that sent the event</param>
        /// <param name="args">The event arguments</param>
        private void FsuDownloadProgress<T>(object sender, T args)
        {
            // The args are cast to PercentDownloadCompleteEventArgs. A short-lived thread then
            // calls Dispatcher.Invoke, which blocks only that thread until SetProgressValue has
            // run on the UI thread, so the code raising the event never waits for the UI.
            PercentDownloadCompleteEventArgs e = args as PercentDownloadCompleteEventArgs;
            Thread t = new Thread(() =>
            {
                this.Dispatcher.Invoke(
                    System.Windows.Threading.DispatcherPriority.Normal,
                    new Action<int>(SetProgressValue),
                    e.percent);
            });
            t.Start();
        }

        /// <summary>
        /// Set the download progress
        /// </summary>
        /// <param name="value"></param>
        private void SetProgressValue(int value)
        {
            // Runs on the UI thread through the dispatcher, so the progress bar can be written
            // directly.
            pgrConfigDownload.Value = value;
        }

        private void WriteCompleteHandler<T>(object sender, T args)
        {
            // Same pattern as FsuDownloadProgress: a separate thread marshals the byte count to
            // InformWriteCompleted on the UI thread.
            EEPROMWriteEventArgs e = args as EEPROMWriteEventArgs;
            Thread t = new Thread(() =>
            {
                this.Dispatcher.Invoke(
                    System.Windows.Threading.DispatcherPriority.Normal,
                    new Action<uint>(InformWriteCompleted),
                    e.BytesWritten);
            });
            t.Start();
        }

        private void InformWriteCompleted(uint bytes)
        {
            // The D format prints the byte count as a plain decimal integer. The bar is reset
            // after the user closes the message.
            MessageBox.Show(string.Format("FSU transfer of {0:D} bytes complete.\n Instrument is successfully configured", bytes), "Info",
                                                    MessageBoxButton.OK, MessageBoxImage.Information);
            pgrConfigDownload.Value = 0;
        }

        private void btnSaveFactoryCfg_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.SaveFileDialog dlg =
                new Microsoft.Win32.SaveFileDialog();

            dlg.DefaultExt = ".xml";
            dlg.Filter = "Text documents (.xml)|*.xml";

            // Saves the first non-null instance in the order Oam2B, DCAS, G5, G5Dual, V3, F4. For
            // G5 with serial "1234", the dialog suggests "g5Config_1234" in "<exe
            // dir>\G5Configs\", and DefaultExt adds ".xml".
            if (Oam2B != null)
            {
                string strPresDir = AppDomain.CurrentDomain.BaseDirectory + "OAM2BConfigs\\";
                // The dialog is shown only if the folder exists or could be created; otherwise
                // CreateStorageDirectory has already shown a warning.
                if (CreateStorageDirectory(strPresDir))
                {
                    dlg.InitialDirectory = strPresDir;
                    dlg.FileName = "oam2BConfig_" + tbSerial.Text;
                    Nullable<bool> result = dlg.ShowDialog();
                    if (result == true)
                    {
                        // Save document
                        if (!string.IsNullOrEmpty(dlg.SafeFileName))
                        {
                            BraretecConfigDBAcessor.Save(Oam2B, dlg.FileName);
                        }
                    }
                }
            }
            else if(DCAS != null)
            {
                // DCAS configurations get their own folder and file prefix even though they share
                // the PressureProduct model with Oam2B.
                string strPresDir = AppDomain.CurrentDomain.BaseDirectory + "DCASConfigs\\";
                if (CreateStorageDirectory(strPresDir))
                {
                    dlg.InitialDirectory = strPresDir;
                    dlg.FileName = "dCasConfig_" + tbSerial.Text;
                    Nullable<bool> result = dlg.ShowDialog();
                    if (result == true)
                    {
                        // Save document
                        if (!string.IsNullOrEmpty(dlg.SafeFileName))
                        {
                            BraretecConfigDBAcessor.Save(DCAS, dlg.FileName);
                        }
                    }
                }
            }
            else if (G5 != null)
            {
                string strPresDir = AppDomain.CurrentDomain.BaseDirectory + "G5Configs\\";
                if (CreateStorageDirectory(strPresDir))
                {
                    dlg.InitialDirectory = strPresDir;
                    dlg.FileName = "g5Config_" + tbSerial.Text;
                    Nullable<bool> result = dlg.ShowDialog();
                    if (result == true)
                    {
                        // Save document
                        if (!string.IsNullOrEmpty(dlg.SafeFileName))
                        {
                            BraretecConfigDBAcessor.Save(G5, dlg.FileName);
                        }
                    }
                }
            }
            else if (G5Dual != null)
            {
                string strPresDir = AppDomain.CurrentDomain.BaseDirectory + "G5DualConfigs\\";
                if (CreateStorageDirectory(strPresDir))
                {
                    dlg.InitialDirectory = strPresDir;
                    dlg.FileName = "g5DualConfig_" + tbSerial.Text;
                    Nullable<bool> result = dlg.ShowDialog();
                    if (result == true)
                    {
                        // Save document
                        if (!string.IsNullOrEmpty(dlg.SafeFileName))
                        {
                            BraretecConfigDBAcessor.Save(G5Dual, dlg.FileName);
                        }
                    }
                }
            }
            else if (V3 != null)
            {
                string strPresDir = AppDomain.CurrentDomain.BaseDirectory + "V3Configs\\";
                if (CreateStorageDirectory(strPresDir))
                {
                    dlg.InitialDirectory = strPresDir;
                    dlg.FileName = "v3Config_" + tbSerial.Text;
                    Nullable<bool> result = dlg.ShowDialog();
                    if (result == true)
                    {
                        // Save document
                        if (!string.IsNullOrEmpty(dlg.SafeFileName))
                        {
                            BraretecConfigDBAcessor.Save(V3, dlg.FileName);
                        }
                    }
                }
            }
            else if (F4 != null)
            {
                string strPresDir = AppDomain.CurrentDomain.BaseDirectory + "F4Configs\\";
                if (CreateStorageDirectory(strPresDir))
                {
                    dlg.InitialDirectory = strPresDir;
                    dlg.FileName = "f4Config_" + tbSerial.Text;
                    Nullable<bool> result = dlg.ShowDialog();
                    if (result == true)
                    {
                        // Save document
                        if (!string.IsNullOrEmpty(dlg.SafeFileName))
                        {
                            BraretecConfigDBAcessor.Save(F4, dlg.FileName);
                        }
                    }
                }
            }
            else
            {
                MessageBox.Show(this, "No instrument configuration loaded!", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Returns true when the folder already exists or was just created. On a creation failure
        /// it warns and returns false, which makes the callers skip their save dialog.
        /// </summary>
        private bool CreateStorageDirectory(string storageDir)
        {
            // Create the default storage directory if it does not exist.
            if (!Directory.Exists(storageDir))
            {
                try
                {
                    Directory.CreateDirectory(storageDir);
                    return true;
                }
                catch (Exception)
                {
                    MessageBox.Show(this, "Could not create storage directory: " + storageDir, "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return false;
                }
            }
            else
                return true;
        }

        /// <summary>
        /// Folder and suggested name come from the selected template, not from any loaded instance.
        /// The name is pre-filled only when tbSerial has text, and the folder is not created here.
        /// </summary>
        private void btnGetStoredCfg_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog dlg =
                new Microsoft.Win32.OpenFileDialog();

            // Set the default values for file extension and file filter.
            dlg.DefaultExt = ".xml";
            dlg.Filter = "Text documents (.xml)|*.xml";

            // Determine the proper template. Can't load a G5 template
            // expecting an OAM2B configuration.
            if (Oam2BTemplate != null)
            {
                string strPresDir = AppDomain.CurrentDomain.BaseDirectory + "OAM2BConfigs\\";
                dlg.InitialDirectory = strPresDir;
                dlg.FileName = tbSerial.Text != string.Empty ? "oam2BConfig_" + tbSerial.Text : string.Empty;
            }
            else if(DCASTemplate != null)
            {
                string strPresDir = AppDomain.CurrentDomain.BaseDirectory + "DCASConfigs\\";
                dlg.InitialDirectory = strPresDir;
                dlg.FileName = tbSerial.Text != string.Empty ? "dCasConfig_" + tbSerial.Text : string.Empty;
            }
            else if (G5Template != null)
            {
                string strG5Dir = AppDomain.CurrentDomain.BaseDirectory + "G5Configs\\";
                dlg.InitialDirectory = strG5Dir;
                dlg.FileName = tbSerial.Text != string.Empty ? "g5Config_" + tbSerial.Text : string.Empty;
            }
            else if(G5DualTemplate != null)
            {
                string strG5DualDir = AppDomain.CurrentDomain.BaseDirectory + "G5DualConfigs\\";
                dlg.InitialDirectory = strG5DualDir;
                dlg.FileName = tbSerial.Text != string.Empty ? "g5DualConfig_" + tbSerial.Text : string.Empty;
            }
            else if (V3Template != null)
            {
                string strDir = AppDomain.CurrentDomain.BaseDirectory + "V3Configs\\";
                dlg.InitialDirectory = strDir;
                dlg.FileName = tbSerial.Text != string.Empty ? "v3Config_" + tbSerial.Text : string.Empty;
            }
            else if (F4Template != null)
            {
                string strDir = AppDomain.CurrentDomain.BaseDirectory + "F4Configs\\";
                dlg.InitialDirectory = strDir;
                dlg.FileName = tbSerial.Text != string.Empty ? "f4Config_" + tbSerial.Text : string.Empty;
            }
            else
            {
                MessageBox.Show("No Device Template Selected!", "Error",
                                    MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            Nullable<bool> result = dlg.ShowDialog();
            // Every instance field is cleared before loading, so a previous configuration is
            // dropped and only the newly loaded one can be written or saved.
            if (result == true)
            {
                G5 = null;
                G5Dual = null;
                Oam2B = null;
                DCAS = null;
                V3 = null;
                F4 = null;
                if (Oam2BTemplate != null)
                {
                    Oam2B = BraretecConfigDBAcessor.Create<BraretecInstrumentEepromModels3.PressureProduct>(
                    BraretecInstrumentType.BraretecDifFPressure, BraretecInstrumentModel.OAM2B, dlg.FileName);
                    txtXMLConfig.Text = "Configuration File: " + dlg.FileName + " loaded and ready.";
                }
                else if (DCASTemplate != null)
                {
                    // DCAS files are read with the same PressureProduct model and OAM2B model
                    // value as Oam2B files.
                    DCAS = BraretecConfigDBAcessor.Create<BraretecInstrumentEepromModels3.PressureProduct>(
                    BraretecInstrumentType.BraretecDifFPressure, BraretecInstrumentModel.OAM2B, dlg.FileName);
                    txtXMLConfig.Text = "Configuration File: " + dlg.FileName + " loaded and ready.";
                }
                else if (G5Template != null)
                {
                    G5 = BraretecConfigDBAcessor.Create<BraretecInstrumentEepromModels1.G5EepromModel>(
                    BraretecInstrumentType.BraretecThermal, BraretecInstrumentModel.G5, dlg.FileName);
                    txtXMLConfig.Text = "Configuration File: " + dlg.FileName + " loaded and ready.";
                }
                else if (G5DualTemplate != null)
                {
                    G5Dual = BraretecConfigDBAcessor.Create<BraretecInstrumentEepromModels2.G5DualProduct>(
                    BraretecInstrumentType.BraretecThermal, BraretecInstrumentModel.G5Dual, dlg.FileName);
                    txtXMLConfig.Text = "Configuration File: " + dlg.FileName + " loaded and ready.";
                }
                else if (V3Template != null)
                {
                    // V3 files use the LanvoTor V3PressureProduct model, the same type that
                    // btnV3Template_Click loads.
                    V3 = BraretecConfigDBAcessor.Create<LanvoTor.V3PressureProduct>(
                    BraretecInstrumentType.BraretecDifFPressure, BraretecInstrumentModel.V3, dlg.FileName);
                    txtXMLConfig.Text = "Configuration File: " + dlg.FileName + " loaded and ready.";
                }
                else if (F4Template != null)
                {
                    F4 = BraretecConfigDBAcessor.Create<BraretecInstrumentEepromModels5.F4PressureProduct>(
                    BraretecInstrumentType.BraretecDifFPressure, BraretecInstrumentModel.F4, dlg.FileName);
                    txtXMLConfig.Text = "Configuration File: " + dlg.FileName + " loaded and ready.";
                }
                else
                {
                    // Reachable only if every template was cleared while the dialog was open,
                    // since the same check above already returned.
                    MessageBox.Show(this, "No instrument template has been selected", "Error",
                                           MessageBoxButton.OK, MessageBoxImage.Hand);
                }
                
            }
        }

        private void btnAbout_Click(object sender, RoutedEventArgs e)
        {
            string strCom = "Version" + Assembly.GetExecutingAssembly().GetName().Version.ToString();
            MessageBox.Show(this, strCom + " All Sensors\nAn instrument configuration tool \nSample Devices Inc., Copyright 2025.", "AMigo Companion",
                MessageBoxButton.OK, MessageBoxImage.Information);
        }

        private void btnGoToInstInfo_Click(object sender, RoutedEventArgs e)
        {
            // Setting SelectedIndex raises SelectionChanged, so mainTabControl_SelectionChanged
            // refreshes the info labels for tab 1, and the product image is refreshed here.
            mainTabControl.SelectedIndex = 1;
            RefreshProductImage();
        }

        private void btnBackToConfTemplate_Click(object sender, RoutedEventArgs e)
        {
            mainTabControl.SelectedIndex = 0;
        }

        private void btnGoToGetInstConf_Click(object sender, RoutedEventArgs e)
        {
            // Going to tab 2 makes the selection handler pre-fill the serial box when it is empty.
            mainTabControl.SelectedIndex = 2;
        }

        private void btnBackToinstInfo_Click(object sender, RoutedEventArgs e)
        {
            mainTabControl.SelectedIndex = 1;
            RefreshProductImage();
        }

        private void btnGoToCfgDownload_Click(object sender, RoutedEventArgs e)
        {
            // Tab 3 is reached only through this button in the shown code; no selection logic runs
            // for it.
            mainTabControl.SelectedIndex = 3;
        }

        private void btnBackToConfInfo_Click(object sender, RoutedEventArgs e)
        {
            mainTabControl.SelectedIndex = 0;
        }

        /// <summary>
        /// Get the firmware string based on what the current loaded template is.
        /// Used in the URI for getting firmware.
        /// </summary>
        /// <returns>The type of firmware that goes with our selected template.</returns>
        private string GetFirmwareType()
        {
            // The type names both the cloud firmware path and the local firmware folder. Its order
            // differs from RefreshProductImage, V3 comes before DCAS, F4 maps to "FAN4", and an
            // empty string means no template is selected.
            string firmwareType;
            if (G5Template != null)
            {
                firmwareType = "G5";
            }
            else if (G5DualTemplate != null)
            {
                firmwareType = "G5Dual";
            }
            else if (Oam2BTemplate != null)
            {
                firmwareType = "OAM2B";
            }
            else if (V3Template != null)
            {
                firmwareType = "V3";
            }
            else if (DCASTemplate != null)
            {
                firmwareType = "DCAS";
            }
            else if (F4Template != null)
            {
                firmwareType = "FAN4";
            }
            else
            {
                firmwareType = string.Empty;
            }
            return firmwareType;
        }

        private async void btnDownloadFromAMigo_Click(object sender, RoutedEventArgs e)
        {
            string firmwareType = GetFirmwareType();
            // Stops before any request when no template is selected, because the type is part of
            // the request path.
            if(firmwareType == string.Empty)
            {
                MessageBox.Show("No Instrument Template Selected!", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            try
            {
                // The firmware is requested by type relative to the client's base address, and the
                // body is read as raw bytes.
                HttpResponseMessage response = await httpClient.GetAsync("/api/FirmwareDownload/GetFirmware/" + firmwareType);
                if(response.IsSuccessStatusCode)
                {
                    byte[] byteArrayResponse = await response.Content.ReadAsByteArrayAsync();
                    try
                    {
                        // CreateDirectory returns the existing folder when it is already there, so
                        // no separate existence check is needed.
                        DirectoryInfo storageDirectory = Directory.CreateDirectory(Directory.GetCurrentDirectory() + "\\" + firmwareType);
                        string firmwareFile = storageDirectory.FullName + "\\" + firmwareType + "Firmware.hex";
                        if (File.Exists(firmwareFile))
                        {
                            // Deleting first means OpenOrCreate always starts from an empty file,
                            // so no bytes from a longer previous file remain after the new data.
                            File.Delete(firmwareFile);
                        }

                        using (BinaryWriter bw = new BinaryWriter(File.Open(firmwareFile, FileMode.OpenOrCreate)))
                        {
                            bw.Write(byteArrayResponse);
                        }

                        // Putting the path into txtHexFile lets the firmware download button use
                        // this file without browsing for it.
                        txtHexFile.Text = firmwareFile;
                    }
                    catch(Exception ex)
                    {
                        MessageBox.Show(this, "Error creating the firmware file on " + Directory.GetCurrentDirectory() + firmwareType, "Error",
                        MessageBoxButton.OK, MessageBoxImage.Hand);
                        return;
                    }

                    MessageBox.Show(this, txtHexFile.Text + " ready for download to instrument. \n\t Press Go to download.", "Info",
                        MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else
                {
                    // A non-success status is reported as this firmware not being available.
                    MessageBox.Show(this, "This firmware is not currently available for download\n from the AMigo Cloud", "Error",
                    MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
            catch (Exception ex)
            {            
                // Covers request failures such as no network connection; only the top-level
                // exception message is shown.
                MessageBox.Show(this, ex.Message + "\n Check Internet for Connection to AMigo", "Error",
                                        MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }
        #endregion

        private void btnV3Template_Click(object sender, RoutedEventArgs e)
        {
            string strCurrentDir = Directory.GetCurrentDirectory();
            // V3 has its own template file, loaded with the LanvoTor model and the V3 model value.
            string strFileName = "\\V3eepromAPI.xml";
            if (File.Exists(strCurrentDir + strFileName))
            {
                tbLoadedTemplate.Text = "Loaded Template: " + strCurrentDir + strFileName;
                V3Template = BraretecConfigDBAcessor.Create<LanvoTor.V3PressureProduct>(
                    BraretecInstrumentType.BraretecDifFPressure, BraretecInstrumentModel.V3, strCurrentDir + strFileName);
                G5DualTemplate = null;
                G5Template = null;
                Oam2BTemplate = null;
                DCASTemplate = null;
                RefreshProductImage();
            }
            else
            {
                MessageBox.Show(this, "V3 template missing!\n Reinstall AMigo Companion", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        private void btnDCASTemplate_Click(object sender, RoutedEventArgs e)
        {
            // Expect the xml template to exist, load it on successful file existence.
            string strCurrentDir = Directory.GetCurrentDirectory();
            string strFileName = "\\eepromAPI.xml";
            if (File.Exists(strCurrentDir + strFileName))
            {
                tbLoadedTemplate.Text = "Loaded Template: " + strCurrentDir + strFileName;
                // Loads the same file and model as the OAM2B button but stores it as the DCAS
                // template, which selects the DCAS folders, firmware type and mapping.
                DCASTemplate = BraretecConfigDBAcessor.Create<BraretecInstrumentEepromModels3.PressureProduct>(
                    BraretecInstrumentType.BraretecDifFPressure, BraretecInstrumentModel.OAM2B, strCurrentDir + strFileName);
                Oam2BTemplate = null;
                G5DualTemplate = null;
                G5Template = null;
                V3Template = null;

                RefreshProductImage();
            }
            else
            {
                MessageBox.Show(this, "DCAS template missing!\n Reinstall AMigo Companion", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        private void btnFan4Template_Click(object sender, RoutedEventArgs e)
        {
            // Expect the xml template to exist, load it on successful file existence.
            string strCurrentDir = Directory.GetCurrentDirectory();
            string strFileName = "\\F4eepromAPI.xml";
            if (File.Exists(strCurrentDir + strFileName))
            {
                tbLoadedTemplate.Text = "Loaded Template: " + strCurrentDir + strFileName;
                // Loads the F4 template and clears all five other template fields before updating
                // the image.
                F4Template = BraretecConfigDBAcessor.Create<BraretecInstrumentEepromModels5.F4PressureProduct>(
                    BraretecInstrumentType.BraretecDifFPressure, BraretecInstrumentModel.F4, strCurrentDir + strFileName);
                G5DualTemplate = null;
                G5Template = null;
                Oam2BTemplate = null;
                DCASTemplate = null;
                V3Template = null;
                RefreshProductImage();
            }
            else
            {
                MessageBox.Show(this, "F4 template missing!\n Reinstall AMigo Companion", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }
    }
}
