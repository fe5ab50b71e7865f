/*
 * Four EventArgs payloads: a download percentage, a failure message, a generically typed EEPROM
 * read result and a count of bytes written.
 */
using System;

namespace AlteRen
{
    public class PercentDownloadCompleteEventArgs : EventArgs
    {
        public int percent;
    }

    public class TransmissionFailureEventArgs : EventArgs
    {
        public string message;
    }

    public class EEPROMReadEventArgs<T> : EventArgs
    {
        public T InstrumentDataRead;
    }

    public class EEPROMWriteEventArgs : EventArgs
    {
        public uint BytesWritten;
    }
}
