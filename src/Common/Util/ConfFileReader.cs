/*
 * Parses INI-style text into a two-level map of section name to key to value, answers typed
 * lookups with caller-supplied defaults, and writes the map back out as text. Load strips a UTF-8
 * byte order mark and decodes the bytes before handing the text to LoadStr, which replaces
 * whatever the map held. The getters and SetString then work on that same map, and GetSerialString
 * or GetSerialBytes turn it back into "[section]" and "key=value" lines. Keys that appear before
 * any section header go into the section named by the empty string.
 */
using System.Collections.Generic;
using System;
using System.IO;
using UnityEngine;
using System.Text;
using System.Globalization;
namespace Common.Util
{
    public class ConfFileReader
    {
        /// <summary>
        /// Section name to key to value. Stays null until LoadStr, Load or SetString runs, and
        /// GetSerialString needs it non-null.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> m_mapLines;

        public void LoadStr(string strContent)
        {
            // Each load starts from an empty map, so a second LoadStr discards earlier content,
            // including values set through SetString.
            if (m_mapLines == null)
                m_mapLines = new Dictionary<string, Dictionary<string, string>>();
            else
                m_mapLines.Clear();
            StringReader tr = new StringReader(strContent);
            string line = tr.ReadLine();
            // The current section carries over from line to line until the next valid header.
            string section = "";
            while (line != null)
            {
                // Only a line that is empty or begins with '#' is skipped. An indented '#' or a
                // line of spaces reaches the checks below, and a line of spaces without '=' is
                // logged as bad format.
                if ((line != "") && (line[0] != '#'))
                {
                    // Any line containing '[' is treated as a header. If ']' is missing or comes
                    // first, the line is ignored and the previous section stays current.
                    if (line.IndexOf("[") != -1)
                    {
                        int startpos = line.IndexOf("[");
                        int endpos = line.IndexOf("]");
                        if (startpos < endpos)
                        {
                            // Takes the text between the first '[' and the first ']' and trims it,
                            // e.g. "  [ audio ]  " gives "audio" and "[]" gives the empty section.
                            section = line.Substring(startpos + 1, (endpos - startpos) - 1);
                            section = section.Trim();
                        }
                    }
                    else
                    {
                        int pos = line.IndexOf("=");
                        if (pos == -1)
                        {
                            Debug.Log("conf in bad format: " + line);
                        }
                        else
                        {
                            // A section enters the map only when its first key arrives, so a
                            // header with no keys is lost when serialising.
                            if (!m_mapLines.ContainsKey(section))
                            {
                                m_mapLines.Add(section, new Dictionary<string, string>());
                            }
                            // The split is at the first '=', so "path=a=b" gives key "path" and
                            // value "a=b".
                            string field = line.Substring(0, pos).Trim();
                            string val = line.Substring(pos + 1).Trim();



                            // For a repeated key within one section the first value is kept and
                            // later ones are dropped, whereas SetString overwrites.
                            if (!m_mapLines[section].ContainsKey(field))
                            {
                                m_mapLines[section].Add(field, val);
                            }
                        }
                    }
                }

                line = tr.ReadLine();
            }
        }

        public void Load(byte[] bytes)
        {
            bytes = GetBytesWithoutUTF8Bom(bytes);
            string str = System.Text.Encoding.UTF8.GetString(bytes);
            LoadStr(str);
        }
        public string GetSerialString()
        {
            StringBuilder sb = new StringBuilder();
            // Writes every section, including the empty-named one as "[]", which LoadStr reads
            // back as the empty section. Lines end with "\n".
            foreach (var section in m_mapLines.Keys)
            {
                sb.AppendFormat("[{0}]\n", section);

                Dictionary<string, string> fieldMap = m_mapLines[section];

                foreach (var field in fieldMap.Keys)
                {
                    string val = fieldMap[field];
                    sb.AppendFormat("{0}={1}\n", field, val);
                }
            }

            return sb.ToString();
        }

        public byte[] GetSerialBytes()
        {
            string str = GetSerialString();
            return System.Text.Encoding.UTF8.GetBytes(str);
        }

        public static byte[] GetBytesWithoutUTF8Bom(byte[] ori_bytes)
        {
            byte[] dest_bytes = null;
            // Only an array longer than three bytes that starts with the UTF-8 byte order mark is
            // copied without it. Otherwise, including a buffer of exactly those three bytes, the
            // same array is returned.
            if (ori_bytes.Length > 3 && ori_bytes[0] == 0xef && ori_bytes[1] == 0xbb && ori_bytes[2] == 0xbf)
            {
                dest_bytes = new byte[ori_bytes.Length - 3];
                Array.Copy(ori_bytes, 3, dest_bytes, 0, dest_bytes.Length);
            }
            else
            {
                dest_bytes = ori_bytes;
            }


            return dest_bytes;
        }

        // =======================================
        // Read Interface
        // =======================================
        public string GetString(string section, string k, string dfValue)
        {
            // A missing section or key, or a map that has never been filled, gives dfValue.
            if (m_mapLines != null && m_mapLines.ContainsKey(section))
            {
                if (m_mapLines[section].ContainsKey(k))
                {
                    return m_mapLines[section][k];
                }
            }
            return dfValue;
        }

        // =======================================
        // Write Interface
        // =======================================
        public void SetString(string section, string k, string v)
        {
            if (m_mapLines == null)
                m_mapLines = new Dictionary<string, Dictionary<string, string>>();
            Dictionary<string, string> dic = null;
            // Creates the section on demand, then adds or replaces the key, so the last SetString
            // for a key wins.
            if (!m_mapLines.TryGetValue(section, out dic))
            {
                dic = new Dictionary<string, string>();
                m_mapLines.Add(section, dic);
            }

            if (!dic.ContainsKey(k))
            {
                dic.Add(k, v);
            }
            else
            {
                dic[k] = v;
            }
        }

        public int GetInt(string section, string k, int dfValue)
        {
            if (m_mapLines != null && m_mapLines.ContainsKey(section))
            {
                if (m_mapLines[section].ContainsKey(k))
                {
                    int val = 0;
                    // Parsing uses the current culture. A stored value that is not a whole number,
                    // such as "3.5", gives dfValue, as does a missing key.
                    if (int.TryParse(m_mapLines[section][k], out val))
                    {
                        return val;
                    }
                    else
                    {
                        return dfValue;
                    }
                }
            }
            return dfValue;
        }

        public void SetInt(string section, string k, int v)
        {
            // Stores the integer's text, e.g. 42 as "42".
            SetString(section, k, v + "");
        }

        public float GetFloat(string section, string k, float dfValue)
        {
            if (m_mapLines != null && m_mapLines.ContainsKey(section))
            {
                if (m_mapLines[section].ContainsKey(k))
                {
                    float val = 0;
                    // AllowTrailingSign lets "2.5-" read as -2.5. The null provider means the
                    // current culture's decimal separator is expected.
                    if (float.TryParse(m_mapLines[section][k], NumberStyles.Float | NumberStyles.AllowTrailingSign, null, out val))
                    {
                        return val;
                    }
                    else
                    {
                        return dfValue;
                    }
                }
            }
            return dfValue;
        }

        public void SetInt(string section, string k, float v)
        {
            // This overload takes a float and stores it with three decimals in the current
            // culture, e.g. 2.5 as "2.500", which GetFloat reads back.
            SetString(section, k, v.ToString("F3"));
        }

        public bool Contains(string section, string k)
        {
            if (m_mapLines != null && m_mapLines.ContainsKey(section))
            {
                if (m_mapLines[section].ContainsKey(k))
                {
                    return true;
                }
            }
            return false;
        }

        public List<int> GetIntList(string section, string k, char s = '|')
        {
            List<int> result = new List<int>();
            if (m_mapLines != null && m_mapLines.ContainsKey(section))
            {
                if (m_mapLines[section].ContainsKey(k))
                {
                    // Items that fail to parse are skipped rather than failing the call, e.g.
                    // "1|x|3" gives [1, 3]. A missing key or an empty value gives an empty list,
                    // never null.
                    string[] strs = m_mapLines[section][k].Split(s);
                    foreach (var str in strs)
                    {
                        try
                        {
                            result.Add(int.Parse(str));
                        }
                        catch
                        {
                        }
                    }
                }
            }
            return result;
        }

        public List<float> GetFloatList(string section, string k, char s = '|')
        {
            List<float> result = new List<float>();
            if (m_mapLines != null && m_mapLines.ContainsKey(section))
            {
                if (m_mapLines[section].ContainsKey(k))
                {
                    string[] strs = m_mapLines[section][k].Split(s);
                    foreach (var str in strs)
                    {
                        try
                        {
                            // Uses float.Parse with the current culture and default style, unlike
                            // the trailing-sign style GetFloat accepts.
                            result.Add(float.Parse(str));
                        }
                        catch
                        {
                        }
                    }
                }
            }
            return result;
        }
    }
}
