/*
 * Encrypts strings with an RSA key pair held in a named CSP key container. The UTF-8 bytes are
 * split into blocks that each fit one RSA operation, and the ciphertext blocks are joined and
 * Base64-encoded. Decryption splits the ciphertext into key-size blocks and reverses the steps.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace NorlaBex.Services
{
    public class AESKeyContainerSecurity : IEncryptionService
    {
        public EncryptionType Type { get => EncryptionType.AESKeyContainerSecurity; }
        /// <summary>
        /// Both directions open the container by this name, so text can only be decrypted where
        /// that same container, and so the same key pair, is available.
        /// </summary>
        private string KeyContainerName = "com.nordaVan.ExperienceLauncerSettings";

        public string EncryptString(string dataString)
        {
            var cspParams = new CspParameters { KeyContainerName = KeyContainerName };
            var rsaProvider = new RSACryptoServiceProvider(cspParams);
            var plainBytes = System.Text.Encoding.UTF8.GetBytes(dataString);
            // PKCS#1 v1.5 padding (fOAEP false) reserves 11 bytes per block. With a 2048-bit key,
            // 256 − 11 = 245, so 500 bytes encrypt as 245 + 245 + 10, giving three 256-byte
            // blocks.
            var encryptedBytes = ByBlocks(plainBytes, rsaProvider.KeySize / 8 - 11, chunk => rsaProvider.Encrypt(chunk, false));
            return Convert.ToBase64String(encryptedBytes);
        }

        public string DecryptString(string encryptedString)
        {
            var cspParams = new CspParameters { KeyContainerName = KeyContainerName };
            var rsaProvider = new RSACryptoServiceProvider(cspParams);
            var encryptedBytes = Convert.FromBase64String(encryptedString);
            // Each RSA ciphertext block is exactly KeySize/8 bytes, so decryption walks the input
            // in full key-size steps.
            var plainBytes = ByBlocks(encryptedBytes, rsaProvider.KeySize / 8, chunk => rsaProvider.Decrypt(chunk, false));
            return Encoding.UTF8.GetString(plainBytes);
        }

        private static byte[] ByBlocks(byte[] bytes, int blockSize, Func<byte[], byte[]> transform)
        {
            var stream = new MemoryStream();
            // The i == 0 term runs one pass even for empty input, so an empty string is still
            // transformed once.
            for (int i = 0; i < bytes.Length || i == 0; i += blockSize)
            {
                var chunk = new byte[Math.Min(blockSize, bytes.Length - i)];
                Array.Copy(bytes, i, chunk, 0, chunk.Length);
                var block = transform(chunk);
                stream.Write(block, 0, block.Length);
            }
            return stream.ToArray();
        }
    }
}
