using System;
using System.IO;

namespace FAIAObjects.SqlData
{
    /// <summary>
    /// Reads a Windows ini file in managed code. Sections and keys match ignoring case, and the
    /// value is everything after the first '=' of its line.
    /// </summary>
    public class CIniFile
    {
        private readonly string sgPath;

        public CIniFile(string _path)
        {
            sgPath = _path;
        }

        /// <summary>
        /// Returns the value of the key in the section, or "" when either is absent.
        /// </summary>
        public string Read(string _section, string _key)
        {
            bool inSection = false;
            foreach (string rawLine in File.ReadAllLines(sgPath))
            {
                string line = rawLine.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    inSection = string.Equals(line.Substring(1, line.Length - 2).Trim(), _section, StringComparison.OrdinalIgnoreCase);
                }
                else if (inSection)
                {
                    int equal = line.IndexOf('=');
                    if (equal > 0 && string.Equals(line.Substring(0, equal).Trim(), _key, StringComparison.OrdinalIgnoreCase))
                    {
                        return line.Substring(equal + 1).Trim();
                    }
                }
            }
            return "";
        }
    }
}
