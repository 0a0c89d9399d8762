/*
 * Turns text into a Base64 ciphertext plus a digest of the plaintext, and reads it back, so a
 * caller can decrypt and then check the result with VerifySHA1Hash. Every path builds a fresh
 * cipher through create, so encryption and decryption need the same key and iv strings. The two
 * readers differ only in padding mode.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace Encryption
{
    /// <summary>
    /// Keys of the dictionary that EncodeEncryptPKCS7Padding returns.
    /// </summary>
    public enum ENCODEKEY
    {
        Content,
        Hash
    }

    // AES-CBC of UTF-8 text as Base64; the AES key is SHA256(key), the IV is MD5(iv).
    // Hash is the SHA1 (hex) of the plain text.
    public static class Encrypt
    {
        public static Dictionary<ENCODEKEY, string> EncodeEncryptPKCS7Padding(string plainText, string key, string iv)
        {
            byte[] plain = Encoding.UTF8.GetBytes(plainText);
            using (Aes aes = create(key, iv))
            {
                return new Dictionary<ENCODEKEY, string>()
                {
                    { ENCODEKEY.Content, Convert.ToBase64String(aes.EncryptCbc(plain, aes.IV, PaddingMode.PKCS7)) },
                    { ENCODEKEY.Hash, sha1(plainText) }
                };
            }
        }

        // flag: the callers pass false, which reads what EncodeEncryptPKCS7Padding writes
        public static string DecryptAESPKCS7Padding(string cipherText, string key, string iv, bool flag)
        {
            return decrypt(cipherText, key, iv, PaddingMode.PKCS7);
        }

        // Legacy reader: zero padding, trailing NULs dropped
        public static string DecryptAES(string cipherText, string key, string iv, bool flag)
        {
            // TrimEnd drops every trailing NUL, so plaintext that really ended in NUL characters
            // loses them.
            return decrypt(cipherText, key, iv, PaddingMode.Zeros).TrimEnd('\0');
        }

        public static bool VerifySHA1Hash(string text, string hash)
        {
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(hash)) return false;
            // Case and surrounding whitespace on the stored hash are ignored, so an uppercase hex
            // digest still matches.
            return string.Equals(sha1(text), hash.Trim(), StringComparison.OrdinalIgnoreCase);
        }

        static string decrypt(string cipherText, string key, string iv, PaddingMode padding)
        {
            byte[] cipher = Convert.FromBase64String(cipherText.Trim());
            using (Aes aes = create(key, iv))
            {
                return Encoding.UTF8.GetString(aes.DecryptCbc(cipher, aes.IV, padding));
            }
        }

        static Aes create(string key, string iv)
        {
            Aes aes = Aes.Create();
            // SHA256 yields 32 bytes, so the cipher is always AES-256 whatever the length of the
            // key string.
            aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(key));
            // MD5 yields 16 bytes, which is the AES block size an IV must have.
            aes.IV = MD5.HashData(Encoding.UTF8.GetBytes(iv));
            return aes;
        }

        static string sha1(string text)
        {
            return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
        }
    }
}
