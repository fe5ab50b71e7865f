/*
 * Byte-wise stream cipher over a rolling key: each byte is combined with the current key byte and
 * a running sum of key bytes. A CryptographyContext holds the key position and sum. Passing the
 * same context across calls continues the keystream, so chunks must be processed in order. The
 * SecurityKey overloads start a fresh context on every call. Decrypt undoes Encrypt only when both
 * start from the same Index and Sum.
 */
using System;
using System.Linq;
using ZENTELIX.USB;

namespace ZENTELIX.USB.Security {
    internal static class Cryptography {
        public static byte[] Encrypt(SecurityKey key, byte[] data, int offset, int count) {
            return Encrypt(new CryptographyContext(key), data, offset, count);
        }

        public static byte[] Encrypt(CryptographyContext context, byte[] data, int offset, int count) {
            byte[] d = new byte[count];

            for (int x = 0; x < count; x++) {
                // Sum is updated before the byte is used, so even the first byte is offset by its
                // key byte; only its low 8 bits matter, because the result is cast to byte.
                context.Sum += context.Key.Values[context.Index];
                d[x] = (byte)(((byte)(data[offset + x] - context.Sum)) ^ (context.Key.Values[context.Index]));

                context.Index++;
                // Index wraps at Key.Size, so the key repeats every Size bytes.
                context.Index %= context.Key.Size;
            }

            return d;
        }

        public static byte[] Decrypt(SecurityKey key, byte[] data, int offset, int count) {
            return Decrypt(new CryptographyContext(key), data, offset, count);
        }

        public static byte[] Decrypt(CryptographyContext context, byte[] data, int offset, int count) {
            byte[] d = new byte[count];

            for (int x = 0; x < count; x++) {
                context.Sum += context.Key.Values[context.Index];
                // With key byte 5, Sum 0 and cipher byte 251: Sum becomes 5, 251 XOR 5 gives 254,
                // and 254 + 5 wraps to 3. Encrypt turned plain 3 into 251 with the same key byte
                // and sum.
                d[x] = (byte)(((byte)(data[offset + x] ^ (context.Key.Values[context.Index]))) + context.Sum);

                context.Index++;
                context.Index %= context.Key.Size;
            }

            return d;
        }
    }

    internal sealed class CryptographyContext {
        public int Index { get; set; }
        public uint Sum { get; set; }
        public SecurityKey Key { get; private set; }

        public CryptographyContext(SecurityKey key) {
            this.Key = key;
            this.Sum = 0;
        }

        /// <summary>
        /// Rewinds the keystream so the same context can encrypt or decrypt a new stream from the
        /// key's start.
        /// </summary>
        public void Reset() {
            this.Index = 0;
            this.Sum = 0;
        }
    }
}
