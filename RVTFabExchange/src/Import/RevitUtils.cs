using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;

namespace RVTFabExchange.Import
{
    public static class RevitUtils
    {
        /// <summary>
        /// The project's families, collected at the first type lookup; set to null wherever the
        /// families may have changed.
        /// </summary>
        public static IList<Element> FamiliesIterator;

        /// <summary>
        /// True for duct and flex duct types, with their profile; false and Invalid otherwise.
        /// </summary>
        public static bool GetMEPCurveTypeShape(MEPCurveType curveType, out ConnectorProfileType shape)
        {
            shape = (curveType as DuctType)?.Shape ?? (curveType as FlexDuctType)?.Shape ?? ConnectorProfileType.Invalid;
            return curveType is DuctType || curveType is FlexDuctType;
        }

        /// <summary>
        /// True for a type that is placed on a host or a face.
        /// </summary>
        public static bool elementNeedsHostObject(FamilySymbol symbol)
        {
            FamilyPlacementType placement = symbol.Family.FamilyPlacementType;
            return placement == FamilyPlacementType.OneLevelBasedHosted || placement == FamilyPlacementType.WorkPlaneBased;
        }

        /// <summary>
        /// Adds a row for each length parameter of the family's types, once a name.
        /// </summary>
        public static void lookForFamilyParameters(Family family, MappingDimensions mappingDimensions)
        {
            foreach (ElementId symbolId in family.GetFamilySymbolIds())
            {
                foreach (Parameter parameter in family.Document.GetElement(symbolId).Parameters)
                {
                    string name = parameter.Definition.Name;
                    if (parameter.Definition.GetDataType().Equals(SpecTypeId.Length) && !mappingDimensions.Exists(x => x.RevitDimName == name))
                    {
                        mappingDimensions.Add(newImportRow(name));
                    }
                }
            }
        }

        /// <summary>
        /// Adds the rows of a duct type's size: Diameter for a round one, else Width and Height.
        /// </summary>
        public static void lookForMEPCurveParameters(MEPCurveType curve, MappingDimensions mappingDimensions)
        {
            GetMEPCurveTypeShape(curve, out ConnectorProfileType shape);
            string[] names = shape == ConnectorProfileType.Round ? new[] { "Diameter" } : new[] { "Width", "Height" };
            mappingDimensions.AddRange(names.Select(newImportRow));
        }

        /// <summary>
        /// A row that imports the item dimension of the same name; MappingUI.UpdateDimensions falls
        /// back to the item's first dimension when it has none of that name.
        /// </summary>
        private static MappingDimension newImportRow(string name)
        {
            return new MappingDimension { RevitDimName = name, DimTypeItem = DimType.Import, ImpDimName = name };
        }

        /// <summary>
        /// Resolves the item's type from its family and type names; null when either is not in the
        /// project.
        /// </summary>
        public static void lookForFamilySymbol(ImpItem impItem)
        {
            if (FamiliesIterator == null)
            {
                FilteredElementCollector collector = new FilteredElementCollector(ImportCmd.ActiveDocument);
                FamiliesIterator = collector.WherePasses(new ElementClassFilter(typeof(Family))).ToElements();
            }
            Family family = FamiliesIterator.FirstOrDefault(x => x.Name.Equals(impItem.Family, StringComparison.CurrentCultureIgnoreCase)) as Family;
            impItem.FamilySymbol = family?.GetFamilySymbolIds().Select(x => family.Document.GetElement(x) as FamilySymbol)
                .FirstOrDefault(x => x.Name.Equals(impItem.FamilySymbolName, StringComparison.CurrentCultureIgnoreCase));
        }
    }
}
