// The gateway's credential cipher (FieldCustomer.iOS.GatewayTestWin.Crypto): AES-CBC, key = SHA-256 of the key text, Base64 text.
using System;
using System.Security.Cryptography;
using System.Text;

namespace FieldCustomer.iOS.GatewayTestWin {
    public static class Crypto {
        public const string REMOTE_KEY = "REMOTE_KEY_PLACEHOLDER";

        public static string Encrypt(string text, string key) {
            using (Aes aes = Aes.Create()) {
                aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(key));
                return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(text), new byte[16]));
            }
        }
    }
}
