/*
 * Encrypts UTF-8 strings with the Windows data protection API in CurrentUser scope, with no extra
 * entropy, then Base64-encodes the result. Only the same user account can decrypt it.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace NorlaBex.Services
{
    public class ProtectedDataSecurity : IEncryptionService
    {
        public EncryptionType Type { get => EncryptionType.ProtectedDataSecurity; }

        public string EncryptString(string dataString)
        {
            byte[] data = System.Text.Encoding.UTF8.GetBytes(dataString);
            byte[] encryptedBytes = ProtectedData.Protect(data, null, DataProtectionScope.CurrentUser);
            return Convert.ToBase64String(encryptedBytes);
        }

        public string DecryptString(string encryptedString)
        {
            byte[] bytes = Convert.FromBase64String(encryptedString);
            // Unprotect throws CryptographicException when the data was protected under another
            // account or has been altered.
            byte[] decrypted = ProtectedData.Unprotect(bytes, null, DataProtectionScope.CurrentUser);
            return Encoding.UTF8.GetString(decrypted);
        }
    }
}
