using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace NordaVan.Albevex
{
    /// <summary>
    /// Computes the hash string of a file, as the update server computes it for its file list.
    /// </summary>
    public interface IFileHashing
    {
        /// <summary>
        /// The hash of the file's bytes, or null when the file cannot be read.
        /// </summary>
        string GetHashString(string filePath);
    }


    /// <summary>
    /// MD5 of the file's bytes as lower-case hex.
    /// </summary>
    public class MD5Hashing : IFileHashing
    {
        public string GetHashString(string filePath)
        {
            try
            {
                using (MD5 md5 = MD5.Create())
                using (FileStream stream = File.OpenRead(filePath))
                {
                    byte[] hash = md5.ComputeHash(stream);
                    StringBuilder hex = new StringBuilder(hash.Length * 2);
                    foreach (byte b in hash)
                    {
                        hex.Append(b.ToString("x2"));
                    }
                    return hex.ToString();
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning("[MD5Hashing.GetHashString] " + filePath + ": " + e.Message);
                return null;
            }
        }
    }
}
