/*
 * Builds an in-memory project holding the kinds of types and elements the plug-in looks for, and
 * runs one of its two commands on it from the console. BuildDocument assembles families, duct
 * types, systems and a connected run of duct work; CommandData wraps the document as the host's
 * command data; Main picks the command from the single argument and turns its result into an exit
 * code. The export command opens a save dialog, so the program needs an interactive desktop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using RVTFabExchange.Export;
using RVTFabExchange.Import;

namespace Example
{
    /// <summary>
    /// Does what the host does for the plug-in: opens a project (here a small stand-in document)
    /// and runs the import or the export command.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// The WinForms dialogs the commands open need a single-threaded apartment thread.
        /// </summary>
        [STAThread]
        public static int Main(string[] args)
        {
            // Exactly one argument, "import" or "export", is accepted; anything else prints the
            // usage and exits with 2.
            if (args.Length != 1 || (args[0] != "import" && args[0] != "export"))
            {
                Console.WriteLine("usage: Example.exe import|export");
                return 2;
            }
            IExternalCommand command = args[0] == "import" ? new ImportCmd() : new ExportCmd();
            string message = string.Empty;
            Result result = command.Execute(CommandData(BuildDocument()), ref message, new ElementSet());
            Console.WriteLine("{0}: {1}", args[0], result);
            // Only Failed yields 1; a cancelled dialog ends with 0, as success does.
            return result == Result.Failed ? 1 : 0;
        }

        public static ExternalCommandData CommandData(Document document)
        {
            return new ExternalCommandData(new UIApplication(new UIDocument(document), IntPtr.Zero));
        }

        /// <summary>
        /// A project with fittings, a face-hosted diffuser, an annotation family, duct types, two
        /// system types and a few ducts and one fitting with connectors.
        /// </summary>
        public static Document BuildDocument()
        {
            // The Families folder beside the executable is the only library path, so
            // Application.FamilyLibraryPath returns it.
            string families = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Families");
            Document document = new Document(new Autodesk.Revit.ApplicationServices.Application(
                new Dictionary<string, string> { { "Imperial Library", families } }));
            Category fittings = new Category("Duct Fittings");
            Category equipment = new Category("Mechanical Equipment");
            Level level = document.Add(new Level { Name = "Level 1" });

            // Both elbow types have Width and Height, and lookForFamilyParameters adds one row for
            // each name, not one per type.
            Family elbow = AddFamily(document, "Rectangular Elbow", fittings, FamilyPlacementType.OneLevelBased);
            FamilySymbol standardElbow = AddSymbol(document, elbow, "Standard", "Width", "Height");
            AddSymbol(document, elbow, "Mitered", "Width", "Height");
            AddSymbol(document, AddFamily(document, "Round Tee", fittings, FamilyPlacementType.OneLevelBased), "Standard", "Diameter");
            // The WorkPlaneBased diffuser is the one family for which elementNeedsHostObject is
            // true; the ViewBased annotation family is not.
            AddSymbol(document, AddFamily(document, "Ceiling Diffuser", equipment, FamilyPlacementType.WorkPlaneBased), "600x600", "Neck Width", "Neck Height");
            AddSymbol(document, AddFamily(document, "Section Tag", new Category("Generic Annotations"), FamilyPlacementType.ViewBased), "Standard");

            // GetMEPCurveTypeShape accepts all three types; lookForMEPCurveParameters gives Width
            // and Height rows for the rectangular one and a Diameter row for the two round ones.
            DuctType rectangular = document.Add(new DuctType { Name = "Radius Elbows / Taps", Category = new Category("Ducts"), Shape = ConnectorProfileType.Rectangular });
            document.Add(new DuctType { Name = "Round - Taps", Category = rectangular.Category, Shape = ConnectorProfileType.Round });
            document.Add(new FlexDuctType { Name = "Flex - Round", Category = new Category("Flex Ducts"), Shape = ConnectorProfileType.Round });
            // setRevitSystemTypes lists these two system types, while the connectors refer to the
            // system below, whose name becomes the exported service name.
            document.Add(new MEPSystemType { Name = "Supply Air" });
            document.Add(new MEPSystemType { Name = "Return Air" });
            MEPSystem supply = document.Add(new MEPSystem { Name = "Supply Air 1" });

            // The duct carries its type's name because the export looks up non-instances by
            // element name; it has no Lining Thickness, which therefore exports as 0.0.
            Duct duct = document.Add(new Duct { Name = rectangular.Name, LevelId = level.Id });
            duct.Parameters.Add(new Parameter(new Definition("Insulation Thickness", SpecTypeId.Length), 0.083));
            // Flow enters at one end and leaves at the other, so the duct's first connector
            // exports with Source false and the second with true.
            AddConnector(duct.ConnectorManager, ConnectorProfileType.Rectangular, new XYZ(0, 0, 10), new XYZ(-1, 0, 0), FlowDirectionType.In, supply);
            AddConnector(duct.ConnectorManager, ConnectorProfileType.Rectangular, new XYZ(10, 0, 10), new XYZ(1, 0, 0), FlowDirectionType.Out, supply);

            FamilyInstance fitting = document.Add(new FamilyInstance { Name = "Standard", Symbol = standardElbow, LevelId = level.Id });
            // BasisX (0,1,0) and BasisY (-1,0,0) turn the fitting a quarter turn about Z; its
            // origin and first connector lie at the duct's outlet, (10,0,10).
            fitting.Transform = new Transform { Origin = new XYZ(10, 0, 10), BasisX = new XYZ(0, 1, 0), BasisY = new XYZ(-1, 0, 0) };
            fitting.MEPModel = new MEPModel { ConnectorManager = new ConnectorManager() };
            AddConnector(fitting.MEPModel.ConnectorManager, ConnectorProfileType.Rectangular, new XYZ(10, 0, 10), new XYZ(-1, 0, 0), FlowDirectionType.In, supply);
            AddConnector(fitting.MEPModel.ConnectorManager, ConnectorProfileType.Rectangular, new XYZ(11, 1, 10), new XYZ(0, 1, 0), FlowDirectionType.Out, supply);

            FlexDuct flex = document.Add(new FlexDuct { Name = "Flex - Round", LevelId = level.Id });
            // The first and last points match the flex duct's connectors, and the first also
            // matches the fitting's outlet, so duct, fitting and flex form one connected run; the
            // export writes 3 control points as 9 values.
            flex.Points = new List<XYZ> { new XYZ(11, 1, 10), new XYZ(11, 3, 9.5), new XYZ(12, 5, 9) };
            AddConnector(flex.ConnectorManager, ConnectorProfileType.Round, new XYZ(11, 1, 10), new XYZ(0, -1, 0), FlowDirectionType.In, supply);
            AddConnector(flex.ConnectorManager, ConnectorProfileType.Round, new XYZ(12, 5, 9), new XYZ(0, 1, 0), FlowDirectionType.Out, supply);
            return document;
        }

        private static Family AddFamily(Document document, string name, Category category, FamilyPlacementType placement)
        {
            return document.Add(new Family { Name = name, FamilyCategory = category, FamilyPlacementType = placement });
        }

        /// <summary>
        /// A type of the family; each named parameter is a length (in feet) of the type.
        /// </summary>
        private static FamilySymbol AddSymbol(Document document, Family family, string name, params string[] lengths)
        {
            FamilySymbol symbol = document.Add(new FamilySymbol { Name = name, Family = family, Category = family.FamilyCategory });
            foreach (string length in lengths)
            {
                // Every length parameter is 1.0, which lookForFamilyParameters offers as a Length
                // row.
                symbol.Parameters.Add(new Parameter(new Definition(length, SpecTypeId.Length), 1.0));
            }
            // Count is a Number, not a Length, so lookForFamilyParameters never adds a row for it.
            symbol.Parameters.Add(new Parameter(new Definition("Count", SpecTypeId.Number), 1.0));
            return symbol;
        }

        private static void AddConnector(ConnectorManager manager, ConnectorProfileType shape, XYZ origin, XYZ normal, FlowDirectionType direction, MEPSystem system)
        {
            // All connectors get the same sizes, so rectangular ones export 1.64 by 0.98 and round
            // ones, from the radius alone, 1.0 by 1.0. The coordinate system's BasisZ is the
            // normal the export reads, and SupplyAir exports as the service type "SupplyAir".
            manager.Connectors.Add(new Connector
            {
                Shape = shape,
                Width = 1.64,
                Height = 0.98,
                Radius = 0.5,
                Origin = origin,
                CoordinateSystem = new Transform { Origin = origin, BasisZ = normal },
                Direction = direction,
                MEPSystem = system,
                DuctSystemType = DuctSystemType.SupplyAir
            });
        }
    }
}
