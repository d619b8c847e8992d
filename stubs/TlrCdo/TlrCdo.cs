// Stand-in for the KM password cipher component (TlrCdo): AES-CBC under a key derived from the key code
// (PBKDF2), random IV in front, Base64 text out.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public class TlrCdo
{
    public string Encrypt(object reserved, string keyCode, string text)
    {
        using (var derive = new Rfc2898DeriveBytes(keyCode, Encoding.UTF8.GetBytes("TlrCdo.KM"), 10000))
        using (var aes = Aes.Create())
        {
            aes.Key = derive.GetBytes(32);
            aes.GenerateIV();
            using (var output = new MemoryStream())
            {
                output.Write(aes.IV, 0, aes.IV.Length);
                using (var crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    byte[] plain = Encoding.UTF8.GetBytes(text);
                    crypto.Write(plain, 0, plain.Length);
                }
                return Convert.ToBase64String(output.ToArray());
            }
        }
    }
}
