/*
 * Produces a device token only when the platform service reports the device as secure, and null
 * otherwise. The token is the current UTC time in the invariant "u" pattern (yyyy-MM-dd
 * HH:mm:ssZ), AES-encrypted with a 16-byte key from the MD5 hash of the app identifier, then
 * Base64- and URL-encoded. The platform service is resolved once through DependencyService.
 */
using System;
using System.IO;
using System.Security.Cryptography;

using Gartetro.Core.Interfaces;

using Xamarin.Forms;

namespace Gartetro.Utils
{
    public static class LocalAuthenticationService
    {
        private static readonly ILocalAuthenticationService _localInstance = DependencyService.Get<ILocalAuthenticationService>();

        public static bool IsDeviceSecure
        {
            get => _localInstance.IsDeviceSecure();
        }

        public static string GetSecureDeviceToken()
        {
            if (_localInstance.IsDeviceSecure())
            {
                return EncryptString(AppUtility.AppInfo.AppIdentifier, DateTime.UtcNow.ToString("u", System.Globalization.CultureInfo.InvariantCulture));
            }
            return null;
        }

        private static string EncryptString(string salt, string plainText)
        {
            byte[] encrypted;
            byte[] Key;
            using (MD5 md5 = MD5.Create())
            {
                Key = md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(salt));
            }
            byte[] IV = new byte[16];
            using (Aes aesAlg = Aes.Create())
            {
                aesAlg.Key = Key;
                aesAlg.IV = IV;

                var encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);
                using (MemoryStream msEncrypt = new MemoryStream())
                {
                    using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                    {
                        using (StreamWriter swEncrypt = new StreamWriter(csEncrypt))
                        {
                            swEncrypt.Write(plainText);
                        }
                        // The bytes are read only after the StreamWriter block closes, which
                        // flushes the text and closes the CryptoStream so the final padded block
                        // is written. The 20-character time string pads to 32 bytes, giving 44
                        // Base64 characters.
                        encrypted = msEncrypt.ToArray();
                    }
                }
            }
            return System.Net.WebUtility.UrlEncode(Convert.ToBase64String(encrypted));
        }
    }
}
