/*
 * Turns count updates arriving from several threads into per-second rates. The Add methods and the
 * timer callback share one lock, so a tick captures and resets all four counters as a unit and no
 * addition falls between the capture and the reset. Callers read the last completed second through
 * GetCurrent.
 */
using System;
using System.Threading;

namespace ZENTELIX.USB
{
    /// <summary>
    /// Counts the bytes and messages received and transmitted; once a second the counts become
    /// the current bandwidth and start again from zero.
    /// </summary>
    internal sealed class DeviceBandwidthCalculator : IDisposable
    {
        private readonly object syncRoot = new object();

        private Timer timer;

        private int rxBytes;

        private int txBytes;

        private int rxMessages;

        private int txMessages;

        /// <summary>
        /// Starts all zero, so GetCurrent returns zeros until the first tick, one second after
        /// construction.
        /// </summary>
        private BandwidthInformation current = new BandwidthInformation();

        public DeviceBandwidthCalculator()
        {
            // The first callback comes after 1000 ms and then every 1000 ms, on a thread-pool
            // thread.
            this.timer = new Timer(this.TimerCallback, null, 1000, 1000);
        }

        public void Dispose()
        {
            // After disposal no more ticks run, so the current value stays frozen while the Add
            // methods keep accumulating.
            if (this.timer != null)
            {
                this.timer.Dispose();
                this.timer = null;
            }
        }

        public void AddRxByteCount(int count)
        {
            lock (this.syncRoot)
            {
                this.rxBytes += count;
            }
        }

        public void AddTxByteCount(int count)
        {
            lock (this.syncRoot)
            {
                this.txBytes += count;
            }
        }

        public void AddRxMessageCount(int count)
        {
            lock (this.syncRoot)
            {
                this.rxMessages += count;
            }
        }

        public void AddTxMessageCount(int count)
        {
            lock (this.syncRoot)
            {
                this.txMessages += count;
            }
        }

        public BandwidthInformation GetCurrent()
        {
            lock (this.syncRoot)
            {
                return this.current;
            }
        }

        private void TimerCallback(object state)
        {
            lock (this.syncRoot)
            {
                // A new object replaces the old one rather than being updated, so a value already
                // returned is not changed by later ticks.
                this.current = new BandwidthInformation
                {
                    RxBytesPerSecond = this.rxBytes,
                    TxBytesPerSecond = this.txBytes,
                    RxMessagesPerSecond = this.rxMessages,
                    TxMessagesPerSecond = this.txMessages
                };

                this.rxBytes = 0;
                this.txBytes = 0;
                this.rxMessages = 0;
                this.txMessages = 0;
            }
        }
    }
}
