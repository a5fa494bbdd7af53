using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace RVTFabExchange.Import
{
    public enum DimType { None, Import, Constant, Calculate }

    public enum HostFaceType { None, Wall, Ceiling, WallOrCeiling, MEPCurve }

    public static class Constants
    {
        /// <summary>The map types the dimension grids offer, each with its Type and Name.</summary>
        public static readonly IList DimTypes = Enum.GetValues(typeof(DimType)).Cast<DimType>()
            .Select(x => new { Type = x, Name = x.ToString() }).ToList();
    }

    /// <summary>
    /// One dimension row: the Revit dimension and how it gets its value, from an item dimension
    /// (Import), a constant or a formula (Calculate).
    /// </summary>
    public class MappingDimension : IComparable<MappingDimension>
    {
        public string RevitDimName { get; set; }
        public DimType DimTypeItem { get; set; }
        public string ImpDimName { get; set; }
        public string Formula { get; set; }
        public double ConstValue { get; set; } = double.NaN;
        public bool NeedsToBeUpdatedInDataGridView { get; set; }

        public int CompareTo(MappingDimension other)
        {
            return string.CompareOrdinal(RevitDimName, other.RevitDimName);
        }
    }

    /// <summary>
    /// The dimension rows of one mapping; Sort orders them by Revit dimension name.
    /// </summary>
    public class MappingDimensions : List<MappingDimension>
    {
    }

    /// <summary>
    /// What the item named Name is mapped to, with its placement options and dimension rows.
    /// </summary>
    public class MappingFamily
    {
        public string Name { get; set; }
        public string Family { get; set; }
        public string FamilySymbolName { get; set; }
        public HostFaceType HostFaceType { get; set; }
        public bool Flip { get; set; }
        public bool HandOriented { get; set; }
        public MappingDimensions itemDimensionMappings = new MappingDimensions();
    }

    /// <summary>
    /// The mapping of every item, keyed by item name, kept in a .MAP file as XML. The indexer
    /// creates an item's entry when it has none yet.
    /// </summary>
    public class MappingFamilyDictionary : Dictionary<string, MappingFamily>
    {
        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(List<MappingFamily>));

        public new MappingFamily this[string item] => MappingFamily(item);

        public MappingFamily MappingFamily(string item)
        {
            if (!TryGetValue(item, out MappingFamily mappingFamily))
            {
                mappingFamily = new MappingFamily { Name = item };
                Add(item, mappingFamily);
            }
            return mappingFamily;
        }

        /// <summary>
        /// Records the item's family and type and returns its dimension rows.
        /// </summary>
        public MappingDimensions DimensionMappings(string item, string family, string symbol)
        {
            MappingFamily mappingFamily = MappingFamily(item);
            mappingFamily.Family = family;
            mappingFamily.FamilySymbolName = symbol;
            return mappingFamily.itemDimensionMappings;
        }

        public void WriteXml(string fileName)
        {
            using (StreamWriter file = new StreamWriter(fileName))
            {
                serializer.Serialize(file, Values.ToList());
            }
        }

        /// <summary>
        /// Replaces the content with the file's. An empty file, as a first start creates it, holds
        /// no mappings.
        /// </summary>
        public void ReadXml(string fileName)
        {
            Clear();
            if (new FileInfo(fileName).Length == 0)
            {
                return;
            }
            using (StreamReader file = new StreamReader(fileName))
            {
                foreach (MappingFamily mappingFamily in (List<MappingFamily>)serializer.Deserialize(file))
                {
                    Add(mappingFamily.Name, mappingFamily);
                }
            }
        }
    }
}
