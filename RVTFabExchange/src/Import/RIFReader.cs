using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;

namespace RVTFabExchange.Import
{
    /// <summary>
    /// Reads a RIF file: one imported item a line, "Name;Item;Shape;Service;DimName=Value;...", with
    /// numbers in invariant culture and the shape Round, Rectangular or Oval. Blank lines are skipped,
    /// and several lines may share a name.
    /// </summary>
    public class RIFReader
    {
        public List<ImpItem> ImpFamilyItemMapping { get; } = new List<ImpItem>();
        public MappingFamilyDictionary MappingFamilyDictionary { get; } = new MappingFamilyDictionary();
        /// <summary>The services of the items, each once, in the order they first appear.</summary>
        public List<string> ServiceNames { get; } = new List<string>();

        public RIFReader(string RIFFileName)
        {
            foreach (string line in File.ReadAllLines(RIFFileName).Where(x => x.Trim().Length > 0))
            {
                string[] fields = line.Split(';').Select(x => x.Trim()).ToArray();
                ImpItem item = new ImpItem
                {
                    Name = fields[0],
                    Item = fields[1],
                    Shape = (ConnectorProfileType)Enum.Parse(typeof(ConnectorProfileType), fields[2], true),
                    FamilyDictionary = MappingFamilyDictionary
                };
                foreach (string[] dimension in fields.Skip(4).Where(x => x.Length > 0).Select(x => x.Split('=')))
                {
                    item.ItemDimensions.Add(new ImpDimension(dimension[0].Trim(), double.Parse(dimension[1], CultureInfo.InvariantCulture)));
                }
                ImpFamilyItemMapping.Add(item);
                if (fields[3].Length > 0 && !ServiceNames.Contains(fields[3]))
                {
                    ServiceNames.Add(fields[3]);
                }
            }
        }
    }

    /// <summary>
    /// One imported item and what it is mapped to: a family and type, or a duct type with
    /// FamilySymbolName "MEPCurveType".
    /// </summary>
    public class ImpItem
    {
        public string Name { get; set; }
        public string Item { get; set; }
        public ConnectorProfileType Shape { get; set; }
        public List<ImpDimension> ItemDimensions { get; } = new List<ImpDimension>();
        public string Family { get; set; }
        public string FamilySymbolName { get; set; }
        /// <summary>The resolved type; null until looked up.</summary>
        public FamilySymbol FamilySymbol { get; set; }
        public HostFaceType HostFaceType { get; set; }
        public bool Flip { get; set; }
        public bool Handoriented { get; set; }
        /// <summary>The mapping of the file the item was read from, keyed by item name.</summary>
        public MappingFamilyDictionary FamilyDictionary { get; set; }

        public void Clear()
        {
            Family = null;
            FamilySymbolName = null;
            FamilySymbol = null;
            HostFaceType = HostFaceType.None;
            Flip = false;
            Handoriented = false;
        }
    }

    public class ImpDimension
    {
        public ImpDimension(string name, double value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; set; }
        public double Value { get; set; }

        /// <summary>
        /// Equal to a string that is its name; an entry with no name throws there, which
        /// DimMappingUI.CheckDimensions recovers from. Any other object is equal only to itself.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is string ? Name.Equals(obj) : ReferenceEquals(this, obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
