// Stand-in for the host program's application and UI API (Autodesk.Revit.ApplicationServices,
// Autodesk.Revit.UI, Autodesk.Revit.Attributes): what a command is handed when the host runs it.
// Not a rebuild of the host.
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.ApplicationServices
{
    public class Application
    {
        private readonly IDictionary<string, string> libraryPaths;
        public Application(IDictionary<string, string> libraryPaths) { this.libraryPaths = libraryPaths; }
        /// <summary>The family library folders set in the host's options, by name.</summary>
        public IDictionary<string, string> GetLibraryPaths() => libraryPaths;
    }
}

namespace Autodesk.Revit.Attributes
{
    public enum TransactionMode { Manual, ReadOnly }

    [AttributeUsage(AttributeTargets.Class)]
    public class TransactionAttribute : Attribute
    {
        public TransactionAttribute(TransactionMode mode) { Mode = mode; }
        public TransactionMode Mode { get; }
    }
}

namespace Autodesk.Revit.UI
{
    public enum Result { Failed = -1, Succeeded = 0, Cancelled = 1 }

    public class ElementSet : List<Element> { }

    public class UIDocument
    {
        public UIDocument(Document document) { Document = document; }
        public Document Document { get; }
    }

    public class UIApplication
    {
        public UIApplication(UIDocument activeUIDocument, IntPtr mainWindowHandle)
        {
            ActiveUIDocument = activeUIDocument;
            MainWindowHandle = mainWindowHandle;
        }
        public UIDocument ActiveUIDocument { get; }
        public IntPtr MainWindowHandle { get; }
    }

    public class ExternalCommandData
    {
        public ExternalCommandData(UIApplication application) { Application = application; }
        public UIApplication Application { get; }
    }

    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }

    public static class TaskDialog
    {
        /// <summary>Writes the title and the text to standard output instead of showing a dialog.</summary>
        public static void Show(string title, string mainInstruction)
        {
            Console.WriteLine("[{0}] {1}", title, mainInstruction);
        }
    }
}
