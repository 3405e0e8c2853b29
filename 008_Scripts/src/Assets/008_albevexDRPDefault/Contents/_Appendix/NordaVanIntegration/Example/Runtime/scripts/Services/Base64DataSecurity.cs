/*
 * Encodes strings as Base64 of their UTF-8 bytes and decodes them back; anyone can reverse this
 * without a key.
 */
using UnityEngine;
using System.Text;
using System;

namespace NorlaBex.Services
{
    public class Base64DataSecurity : IEncryptionService
    {
        public EncryptionType Type { get => EncryptionType.Base64DataSecurity; }

        public string EncryptString(string dataString)
        {
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(dataString);
            return Convert.ToBase64String(bytes);
        }

        public string DecryptString(string encryptedString)
        {
            // Convert.FromBase64String throws FormatException on text that is not valid Base64.
            byte[] bytes = Convert.FromBase64String(encryptedString);
            return System.Text.Encoding.UTF8.GetString(bytes);
        }
    }
}
