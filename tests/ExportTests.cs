/*
 * Runs the export command on a freshly built example document and checks the CSV file it writes
 * and the XML file written beside it. Each export queues a file-dialog answer with
 * Dialogs.PickFile before Dialogs.Execute runs the command, so the answer is already waiting when
 * the command opens its save dialog. A cancelled save dialog must end the command as Cancelled.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using RVTFabExchange.Export;
using Xunit;

namespace Tests
{
    public class ExportTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test builds its own document and no
        /// model state passes between tests.
        /// </summary>
        readonly Document document = Example.Program.BuildDocument();

        /// <summary>
        /// The answer must be queued before Execute, because the dialog opens while Execute is
        /// running. Dialogs.Run discards answers that never matched a form only after the command
        /// returns.
        /// </summary>
        string[] Export(string csvFile)
        {
            Dialogs.PickFile(csvFile);
            Assert.Equal(Result.Succeeded, Dialogs.Execute(new ExportCmd(), document));
            return File.ReadAllLines(csvFile);
        }

        [Fact]
        public void Export_WritesALineAndAnXmlElementPerElementWithConnectors_TypesFromTheLookupFile()
        {
            // A first export without a lookup file gives the untranslated type names. These are
            // compared on their first four columns only.
            string[] plain = Export(Dialogs.TempFile("names.CSV"));
            string csvFile = Dialogs.TempFile("export.CSV");
            // The export reads RVTFabExchange.lut from the running executable's folder. The file
            // is written there and deleted in finally, even if the export fails, so it cannot
            // change type names in other tests.
            string lookupFile = Path.Combine(Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName), "RVTFabExchange.lut");
            // Worked through: 'Rectangular Elbow' becomes 'Elbow,90', which fills the first two
            // CSV columns, and 'Radius*' turns 'Radius Elbows / Taps' into 'Straight'. 'Flex -
            // Round' matches no line and keeps its name.
            File.WriteAllText(lookupFile, "Rectangular Elbow: Elbow,90\nRadius*:Straight\n");
            string[] lines;
            try
            {
                lines = Export(csvFile);
            }
            finally
            {
                File.Delete(lookupFile);
            }
            // The XML file shares the CSV file's name with an .xml extension. Its T1 children come
            // in the same order as the CSV lines.
            XElement[] elements = XDocument.Load(Path.ChangeExtension(csvFile, ".xml")).Root.Elements("T1").ToArray();

            Assert.Equal(new[] { "Radius Elbows / Taps,,Standard,2", "Rectangular Elbow,,Standard,2", "Flex - Round,,Standard,2" },
                plain.Select(x => string.Join(",", x.Split(',').Take(4))));
            Assert.Equal("Straight,,Standard,2,Rectangular,1.64x0.98,(0,0,10),(-1,0,0),(1,0,0),Rectangular,1.64x0.98,(10,0,10),(1,0,0),(1,0,0)", lines[0]);
            Assert.StartsWith("Elbow,90,Standard,2,", lines[1]);
            Assert.StartsWith("Flex - Round,,Standard,2,Round,1x1,", lines[2]);
            Assert.Equal(3, lines.Length);

            Assert.Equal(new[] { "Straight", "Elbow_90", "Flex - Round" }, elements.Select(x => x.Element("T21").Value));
            // Every T11 attribute is 36 characters long, the length of a hyphenated GUID.
            Assert.All(elements, x => Assert.Equal(36, ((string)x.Attribute("T11")).Length));
            Assert.All(elements, x => Assert.Equal("SupplyAir_Supply Air 1", x.Element("T25").Element("T20").Value));
            Assert.All(elements, x => Assert.Equal("Level 1", x.Element("T28").Element("T21").Value));
            Assert.Equal("Outside 0.083", elements[0].Element("T26").Element("T10").Value + " " + elements[0].Element("T26").Element("T27").Value);
            Assert.Equal("0 1 0 0 -1 0 0 0 0 0 1 0 10 0 10 1", elements[1].Element("T5").Value);
            Assert.Equal("Flex spline controls", (string)elements[2].Element("T6").Attribute("key"));
            Assert.Equal(new[] { "11 1 10", "11 3 9.5", "12 5 9" }, elements[2].Element("T6").Elements("T8").Select(x => x.Value));
            XElement connector = elements[0].Element("T12").Elements("T13").Last();
            Assert.Equal(new[] { "Supply Air 1", "true", "Rectangular", "0.98", "1.64", "10 0 10", "1 0 0", "1 0 0" },
                connector.Elements().Select(x => x.Value));
        }

        [Fact]
        public void Export_CancelledSaveDialog_EndsCancelled()
        {
            Dialogs.CancelFile();
            Assert.Equal(Result.Cancelled, Dialogs.Execute(new ExportCmd(), document));
        }
    }
}
