/*
 * Encrypts and decrypts strings with AES-256 in CBC mode and carries the ciphertext as Base64. The
 * password is first hashed with SHA-256. That digest and the stored salt then go into PBKDF2 with
 * 1000 iterations, which yields both the key and the IV. As a result, the same password and salt
 * always produce the same key and IV. The two public methods wrap this private pipeline and return
 * their input unchanged when any exception occurs.
 */
namespace ApplicationCore.Authorization.Encryption
{
    using System;
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;
    using Utilities;

    internal class RijndaelAes
    {
        /// <summary>
        /// Salt passed to PBKDF2 on every key derivation. Encryption and decryption must use the
        /// same salt for content to round-trip.
        /// </summary>
        private readonly byte[] m_saltBytes;
        private readonly string m_password;

        public RijndaelAes(byte[] saltBytes, string password)
        {
            m_saltBytes = saltBytes;
            m_password = password;
        }

        public string GetEncryptedContent(string content)
        {
            try
            {
                return EncryptText(content, m_password);
            }
            catch (Exception)
            {
                // Any failure, including null content, returns the original argument instead of
                // throwing.
                return content;
            }
        }

        public string GetDecryptedContent(string encrypted)
        {
            try
            {
                return DecryptText(encrypted, m_password);
            }
            catch (Exception)
            {
                // A wrong password or salt usually fails the CBC padding check during decryption.
                // That exception also ends up here, and the ciphertext is returned as it is.
                return encrypted;
            }
        }

        private string EncryptText(string input, string password)
        {
            byte[] bytesToBeEncrypted = Encoding.UTF8.GetBytes(input);
            byte[] passwordBytes = PasswordHashed(password);

            return Convert.ToBase64String(AesEncrypt(bytesToBeEncrypted, passwordBytes));
        }

        private string DecryptText(string input, string password)
        {
            // Input that IsBase64String rejects is treated as plain text and returned directly, so
            // unencrypted stored content passes through.
            if (!input.IsBase64String())
            {
                return input;
            }

            // Get the bytes of the string
            var bytesToBeDecrypted = Convert.FromBase64String(input);
            var passwordBytes = PasswordHashed(password);

            byte[] bytesDecrypted = AesDecrypt(bytesToBeDecrypted, passwordBytes);

            return Encoding.UTF8.GetString(bytesDecrypted);
        }

        /// <summary>
        /// Reduces any password to a fixed 32-byte SHA-256 digest, which becomes the PBKDF2
        /// password input.
        /// </summary>
        private byte[] PasswordHashed(string password)
        {
            byte[] passwordBytesArray = Encoding.UTF8.GetBytes(password);

            using (SHA256 sha256 = SHA256.Create())
            {
                return sha256.ComputeHash(passwordBytesArray);
            }
        }

        private byte[] AesEncrypt(byte[] bytesToBeEncrypted, byte[] passwordBytes)
        {
            byte[] encryptedBytes;

            using (RijndaelManaged aesAlg = GetRijndaelAlgorithm(passwordBytes))
            {
                encryptedBytes = GetCryptedToStream(bytesToBeEncrypted, aesAlg.CreateEncryptor());
            }

            return encryptedBytes;
        }

        private byte[] AesDecrypt(byte[] bytesToBeDecrypted, byte[] passwordBytes)
        {
            byte[] decryptedBytes;

            using (RijndaelManaged aesAlg = GetRijndaelAlgorithm(passwordBytes))
            {
                decryptedBytes = GetCryptedToStream(bytesToBeDecrypted, aesAlg.CreateDecryptor());
            }

            return decryptedBytes;
        }

        /// <summary>
        /// Pushes the bytes through the given transform via a CryptoStream over a memory buffer.
        /// Closing the CryptoStream before ToArray flushes the final padded block; without that,
        /// the output would be missing its last block.
        /// </summary>
        private byte[] GetCryptedToStream(byte[] bytesToBeCrypted, ICryptoTransform cryptoTransform)
        {
            byte[] encryptedBytes;

            using (MemoryStream memoryStream = new MemoryStream())
            {
                using (var cryptoStream = new CryptoStream(memoryStream, cryptoTransform, CryptoStreamMode.Write))
                {
                    cryptoStream.Write(bytesToBeCrypted, 0, bytesToBeCrypted.Length);
                    cryptoStream.Close();
                }

                encryptedBytes = memoryStream.ToArray();
            }

            return encryptedBytes;
        }

        private RijndaelManaged GetRijndaelAlgorithm(byte[] passwordBytes)
        {
            const int keyBits = 256;
            const int blockBits = 128;
            const int numberOfIterations = 1000;

            var rijndaelAlgorithm = new RijndaelManaged()
            {
                KeySize = keyBits,
                BlockSize = blockBits,
            };

            var password = new Rfc2898DeriveBytes(passwordBytes, m_saltBytes, numberOfIterations);

            // Both values come from one derived stream. The key takes the first 32 bytes (256/8)
            // and the IV takes the next 16 bytes (128/8). Because successive GetBytes calls
            // continue the stream, swapping these two lines would change both values.
            rijndaelAlgorithm.Key = password.GetBytes(rijndaelAlgorithm.KeySize / 8);
            rijndaelAlgorithm.IV = password.GetBytes(rijndaelAlgorithm.BlockSize / 8);
            rijndaelAlgorithm.Mode = CipherMode.CBC;

            return rijndaelAlgorithm;
        }
    }
}
