/*
 * Turns connector data gathered for one element into two output forms: a comma-separated text line
 * through Write, and a tree of bXML nodes through WriteXml. ElementConnectorData holds the values
 * for the element and a list of ConnectorData. Each of its writers first emits those element
 * values, then hands the same writer or parent node to every connector in list order. The XML path
 * passes raw pointers into managed double arrays, so each array is pinned with fixed for the
 * length of the native call.
 */
using bXMLManaged;
using System.IO;
using System.Linq;

namespace RVTFabExchange.Export
{
    internal class ElementConnectorData
    {
        public string type1;
        public string type2;
        public string[] service_names;
        public string[] service_types;
        public string guid;
        public System.Collections.Generic.List<ConnectorData> connectors = new();
        public double InsulationThickness;
        public double LiningThickness;
        public string Level;
        public double[] matrix;

        /// <summary>
        /// Number of spline control points; the constructor sets it to zero, and zero means no
        /// spline node is written. When it is positive, splineControls must hold three doubles per
        /// point.
        /// </summary>
        public int splineControlCount;
        public double[] splineControls;

        public ElementConnectorData()
        {
            splineControlCount = 0;
        }

        /// <summary>
        /// Emits one text line: type1, type2, the literal Standard and the connector count, then
        /// each connector appends its own comma-led fields, and a newline ends the line. Example:
        /// two connectors give 'A,B,Standard,2' followed by two groups of five fields.
        /// </summary>
        public void Write(StreamWriter streamWriter)
        {
            streamWriter.Write("{0},{1},Standard,{2}", type1, type2, connectors.Count);
            foreach (ConnectorData connector in connectors)
            {
                connector.Write(streamWriter);
            }
            streamWriter.Write(streamWriter.NewLine);
        }

        /// <summary>
        /// Fills the given root node: it sets attribute 11 to guid, then adds child nodes for the
        /// name, service, optional insulation, level, matrix and spline data, and last a container
        /// holding one node per connector. type2 must not be null, since Trim is called on it.
        /// </summary>
        public unsafe void WriteXml(bXMLWrapper bXMLWriter, nint slx_root)
        {
            bXMLWriter.SetTextAttribute(slx_root, 11, guid);
            nint nameElement = bXMLWriter.AddChildElement(slx_root, 21);
            // The name is type1 joined to type2 with an underscore, but only when type2 has
            // non-blank text. For example, type1 'Duct' with type2 ' ' gives 'Duct'.
            string name = type1;
            if (type2.Trim() != string.Empty)
            {
                name = name + "_" + type2;
            }
            bXMLWriter.SetText(nameElement, name);

            nint servicesElement = bXMLWriter.AddChildElement(slx_root, 25);
            string serviceType = string.Empty;
            // Each pass replaces serviceType, so the text written comes from the last index only.
            // When service_names is non-null it must be at least as long as service_types, because
            // it is read at the same index. A null name array or an empty name leaves the bare
            // type.
            for (int i = 0; service_types != null && i < service_types.Count(); i++)
            {
                serviceType = service_types[i];
                if (service_names != null && !string.IsNullOrEmpty(service_names[i]))
                {
                    serviceType = serviceType + "_" + service_names[i];
                }
            }
            // A null type array, an empty array or an empty last type all fall back to Not_Set.
            if (string.IsNullOrEmpty(serviceType))
            {
                serviceType = "Not_Set";
            }
            nint serviceElement = bXMLWriter.AddChildElement(servicesElement, 20);
            bXMLWriter.SetText(serviceElement, serviceType);
            // Insulation takes precedence: with insulation 0.5 and lining 0.25, the mode is
            // Outside and the thickness is 0.5. Lining is used only when insulation is zero or
            // below, and with neither positive no node is added.
            if (InsulationThickness > 0.0 || LiningThickness > 0.0)
            {
                string mode;
                double thickness;
                if (InsulationThickness > 0.0)
                {
                    mode = "Outside";
                    thickness = InsulationThickness;
                }
                else
                {
                    mode = "Inside";
                    thickness = LiningThickness;
                }
                nint insulationElement = bXMLWriter.AddChildElement(slx_root, 26);
                nint insulationModeElement = bXMLWriter.AddChildElement(insulationElement, 10);
                bXMLWriter.SetText(insulationModeElement, mode);
                nint insulationThicknessElement = bXMLWriter.AddChildElement(insulationElement, 27);
                bXMLWriter.SetReal(insulationThicknessElement, thickness);
            }

            if (!string.IsNullOrEmpty(Level))
            {
                nint levelElement = bXMLWriter.AddChildElement(slx_root, 28);
                nint levelNameElement = bXMLWriter.AddChildElement(levelElement, 21);
                bXMLWriter.SetText(levelNameElement, Level);
            }

            // SetRealArray reads 16 values through the pointer, so a non-null matrix must hold at
            // least 16 doubles.
            if (matrix != null)
            {
                nint matrixElement = bXMLWriter.AddChildElement(slx_root, 5);
                fixed (double* ptr = matrix)
                {
                    bXMLWriter.SetRealArray(matrixElement, ptr, 16);
                }
            }
            // Each control point is three consecutive doubles, and the pointer advances by three
            // per point. A count of 2 reads entries 0–2 and then 3–5, so splineControls must hold
            // at least three times the count.
            if (splineControlCount > 0)
            {
                nint splineElement = bXMLWriter.AddChildElement(slx_root, 6);
                bXMLWriter.SetAttribute(splineElement, "key", "Flex spline controls");
                
                fixed (double* ptr = splineControls)
                {
                    double* value = ptr;
                    for (int index = 0; index < splineControlCount; ++index)
                    {
                        nint splineControlElement = bXMLWriter.AddChildElement(splineElement, 8);
                        bXMLWriter.SetRealArray(splineControlElement, value, 3);
                        value += 3;
                    }
                }
            }

            // The connector container is added even when the list is empty, and connectors write
            // into it in list order.
            nint connectorsElement = bXMLWriter.AddChildElement(slx_root, 12);
            foreach (ConnectorData connector in connectors)
            {
                connector.WriteXml(bXMLWriter, connectorsElement);
            }
        }
    }

    /// <summary>
    /// One connector's shape, size, placement and service. Location, NormalVector and WidthVector
    /// must be non-null for both writers, while ProjectedOrigin may be null.
    /// </summary>
    internal class ConnectorData
    {
        public string Shape;
        public double Height;
        public double Width;
        public Autodesk.Revit.DB.XYZ Location;
        public Autodesk.Revit.DB.XYZ ProjectedOrigin;
        public Autodesk.Revit.DB.XYZ NormalVector;
        public Autodesk.Revit.DB.XYZ WidthVector;
        public bool Source;
        public string Service;

        /// <summary>
        /// Appends five comma-led fields to the current line: shape, size as width x height, and
        /// three coordinate triples. Service, Source and ProjectedOrigin appear only in the XML
        /// form. Example: width 12 and height 8 give ',12x8'.
        /// </summary>
        public void Write(StreamWriter streamWriter)
        {
            streamWriter.Write(",{0}", Shape);
            streamWriter.Write(",{0}x{1}", Width, Height);
            streamWriter.Write(",({0},{1},{2})", Location.X, Location.Y, Location.Z);
            streamWriter.Write(",({0},{1},{2})", NormalVector.X, NormalVector.Y, NormalVector.Z);
            streamWriter.Write(",({0},{1},{2})", WidthVector.X, WidthVector.Y, WidthVector.Z);
        }

        /// <summary>
        /// Adds one child node under the given container and writes service, source flag, shape,
        /// height, width and the point and vector triples into it. Typed values are tagged with
        /// attribute 10 set to bool, real or real[3].
        /// </summary>
        public unsafe void WriteXml(bXMLWrapper bXMLWriter, nint slx_root)
        {
            // One three-slot scratch array is refilled for each triple, and each triple is passed
            // on before the next refill. Each fixed block pins the array only for its single call.
            double[] doubleArray = new double[3];
            nint connectorElement = bXMLWriter.AddChildElement(slx_root, 13);
            nint serviceElement = bXMLWriter.AddChildElement(connectorElement, 20);
            bXMLWriter.SetText(serviceElement, Service);
            nint sourceElement = bXMLWriter.AddChildElement(connectorElement, 29);
            bXMLWriter.SetTextAttribute(sourceElement, 10, "bool");
            bXMLWriter.SetBool(sourceElement, Source);
            nint shapeElement = bXMLWriter.AddChildElement(connectorElement, 19);
            bXMLWriter.SetText(shapeElement, Shape);
            nint heightElement = bXMLWriter.AddChildElement(connectorElement, 17);
            bXMLWriter.SetTextAttribute(heightElement, 10, "real");
            bXMLWriter.SetReal(heightElement, Height);
            nint widthElement = bXMLWriter.AddChildElement(connectorElement, 18);
            bXMLWriter.SetTextAttribute(widthElement, 10, "real");
            bXMLWriter.SetReal(widthElement, Width);
            nint locationElement = bXMLWriter.AddChildElement(connectorElement, 16);
            bXMLWriter.SetTextAttribute(locationElement, 10, "real[3]");
            doubleArray[0] = Location.X;
            doubleArray[1] = Location.Y;
            doubleArray[2] = Location.Z;
            fixed (double* ptr = doubleArray)
            {
                bXMLWriter.SetRealArray(locationElement, ptr, 3);
            }
            // The projected origin node is written only when one was set.
            if (ProjectedOrigin != null)
            {
                nint projectedOriginElement = bXMLWriter.AddChildElement(connectorElement, 33);
                bXMLWriter.SetTextAttribute(projectedOriginElement, 10, "real[3]");
                doubleArray[0] = ProjectedOrigin.X;
                doubleArray[1] = ProjectedOrigin.Y;
                doubleArray[2] = ProjectedOrigin.Z;
                fixed (double* ptr = doubleArray)
                {
                    bXMLWriter.SetRealArray(projectedOriginElement, ptr, 3);
                }
            }
            nint normalVectorElement = bXMLWriter.AddChildElement(connectorElement, 14);
            bXMLWriter.SetTextAttribute(normalVectorElement, 10, "real[3]");
            doubleArray[0] = NormalVector.X;
            doubleArray[1] = NormalVector.Y;
            doubleArray[2] = NormalVector.Z;
            fixed (double* ptr = doubleArray)
            {
                bXMLWriter.SetRealArray(normalVectorElement, ptr, 3);
            }
            nint widthVectorElement = bXMLWriter.AddChildElement(connectorElement, 15);
            bXMLWriter.SetTextAttribute(widthVectorElement, 10, "real[3]");
            doubleArray[0] = WidthVector.X;
            doubleArray[1] = WidthVector.Y;
            doubleArray[2] = WidthVector.Z;
            fixed (double* ptr = doubleArray)
            {
                bXMLWriter.SetRealArray(widthVectorElement, ptr, 3);
            }
        }
    }
}
