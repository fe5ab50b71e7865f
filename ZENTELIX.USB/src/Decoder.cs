/*
 * Unframes a byte stream in which END closes a frame and ESC introduces a translated byte. Each
 * byte moves a small state machine: ESC sets a flag so the next byte is translated, END closes the
 * collected frame, and every other byte is appended. The collected bytes and the flag are fields,
 * so they outlast each call.
 */
using System;
using System.Collections.Generic;

namespace ZENTELIX.USB
{
    /// <summary>
    /// Reverses the framing done by Encoder. A frame may arrive over several Decode calls; each
    /// non-empty frame raises DecodeCompleted with the timestamp of the call that ended it.
    /// </summary>
    internal sealed class Decoder
    {
        private const byte END = 0xc0;
        private const byte ESC = 0xdb;
        private const byte ESC_END = 0xdc;
        private const byte ESC_ESC = 0xdd;

        private readonly List<byte> frame = new List<byte>();

        /// <summary>
        /// True when the last byte seen was ESC, which may have been the final byte of the previous
        /// chunk.
        /// </summary>
        private bool escaped;

        public event EventHandler<DecodeCompleteEventArgs> DecodeCompleted;

        public void Decode(DateTime timestamp, byte[] data)
        {
            foreach (byte b in data)
            {
                if (this.escaped)
                {
                    this.escaped = false;
                    // ESC_END becomes END and ESC_ESC becomes ESC, so DB DC decodes to C0; any
                    // other byte after ESC is kept as it is.
                    this.frame.Add(b == ESC_END ? END : b == ESC_ESC ? ESC : b);
                }
                else if (b == ESC)
                {
                    this.escaped = true;
                }
                else if (b == END)
                {
                    // Back-to-back END bytes, or an END before any data, raise no event because
                    // the frame is empty.
                    if (this.frame.Count > 0)
                    {
                        // The frame is copied and cleared before the event, so each handler gets
                        // its own array and the list is ready for the next frame.
                        byte[] result = this.frame.ToArray();
                        this.frame.Clear();
                        this.OnDecodeCompleted(new DecodeCompleteEventArgs(result, timestamp));
                    }
                }
                else
                {
                    this.frame.Add(b);
                }
            }
        }

        private void OnDecodeCompleted(DecodeCompleteEventArgs e)
        {
            // Handlers run synchronously on the thread that called Decode.
            EventHandler<DecodeCompleteEventArgs> handler = this.DecodeCompleted;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }

    internal sealed class DecodeCompleteEventArgs : EventArgs
    {
        public DecodeCompleteEventArgs(byte[] data, DateTime timestamp)
        {
            this.Data = data;
            this.Timestamp = timestamp;
        }

        public byte[] Data
        {
            get;
            private set;
        }

        public DateTime Timestamp
        {
            get;
            private set;
        }
    }
}
