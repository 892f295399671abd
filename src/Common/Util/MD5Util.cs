/*
 * Computes MD5 digests of strings, byte arrays and files and renders them as hexadecimal text.
 * Every path goes through TransBytesToHexString, which emits uppercase, and only GetMd5String
 * lowers it, by default.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;
namespace Common.Util
{
    public class MD5Util
    {
        public static string GetMD5String(string inputStr)
        {
            // Hashes the text's UTF-8 bytes; ASCII text gives the same bytes as in ASCII.
            return GetMd5String(Encoding.UTF8.GetBytes(inputStr));
        }

        //获取二进制md5:
        public static string GetMd5String(byte[] inputData, bool bLower = true)
        {
            // The hex comes out uppercase. bLower, on by default, converts it, so GetMD5String
            // always returns lowercase.
            string md5_hex_lower = TransBytesToHexString(new MD5CryptoServiceProvider().ComputeHash(inputData));
            if (bLower)
            {
                md5_hex_lower = md5_hex_lower.ToLower();
            }

            return md5_hex_lower;
        }

        public static string[] GetAllFilesMd5(string[] paths)
        {
            if (paths == null)
            {
                return null;
            }
            string[] md5s = new string[paths.Length];
            string md5;
            // One hasher serves all files, and each ComputeHash call starts a fresh digest.
            MD5CryptoServiceProvider md5Hash = new MD5CryptoServiceProvider();
            FileStream getMd5File = null;
            for (int i = 0; i < paths.Length; i++)
            {
                if (File.Exists(paths[i]))
                {
                    using (getMd5File = File.OpenRead(paths[i]))
                    {
                        md5 = TransBytesToHexString(md5Hash.ComputeHash(getMd5File));
                        getMd5File.Close();
                    }
                }
                else
                {
                    // A path with no file gets an empty string in its slot, keeping results
                    // aligned with paths. Digests here stay uppercase.
                    md5 = "";
                }
                md5s[i] = md5;
            }
            if (getMd5File != null)
            {
                getMd5File.Dispose();
            }
            return md5s;
        }
        public static string GetFileMd5(string path)
        {
            // A null path returns null, but a missing file throws from OpenRead. The result is
            // uppercase.
            if (path == null) return null;
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            using FileStream file = File.OpenRead(path);
            string ret = TransBytesToHexString(md5.ComputeHash(file));
            file.Close();
            if (file != null)
            {
                file.Dispose();
            }
            return ret;
        }
        private static string TransBytesToHexString(byte[] data)
        {
            string md5_str = "";
            string tempStr;
            // Each byte becomes two uppercase hex digits, with single digits padded by a zero,
            // e.g. 0x0A gives "0A". A 16-byte digest therefore gives 32 characters.
            for (int i = 0; i < data.Length; i++)   //按字节去轮训
            {
                tempStr = data[i].ToString("X"); //以X的形式把数据放到临时数组中
                if (tempStr.Length == 1)
                {
                    md5_str += "0";
                }
                md5_str += tempStr;   //把总的数据添加起来
            }
            return md5_str;
        }
    }
}
