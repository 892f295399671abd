/*
 * Keeps string and integer settings in a per-user Windows registry key and falls back to a local
 * text file whenever the registry call throws. The getters try the registry first and read the
 * file only from their catch blocks. GetInt also asks Unity PlayerPrefs when the parsed value
 * equals the caller's default. The setters write the registry and write the file only when that
 * write fails, so a value can live in either store. Each file line holds one "key:value" entry,
 * XOR-ed with a fixed byte key and Base64-encoded, and every file method builds its path from the
 * same two Global fields.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;
using Happy_BuYu;

public class MyPlayerPrefs 
{
    #region 写注册表  读注册表
    /// <summary>
    /// Opens a fixed subkey under HKEY_CURRENT_USER with write access and creates it when it does
    /// not exist yet, so both reads and writes get a writable key. If opening or creating throws,
    /// the caller drops into its file fallback.
    /// </summary>
    private static Microsoft.Win32.RegistryKey GetRegistryKey()
    {
        Microsoft.Win32.RegistryKey registry = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\世熠网络科技（上海）有限公司\\猎鱼达人3D", true);
        if (registry == null)
        {
            registry = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\世熠网络科技（上海）有限公司\\猎鱼达人3D", true);
        }
        return registry;
    }
    public static string GetString(string key, string defaultValue)
    {
        var result = defaultValue;
        try
        {
            using Microsoft.Win32.RegistryKey registry = GetRegistryKey();
            // When the name is absent, GetValue returns null and ToString throws. A missing
            // registry value therefore also lands in the catch and is looked up in the file, with
            // defaultValue as the last resort.
            result = registry.GetValue(key).ToString();
            registry.Close();
        }
        catch (Exception)
        {
            result = GetStringFile(key, defaultValue);
        }

        return result;
    }
    public static int GetInt(string key, int defaultValue)
    {
        int result = defaultValue;
        try
        {
            // GetString returns text from the registry, the file or the default. int.Parse throws
            // on anything non-numeric, which routes to GetIntFile. Example: a key stored nowhere
            // with default 0 yields "0", which parses to 0.
            result = int.Parse(GetString(key, defaultValue.ToString()));
            // A result equal to the default cannot be told apart from "not stored", so Unity
            // PlayerPrefs gets a final look. In the example above, PlayerPrefs.GetInt(key, 0)
            // decides the value.
            if (result == defaultValue)
            {
                result = PlayerPrefs.GetInt(key, defaultValue);
            }
        }
        catch (Exception)
        {
            result = GetIntFile(key, defaultValue);
        }

        return result;
    }
    public static void SetString(string key, string value)
    {
        try
        {
            using Microsoft.Win32.RegistryKey registry = GetRegistryKey();
            registry.SetValue(key, value);
            registry.Close();
        }
        catch (Exception exc)
        {
            Debug.Log("Failed to write to the registry:" + key + ":" + value + "  " + exc.Message);

            // Reached only when the registry write throws. After a successful registry write, any
            // older file entry for this key keeps its previous value.
            SetStringFile(key, value);
        }
    }
    public static void SetInt(string key, int value)
    {
        try
        {
            using Microsoft.Win32.RegistryKey registry = GetRegistryKey();
            // The int is stored as a registry integer. GetString turns it back into decimal text
            // through ToString, so GetInt can parse it.
            registry.SetValue(key, value);
            registry.Close();
        }
        catch (Exception exc)
        {
            Debug.Log("Failed to write to the registry:" + key + ":" + value.ToString() + "  " + exc.Message);

            SetIntFile(key, value);
        }


    }


    #endregion

    #region 写本地文件  读本地文件
    // 复杂异或混淆密钥
    private static readonly byte[] ObfKey = Encoding.UTF8.GetBytes("3Qp9zK7Ln2tV5mY8Rg1Dx4"); 

    // 异或+Base64编码混淆
    private static string Obfuscate(string plain)
    {
        try
        {
            byte[] plainBytes = Encoding.UTF8.GetBytes(plain);
            for (int i = 0; i < plainBytes.Length; i++)
            {
                plainBytes[i] ^= ObfKey[i % ObfKey.Length];
            }
            // Base64 turns the XOR output into printable text with no line breaks, matching the
            // one-entry-per-line file format.
            return Convert.ToBase64String(plainBytes);
        }
        catch
        {
            return plain;
        }
    }

    // 解混淆
    private static string Deobfuscate(string obf)
    {
        try
        {
            // A line that is not valid Base64 makes FromBase64String throw, and the catch returns
            // it as-is. A plain "key:value" line is therefore still readable.
            byte[] cipherBytes = Convert.FromBase64String(obf);
            for (int i = 0; i < cipherBytes.Length; i++)
            {
                cipherBytes[i] ^= ObfKey[i % ObfKey.Length];
            }
            return Encoding.UTF8.GetString(cipherBytes);
        }
        catch
        {
            return obf;
        }
    }

    private static string GetStringFile(string key, string defaultValue)
    {
        var result = defaultValue;
        try
        {
            string _fileName = Global.g_PlayerPrefsFolderPath + "/" + Global.g_PlayerPrefsFilePath;
            if (File.Exists(_fileName))
            {
                string[] lines = File.ReadAllLines(_fileName);
                foreach (string line in lines)
                {
                    string decrypted = Deobfuscate(line);
                    // A count of 2 splits only at the first colon, so values may contain colons:
                    // "name:a:b" gives key "name" and value "a:b". A key that itself contains a
                    // colon is cut short and never matches.
                    string[] keyValue = decrypted.Split(new char[] { ':' }, 2);
                    // A line with no colon yields one part and is passed over. The first matching
                    // line wins.
                    if (keyValue.Length == 2 && keyValue[0] == key)
                    {
                       
                        result = keyValue[1];
                        break;
                    }
                }
            }
        }
        catch (Exception exc)
        {
            // Read errors are only logged, and the default is returned.
            Debug.Log("Failed to read from the file: " + exc.Message);
        }
        return result;
    }
    private static int GetIntFile(string key, int defaultValue)
    {
        var result = defaultValue;
        try
        {
            string _fileName = Global.g_PlayerPrefsFolderPath + "/" + Global.g_PlayerPrefsFilePath;
            if (File.Exists(_fileName))
            {
                string[] lines = File.ReadAllLines(_fileName);
                foreach (string line in lines)
                {
                    string decrypted = Deobfuscate(line);
                    string[] keyValue = decrypted.Split(new char[] { ':' }, 2);
                    if (keyValue.Length == 2 && keyValue[0] == key)
                    {
                        // A matching line whose value does not parse is passed over and the scan
                        // goes on, so a later line with the same key can still supply the number.
                        if (int.TryParse(keyValue[1], out int value))
                        {
                            return value;
                        }
                    }
                }
            }
        }
        catch (Exception exc)
        {
            Debug.Log("Failed to read from the file: " + exc.Message);
        }
        return result;
    }
    /// <summary>
    /// Upserts one entry. It creates the folder if needed and writes a fresh one-line file when the
    /// file is missing. Otherwise it decodes each line to find the key, replaces the first match or
    /// appends a new line, and rewrites the whole file. Errors are only logged, so the caller
    /// cannot tell that the write failed.
    /// </summary>
    private static void SetStringFile(string key, string value)
    {
        try
        {
            string folderPath = Global.g_PlayerPrefsFolderPath;
            string filePath = Path.Combine(folderPath, Global.g_PlayerPrefsFilePath);
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }
            if (!File.Exists(filePath))
            {
                using (StreamWriter writer = new StreamWriter(filePath, false))
                {
                    string encrypted = Obfuscate($"{key}:{value}");
                    writer.WriteLine(encrypted);
                }
            }
            else
            {
                string[] lines = File.ReadAllLines(filePath);
                bool keyFound = false;
                for (int i = 0; i < lines.Length; i++)
                {
                    string decrypted = Deobfuscate(lines[i]);
                    string[] keyValue = decrypted.Split(new char[] { ':' }, 2);
                    // Only the matched index is reassigned, so every other line is written back
                    // exactly as it was read.
                    if (keyValue.Length == 2 && keyValue[0] == key)
                    {
                        lines[i] = Obfuscate($"{key}:{value}");
                        keyFound = true;
                        break;
                    }
                }
                if (!keyFound)
                {
                    // Grows the array by one so the new entry becomes the last line.
                    Array.Resize(ref lines, lines.Length + 1);
                    lines[lines.Length - 1] = Obfuscate($"{key}:{value}");
                }
                File.WriteAllLines(filePath, lines);
            }
        }
        catch (Exception exc)
        {
            Debug.Log("Failed to write to the file:" + key + ":" + value + "  " + exc.Message);
        }
    }
    /// <summary>
    /// Performs the same upsert as SetStringFile, with the integer written as decimal text that
    /// GetIntFile's TryParse reads back.
    /// </summary>
    private static void SetIntFile(string key, int value)
    {
        try
        {
            // 获取文件夹路径和文件路径
            string folderPath = Global.g_PlayerPrefsFolderPath;
            string filePath = Path.Combine(folderPath, Global.g_PlayerPrefsFilePath);
            // 如果文件夹不存在，就创建它
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }
            if (!File.Exists(filePath))
            {
                // 如果文件不存在，就创建它并写入键值对
                using (StreamWriter writer = new StreamWriter(filePath, false))
                {
                    string encrypted = Obfuscate($"{key}:{value}");
                    writer.WriteLine(encrypted);
                }
            }
            else
            {
                //如果文件已经存在，就读取所有行到一个数组中
                string[] lines = File.ReadAllLines(filePath);

                //遍历数组，查找是否有相同的键
                bool keyFound = false;
                for (int i = 0; i < lines.Length; i++)
                {
                    string decrypted = Deobfuscate(lines[i]);
                    string[] keyValue = decrypted.Split(new char[] { ':' }, 2);
                    if (keyValue.Length == 2 && keyValue[0] == key)
                    {
                        // 如果找到相同的键，就修改它的值并重新写入文件
                        lines[i] = Obfuscate($"{key}:{value}");
                        keyFound = true;
                        break;
                    }
                }
                // 如果没有找到相同的键，就在数组末尾添加一行新的键值对，并重新写入文件
                if (!keyFound)
                {
                    Array.Resize(ref lines, lines.Length + 1);
                    lines[lines.Length - 1] = Obfuscate($"{key}:{value}");
                }
                File.WriteAllLines(filePath, lines);
            }
        }
        catch (Exception exc)
        {
            Debug.Log("Failed to write to the file:" + key + ":" + value.ToString() + "  " + exc.Message);
        }
    }


    #endregion


}
