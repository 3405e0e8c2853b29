/*
 * A string encryption service: encrypts and decrypts strings, reporting its EncryptionType.
 */
namespace NorlaBex.Services
{
    public interface IEncryptionService
    {
        EncryptionType Type { get; }

        string EncryptString(string dataString);

        string DecryptString(string encryptedString);
    }
}
