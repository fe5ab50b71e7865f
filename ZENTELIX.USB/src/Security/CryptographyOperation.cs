namespace ZENTELIX.USB.Security
{
    public enum CryptographyOperation
    {
        Encrypt,
        Decrypt
    }
}
