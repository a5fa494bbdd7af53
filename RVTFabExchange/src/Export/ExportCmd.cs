/*
 * Writes the project's duct work to two files in one pass. Execute asks for a CSV path, reads the
 * optional lookup file and walks every duct, flex duct and family instance, skipping those without
 * connectors. For each remaining element, GetConnectorData gathers ids, level, thicknesses,
 * placement and connectors, and the type names come from the lookup file or from the element's own
 * name. The same record is then written as a CSV line and as a child of the XML root, and the XML
 * file, named after the CSV file, is written once the loop has added every element.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using bXMLManaged;

namespace RVTFabExchange.Export
{
    /// <summary>
    /// The command the host runs to export duct work: every duct, flex duct and fitting with
    /// connectors becomes one line of the chosen CSV file and one element of an XML file beside it.
    /// </summary>
    [Transaction(TransactionMode.ReadOnly)]
    public class ExportCmd : IExternalCommand
    {
        /// <summary>Names the fabrication types: "pattern:type1,type2" lines, beside the host's executable.</summary>
        const string LookupFileName = "RVTFabExchange.lut";
        /// <summary>The tag of each exported element below the XML root.</summary>
        const int ElementTag = 1;

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            Document document = commandData.Application.ActiveUIDocument.Document;
            // With AddExtension and DefaultExt set, a name typed without extension gets ".CSV".
            // Nothing is written before the user confirms, because the chosen path names both
            // output files.
            SaveFileDialog dlgExportFileName = new();
            dlgExportFileName.AddExtension = true;
            dlgExportFileName.DefaultExt = "CSV";
            dlgExportFileName.Filter = "Connector Data File (*.CSV)|*.CSV";
            dlgExportFileName.Title = "Export Connector Data as";
            if (dlgExportFileName.ShowDialog() != DialogResult.OK)
            {
                return Result.Cancelled;
            }

            LookupFile lookupFile = new LookupFile(LookupFileName);
            // lookup is false when Read says so or throws an IOException; every element then uses
            // its own name as its types.
            bool lookup;
            try
            {
                lookup = lookupFile.Read();
            }
            catch (IOException)
            {
                lookup = false;
            }

            // Family instances of any category pass this filter; the connector check below drops
            // those without an MEP model or connectors.
            ElementFilter filter = new LogicalOrFilter(new List<ElementFilter> {
                new ElementClassFilter(typeof(Duct)), new ElementClassFilter(typeof(FlexDuct)), new ElementClassFilter(typeof(FamilyInstance)) });
            using (StreamWriter streamWriter = new StreamWriter(dlgExportFileName.FileName))
            using (bXMLWrapper bXMLWriter = new bXMLWrapper())
            {
                nint root = bXMLWriter.GetRoot();
                foreach (Element element in new FilteredElementCollector(document).WherePasses(filter).ToElements())
                {
                    // Ducts and flex ducts expose their connectors as MEP curves; a family
                    // instance only does so through its MEP model, which may be null.
                    ConnectorManager connectorManager = (element as MEPCurve)?.ConnectorManager ?? (element as FamilyInstance)?.MEPModel?.ConnectorManager;
                    if (connectorManager == null || connectorManager.Connectors.Size == 0)
                    {
                        continue;
                    }
                    ElementConnectorData data = GetConnectorData(document, element, connectorManager.Connectors);
                    // A family instance is looked up by its family name, so an instance of type
                    // "Standard" in family "Rectangular Elbow" is looked up as "Rectangular
                    // Elbow".
                    string name = element is FamilyInstance instance ? instance.Symbol.Family.Name : element.Name;
                    // The lookup result, or the name when there is none, is split at the first
                    // comma only: "Elbow, Rect" gives type1 "Elbow" and type2 "Rect", "Elbow"
                    // leaves type2 empty, and "A,B,C" keeps "B,C" as type2.
                    string[] types = ((lookup ? lookupFile.Lookup(name) : null) ?? name).Split(new[] { ',' }, 2);
                    data.type1 = types[0].Trim();
                    data.type2 = types.Length > 1 ? types[1].Trim() : string.Empty;
                    data.Write(streamWriter);
                    // Each element gets a new child with tag ElementTag below the root, and
                    // WriteXml receives that child.
                    data.WriteXml(bXMLWriter, bXMLWriter.AddChildElement(root, ElementTag));
                }
                // "duct.CSV" gives "duct.xml" in the same folder; these calls stay inside the
                // using block so the wrapper is still alive while its document is written.
                bXMLWriter.bXMLFile_SetFilename(Path.ChangeExtension(dlgExportFileName.FileName, ".xml"));
                bXMLWriter.bXMLFile_SetDocument();
                bXMLWriter.bXMLFile_WriteXML();
            }
            return Result.Succeeded;
        }

        /// <summary>
        /// Gathers everything exported about one element except its two type names, which Execute
        /// sets afterwards.
        /// </summary>
        private static ElementConnectorData GetConnectorData(Document document, Element element, ConnectorSet connectors)
        {
            ElementConnectorData data = new ElementConnectorData();
            data.guid = element.UniqueId;
            // The level name stays null when the level id leads to no element.
            data.Level = document.GetElement(element.LevelId)?.Name;
            // A missing parameter exports as 0.0, so an absent value and a zero thickness look the
            // same.
            data.InsulationThickness = element.LookupParameter("Insulation Thickness")?.AsDouble() ?? 0.0;
            data.LiningThickness = element.LookupParameter("Lining Thickness")?.AsDouble() ?? 0.0;
            if (element is FamilyInstance instance)
            {
                Transform transform = instance.GetTransform();
                XYZ[] columns = { transform.BasisX, transform.BasisY, transform.BasisZ, transform.Origin };
                // The transform becomes 16 values, column by column: each basis vector followed by
                // 0, then the origin followed by 1. BasisX (0,1,0) starts the array with 0, 1, 0,
                // 0, and origin (10,0,10) ends it with 10, 0, 10, 1.
                data.matrix = columns.SelectMany((x, i) => new[] { x.X, x.Y, x.Z, i == 3 ? 1.0 : 0.0 }).ToArray();
            }
            if (element is FlexDuct flexDuct)
            {
                // The points are flattened to x, y, z triples, so three points give a count of 3
                // and nine values.
                data.splineControlCount = flexDuct.Points.Count;
                data.splineControls = flexDuct.Points.SelectMany(x => new[] { x.X, x.Y, x.Z }).ToArray();
            }
            // Both arrays follow the connector set's order; a connector without a system gives a
            // null name here but an empty Service below.
            data.service_types = connectors.Cast<Connector>().Select(x => x.DuctSystemType.ToString()).ToArray();
            data.service_names = connectors.Cast<Connector>().Select(x => x.MEPSystem?.Name).ToArray();
            foreach (Connector connector in connectors)
            {
                // A round connector's width and height are both its diameter, so a radius of 0.5
                // gives 1.0 by 1.0.
                bool round = connector.Shape == ConnectorProfileType.Round;
                // The normal is the Z axis and the width direction the X axis of the connector's
                // coordinate system; Source marks a connector whose flow is Out.
                data.connectors.Add(new ConnectorData
                {
                    Shape = connector.Shape.ToString(),
                    Width = round ? 2 * connector.Radius : connector.Width,
                    Height = round ? 2 * connector.Radius : connector.Height,
                    Location = connector.Origin,
                    NormalVector = connector.CoordinateSystem.BasisZ,
                    WidthVector = connector.CoordinateSystem.BasisX,
                    Source = connector.Direction == FlowDirectionType.Out,
                    Service = connector.MEPSystem?.Name ?? string.Empty
                });
            }
            return data;
        }
    }
}
