using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace RVTFabExchange.Import
{
    /// <summary>
    /// The services of the RIF file read, the project's MEP system types, and the pairs of system
    /// type id and service name that frmSystemMapping assigns.
    /// </summary>
    public class ImpServiceSystem
    {
        public List<string> lstServiceNames;
        public List<KeyValuePair<ElementId, string>> lstRevitSystemTypes = new List<KeyValuePair<ElementId, string>>();
        public List<KeyValuePair<long, string>> lstSystemMappings = new List<KeyValuePair<long, string>>();

        public ImpServiceSystem(List<string> serviceNames)
        {
            lstServiceNames = serviceNames;
        }

        public void setRevitSystemTypes()
        {
            FilteredElementCollector collector = new FilteredElementCollector(ImportCmd.ActiveDocument);
            lstRevitSystemTypes = collector.WherePasses(new ElementClassFilter(typeof(MEPSystemType))).ToElements()
                .Select(x => new KeyValuePair<ElementId, string>(x.Id, x.Name)).ToList();
        }

        public void applyMappingToList(KeyValuePair<long, string> mapping)
        {
            lstSystemMappings.Add(mapping);
        }
    }
}
