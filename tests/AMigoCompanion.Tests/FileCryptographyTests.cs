using System.IO;
using Xunit;
using ZENTELIX.USB.Security;

namespace AMigoCompanion.Tests
{
    public class FileCryptographyTests
    {
        [Theory]
        [InlineData(".hex", new[] { ":020000040001F9", ":10200000000102030405060708090A0B0C0D0E0F58", ":08201000C0DBFF000102030424", ":00000001FF" })]
        [InlineData(".s19", new[] { "S0060000686472BB", "S10D100000010203040506070809B5", "S30800008000AABBCC46", "S9030000FC" })]
        [InlineData(".bin", new[] { "binary image", "\u00c0\u00db\u00ff" })]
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

            Assert.NotEqual(File.ReadAllBytes(original), File.ReadAllBytes(encrypted));
            Assert.Equal(File.ReadAllLines(original), File.ReadAllLines(decrypted));
            Directory.Delete(folder, true);
        }
    }
}
