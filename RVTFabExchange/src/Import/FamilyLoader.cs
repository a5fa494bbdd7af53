using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using Autodesk.Revit.DB;

namespace RVTFabExchange.Import
{
    /// <summary>
    /// Loads the families that mapped items name and the project lacks, from the files that
    /// FamilyLoaderConfig.xml in the given folder lists (FamilyPath may be relative to that folder).
    /// </summary>
    public class FamilyLoader
    {
        private readonly string path;
        private readonly List<FamilyLoaderItem> familyFiles = new List<FamilyLoaderItem>();
        private readonly List<string> messages = new List<string>();

        public FamilyLoader(string path)
        {
            this.path = path;
            string xmlPath = Path.Combine(path, "FamilyLoaderConfig.xml");
            if (File.Exists(xmlPath))
            {
                try
                {
                    using (StreamReader file = new StreamReader(xmlPath))
                    {
                        XmlSerializer reader = new XmlSerializer(typeof(List<FamilyLoaderItem>));
                        familyFiles = (List<FamilyLoaderItem>)reader.Deserialize(file);
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(string.Format("Family loader file: '{0}' can't be open.\n{1}", xmlPath, ex.Message));
                }
            }
        }

        /// <summary>
        /// Loads, in one transaction, each family that an item is mapped to and the document lacks,
        /// and notes each family loaded or not found.
        /// </summary>
        public void CheckFamilies(List<ImpItem> items, Document document)
        {
            FilteredElementCollector collector = new FilteredElementCollector(document);
            List<string> loaded = collector.WherePasses(new ElementClassFilter(typeof(Family))).ToElements().Select(x => x.Name).ToList();
            using (Transaction transaction = new Transaction(document, "Load mapped families"))
            {
                transaction.Start();
                foreach (string familyName in items.Where(x => x.Family != null && x.FamilySymbolName != "MEPCurveType")
                    .Select(x => x.Family).Distinct(StringComparer.OrdinalIgnoreCase)
                    .Where(x => !loaded.Contains(x, StringComparer.OrdinalIgnoreCase)))
                {
                    FamilyLoaderItem familyFile = familyFiles.Find(x => familyName.Equals(x.FamilyName, StringComparison.OrdinalIgnoreCase));
                    if (familyFile != null && document.LoadFamily(Path.Combine(path, familyFile.FamilyPath), out Family family))
                    {
                        messages.Add(string.Format("Family '{0}' loaded from '{1}'.", familyName, familyFile.FamilyPath));
                    }
                    else
                    {
                        messages.Add(string.Format("Family '{0}' not found.", familyName));
                    }
                }
                transaction.Commit();
            }
            // The document's families may have changed.
            RevitUtils.FamiliesIterator = null;
        }

        /// <summary>
        /// Shows the notes gathered so far in one message box, if there are any, and clears them.
        /// </summary>
        public void ShowMessages()
        {
            if (messages.Count > 0)
            {
                MessageBox.Show(string.Join("\n", messages), "Family Loader");
                messages.Clear();
            }
        }
    }
}
