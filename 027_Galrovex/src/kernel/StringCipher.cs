using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace kernel
{
    /// <summary>
    /// AES-256 (CBC, PKCS7) text decryption. The cipher text is Base64 of a 16-byte salt, a 16-byte
    /// IV and the encrypted UTF-8 bytes; the key comes from the pass phrase and the salt by
    /// PBKDF2 (HMAC-SHA1, 1000 iterations).
    /// </summary>
    public static class StringCipher
    {
        private const int SaltSize = 16;
        private const int IvSize = 16;
        private const int Iterations = 1000;

        public static string Decrypt(string cipherText, string passPhrase)
        {
            byte[] data = Convert.FromBase64String(cipherText);
            byte[] salt = new byte[SaltSize];
            byte[] iv = new byte[IvSize];
            Buffer.BlockCopy(data, 0, salt, 0, SaltSize);
            Buffer.BlockCopy(data, SaltSize, iv, 0, IvSize);

            using (var keyBytes = new Rfc2898DeriveBytes(passPhrase, salt, Iterations))
            using (Aes aes = Aes.Create())
            {
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                using (ICryptoTransform decryptor = aes.CreateDecryptor(keyBytes.GetBytes(32), iv))
                using (var input = new MemoryStream(data, SaltSize + IvSize, data.Length - SaltSize - IvSize))
                using (var crypto = new CryptoStream(input, decryptor, CryptoStreamMode.Read))
                using (var reader = new StreamReader(crypto, Encoding.UTF8))
                {
                    return reader.ReadToEnd();
                }
            }
        }
    }
}
