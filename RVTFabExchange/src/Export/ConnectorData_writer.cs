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

        public int splineControlCount;
        public double[] splineControls;

        public ElementConnectorData()
        {
            splineControlCount = 0;
        }

        public void Write(StreamWriter streamWriter)
        {
            // Each element becomes one line: "type1,type2,Standard,N" followed by N groups of
            // connector fields. For example, two connectors give "...,Standard,2" followed by ten
            // fields.
            streamWriter.Write("{0},{1},Standard,{2}", type1, type2, connectors.Count);
            foreach (ConnectorData b in connectors)
            {
                b.Write(streamWriter);
            }
            streamWriter.Write(streamWriter.NewLine);
        }

        public unsafe void WriteXml(bXMLWrapper bXMLWriter, nint slx_root)
        {
            bXMLWriter.SetTextAttribute(slx_root, 11, guid);
            nint childElementHandle1 = bXMLWriter.AddChildElement(slx_root, 21);
            string name = type1;
            // type2 must not be null. For example, "Elbow" and "90" give "Elbow_90", while a blank
            // type2 leaves type1 alone.
            if (type2.Trim() != string.Empty)
            {
                name = name + "_" + type2;
            }
            bXMLWriter.SetText(childElementHandle1, name);

            string serviceType;
            nint serviceHandle;
            nint connector;

            nint childElementHandle2 = bXMLWriter.AddChildElement(slx_root, 25);
            serviceType = string.Empty;
            // Each pass overwrites serviceType, so only the last entry survives. When
            // service_names is set, it is read at the same index and must be at least as long as
            // service_types. For example, types {Supply, Return} with names {A, ""} give "Return".
            for (int i = 0; service_types != null && i < service_types.Count(); i++)
            {
                serviceType = service_types[i];
                if (service_names != null && !string.IsNullOrEmpty(service_names[i]))
                {
                    serviceType = serviceType + "_" + service_names[i];
                }
            }
            // This placeholder ensures the service element is never empty.
            if (string.IsNullOrEmpty(serviceType))
            {
                serviceType = "Not_Set";
            }
            serviceHandle = bXMLWriter.AddChildElement(childElementHandle2, 20);
            bXMLWriter.SetText(serviceHandle, serviceType);
            if (InsulationThickness > 0.0 || LiningThickness > 0.0)
            {
                string mode;
                double thickness;
                // Insulation wins when both thicknesses are positive, and only one mode and
                // thickness is written. When both values are zero or negative, nothing is written.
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
                nint childElementHandle3 = bXMLWriter.AddChildElement(slx_root, 26);
                nint childElementHandle4 = bXMLWriter.AddChildElement(childElementHandle3, 10);
                bXMLWriter.SetText(childElementHandle4, mode);
                nint childElementHandle5 = bXMLWriter.AddChildElement(childElementHandle3, 27);
                bXMLWriter.SetReal(childElementHandle5, thickness);
            }

            if (!string.IsNullOrEmpty(Level))
            {
                nint childElementHandle6 = bXMLWriter.AddChildElement(slx_root, 28);
                nint childElementHandle7 = bXMLWriter.AddChildElement(childElementHandle6, 21);
                bXMLWriter.SetText(childElementHandle7, Level);
            }

            if (matrix != null)
            {
                nint childElementHandle8 = bXMLWriter.AddChildElement(slx_root, 5);
                // The array is pinned while its pointer is in use, and it must hold at least 16
                // values.
                fixed (double* ptr = matrix)
                {
                    double* values = ptr;
                    bXMLWriter.SetRealArray(childElementHandle8, values, 16);
                }
            }
            // Spline controls are written only when the count is positive; otherwise
            // splineControls is ignored.
            if (splineControlCount > 0)
            {
                nint childElementHandle9 = bXMLWriter.AddChildElement(slx_root, 6);
                bXMLWriter.SetAttribute(childElementHandle9, "key", "Flex spline controls");
                
                fixed (double* ptr = splineControls)
                {
                    double* value = ptr;
                    // Each control reads three doubles and then moves on. splineControls must hold
                    // at least 3 × splineControlCount values, so a count of 2 reads 6.
                    for (int index = 0; index < splineControlCount; ++index)
                    {
                        nint childElementHandle10 = bXMLWriter.AddChildElement(childElementHandle9, 8);
                        bXMLWriter.SetRealArray(childElementHandle10, value, 3);
                        value += 3;
                    }
                }
            }

            // The connector container is added even when the list is empty.
            connector = bXMLWriter.AddChildElement(slx_root, 12);
            foreach (ConnectorData connector3 in connectors)
            {
                connector3.WriteXml(bXMLWriter, connector);
            }
        }
    }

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

        public void Write(StreamWriter streamWriter)
        {
            // Width comes before height, so Width 12 and Height 8 give ",12x8". ProjectedOrigin,
            // Source and Service appear only in the XML.
            streamWriter.Write(",{0}", Shape);
            streamWriter.Write(",{0}x{1}", Width, Height);
            streamWriter.Write(",({0},{1},{2})", Location.X, Location.Y, Location.Z);
            streamWriter.Write(",({0},{1},{2})", NormalVector.X, NormalVector.Y, NormalVector.Z);
            streamWriter.Write(",({0},{1},{2})", WidthVector.X, WidthVector.Y, WidthVector.Z);
        }

        public unsafe void WriteXml(bXMLWrapper bXMLWriter, nint slx_root)
        {
            // One array is reused for every vector, and its three values are filled anew before
            // each write.
            double[] doubleArray = new double[3];
            nint childElementHandle1 = bXMLWriter.AddChildElement(slx_root, 13);
            nint childElementHandle2 = bXMLWriter.AddChildElement(childElementHandle1, 20);
            bXMLWriter.SetText(childElementHandle2, Service);
            nint childElementHandle3 = bXMLWriter.AddChildElement(childElementHandle1, 29);
            bXMLWriter.SetTextAttribute(childElementHandle3, 10, "bool");
            bXMLWriter.SetBool(childElementHandle3, Source);
            nint childElementHandle4 = bXMLWriter.AddChildElement(childElementHandle1, 19);
            bXMLWriter.SetText(childElementHandle4, Shape);
            nint childElementHandle5 = bXMLWriter.AddChildElement(childElementHandle1, 17);
            bXMLWriter.SetTextAttribute(childElementHandle5, 10, "real");
            bXMLWriter.SetReal(childElementHandle5, Height);
            nint childElementHandle6 = bXMLWriter.AddChildElement(childElementHandle1, 18);
            bXMLWriter.SetTextAttribute(childElementHandle6, 10, "real");
            bXMLWriter.SetReal(childElementHandle6, Width);
            nint childElementHandle7 = bXMLWriter.AddChildElement(childElementHandle1, 16);
            bXMLWriter.SetTextAttribute(childElementHandle7, 10, "real[3]");
            doubleArray[0] = Location.X;
            doubleArray[1] = Location.Y;
            doubleArray[2] = Location.Z;
            fixed (double* ptr = doubleArray)
            {
                double* values = ptr;
                bXMLWriter.SetRealArray(childElementHandle7, values, 3);
            }
            // ProjectedOrigin is optional. Location, NormalVector and WidthVector are dereferenced
            // without checks and must be set.
            if (ProjectedOrigin != null)
            {
                nint childElementHandle8 = bXMLWriter.AddChildElement(childElementHandle1, 33);
                bXMLWriter.SetTextAttribute(childElementHandle8, 10, "real[3]");
                doubleArray[0] = ProjectedOrigin.X;
                doubleArray[1] = ProjectedOrigin.Y;
                doubleArray[2] = ProjectedOrigin.Z;
                fixed (double* ptr = doubleArray)
                {
                    double* values = ptr;
                    bXMLWriter.SetRealArray(childElementHandle8, values, 3);
                }
            }
            nint childElementHandle9 = bXMLWriter.AddChildElement(childElementHandle1, 14);
            bXMLWriter.SetTextAttribute(childElementHandle9, 10, "real[3]");
            doubleArray[0] = NormalVector.X;
            doubleArray[1] = NormalVector.Y;
            doubleArray[2] = NormalVector.Z;
            fixed (double* ptr = doubleArray)
            {
                double* values = ptr;
                bXMLWriter.SetRealArray(childElementHandle9, values, 3);
            }
            nint childElementHandle10 = bXMLWriter.AddChildElement(childElementHandle1, 15);
            bXMLWriter.SetTextAttribute(childElementHandle10, 10, "real[3]");
            doubleArray[0] = WidthVector.X;
            doubleArray[1] = WidthVector.Y;
            doubleArray[2] = WidthVector.Z;
            fixed (double* ptr = doubleArray)
            {
                double* values = ptr;
                bXMLWriter.SetRealArray(childElementHandle10, values, 3);
            }
        }
    }
}
