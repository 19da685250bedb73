/*
 * Turns a text into a Base64 string made of a random 16-byte IV followed by AES cipher text, using
 * a key hashed from the key string, and turns it back again. DecryptString reads EncryptString's
 * layout in reverse. It returns an empty string for blank input, for data too short to hold cipher
 * text, for bad Base64 and for a failed decryption, and it logs the last two.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace PelviRio
{
    /// <summary>
    /// Encrypts the save files: AES-256 (CBC, PKCS7) with a key derived from the key string by SHA-256,
    /// a random IV written before the cipher text, the whole in Base64.
    /// </summary>
    public static class Encrypt
    {
        private const int IV_LENGTH = 16;

        public static string EncryptString(string text, string key)
        {
            if (text == null)
            {
                // A null text is encrypted as empty text, which still yields one full 16-byte
                // padding block after the IV.
                text = string.Empty;
            }

            using (Aes aes = Aes.Create())
            {
                aes.Key = DeriveKey(key);
                // Each call gets a new IV, so encrypting the same text twice gives different
                // output.
                aes.GenerateIV();
                using (ICryptoTransform encryptor = aes.CreateEncryptor())
                {
                    byte[] plain = Encoding.UTF8.GetBytes(text);
                    byte[] cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
                    byte[] result = new byte[IV_LENGTH + cipher.Length];
                    Buffer.BlockCopy(aes.IV, 0, result, 0, IV_LENGTH);
                    Buffer.BlockCopy(cipher, 0, result, IV_LENGTH, cipher.Length);
                    return Convert.ToBase64String(result);
                }
            }
        }

        /// <summary>
        /// The text that EncryptString encrypted with the same key; an empty string if the data is not such a text.
        /// </summary>
        public static string DecryptString(string data, string key)
        {
            if (string.IsNullOrEmpty(data) || data.Trim().Length == 0)
            {
                return string.Empty;
            }

            try
            {
                byte[] bytes = Convert.FromBase64String(data.Trim());
                // Data of 16 bytes or fewer has no cipher text after the IV.
                if (bytes.Length <= IV_LENGTH)
                {
                    return string.Empty;
                }

                using (Aes aes = Aes.Create())
                {
                    aes.Key = DeriveKey(key);
                    byte[] iv = new byte[IV_LENGTH];
                    Buffer.BlockCopy(bytes, 0, iv, 0, IV_LENGTH);
                    aes.IV = iv;
                    using (ICryptoTransform decryptor = aes.CreateDecryptor())
                    {
                        // Only the bytes after the IV are decrypted.
                        byte[] plain = decryptor.TransformFinalBlock(bytes, IV_LENGTH, bytes.Length - IV_LENGTH);
                        return Encoding.UTF8.GetString(plain);
                    }
                }
            }
            catch (FormatException e)
            {
                GameDebug.LogError("Decrypt error: " + e.Message);
            }
            catch (CryptographicException e)
            {
                GameDebug.LogError("Decrypt error: " + e.Message);
            }
            return string.Empty;
        }

        private static byte[] DeriveKey(string key)
        {
            using (SHA256 sha = SHA256.Create())
            {
                // SHA-256 always gives 32 bytes, the AES-256 key size, whatever the length of the
                // key string; a null key hashes the same as an empty one.
                return sha.ComputeHash(Encoding.UTF8.GetBytes(key ?? string.Empty));
            }
        }
    }
}
