// Stand-in for the maker's MadUtil library: MadCrypt's AES-256-CBC, shared by the game and the server
// stand-in. The key is the SHA-256 of the key text; each message is sent as a fresh random IV in
// ivSize hex digits followed by the Base64 of the cipher text.
using System;
using System.Security.Cryptography;
using System.Text;

namespace MadUtil
{
    public static class MadCrypt
    {
        public static string AESEncrypt256(string text, string key, int ivSize)
        {
            using Aes aes = Create(key);
            byte[] iv = RandomNumberGenerator.GetBytes(ivSize / 2);
            return Convert.ToHexString(iv) + Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(text), iv));
        }

        public static string AESDecrypt256(string text, string key, int ivSize)
        {
            using Aes aes = Create(key);
            byte[] iv = Convert.FromHexString(text.Substring(0, ivSize));
            return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(text.Substring(ivSize)), iv));
        }

        static Aes Create(string key)
        {
            Aes aes = Aes.Create();
            aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(key));
            return aes;
        }
    }
}
