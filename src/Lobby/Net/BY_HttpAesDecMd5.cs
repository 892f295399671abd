/*
 * Builds a hex string made of a 16-byte IV followed by AES-CBC ciphertext, where the plaintext is
 * the body's MD5 followed by the body, and reverses it. Encrypt and Decrypt share the key read
 * once from config, so both ends need the same msg_key.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using Happy_BuYu.GlobalVO;

namespace Lobby.Net
{
    /// <summary>
    /// 消息加解密：AES(CBC, 配置中的msg_key)，密文前16字节为IV；明文前16字节为正文的MD5，
    /// 解密时MD5不符的消息丢弃。结果以十六进制字符串传输。
    /// </summary>
    public class BY_HttpAesDecMd5
    {
        private byte[] m_key;

        public BY_HttpAesDecMd5()
        {
            // AES accepts only 16, 24 or 32 key bytes; any other length makes the Key setter
            // throw, uncaught in Encrypt but turned into null in Decrypt.
            m_key = Encoding.UTF8.GetBytes(BY_CenterConfig.GetString("main", "msg_key", ""));
        }

        public string Encrypt(string text)
        {
            byte[] body = Encoding.UTF8.GetBytes(text);
            byte[] plain = new byte[16 + body.Length];
            Array.Copy(MD5.HashData(body), plain, 16);
            Array.Copy(body, 0, plain, 16, body.Length);
            using (Aes aes = Aes.Create())
            {
                aes.Key = m_key;
                aes.GenerateIV();
                byte[] cipher = aes.EncryptCbc(plain, aes.IV);
                byte[] result = new byte[16 + cipher.Length];
                Array.Copy(aes.IV, result, 16);
                Array.Copy(cipher, 0, result, 16, cipher.Length);
                // Example: "abc" gives 3 + 16 = 19 plain bytes, PKCS7 pads them to 32, and adding
                // the 16-byte IV makes 48 bytes, or 96 hex characters.
                return Convert.ToHexString(result).ToLowerInvariant();
            }
        }

        /// <summary>
        /// 解密并校验MD5，失败返回null
        /// </summary>
        public string Decrypt(string hex)
        {
            try
            {
                byte[] data = Convert.FromHexString(hex.Trim());
                using (Aes aes = Aes.Create())
                {
                    aes.Key = m_key;
                    // A null string, non-hex text, input under 16 bytes or bad padding all throw
                    // here and end in the catch.
                    byte[] plain = aes.DecryptCbc(new ReadOnlySpan<byte>(data, 16, data.Length - 16), new ReadOnlySpan<byte>(data, 0, 16));
                    byte[] body = new byte[plain.Length - 16];
                    Array.Copy(plain, 16, body, 0, body.Length);
                    if (!MD5.HashData(body).AsSpan().SequenceEqual(new ReadOnlySpan<byte>(plain, 0, 16)))
                    {
                        return null;
                    }
                    return Encoding.UTF8.GetString(body);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
