using System.IO;
using System.Linq;
using Xunit;
using ZENTELIX.USB.Security;

namespace AMigoCompanion.Tests
{
    public class FileCryptographyTests
    {
        /// <summary>
        /// The last two rows hold empty lines, so a round trip must keep blank lines where they
        /// were.
        /// </summary>
        [Theory]
        [InlineData(".hex", new[] { ":020000040001F9", ":10200000000102030405060708090A0B0C0D0E0F58", ":08201000C0DBFF000102030424", ":00000001FF" })]
        [InlineData(".s19", new[] { "S0060000686472BB", "S10D100000010203040506070809B5", "S30800008000AABBCC46", "S9030000FC" })]
        [InlineData(".bin", new[] { "binary image", "\u00c0\u00db\u00ff" })]
        [InlineData(".hex", new[] { ":10200000000102030405060708090A0B0C0D0E0F58", "", ":00000001FF" })]
        [InlineData(".s19", new[] { "S10D100000010203040506070809B5", "", "S9030000FC" })]
        public void EncryptThenDecryptGivesBackTheOriginal(string extension, string[] lines)
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            string original = Path.Combine(folder, "firmware" + extension);
            string key = Path.Combine(folder, "key.xml");
            File.WriteAllLines(original, lines);
            SecurityKey.NewRandom().Save(key);

            string encrypted = FileCryptography.ProcessFile(original, key, CryptographyOperation.Encrypt);
            string decrypted = FileCryptography.ProcessFile(encrypted, key, CryptographyOperation.Decrypt);

            // Bytes must differ after encryption; the decrypted file is compared by lines, so line
            // endings are not compared.
            Assert.NotEqual(File.ReadAllBytes(original), File.ReadAllBytes(encrypted));
            Assert.Equal(File.ReadAllLines(original), File.ReadAllLines(decrypted));
            Directory.Delete(folder, true);
        }

        [Fact]
        public void EncryptAndDecryptTakeTheirBytesFromTheOffset()
        {
            SecurityKey key = SecurityKey.NewRandom();
            byte[] data = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };

            // Encrypts only the six bytes from offset 4, that is the values 5 to 10.
            byte[] encrypted = Cryptography.Encrypt(key, data, 4, 6);
            // Two leading zero bytes put the ciphertext at offset 2, so Decrypt must honour its
            // offset too.
            byte[] decrypted = Cryptography.Decrypt(key, new byte[] { 0, 0 }.Concat(encrypted).ToArray(), 2, 6);

            Assert.Equal(Cryptography.Encrypt(key, data.Skip(4).ToArray(), 0, 6), encrypted);
            Assert.Equal(data.Skip(4), decrypted);
        }
    }
}
