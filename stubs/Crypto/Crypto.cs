// Stand-in for the maker's Crypto library (symmetric string cipher, base64 text), done with the framework's ciphers.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Crypto
{
    public enum CryptoType { AES, Des }

    public class Crypto
    {
        private readonly CryptoType _type;
        private readonly Encoding _encoding;

        public Crypto(CryptoType type, Encoding encoding)
        {
            _type = type;
            _encoding = encoding;
        }

        public string Encrypt(string text)
        {
            return Convert.ToBase64String(Run(_encoding.GetBytes(text), true));
        }

        public string Decrypt(string text)
        {
            return _encoding.GetString(Run(Convert.FromBase64String(text), false));
        }

        private byte[] Run(byte[] data, bool encrypt)
        {
            using (SymmetricAlgorithm alg = _type == CryptoType.AES ? (SymmetricAlgorithm)Aes.Create() : DES.Create())
            using (var kdf = new Rfc2898DeriveBytes("Minerex.West.Crypto", Encoding.ASCII.GetBytes("WestSalt"), 1000))
            {
                alg.Key = kdf.GetBytes(alg.KeySize / 8);
                alg.IV = kdf.GetBytes(alg.BlockSize / 8);
                using (ICryptoTransform t = encrypt ? alg.CreateEncryptor() : alg.CreateDecryptor())
                    return data.Length == 0 ? data : t.TransformFinalBlock(data, 0, data.Length);
            }
        }
    }
}
