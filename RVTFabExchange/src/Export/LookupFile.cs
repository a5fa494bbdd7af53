/*
 * Maps input strings to values using a colon-separated lookup file next to the host process's
 * executable, whose keys may use * and ? wildcards. Read must run before Lookup, which returns the
 * value of the first key whose pattern matches, or null.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace RVTFabExchange.Export {
    class LookupFile {
        private string fileName;
        private StreamReader streamReader;
        private Dictionary<string, string> lookupTable;

        public LookupFile(string FileName) {
            // Only the given file name is used; the folder is that of the running process's main
            // module, not the working directory.
            fileName = System.Diagnostics.Process
                .GetCurrentProcess().MainModule.FileName;
            fileName = Path.GetDirectoryName(fileName);
            fileName = Path.Combine(fileName, FileName);
        }

        public string Lookup(string mString) {
            mString = mString.Trim();
            foreach (KeyValuePair<string, string> row in lookupTable) {
                // Remains an iffy point: what happens if more 
                // than one wildcard matches?
                // For now, the first match will be used
                // as per replication entries in the lut file.
                string pattern = row.Key;
                try {
                    if (Regex.Match(mString, pattern).Success) {
                        return row.Value;
                    }
                } catch (System.ArgumentException) {
                }
            }
            return null;
        }
        public bool Read() {
            using (streamReader = new StreamReader(this.fileName)) {
                lookupTable = new Dictionary<string, string>();
                string str;
                while ((str = streamReader.ReadLine()) != null) {
                    // Splits at the first colon only, so values may contain colons; lines without
                    // a colon are skipped.
                    int nIndex = str.IndexOf(":");
                    if (nIndex == -1) continue;
                    string key = str.Substring(0, nIndex);
                    string val = str.Substring(nIndex + 1);
                    // Example: key "PIPE*" escapes to "PIPE\*" and becomes "^PIPE.*$", so "PIPE
                    // 2in" matches the whole input; ? likewise becomes the single-character ".".
                    key = "^"
                        + Regex.Escape(key.Trim()).Replace("\\*", ".*")
                        .Replace("\\?", ".") + "$";
                    // The first line with a given key wins; later duplicates are dropped.
                    if (!lookupTable.ContainsKey(key))
                        lookupTable.Add(key, val.Trim());
                }
            }
            return true;
        }
    }
}
