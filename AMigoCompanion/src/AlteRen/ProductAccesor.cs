/*
 * Drives whole-EEPROM transfers over a USBPortEx link and converts between the bytes and a model
 * through EepromToModel. All state is static and shared: the byte buffer, the reported size, the
 * connection string and the two wait handles, and every transfer overwrites them. A read asks for
 * target size and version, then pulls 100-byte pages, each response requesting the next, until the
 * last section releases readSemaphore. A write serializes the model into the buffer and asks for
 * the target size. The size handler then writes every page, commits and sets writeSemaphore.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Threading;
using ZENTELIX.USB;
using BraretecInstrumentEepromModels1;
using BraretecInstrumentEepromModels2;
using BraretecInstrumentEepromModels3;
using LanvoTor;
using BraretecInstrumentEepromModels5;
namespace AlteRen
{
    /// <summary>
    /// Product Accessor reroutes to the correct serializer to convert EEprom bytes to the Model
    /// class as defined in  BraretecInstrumentEepromModels*
    /// </summary>
    /// <typeparam name="T">Eeprop configuration Model</typeparam>
    public static class ProductAccesor <T>
    {
        static ZENTELIX.USB.USBPortEx usbPort;
        /// <summary>
        /// The size the device reports, in bytes, set by the size response handlers and compared
        /// with the byte count on both read and write. It is zero until the first answer arrives.
        /// </summary>
        static int eePromReportedSize = 0;
        const int PageSize = 100;
        static bool IsInitialized = false;
        static string usbConnection = "";
        static ushort xmlVersion;
        static ushort eepromVersion;
        /// <summary>
        /// Cleared by any nonzero write status or by a failure during writing; read after
        /// writeSemaphore is signalled to pick the return value.
        /// </summary>
        static bool isDownloadOK = true;
        /// <summary>
        /// During a read it is filled page by page; during a write it is replaced by the serialized
        /// model and consumed page by page.
        /// </summary>
        static List<byte> EEPromList = new List<byte>();
        private static object objectToReturn;

        static AutoResetEvent readSemaphore = new AutoResetEvent(false);

        /// <summary>
        /// Manual-reset, so it stays signalled until WriteFullEEprom resets it after a successful
        /// wait.
        /// </summary>
        static ManualResetEvent writeSemaphore = new ManualResetEvent(false);

        public static event EventHandler<PercentDownloadCompleteEventArgs> PercentCompleteEvent; 
        public static event EventHandler<TransmissionFailureEventArgs> TrasmissionFailedEvent;
        public static event EventHandler<EEPROMReadEventArgs<T>> EEPROMReadCompleteEvent;
        public static event EventHandler<EEPROMWriteEventArgs> EEPROMWriteCompleteEvent;

        /// <summary>
        /// link to the instrument
        /// </summary>
        public static ZENTELIX.USB.USBPortEx UsbPort
        {
            get { return usbPort; }
            set { usbPort = value; }
        }

        /// <summary>
        /// Read the full Eeprom contents and return the Instrument Data
        /// </summary>
        /// <param name="port"></param>
        /// <param name="connection"></param>
        /// <returns>Configuration model of data</returns>
        public static U ReadFullEeprom<U>(ref ZENTELIX.USB.USBPortEx port, string connection) where U:class
        {
            // Clears the shared state, attaches handlers and requests the first page. The rest of
            // the read runs in port_ReceivedReadEEPROMResponse, while the caller blocks up to 5
            // seconds for the whole EEPROM.
            objectToReturn = null;
            EEPromList.Clear();
            UsbPort = port;
            usbConnection = connection;
            readSemaphore.Reset();
            Initialize();
            UsbPort.ReadEEPROM(usbConnection, ReadEEPROM.ReadEEPROMEnumeration, PageSize);
            // On timeout the method returns objectToReturn, which was set to null above. This
            // includes a size mismatch, which raised TrasmissionFailedEvent instead of releasing
            // the wait.
            if (readSemaphore.WaitOne(5000))
            {
                // The collected bytes go to the EepromToModel branch for U, and a null result
                // means they did not deserialize as U. A U outside the five models throws
                // ArgumentException, but only after a completed read.
                if (typeof(U) == typeof(PressureProduct))
                {
                    EepromToModel<PressureProduct> ret = new EepromToModel<PressureProduct>();
                    return ret.GetInstrumentData<PressureProduct>(EEPromList) as U;
                }
                if (typeof(U) == typeof(G5EepromModel))
                {
                    EepromToModel<G5EepromModel> ret = new EepromToModel<G5EepromModel>();
                    return ret.GetInstrumentData<G5EepromModel>(EEPromList) as U;
                }
                if (typeof(U) == typeof(G5DualProduct))
                {
                    EepromToModel<G5DualProduct> ret = new EepromToModel<G5DualProduct>();
                    return ret.GetInstrumentData<G5DualProduct>(EEPromList) as U;
                }
                if (typeof(U) == typeof(V3PressureProduct))
                {
                    EepromToModel<V3PressureProduct> ret = new EepromToModel<V3PressureProduct>();
                    return ret.GetInstrumentData<V3PressureProduct>(EEPromList) as U;
                }
                if (typeof(U) == typeof(F4PressureProduct))
                {
                    EepromToModel<F4PressureProduct> ret = new EepromToModel<F4PressureProduct>();
                    return ret.GetInstrumentData<F4PressureProduct>(EEPromList) as U;
                }
                throw new ArgumentException("This product template is not supported at this time", "T");
            }
            else
            {
                return (U)objectToReturn;
            }
        }

        /// <summary>
        /// Removes each response handler before adding it, so it is attached once. The size,
        /// version and read handlers detach themselves when done, which is why they are attached
        /// again on every read. It then asks for target size and version, whose answers fill
        /// eePromReportedSize and eepromVersion.
        /// </summary>
        static void Initialize()
        {
            if (! IsInitialized)
            {
                UsbPort.ReceivedReadEEPROMResponse -= new EventHandler<ReadEEPROMEventArgs>(port_ReceivedReadEEPROMResponse);
                UsbPort.ReceivedReadEEPROMResponse += new EventHandler<ReadEEPROMEventArgs>(port_ReceivedReadEEPROMResponse);
                UsbPort.ReceivedEEPROMVersionNumberResponse -= new EventHandler<EEPROMVersionNumberEventArgs>(port_ReceivedEEPROMVersionNumberResponse);
                UsbPort.ReceivedEEPROMVersionNumberResponse += new EventHandler<EEPROMVersionNumberEventArgs>(port_ReceivedEEPROMVersionNumberResponse);
                UsbPort.ReceivedEEPROMTargetSizeResponse -= new EventHandler<EEPROMTargetSizeEventArgs>(port_ReceivedEEPROMTargetSizeResponse);
                UsbPort.ReceivedEEPROMTargetSizeResponse += new EventHandler<EEPROMTargetSizeEventArgs>(port_ReceivedEEPROMTargetSizeResponse);
            }
            usbPort.EEPROMTargetSize(usbConnection, EEPROMSizeEnum.RequestEEPROMTargetSize, PageSize);
            usbPort.EEPROMVersionNumber(usbConnection, EEPROMVersionRequest.EEPROMVersionRequestEnum, PageSize);
        }

        /// <summary>
        /// Runs once per page received. Each page is appended before the last-section flag is
        /// checked, so the final page counts toward the total. Any page that is not the last
        /// reports progress and requests the next page, which keeps the read going until
        /// EEPROMLastSection is 1.
        /// </summary>
        private static void port_ReceivedReadEEPROMResponse(object sender, ReadEEPROMEventArgs e)
        {
             EEPromList.AddRange(e.EEPROMData);
             Console.WriteLine(EEPromList.Count.ToString());
            try
            {
                if (e.EEPROMLastSection != 1)
                {
                        PercentDownloadCompleteEventArgs percentArgs = new PercentDownloadCompleteEventArgs();
                        percentArgs.percent = CalculateProgress();
                        OnProgressChanged(percentArgs);
                        UsbPort.ReadEEPROM(usbConnection, ReadEEPROM.ReadEEPROMEnumeration, PageSize);
                }
                else
                {


                    // With a reported size of 1200 and 1100 bytes received, the failure event is
                    // raised and readSemaphore stays unset, so the waiting reader times out and
                    // gets null.
                    if (eePromReportedSize != EEPromList.Count)
                    {
                        string message = string.Format("Data transmission failure.  Meant to get {0} bytes, received {1} bytes",
                            eePromReportedSize.ToString(), EEPromList.Count.ToString());
                        if(TrasmissionFailedEvent != null)
                        {
                            TransmissionFailureEventArgs errArg = new TransmissionFailureEventArgs();
                            errArg.message = message;
                            TrasmissionFailedEvent(sender, errArg);
                        }
                    }
                    else
                    {
                        PercentDownloadCompleteEventArgs percentArgs = new PercentDownloadCompleteEventArgs();
                        percentArgs.percent = CalculateProgress();
                        OnProgressChanged(percentArgs);

                        
                        // Detaching before releasing the reader means later responses no longer
                        // add to EEPromList; Initialize attaches it again on the next read.
                        UsbPort.ReceivedReadEEPROMResponse -= new EventHandler<ReadEEPROMEventArgs>(port_ReceivedReadEEPROMResponse);
                        readSemaphore.Set();
                    }

                }
            }
            catch
            {
                // An exception while reporting progress or requesting the next page is reported as
                // a dropped connection. The reader is not released and times out.
                if (TrasmissionFailedEvent != null)
                {
                    TransmissionFailureEventArgs errArg = new TransmissionFailureEventArgs();
                    errArg.message = "Connection dropped!";
                    TrasmissionFailedEvent(sender, errArg);
                }
            }

        }

        /// <summary>
        /// This handler and the size handler below each store one answer and then detach, so only
        /// the first response after Initialize is used.
        /// </summary>
        private static void port_ReceivedEEPROMVersionNumberResponse(object sender, EEPROMVersionNumberEventArgs e)
        {
            eepromVersion = e.EEPROMVersionResponse;
            UsbPort.ReceivedEEPROMVersionNumberResponse -= new EventHandler<EEPROMVersionNumberEventArgs>(port_ReceivedEEPROMVersionNumberResponse);
        }

        private static void port_ReceivedEEPROMTargetSizeResponse(object sender, EEPROMTargetSizeEventArgs e)
        {
            eePromReportedSize = e.EEPROMSize;
            UsbPort.ReceivedEEPROMTargetSizeResponse -= new EventHandler<EEPROMTargetSizeEventArgs>(port_ReceivedEEPROMTargetSizeResponse);
        }
        private static void OnEEPROMReadCompleteEvent(EEPROMReadEventArgs<T> e)
        {
            if (EEPROMReadCompleteEvent != null) EEPROMReadCompleteEvent(null, e);
            
        }

        /// <summary>
        /// Casts the worker's Result to T and raises EEPROMReadCompleteEvent with a null sender; a
        /// Result of another type throws InvalidCastException.
        /// </summary>
        private static void InstrumentDataLoaderThread_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            OnEEPROMReadCompleteEvent(new EEPROMReadEventArgs<T>() { InstrumentDataRead = (T)e.Result});
        }

        /// <summary>
        /// Percent of the reported size received so far, using integer division: 300 of 1200 bytes
        /// gives 25. Returns 0 while the size is still unknown, which avoids dividing by zero.
        /// </summary>
        private static int CalculateProgress()
        {
            if (eePromReportedSize == 0)
            {
                return 0;
            }
            return (EEPromList.Count * 100) / eePromReportedSize;
        }
        private static void OnProgressChanged(PercentDownloadCompleteEventArgs e)
        {
            // Subscribers receive the model Type as sender.
            if (PercentCompleteEvent != null) PercentCompleteEvent(typeof(T), e);
        }

        /// <summary>
        /// Write Instrument Data(T) to the Eeprom
        /// </summary>
        /// <param name="port"></param>
        /// <param name="connection"></param>
        /// <param name="data"></param>
        /// <returns>number of bytes writeen to the Eeprom</returns>
        public static int WriteFullEEprom<U>(ref ZENTELIX.USB.USBPortEx port, string connection, U data) where U:class
        {
            UsbPort = port;
            usbConnection = connection;
            EepromToModel<U> serializer = new EepromToModel<U>();
            // Serialization writes straight into the shared EEPromList through the out argument.
            // When it fails, nothing is sent and 0 is returned.
            if(! serializer.SetInstrumentData<U>(data, out EEPromList))
            {
                return 0;
            }

            // The write itself runs in WriteReceivedEEPROMTargetSizeResponse once the device
            // answers the size request.
            UsbPort.ReceivedEEPROMTargetSizeResponse -= new EventHandler<EEPROMTargetSizeEventArgs>(WriteReceivedEEPROMTargetSizeResponse);
            UsbPort.ReceivedEEPROMTargetSizeResponse += new EventHandler<EEPROMTargetSizeEventArgs>(WriteReceivedEEPROMTargetSizeResponse);
            try
            {
                UsbPort.EEPROMTargetSize(usbConnection, EEPROMSizeEnum.RequestEEPROMTargetSize, PageSize);
                // Waits up to 50 seconds for WriteToEeprom to signal success or failure. A timeout
                // throws, is caught below, raises TrasmissionFailedEvent and returns 0.
                if (writeSemaphore.WaitOne(50000))
                {
                    if (EEPROMWriteCompleteEvent != null && isDownloadOK) EEPROMWriteCompleteEvent(UsbPort, new EEPROMWriteEventArgs() { BytesWritten = (uint)eePromReportedSize });
                    writeSemaphore.Reset();
                }
                else
                {
                    throw new Exception("Timed out");
                }

                // On success the returned count is the device-reported size, which WriteToEeprom
                // has already checked against the host byte count.
                return isDownloadOK ? eePromReportedSize : 0;
            }
            catch (Exception ex)
            {
                if (TrasmissionFailedEvent != null) TrasmissionFailedEvent(UsbPort, new TransmissionFailureEventArgs() { message = "Write operation failed: " + ex.Message });
                return 0;
            }

        }
        /// <summary>
        /// Handles the size answer for a write. It detaches itself so later size answers start no
        /// other write, records the size, waits 2 seconds and then performs the whole page write on
        /// this callback.
        /// </summary>
        public static void WriteReceivedEEPROMTargetSizeResponse(object sender, EEPROMTargetSizeEventArgs e)
        {
            try
            {
                UsbPort.ReceivedEEPROMTargetSizeResponse -= new EventHandler<EEPROMTargetSizeEventArgs>(WriteReceivedEEPROMTargetSizeResponse);
                eePromReportedSize = e.EEPROMSize;
                Thread.Sleep(2000);
                WriteToEeprom(sender);
            }
            catch (Exception ex)
            {
                if (TrasmissionFailedEvent != null) TrasmissionFailedEvent(sender, new TransmissionFailureEventArgs() { message = "Write operation failed: " + ex.Message });
            }
        }

        /// <summary>
        /// Sends EEPromList in 100-byte pages, removing each page as it goes, so the buffer is
        /// empty afterwards; 250 bytes go out as pages 0, 1 and 2 of 100, 100 and 50 bytes.
        /// Progress counts full pages, so 200 bytes report 50 then 100. Commit happens only when no
        /// page was rejected and the device size equals the host byte count. Every other outcome
        /// throws into the catch, which clears isDownloadOK, raises the failure event and still
        /// sets writeSemaphore so the waiting writer returns.
        /// </summary>
        static void WriteToEeprom(object sender)
        {
            byte index = 0;
            byte[] writeData;
            int hostDataSize = EEPromList.Count;
            int downloadPercentComplete = 0;
            // Reset at the start so a failure in an earlier write does not fail this one.
            isDownloadOK = true;

            try
            {
                UsbPort.ReceivedWriteEEPromResponse -= new EventHandler<WriteEEPromEventArgs>(Port_ReceivedWriteEEPromResponse);
                UsbPort.ReceivedWriteEEPromResponse += new EventHandler<WriteEEPromEventArgs>(Port_ReceivedWriteEEPromResponse);
                
                while (EEPromList.Count > 0)
                {
                    if (EEPromList.Count >= PageSize)
                    {
                        writeData = new byte[PageSize];
                        EEPromList.CopyTo(0, writeData, 0, PageSize);
                        EEPromList.RemoveRange(0, PageSize);
                    }
                    else
                    {
                        writeData = new byte[EEPromList.Count];
                        EEPromList.CopyTo(writeData);
                        EEPromList.RemoveRange(0, EEPromList.Count);
                    }
                    UsbPort.WriteEEProm(usbConnection, (ushort)writeData.Length, index, writeData, 5000);
                    index++;

                    downloadPercentComplete = (int)(((float)(index * PageSize) / hostDataSize) * 100f);
                    Console.WriteLine("Percent complete in Acccesor{0:D}", downloadPercentComplete);
                    if (PercentCompleteEvent != null) PercentCompleteEvent(sender, new PercentDownloadCompleteEventArgs() { percent = downloadPercentComplete });
                }
                if (isDownloadOK)
                {
                    if (eePromReportedSize == hostDataSize)
                    {
                        UsbPort.CommitToEEPROM(usbConnection, WriteEEProm.Success);
                        writeSemaphore.Set();
                    }
                    else
                    {
                        throw new ArgumentException("EEPROM size Mismatch: Device: " + eePromReportedSize.ToString() + " Host Data: " + hostDataSize.ToString());
                    }
                }
                else
                {
                    throw new ArgumentException("Error from Target");
                }

            }
            catch (Exception ex)
            {
                isDownloadOK = false;
                if (TrasmissionFailedEvent != null) TrasmissionFailedEvent(UsbPort, new TransmissionFailureEventArgs() { message = "Write operation failed: " + ex.Message });
                writeSemaphore.Set();
            }

            
            
        }


        /// <summary>
        /// Any nonzero status marks the write as failed. The loop keeps sending, and the check
        /// after it refuses to commit.
        /// </summary>
        public static void Port_ReceivedWriteEEPromResponse(object sender, WriteEEPromEventArgs e)
        {
            if (e.WriteStatus != 0)
            {
                isDownloadOK = false;
            }
        }

    }
}
