using System;
using System.Security.Cryptography;
using System.Text;

namespace NorlaBex.Services
{
    public class AESKeyContainerSecurity : IEncryptionService
    {
        public EncryptionType Type { get => EncryptionType.AESKeyContainerSecurity; }
        private string KeyContainerName = "com.nordaVan.ExperienceLauncerSettings";

        public string EncryptString(string dataString)
        {
            var cspParams = new CspParameters { KeyContainerName = KeyContainerName };
            var rsaProvider = new RSACryptoServiceProvider(cspParams);
            var plainBytes = System.Text.Encoding.UTF8.GetBytes(dataString);
            var encryptedBytes = rsaProvider.Encrypt(plainBytes, false);
            return Convert.ToBase64String(encryptedBytes);
        }

        public string DecryptString(string encryptedString)
        {
            var cspParams = new CspParameters { KeyContainerName = KeyContainerName };
            var rsaProvider = new RSACryptoServiceProvider(cspParams);
            var encryptedBytes = Convert.FromBase64String(encryptedString);
            var plainBytes = rsaProvider.Decrypt(encryptedBytes, false);
            return Encoding.UTF8.GetString(plainBytes);
        }
    }
}
