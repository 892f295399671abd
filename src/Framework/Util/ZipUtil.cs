/*
 * Wraps DotNetZip (Ionic.Zip) to compress a single file or a folder into a zip and to extract
 * archives, with an optional password. The synchronous methods catch every exception and only log
 * it. The coroutine variants extract one entry per step, report progress through callback and
 * failures through errorCallback, and advance only as the caller iterates the IEnumerator, such as
 * a Unity coroutine. Every extraction passes each entry name through CheckEntryPath before
 * writing, which throws when the resolved target would leave dirPath.
 */
using Common.Util;
using Ionic.Zip;
using Ionic.Zlib;
using System;
using System.Collections;
using System.IO;
using System.Text;
using UnityEngine;

namespace Framework.Util
{
    public static class ZipUtil
    {
        /// <summary>
        /// 压缩文件
        /// </summary>
        /// <param name="filePath">文件路径，输入路径</param>
        /// <param name="zipPath">Zip压缩包路径，输出路径</param>
        /// <param name="password">压缩密码为null时压缩包无加密功能，存在密码时压缩包存在加解密功能</param>
        public static void ZipFile(string filePath, string zipPath, string password, bool bDeleteFile)
        {
            try
            {
                if (!File.Exists(filePath))
                {
                    // 不存在的文件
                    Debug.LogError("不存在的文件：" + filePath);
                    return;
                }

                // Zipping a file onto its own path writes to "<path>.tmp" first and later moves
                // that over the source, e.g. "a.dat" goes via "a.dat.tmp".
                bool bTempZipPath = filePath.Equals(zipPath);
                if (bTempZipPath) zipPath += ".tmp";

                // An existing archive at the output path is replaced, not added to.
                if (File.Exists(zipPath))
                {
                    // 相同文件存在，首先删除原来文件
                    File.Delete(zipPath);
                }

                string dirName = Path.GetDirectoryName(zipPath);

                // Creates the output folder chain before the archive is opened.
                IOHelper.CreateDirectory(dirName);

                using Ionic.Zip.ZipFile zip = new Ionic.Zip.ZipFile(zipPath, Encoding.Default);
                // The archive was opened with Encoding.Default for entry names, unlike the UTF-8
                // used by ZipDir.
                zip.CompressionLevel = CompressionLevel.BestCompression;

                using FileStream file = new FileStream(filePath, FileMode.Open);
                // A null password leaves the entry unencrypted.
                zip.Password = password;
                // Entry name is the part after the last backslash or slash.
                zip.AddEntry(filePath.Substring(filePath.LastIndexOfAny(new char[] { '\\', '/' }) + 1), file);

                // The archive and source stream are released here, before the source is moved over
                // or deleted below. The using declarations would otherwise release them only at
                // the end of the try block.
                zip.Save();
                zip.Dispose();
                file.Dispose();
                file.Close();

                // 如果压缩路径和源文件路径一样，那么需要移动文件
                if (bTempZipPath)
                {
                    // 如果输出路径和输入路径相同，那么改名zip文件到原来的路径
                    IOHelper.FileMove(zipPath, filePath);
                }
                else if (bDeleteFile)
                {
                    // 删除源文件
                    IOHelper.FileDel(filePath);
                }
            }
            catch (Exception e)
            {
                Debug.LogError("ZipFile Exception: " + e.Message);
            }
        }

        /// <summary>
        /// 压缩文件夹
        /// </summary>
        /// <param name="dirPath">文件夹路径</param>
        /// <param name="zipPath">Zip压缩包</param>
        /// <param name="password">压缩密码</param>
        public static void ZipDir(string dirPath, string zipPath, string password, bool bDeleteDir)
        {

            try
            {
                if (!Directory.Exists(dirPath))
                {
                    // 不存在的文件
                    Debug.LogError("不存在的文件夹：" + dirPath);
                    return;
                }

                // Refuses an output path equal to the folder path.
                if (dirPath.Equals(zipPath))
                {
                    Debug.LogError("相同的zipPath路径：" + zipPath);
                    return;
                }

                string dirName = Path.GetDirectoryName(zipPath);
                // Any old archive is deleted so the new one starts empty.
                IOHelper.FileDel(zipPath);

                IOHelper.CreateDirectory(dirName);

                using Ionic.Zip.ZipFile zip = new Ionic.Zip.ZipFile(zipPath, Encoding.UTF8);
                zip.Password = password;
                zip.CompressionLevel = CompressionLevel.BestCompression;
                // Adds the folder's files and subfolders recursively.
                zip.AddDirectory(dirPath);
                zip.Save();

                zip.Dispose();
            }
            catch (Exception e)
            {
                Debug.LogError("ZipDir Exception: " + e.Message);
            }
        }
        /// <summary>
        /// 解压文件
        /// </summary>
        /// <param name="zipPath">Zip压缩包，输入路径</param>
        /// <param name="dirPath">输出路径</param>
        /// <param name="bDeleteZip">默认不删除</param>
        public static void UnZipFile(string zipPath, string dirPath, string password, bool bDeleteZip = false)
        {
            try
            {
                if (!File.Exists(zipPath))
                {
                    // 不存在的文件
                    Debug.LogError("不存在的Zip：" + zipPath);
                    return;
                }

                // The output folder is created before any entry is checked.
                IOHelper.CreateDirectory(dirPath);

                using Ionic.Zip.ZipFile zip = Ionic.Zip.ZipFile.Read(zipPath);

                zip.Password = password;

                // A rejected or failing entry throws out of the loop. Entries already extracted
                // stay, the rest are skipped, and the zip is not deleted.
                for (int i = 0; i < zip.Count; ++i)
                {
                    CheckEntryPath(dirPath, zip[i].FileName);
                    zip[i].Extract(dirPath, ExtractExistingFileAction.OverwriteSilently);
                }

                zip.Dispose();

                if (bDeleteZip)
                {
                    File.Delete(zipPath);
                }
            }
            catch (Exception e)
            {
                Debug.LogError("UnZipFile Exception: " + e.Message);
            }
        }

        /// <summary>
        /// 解压流
        /// </summary>
        public static void UnZipStream(Stream stream, string dirPath, string password, Func<string, string> fileNameFunc = null)
        {
            try
            {
                IOHelper.CreateDirectory(dirPath);

                using Ionic.Zip.ZipFile zip = Ionic.Zip.ZipFile.Read(stream);
                ZipEntry entry = null;
                zip.Password = password;
                for (int i = 0; i < zip.Count; ++i)
                {
                    entry = zip[i];
                    // fileNameFunc renames file entries before the check, so the renamed path is
                    // what is validated and written. Folder entries keep their names.
                    if (!entry.IsDirectory && fileNameFunc != null) entry.FileName = fileNameFunc(entry.FileName);
                    CheckEntryPath(dirPath, entry.FileName);
                    entry.Extract(dirPath, ExtractExistingFileAction.OverwriteSilently);
                }

                zip.Dispose();
            }
            catch (Exception e)
            {
                Debug.LogError("UnZipStream Exception: " + e.Message);
            }
        }

        private static void CheckEntryPath(string dirPath, string entryName)
        {
            // An empty dirPath means the current folder.
            string root = Path.GetFullPath(string.IsNullOrEmpty(dirPath) ? "." : dirPath);
            // The root gets a trailing separator so that a sibling sharing its prefix fails the
            // test, e.g. root "/data/out/" rejects "/data/out2/x".
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()) && !root.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
            {
                root += Path.DirectorySeparatorChar;
            }
            string target = Path.GetFullPath(Path.Combine(root, entryName));
            // Throws when the entry resolves outside the root, e.g. "../x" under "/data/out/"
            // gives "/data/x". A target equal to the root without its trailing separator also
            // passes.
            if (!target.StartsWith(root, StringComparison.Ordinal) && !(target + Path.DirectorySeparatorChar).Equals(root, StringComparison.Ordinal))
            {
                throw new IOException("Zip entry is outside the target directory: " + entryName);
            }
        }

        /// <summary>
        /// 解压文件
        /// </summary>
        /// <param name="zipPath">Zip压缩包，输入路径</param>
        /// <param name="dirPath">输出路径</param>
        /// <param name="bDeleteZip">默认不删除</param>
        public static IEnumerator UnZipFileCoro(string zipPath, string dirPath, string password, bool bDeleteZip, Action<float> callback, Action<string> errorCallback)
        {
            if (!File.Exists(zipPath))
            {
                // 不存在的文件
                Debug.LogError("不存在的Zip：" + zipPath);
                // errorCallback and callback are invoked without null checks, so both must be
                // supplied.
                errorCallback("不存在的Zip：" + zipPath);
                yield break;
            }

            IOHelper.CreateDirectory(dirPath);

            Ionic.Zip.ZipFile zip;
            // Opening happens in its own try because C# does not allow yield inside a try block
            // that has a catch, so the yields below stay outside it.
            try
            {
                zip = Ionic.Zip.ZipFile.Read(zipPath);
            }
            catch (Exception e)
            {
                // A damaged archive is reported like a failed entry.
                Debug.LogError("解压失败:" + e.Message);
                errorCallback("解压失败:" + zipPath + " " + e.Message);
                yield break;
            }

            ZipEntry entry = null;

            zip.Password = password;
            string failed = null;

            for (int i = 0; i < zip.Count; ++i)
            {
                entry = zip[i];
                try
                {
                    CheckEntryPath(dirPath, entry.FileName);
                    entry.Extract(dirPath, ExtractExistingFileAction.OverwriteSilently);
                    // Progress counts the entries finished before this one, so four entries report
                    // 0, 0.25, 0.5 and 0.75, then 1 at the end.
                    callback(i * 1.0f / zip.Count);
                }
                catch(Exception e)
				{
                    Debug.Log("解压失败:" + e.Message);
                    failed = "解压失败:" + entry.FileName + " " + e.Message;
                    // A failed entry skips the frame wait and the loop moves on. Only the last
                    // failure's message is kept.
                    continue;
				}
                yield return null;
            }

            zip.Dispose();

            // After a failed entry the zip is kept and errorCallback is raised instead of callback(1).
            if (failed != null)
            {
                errorCallback(failed);
                yield break;
            }

            // A failed delete is only logged, and completion is still reported.
            if (bDeleteZip)
            {
                try
                {
                    File.Delete(zipPath);
                }
                catch (Exception)
                {
                    UnityEngine.Debug.Log("解压后删除失败:" + zipPath);
                }
            }

            callback(1);
        }

        /// <summary>
        /// 解压流
        /// </summary>
        public static IEnumerator UnZipStreamCoro(string zipPath, string dirPath, string password, Action<float> callback, Action<string> errorCallback, Func<string, string> fileNameFunc = null)
        {
            // The archive is opened from zipPath; a missing file makes Read throw and lands in the
            // catch below.
            IOHelper.CreateDirectory(dirPath);

            Ionic.Zip.ZipFile zip;
            try
            {
                zip = Ionic.Zip.ZipFile.Read(zipPath);
            }
            catch (Exception e)
            {
                // A damaged or missing archive is reported like a failed entry.
                Debug.LogError("解压失败" + zipPath);
                errorCallback("解压失败" + zipPath + " " + e.Message);
                yield break;
            }
            ZipEntry entry = null;
            zip.Password = password;
            string failed = null;
            for (int i = 0; i < zip.Count; ++i)
            {
                entry = zip[i];
                try
                {
                    // As in UnZipStream, file entries are renamed before the check, so the new
                    // name is what is validated and written.
                    if (!entry.IsDirectory && fileNameFunc != null) entry.FileName = fileNameFunc(entry.FileName);
                    CheckEntryPath(dirPath, entry.FileName);

                    // Removes a leftover "<entry>.tmp" from an earlier run in dirPath, once the
                    // entry's path has passed the check.
                    if (File.Exists(Path.Combine(dirPath, entry.FileName + ".tmp")))
                    {
                        File.Delete(Path.Combine(dirPath, entry.FileName + ".tmp"));
                    }

                    entry.Extract(dirPath, ExtractExistingFileAction.OverwriteSilently);
                }
                catch
                {
                    // The loop continues after a failure and still waits a frame. Only the last
                    // failed name is kept.
                    Debug.LogError("解压失败" + entry.FileName);
                    failed = "解压失败" + entry.FileName;
                }

                // Progress counts the entries done including this one, but the last step is left
                // for the final report, so four entries report 0.25, 0.5 and 0.75 here.
                if (i != zip.Count - 1)
                {
                    callback((i + 1) * 1.0f / zip.Count);
                }
                // 每解压一个文件等待一帧
                yield return null;
            }

            zip.Dispose();
            // After a failed entry errorCallback is raised instead of callback(1).
            if (failed != null)
            {
                errorCallback(failed);
                yield break;
            }
            callback(1);
        }
    }
}
