using System.Windows.Forms;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace RVTFabExchange.Import
{
    /// <summary>
    /// The command the host runs to import a RIF file: the file is picked and read, and its items
    /// are mapped to the project's families and duct types in MappingUI.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class ImportCmd : IExternalCommand
    {
        public static Document ActiveDocument;
        /// <summary>Feet per imported unit, set when MappingUI is left with OK.</summary>
        public static double DrawingFeetFactor;
        public static ImpServiceSystem ImpServiceSystem;

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            ActiveDocument = commandData.Application.ActiveUIDocument.Document;
            if (!Utils.GetRIFFile(out string RIFFileName))
            {
                return Result.Cancelled;
            }
            Application.LastUsedRIFFile = RIFFileName;
            RIFReader RIFFile = new RIFReader(RIFFileName);
            ImpServiceSystem = new ImpServiceSystem(RIFFile.ServiceNames);
            if (!Utils.GetBIXFile(out string BIXFileName))
            {
                return Result.Failed;
            }
            using (MappingUI mappingUI = new MappingUI(RIFFile, BIXFileName))
            {
                WindowHandle owner = commandData.Application.MainWindowHandle;
                return mappingUI.ShowDialog(owner) == DialogResult.OK ? Result.Succeeded : Result.Cancelled;
            }
        }
    }
}
