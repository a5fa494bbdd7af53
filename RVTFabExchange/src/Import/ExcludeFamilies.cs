/*
 * Keeps a list of family names in ExcludeFamiliesConfig.xml under a given folder. Construct it
 * with the folder, then call Deserialize, which replaces the instance through ref with the file's
 * contents; Serialize writes the current list back to the same file. The parameterless
 * constructors let XmlSerializer create instances.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System;

namespace RVTFabExchange.Import
{
    public class ExcludeFamilies
    {
        /// <summary>
        /// Private, so XmlSerializer neither writes nor reads it. Deserialize hands it on to the
        /// instance it reads, so Serialize writes back to the same file.
        /// </summary>
        private string xmlPath;
        public List<string> Families { get; set; }

        public ExcludeFamilies()
        {
        }

        public ExcludeFamilies(string path)
        {
            // The folder is combined with a fixed file name, so each folder has one config file.
            xmlPath = System.IO.Path.Combine(path, "ExcludeFamiliesConfig.xml");
        }

        public static void Deserialize(ref ExcludeFamilies ignoredFamilies)
        {
            // If the file is missing, the passed instance is kept as it is and Families stays
            // null.
            if (File.Exists(ignoredFamilies.xmlPath))
            {
                try
                {
                    using (StreamReader file = new StreamReader(ignoredFamilies.xmlPath))
                    {
                        XmlSerializer reader = new XmlSerializer(typeof(ExcludeFamilies));
                        string xmlPath = ignoredFamilies.xmlPath;
                        ignoredFamilies = (ExcludeFamilies)reader.Deserialize(file);
                        ignoredFamilies.xmlPath = xmlPath;
                    }
                }
                catch (Exception ex)
                {
                    // The assignment above did not happen, so the caller keeps its original
                    // instance, and the message shows the path that failed.
                    MessageBox.Show(string.Format("Family loader file: '{0}' can't be open.\n{1}", ignoredFamilies.xmlPath, ex.Message));
                }
            }
        }

        public void Serialize()
        {
            try
            {
                // StreamWriter creates the file or overwrites it.
                using (StreamWriter file = new StreamWriter(xmlPath))
                {
                    XmlSerializer writer = new XmlSerializer(typeof(ExcludeFamilies));
                    writer.Serialize(file, this);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format("IgnoredFamilies file: '{0}' can't be open.\n{1}", xmlPath, ex.Message));
            }
        }
    }

    /// <summary>
    /// A family name and path pair; the parameterless constructor allows serializer creation.
    /// </summary>
    [Serializable()]
    public class FamilyLoaderItem
    {
        public string FamilyName { get; set; }
        public string FamilyPath { get; set; }

        public FamilyLoaderItem()
        {
        }

        public FamilyLoaderItem(string name, string path)
        {
            FamilyName = name;
            FamilyPath = path;
        }
    }
}
