using System.Linq;
using RVTFabExchange.Import;
using Settings = RVTFabExchange.Properties.Settings;

namespace RVTFabExchange
{
    /// <summary>
    /// Where the plug-in is installed, and its user settings; each setting is saved when it is set.
    /// </summary>
    public static class Application
    {
        public static string AssemblyPath => typeof(Application).Assembly.Location;

        public static string LastUsedRIFFile
        {
            get => Settings.Default.LastRIFFile;
            set { Settings.Default.LastRIFFile = value; Settings.Default.Save(); }
        }

        public static string LastUsedBIXFile => Settings.Default.LastBIXFile;

        public static void SetLastUsedBIXFile(string BIXFileName)
        {
            Settings.Default.LastBIXFile = BIXFileName;
            Settings.Default.Save();
        }

        public static void SetImportInchValues(bool importInchValues)
        {
            Settings.Default.ImportInchValues = importInchValues;
            Settings.Default.Save();
        }

        public static double TempX
        {
            get => Settings.Default.TempX;
            set { Settings.Default.TempX = value; Settings.Default.Save(); }
        }

        public static double TempY
        {
            get => Settings.Default.TempY;
            set { Settings.Default.TempY = value; Settings.Default.Save(); }
        }

        /// <summary>
        /// The first family library folder of the host application's options, empty when it has none.
        /// </summary>
        public static string FamilyLibraryPath()
        {
            return ImportCmd.ActiveDocument.Application.GetLibraryPaths().Values.FirstOrDefault() ?? string.Empty;
        }
    }
}
