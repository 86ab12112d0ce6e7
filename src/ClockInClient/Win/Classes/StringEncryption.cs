/*
 * Encrypts and decrypts short strings, such as the saved configuration password, with Rijndael in
 * CBC mode, giving and taking Base64 text. Both methods derive the same 256-bit key from PASSWORD
 * through PasswordDeriveBytes and use the same initVector, so Decrypt only reverses what Encrypt
 * produced with these constants.
 */
namespace ClockInClient.Win.Classes
{
    using System;
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;

    public static class StringEncryption
    {
        /// <summary>
        /// Changing this, initVector or keysize makes every value already saved undecryptable.
        /// </summary>
        private const string PASSWORD = "PASSWORD_PLACEHOLDER";
        /// <summary>
        /// Its length must equal the cipher block size, 16 bytes for RijndaelManaged's default
        /// 128-bit block, or creating the transform throws.
        /// </summary>
        private static readonly byte[] initVector = Encoding.ASCII.GetBytes("IV_PLACEHOLDER16");
        /// <summary>
        /// In bits: 256 / 8 asks PasswordDeriveBytes for 32 key bytes.
        /// </summary>
        private const int keysize = 256;

        public static string Encrypt(string plainText)
        {
            // Null input throws here. Default PKCS7 padding rounds up to whole blocks: empty text
            // becomes 16 bytes (24 Base64 chars), 20 bytes becomes 32.
            byte[] plainTextBytes = Encoding.UTF8.GetBytes(plainText);
            using (PasswordDeriveBytes password = new PasswordDeriveBytes(PASSWORD, null))
            {
                byte[] keyBytes = password.GetBytes(keysize / 8);
                using (RijndaelManaged symmetricKey = new RijndaelManaged())
                {
                    symmetricKey.Mode = CipherMode.CBC;
                    using (ICryptoTransform encryptor = symmetricKey.CreateEncryptor(keyBytes, initVector))
                    {
                        using (MemoryStream memoryStream = new MemoryStream())
                        {
                            using (CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                            {
                                cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
                                // Writes the padded final block; without it ToArray would miss the
                                // trailing bytes.
                                cryptoStream.FlushFinalBlock();
                                return Convert.ToBase64String(memoryStream.ToArray());
                            }
                        }
                    }
                }
            }
        }

        public static string Decrypt(string cipherText)
        {
            // Non-Base64 input throws FormatException here, and a wrong key or damaged data fails
            // the padding check during Read.
            byte[] cipherTextBytes = Convert.FromBase64String(cipherText);
            using (PasswordDeriveBytes password = new PasswordDeriveBytes(PASSWORD, null))
            {
                byte[] keyBytes = password.GetBytes(keysize / 8);
                using (RijndaelManaged symmetricKey = new RijndaelManaged())
                {
                    symmetricKey.Mode = CipherMode.CBC;
                    using (ICryptoTransform decryptor = symmetricKey.CreateDecryptor(keyBytes, initVector))
                    {
                        using (MemoryStream memoryStream = new MemoryStream(cipherTextBytes))
                        {
                            using (CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
                            {
                                // Once padding is removed the plaintext is shorter than the
                                // ciphertext, so this buffer is large enough, and
                                // decryptedByteCount trims the unused tail.
                                byte[] plainTextBytes = new byte[cipherTextBytes.Length];
                                int decryptedByteCount = cryptoStream.Read(plainTextBytes, 0, plainTextBytes.Length);
                                return Encoding.UTF8.GetString(plainTextBytes, 0, decryptedByteCount);
                            }
                        }
                    }
                }
            }
        }

    }
}
