/*
 * Computes the standard CRC-32 checksum used by zip, rendered as lowercase hex, for byte arrays,
 * strings, single files and whole folder trees. A 256-entry lookup table is built on the first
 * call to GetBytes and reused afterwards. GetDirectory turns a folder into a manifest with one
 * line per file giving its path, checksum and size.
 */
using System.IO;
using System.Text;
namespace Framework.Util
{
    public static class CRC32Util
    {
        /// <summary>
        /// Indexed by a byte value, each entry holds that byte's remainder after eight shift steps
        /// with the reflected polynomial.
        /// </summary>
        private static ulong[] s_crc32Table; //用于存储预先计算出来的crc32的表

        /// <summary>
        /// 获取文件结构列表
        /// </summary>
        /// <param name="inputDir"></param>
        /// <returns></returns>
        public static string GetDirectory(string inputDir, bool relativeEnable)
        {
            //如果路径不存在就创建一个文件夹
            if (!Directory.Exists(inputDir))
            {
                // A missing folder is created, so the manifest comes back empty rather than
                // failing.
                Directory.CreateDirectory(inputDir);
            }

            string[] fileList = Directory.GetFiles(inputDir, "*.*", SearchOption.AllDirectories);
            string crc;
            byte[] datas;
            StringBuilder builder = new StringBuilder(fileList.Length * 64);
            // 遍历所有的文件和目录
            foreach (string file in fileList)
            {
                if (relativeEnable)
                {
                    // 相对路径
                    builder.Append(file.Substring(inputDir.Length + 1).Replace('\\', '/'));
                }
                else
                {
                    //绝对路径
                    builder.Append(file);
                }
                using FileStream pFileStream = new FileStream(file, FileMode.Open, FileAccess.Read);
                datas = new byte[pFileStream.Length];
                // Each file is read whole into memory, and its byte count becomes the size column.
                pFileStream.Read(datas, 0, datas.Length);
                pFileStream.Close();
                crc = GetBytes(datas);

                // Each manifest line reads "path|crc|size", e.g. "ui/a.png|3f1a9c2|2048".
                builder.Append("|");
                builder.Append(crc); //CRC32值
                builder.Append("|");
                builder.Append(datas.Length.ToString() + "\n");
            }
            return builder.ToString();
        }
        /// <summary>
        /// 获取文件的16进制CRC32值
        /// </summary>
        /// <param name="path">文件路径</param>
        /// <returns>16进制字符串</returns>
        public static string GetFile(string path)
        {
            using FileStream pStream = new FileStream(path, FileMode.Open, FileAccess.Read);
            byte[] bytes = new byte[pStream.Length];
            pStream.Read(bytes, 0, bytes.Length);
            pStream.Close();
            return GetBytes(bytes);
        }

        /// <summary>
        /// 获取字符串的16进制CRC32值
        /// </summary>
        /// <param name="content">字符串内容</param>
        /// <returns>16进制字符串</returns>
        public static string GetString(string content)
        {
            // Checksums the text's UTF-8 bytes; ASCII text gives the same bytes as in ASCII.
            return GetBytes(Encoding.UTF8.GetBytes(content));
        }
        /// <summary>
        /// 获取字节数组的16进制数CRC32校验值
        /// </summary>
        /// <param name="bs"></param>
        /// <returns>16进制字符串</returns>
        public static string GetBytes(byte[] bs)
        {
            GetCRC32Table();
            // Starting from all ones and inverting at the end gives standard CRC-32, e.g. the
            // ASCII bytes of "123456789" give "cbf43926".
            ulong crc32 = 0xffffffff;
            int iLen = bs.Length;
            for (int i = 0; i < iLen; i++)
            {
                crc32 = (crc32 >> 8) ^ s_crc32Table[(crc32 & 0xff) ^ bs[i]];
            }
            // Format "x" gives lowercase hex without leading zeros, so a checksum can be shorter
            // than eight characters.
            return (crc32 ^ 0xffffffff).ToString("x");
        }

        /// <summary>   
        /// 将crc32的表初始化到静态数组中
        /// </summary>
        private static void GetCRC32Table()
        {
            // Not locked, so two threads may both build the table; each builds identical contents
            // and publishes it only once it is filled.
            if (s_crc32Table == null)
            {
                ulong[] table = new ulong[256];
                ulong Crc;
                for (int iCount = 0; iCount < 256; iCount++)
                {
                    Crc = (ulong)iCount;
                    for (int i = 8; i > 0; i--)
                    {
                        // Eight rounds per byte: shift right, folding in 0xEDB88320 whenever the
                        // bit shifted out is 1.
                        if ((Crc & 1) == 1)
                            Crc = (Crc >> 1) ^ 0xEDB88320;
                        else
                            Crc >>= 1;
                    }
                    table[iCount] = Crc;
                }
                s_crc32Table = table;
            }
        }
    }
}
