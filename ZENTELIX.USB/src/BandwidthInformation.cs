/*
 * Holds one second's received and transmitted byte and message counts, as produced by
 * DeviceBandwidthCalculator on each timer tick.
 */
namespace ZENTELIX.USB
{
    public sealed class BandwidthInformation
    {
        public int RxBytesPerSecond
        {
            get;
            set;
        }

        public int TxBytesPerSecond
        {
            get;
            set;
        }

        public int RxMessagesPerSecond
        {
            get;
            set;
        }

        public int TxMessagesPerSecond
        {
            get;
            set;
        }
    }
}
