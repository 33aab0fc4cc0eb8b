/*
 * Encrypts or decrypts text with a password using Rijndael, whose key and IV are derived from the
 * password. Encryption turns UTF-16 text into Base64 ciphertext; decryption reverses this,
 * returning null when the transform fails.
 */
using System;
using System.Security.Cryptography;
using System.IO;
using System.Text;

namespace UniversalPMBusGUI.Tools
{
    public static class Crypto
    {
        public static string Crypt(string dataText, string password, bool isEncryption)
        {
            byte[] salt = {0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00};

            PasswordDeriveBytes passBytes = new PasswordDeriveBytes(password, salt);

            Rijndael rij = Rijndael.Create();

            // Key and IV are consecutive output of the same deriver, so reordering these calls
            // changes both.
            rij.Key = passBytes.GetBytes(32);
            rij.IV = passBytes.GetBytes(16);

            ICryptoTransform cryptor = (isEncryption == true) ? rij.CreateEncryptor() : rij.CreateDecryptor();
            MemoryStream memoryStream = new MemoryStream();
            CryptoStream cryptStream = new CryptoStream(memoryStream, cryptor, CryptoStreamMode.Write);

            // Base64 is parsed here, outside the try, so malformed input throws instead of
            // returning null.
            byte[] byteData = (isEncryption == true) ? Encoding.Unicode.GetBytes(dataText) : Convert.FromBase64String(dataText);

            try
            {
                cryptStream.Write(byteData, 0, byteData.Length);
                cryptStream.FlushFinalBlock();
                return (isEncryption == true) ? Convert.ToBase64String(memoryStream.ToArray()) : Encoding.Unicode.GetString(memoryStream.ToArray());
            }
            catch { return null; }
            finally
            {
                cryptStream.Close();
                memoryStream.Close();
            }
        }
    }
}
