using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace ZENTELIX.USB
{
    /// <summary>
    /// Collects one message for each awaited ID. An ID listed twice collects two messages.
    /// </summary>
    internal sealed class Listener
    {
        private readonly List<int> awaited;

        private readonly List<USBMessage> messages = new List<USBMessage>();

        public Listener(int[] ids)
        {
            this.awaited = new List<int>(ids);
        }

        public void Process(USBMessage message)
        {
            lock (this.messages)
            {
                if (this.awaited.Remove(message.ID))
                {
                    this.messages.Add(message);
                    Monitor.PulseAll(this.messages);
                }
            }
        }

        /// <summary>
        /// Returns when every awaited message has arrived or the timeout in milliseconds has
        /// passed, with the messages collected so far in their order of arrival.
        /// </summary>
        public USBMessage[] Wait(int timeout)
        {
            Stopwatch watch = Stopwatch.StartNew();

            lock (this.messages)
            {
                while (this.awaited.Count > 0)
                {
                    int remaining = timeout - (int)watch.ElapsedMilliseconds;
                    if (remaining <= 0)
                    {
                        break;
                    }
                    Monitor.Wait(this.messages, remaining);
                }

                return this.messages.ToArray();
            }
        }
    }
}
