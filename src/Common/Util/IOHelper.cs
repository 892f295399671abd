/*
 * Wraps System.IO calls for creating, copying, deleting, writing and reading files and folders;
 * the delete, create and copy folder helpers log failures to the Unity console instead of
 * throwing. Folder creation goes through CreateDirectory, which builds a '/'-separated path one
 * level at a time. CheckParentDirectoryExist feeds it a file's parent folder, so the write helpers
 * can create a file whose folders do not exist yet. The file writers differ in append versus
 * overwrite and in text encoding, and FileReNameCRC uses CRC32Util to tag a file name with its
 * checksum.
 */
using UnityEngine;
using System.IO;
using System.Text;
using System;
using Framework.Util;

namespace Common.Util
{
    public class IOHelper
    {
        public static void CheckParentDirectoryExist(string path)
        {
            // A null path, or one with no separator, has no parent to create and returns quietly.
            if (path == null)
            {
                return;
            }

            // Backslashes become '/' because CreateDirectory splits on '/' only, e.g.
            // "a\\b\\c.txt" yields parent "a/b".
            path = path.Replace("\\", "/");

            int idx = path.LastIndexOf("/");
            if (idx == -1)
            {
                return;
            }

            string parentDir = path.Substring(0, idx);
            if (parentDir != null && !Directory.Exists(parentDir))
            {
                CreateDirectory(parentDir);
            }
        }

        /// <summary>
        /// 完全删除文件夹（先要删除文件夹里的文件的只读属性！）
        /// </summary>
        /// <param name="path"></param>
        public static void DeleteDirectory(string path)
        {
            // Deletes everything inside path but leaves path itself in place. Each nested folder
            // is emptied by recursion and then removed.
            if (!Directory.Exists(path))
            {
                Debug.LogWarning("DeleteDirectory: path not existed: " + path);
                return;
            }

            try
            {
                string[] entries = Directory.GetFileSystemEntries(path);

                foreach (string d in entries)
                {
                    if (File.Exists(d))
                    {
                        FileInfo fileInfo = new FileInfo(d);
                        // A read-only file is reset to normal attributes first, since File.Delete
                        // refuses read-only files.
                        if (fileInfo.Attributes.ToString().IndexOf("ReadOnly") != -1)
                        {
                            fileInfo.Attributes = FileAttributes.Normal;
                        }
                        File.Delete(d);
                    }
                    else
                    {
                        DirectoryInfo NewSubdir = new DirectoryInfo(d);
                        // Only non-empty subfolders need the recursive pass. Directory.Delete
                        // without the recursive flag then removes the now-empty folder.
                        if (NewSubdir.GetFiles().Length != 0 || NewSubdir.GetDirectories().Length != 0)
                        {
                            DeleteDirectory(NewSubdir.FullName);
                        }
                        Directory.Delete(d);
                    }
                }
            }
            catch (Exception e)
            {
                // The first failure ends the whole pass, leaving the remaining entries in place.
                Debug.LogError("DeleteDirectory Error: " + e.Message);
            }
        }

        /// <summary>
        /// 删除文件夹并保持
        /// </summary>
        /// <param name="path"></param>
        public static void DeleteDirectoryKeepRoot(string path)
        {
            try
            {
                if (Directory.Exists(path))
                {
                    // Removes the folder with all its contents, then recreates it empty. A failure
                    // at either step is only logged.
                    Directory.Delete(path, true);
                }

                CreateDirectory(path);
            }
            catch (Exception e)
            {
                Debug.Log("删除资源失败:" + e);
            }
        }

        public static void CreateDirectory(string fullPath)
        {
            if (Directory.Exists(fullPath))
            {
                return;
            }

            try
            {
                // Splits on '/' only and creates each missing prefix in turn, e.g. "a/b/c" checks
                // "a/b" and then "a/b/c". A path without '/' yields a single part, so nothing is
                // created.
                string[] strs = fullPath.Split('/');
                if (strs.Length > 1)
                {
                    string combine = strs[0];
                    for (int i = 1; i < strs.Length; ++i)
                    {
                        combine += "/" + strs[i];
                        if (!Directory.Exists(combine))
                            Directory.CreateDirectory(combine);
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError("CopyDirectory Error: " + e.Message);
            }
        }

        /// <summary>   
        /// 复制文件夹（及文件夹下所有子文件夹和文件）   
        /// </summary>   
        /// <param name="sourPath">待复制的文件夹路径</param>   
        /// <param name="destPath">目标路径</param>   
        public static void CopyDirectory(string sourPath, string destPath)
        {
            try
            {
                // Target folders are created first and files are overwritten. Each subfolder is
                // copied by a recursive call with its own try, so an error there is logged and the
                // parent carries on with its remaining entries.
                CreateDirectory(destPath);

                FileSystemInfo[] infos = new DirectoryInfo(sourPath).GetFileSystemInfos();
                foreach (FileSystemInfo info in infos)
                {
                    string dest = Path.Combine(destPath, info.Name);
                    if (info is FileInfo)
                    {
                        File.Copy(info.FullName, dest, true);
                    }
                    else
                    {
                        CopyDirectory(info.FullName, dest);
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError("CopyDirectory Error: " + e.Message);
            }
        }

        public static string[] GetAllDirectory(string dir)
        {
            // Returns file paths only, from dir and every folder below it.
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories);
        }

        public static string GetPostfixStr(string filename)
        {
            // Returns the extension including the dot, taken from the last '.', e.g. "data.tar.gz"
            // gives ".gz".
            var startIndex = filename.LastIndexOf(".");
            var length = filename.Length;
            return filename.Substring(startIndex, length - startIndex);
        }

        public static void WriteFile(string Path, string Strings)
        {
            // Appends Strings plus a line break in UTF-8, creating missing folders and the file
            // first, so repeated calls accumulate lines.
            CheckParentDirectoryExist(Path);
            if (!File.Exists(Path))
            {
                FileStream fs = File.Create(Path);
                fs.Close();
                fs.Dispose();
            }
            StreamWriter writer = new StreamWriter(Path, true, System.Text.Encoding.UTF8);
            writer.WriteLine(Strings);
            writer.Close();
            writer.Dispose();
        }

        public static void WriteFileReset(string Path, string Strings, int encodingType = 1)
        {
            CheckParentDirectoryExist(Path);
            if (!File.Exists(Path))
            {
                FileStream fs = File.Create(Path);
                fs.Close();
                fs.Dispose();
            }
            // encodingType 1 selects UTF-8 and any other value falls back to Encoding.Default. The
            // false append flag replaces the file's previous content.
            System.Text.Encoding code = System.Text.Encoding.Default;
            if (encodingType == 1)
                code = System.Text.Encoding.UTF8;
            StreamWriter writer = new StreamWriter(Path, false, code);
            writer.WriteLine(Strings);
            writer.Close();
            writer.Dispose();
        }


        public static void WriteFileDefault(string Path, string Strings)
        {
            CheckParentDirectoryExist(Path);
            if (!File.Exists(Path))
            {
                FileStream fs = File.Create(Path);
                fs.Close();
                fs.Dispose();
            }
            // Appends in ASCII, so characters outside that range are written as '?'.
            StreamWriter writer = new StreamWriter(Path, true, System.Text.Encoding.ASCII);
            writer.WriteLine(Strings);
            writer.Close();
            writer.Dispose();
        }

        public static void WriteFile(string filePath, byte[] content)
        {
            // Either branch leaves the file holding exactly content: a new file is created and
            // written, and an existing one is overwritten by WriteAllBytes.
            CheckParentDirectoryExist(filePath);
            if (!File.Exists(filePath))
            {
                FileStream fs = File.Create(filePath);
                fs.Write(content, 0, content.Length);
                fs.Close();
                fs.Dispose();
            }
            else
            {
                File.WriteAllBytes(filePath, content);
            }
        }

        public static bool TryWirteFile(string filePath, byte[] content, int count)
        {
            // count is the number of attempts left, e.g. 3 allows up to three writes before false.
            // Zero attempts report failure without touching the file.
            if (count == 0)
            {
                return false;
            }

            bool result = false;
            try
            {
                CheckParentDirectoryExist(filePath);

                // FileMode.Create truncates an existing file, so each attempt rewrites it from the
                // start.
                using (FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite))
                {
                    fs.Write(content, 0, content.Length);
                    fs.Close();
                }


            }
            catch (Exception)
            {
                // A write that throws is retried with one fewer attempt, and that retry's result
                // is the result.
                return TryWirteFile(filePath, content, count - 1);
            }

            // Reached only after a write that did not throw; success is the file existing
            // afterwards.
            if (File.Exists(filePath))
            {
                result = true;
            }
            else
            {
                result = TryWirteFile(filePath, content, count - 1);
            }

            return result;
        }

        public static string ReadFile(string Path)
        {
            string strings = "";
            // A missing file yields a fixed message text in place of the content rather than an
            // exception. An existing file is decoded as GB2312.
            if (!File.Exists(Path))
            {
                strings = "不存在相应的目录";
            }
            else
            {
                StreamReader reader = new StreamReader(Path, System.Text.Encoding.GetEncoding("gb2312"));
                strings = reader.ReadToEnd();
                reader.Close();
                reader.Dispose();
            }
            return strings;
        }

        public static void FileAdd(string Path, string strings)
        {
            // Appends the text as is, without the line break that WriteFile adds.
            StreamWriter sw = File.AppendText(Path);
            sw.Write(strings);
            sw.Flush();
            sw.Close();
            sw.Dispose();
        }

        public static void FileCopy(string OrignFile, string NewFile)
        {
            // Creates the destination folder chain if needed, then copies with overwrite.
            string dir = Path.GetDirectoryName(NewFile);
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            File.Copy(OrignFile, NewFile, true);
        }

        public static void FileDel(string Path)
        {
            if (File.Exists(Path))
            {
                File.Delete(Path);
            }
        }

        public static void FileMove(string OrignFile, string NewFile)
        {
            if (!File.Exists(OrignFile))
            {
                Debug.LogWarning("OrignFile No Exist :" + OrignFile);
                return;
            }
            // File.Move refuses an existing destination, so that file is deleted first.
            if (File.Exists(OrignFile) && File.Exists(NewFile))
            {
                FileDel(NewFile);
            }
            File.Move(OrignFile, NewFile);
        }

        public static void FileReNameCRC(string filePath)
        {
            // Renames by copy and delete to "<path>_<crc>", e.g. "a.bin" with checksum "1c291ca3"
            // becomes "a.bin_1c291ca3". The copy throws if that name already exists.
            var crc = CRC32Util.GetFile(filePath);

            File.Copy(filePath, filePath + "_" + crc);
            File.Delete(filePath);
        }
    }
}
