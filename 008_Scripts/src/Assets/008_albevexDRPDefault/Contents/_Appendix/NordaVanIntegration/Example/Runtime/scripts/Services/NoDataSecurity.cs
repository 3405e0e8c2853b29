/*
 * Passes strings through unchanged in both directions; this is the service returned for
 * EncryptionType.None.
 */
using UnityEngine;
using System;

namespace NorlaBex.Services
{
    public class NoDataSecurity : IEncryptionService
    {
        public EncryptionType Type { get => EncryptionType.None; }

        public string EncryptString(string dataString)
        {
            return dataString;
        }

        public string DecryptString(string encryptedString)
        {
            return encryptedString;
        }
    }
}
