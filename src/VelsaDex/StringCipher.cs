/*
 * Encrypts and decrypts strings with AES-256, keyed by PBKDF2 from the pass phrase and a fresh
 * random salt on each call. Encrypt's Base64 output is the salt, then the IV, then the cipher
 * text. Decrypt splits it back in that same order, so both methods must keep the same layout and
 * constants.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace VelsaDex
{
    /// <summary>
    /// AES encryption of settings secrets and the branding cache. The key is derived from the
    /// passed pass phrase with a random salt; salt, IV and cipher text are returned as Base64.
    /// </summary>
    public static class StringCipher
    {
        /// <summary>
        /// Salt length in bytes. Decrypt takes exactly this many leading bytes as the salt, so
        /// changing it breaks reading of earlier output.
        /// </summary>
        const int SaltSize = 16;
        const int Iterations = 1000;

        public static string Encrypt(string plainText, string passPhrase)
        {
            byte[] salt = new byte[SaltSize];
            using (var rng = new RNGCryptoServiceProvider())
                rng.GetBytes(salt);
            using (Aes aes = CreateAes(passPhrase, salt))
            using (var ms = new MemoryStream())
            {
                // A new IV on each call, so the same plain text encrypts differently each time.
                aes.GenerateIV();
                // With a 16-byte salt and a 16-byte AES IV, the cipher text starts at byte 32 of
                // the decoded data.
                ms.Write(salt, 0, salt.Length);
                ms.Write(aes.IV, 0, aes.IV.Length);
                using (var cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    // A null plain text is encrypted as the empty string.
                    byte[] plain = Encoding.UTF8.GetBytes(plainText ?? "");
                    cs.Write(plain, 0, plain.Length);
                }
                // Read after the CryptoStream is disposed, because disposing writes the final
                // padded block; reading inside that using would lose it.
                return Convert.ToBase64String(ms.ToArray());
            }
        }

        public static string Decrypt(string cipherText, string passPhrase)
        {
            byte[] data = Convert.FromBase64String(cipherText);
            byte[] salt = new byte[SaltSize];
            Array.Copy(data, salt, SaltSize);
            using (Aes aes = CreateAes(passPhrase, salt))
            {
                // AES BlockSize is 128 bits, so this reads 16 bytes, the same IV length Encrypt
                // wrote.
                byte[] iv = new byte[aes.BlockSize / 8];
                Array.Copy(data, SaltSize, iv, 0, iv.Length);
                aes.IV = iv;
                int start = SaltSize + iv.Length;
                using (var ms = new MemoryStream(data, start, data.Length - start))
                using (var cs = new CryptoStream(ms, aes.CreateDecryptor(), CryptoStreamMode.Read))
                using (var reader = new StreamReader(cs, Encoding.UTF8))
                    return reader.ReadToEnd();
            }
        }

        static Aes CreateAes(string passPhrase, byte[] salt)
        {
            Aes aes = Aes.Create();
            using (var keyBytes = new Rfc2898DeriveBytes(passPhrase, salt, Iterations))
                aes.Key = keyBytes.GetBytes(32);
            return aes;
        }
    }
}
