// Stand-in for the host program's mechanical API (Autodesk.Revit.DB.Mechanical): duct and flex duct
// types with their profile shape, ducts and flex ducts. Not a rebuild of the host.
using System.Collections.Generic;

namespace Autodesk.Revit.DB.Mechanical
{
    public enum DuctSystemType { UndefinedSystemType, SupplyAir }

    public class DuctType : MEPCurveType
    {
        public ConnectorProfileType Shape { get; set; }
    }

    public class FlexDuctType : MEPCurveType
    {
        public ConnectorProfileType Shape { get; set; }
    }

    public class Duct : MEPCurve { }

    public class FlexDuct : MEPCurve
    {
        public IList<XYZ> Points { get; set; } = new List<XYZ>();
    }
}
