/*
 * Encryption methods an encryption service can report, with fixed numeric values.
 */
namespace NorlaBex.Services
{
    public enum EncryptionType
    {
        None = 0,
        Base64DataSecurity = 1,
        AESKeyContainerSecurity = 2,
        ProtectedDataSecurity = 3
    }
}
