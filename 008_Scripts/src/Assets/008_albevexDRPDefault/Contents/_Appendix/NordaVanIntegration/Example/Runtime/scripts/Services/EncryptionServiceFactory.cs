/*
 * Maps an EncryptionType to a new instance of the matching IEncryptionService implementation.
 */
namespace NorlaBex.Services
{
    public class EncryptionServiceFactory
    {
        public static IEncryptionService GetEncryptionService(EncryptionType type)
        {
            // Every call creates a fresh service. Any value other than the four listed returns
            // null, so callers must check the result.
            switch (type)
            {
                case EncryptionType.None:
                    return new NoDataSecurity();
                case EncryptionType.Base64DataSecurity:
                    return new Base64DataSecurity();
                case EncryptionType.AESKeyContainerSecurity:
                    return new AESKeyContainerSecurity();
                case EncryptionType.ProtectedDataSecurity:
                    return new ProtectedDataSecurity();
                default:
                    return null;
            }
        }
    }
}
