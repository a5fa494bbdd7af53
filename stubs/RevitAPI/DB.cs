// Stand-in for the host program's database API (Autodesk.Revit.DB): a plain in-memory document
// with just the types and members that the plug-in and the example call. Not a rebuild of the host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum DisplayUnit { IMPERIAL, METRIC }
    public enum ConnectorProfileType { Invalid, Round, Rectangular, Oval }
    public enum FlowDirectionType { Bidirectional, In, Out }
    public enum FamilyPlacementType { OneLevelBased, OneLevelBasedHosted, ViewBased, WorkPlaneBased }

    public class ElementId
    {
        public ElementId(long id) { Value = id; }
        public long Value { get; }
        public override bool Equals(object obj) => obj is ElementId other && other.Value == Value;
        public override int GetHashCode() => Value.GetHashCode();
    }

    public class Category
    {
        public Category(string name) { Name = name; }
        public string Name { get; }
    }

    public class ForgeTypeId
    {
        public ForgeTypeId(string typeId) { TypeId = typeId; }
        public string TypeId { get; }
        public override bool Equals(object obj) => obj is ForgeTypeId other && other.TypeId == TypeId;
        public override int GetHashCode() => TypeId.GetHashCode();
    }

    public static class SpecTypeId
    {
        public static ForgeTypeId Length { get; } = new ForgeTypeId("autodesk.spec.aec:length");
        public static ForgeTypeId Number { get; } = new ForgeTypeId("autodesk.spec:number");
    }

    public class Definition
    {
        private readonly ForgeTypeId dataType;
        public Definition(string name, ForgeTypeId dataType) { Name = name; this.dataType = dataType; }
        public string Name { get; }
        public ForgeTypeId GetDataType() => dataType;
    }

    public class Parameter
    {
        private readonly double value;
        public Parameter(Definition definition, double value) { Definition = definition; this.value = value; }
        public Definition Definition { get; }
        public double AsDouble() => value;
    }

    public class Element
    {
        public virtual string Name { get; set; }
        public ElementId Id { get; internal set; }
        public Document Document { get; internal set; }
        public Category Category { get; set; }
        /// <summary>
        /// Set once per object to a plain GUID string, whereas Revit's UniqueId is a GUID followed
        /// by the element id in hex and stays the same for the element across sessions.
        /// </summary>
        public string UniqueId { get; } = Guid.NewGuid().ToString();
        public ElementId LevelId { get; set; }
        public IList<Parameter> Parameters { get; } = new List<Parameter>();
        public Parameter LookupParameter(string name) => Parameters.FirstOrDefault(p => p.Definition.Name == name);
    }

    public class ElementType : Element { }
    public class Level : Element { }
    public class MEPCurveType : ElementType { }
    public class MEPSystemType : ElementType { }
    public class MEPSystem : Element { }

    public class Family : Element
    {
        public Category FamilyCategory { get; set; }
        public FamilyPlacementType FamilyPlacementType { get; set; } = FamilyPlacementType.OneLevelBased;
        public ISet<ElementId> GetFamilySymbolIds() =>
            new HashSet<ElementId>(Document.Elements.OfType<FamilySymbol>().Where(s => s.Family == this).Select(s => s.Id));
    }

    public class FamilySymbol : ElementType
    {
        public Family Family { get; set; }
    }

    public class XYZ
    {
        public XYZ(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public static XYZ operator +(XYZ a, XYZ b) => new XYZ(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static XYZ operator -(XYZ a, XYZ b) => new XYZ(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static XYZ operator *(XYZ a, double f) => new XYZ(a.X * f, a.Y * f, a.Z * f);
        public double DotProduct(XYZ other) => X * other.X + Y * other.Y + Z * other.Z;
        /// <summary>Equal when the points lie closer together than the host's tolerance of 1e-9.</summary>
        public bool IsAlmostEqualTo(XYZ other) => Math.Sqrt((this - other).DotProduct(this - other)) < 1e-9;
    }

    public class Transform
    {
        public XYZ Origin { get; set; } = new XYZ(0, 0, 0);
        public XYZ BasisX { get; set; } = new XYZ(1, 0, 0);
        public XYZ BasisY { get; set; } = new XYZ(0, 1, 0);
        public XYZ BasisZ { get; set; } = new XYZ(0, 0, 1);
    }

    public class Connector
    {
        public ConnectorProfileType Shape { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public double Radius { get; set; }
        public XYZ Origin { get; set; }
        public Transform CoordinateSystem { get; set; }
        public FlowDirectionType Direction { get; set; }
        public MEPSystem MEPSystem { get; set; }
        public Mechanical.DuctSystemType DuctSystemType { get; set; }
    }

    public class ConnectorSet : List<Connector>
    {
        public int Size => Count;
    }

    public class ConnectorManager
    {
        public ConnectorSet Connectors { get; } = new ConnectorSet();
    }

    public class MEPModel
    {
        public ConnectorManager ConnectorManager { get; set; }
    }

    public class MEPCurve : Element
    {
        public ConnectorManager ConnectorManager { get; } = new ConnectorManager();
    }

    public class FamilyInstance : Element
    {
        public FamilySymbol Symbol { get; set; }
        public MEPModel MEPModel { get; set; }
        public Transform Transform { get; set; } = new Transform();
        public Transform GetTransform() => Transform;
    }

    public abstract class ElementFilter
    {
        public abstract bool PassesFilter(Element element);
    }

    public class ElementClassFilter : ElementFilter
    {
        private readonly Type type;
        public ElementClassFilter(Type type) { this.type = type; }
        public override bool PassesFilter(Element element) => type.IsInstanceOfType(element);
    }

    public class LogicalOrFilter : ElementFilter
    {
        private readonly IList<ElementFilter> filters;
        public LogicalOrFilter(IList<ElementFilter> filters) { this.filters = filters; }
        public override bool PassesFilter(Element element) => filters.Any(f => f.PassesFilter(element));
    }

    public class FilteredElementCollector
    {
        private IEnumerable<Element> elements;
        public FilteredElementCollector(Document document) { elements = document.Elements; }
        public FilteredElementCollector WherePasses(ElementFilter filter)
        {
            elements = elements.Where(filter.PassesFilter).ToList();
            return this;
        }
        /// <summary>
        /// Returns every element of the document when no filter was applied, whereas Revit throws
        /// if elements are taken from a collector that has no filter.
        /// </summary>
        public IList<Element> ToElements() => elements.ToList();
    }

    public class Transaction : IDisposable
    {
        private readonly Document document;
        private int startCount;
        public Transaction(Document document, string name) { this.document = document; }
        /// <summary>
        /// Replaces any open transaction without a check and returns nothing, whereas Revit throws
        /// when a transaction is already open and returns a TransactionStatus.
        /// </summary>
        public void Start() { startCount = document.Elements.Count; document.OpenTransaction = this; }
        public void Commit() { document.OpenTransaction = null; }
        /// <summary>Drops the elements added since Start.</summary>
        public void RollBack()
        {
            // Removes only the elements appended since Start, and changes made to existing
            // elements stay, whereas Revit's rollback undoes every change made in the transaction.
            document.Elements.RemoveRange(startCount, document.Elements.Count - startCount);
            document.OpenTransaction = null;
        }
        /// <summary>Rolls back a transaction that was started and not ended.</summary>
        public void Dispose()
        {
            if (document.OpenTransaction == this)
            {
                RollBack();
            }
        }
    }

    public class Document
    {
        private long nextId = 1;
        internal List<Element> Elements { get; } = new List<Element>();
        internal Transaction OpenTransaction { get; set; }

        public Document(ApplicationServices.Application application) { Application = application; }
        public ApplicationServices.Application Application { get; }
        public DisplayUnit DisplayUnitSystem { get; set; } = DisplayUnit.METRIC;

        /// <summary>Stand-in only: puts an element into the document and gives it an id.</summary>
        public T Add<T>(T element) where T : Element
        {
            element.Id = new ElementId(nextId++);
            element.Document = this;
            Elements.Add(element);
            return element;
        }

        public Element GetElement(ElementId id) => Elements.FirstOrDefault(e => e.Id.Equals(id));

        /// <summary>
        /// Adds a family named after the file, with one type of the same name. False for a missing
        /// file or a family of that name already loaded. Needs an open transaction, as in the host.
        /// </summary>
        public bool LoadFamily(string filename, out Family family)
        {
            if (OpenTransaction == null)
            {
                throw new InvalidOperationException("Modification of the document outside a transaction.");
            }
            family = null;
            string name = Path.GetFileNameWithoutExtension(filename);
            if (!File.Exists(filename) || Elements.OfType<Family>().Any(f => f.Name == name))
            {
                return false;
            }
            // The file is only checked for existence and is never read. The family always gets the
            // Generic Models category and one type named after the file, whereas Revit loads the
            // family and its types from the file's content.
            family = Add(new Family { Name = name, FamilyCategory = new Category("Generic Models") });
            Add(new FamilySymbol { Name = name, Family = family });
            return true;
        }
    }
}

namespace Autodesk.Revit.DB.Electrical { internal class NamespaceOnly { } }
namespace Autodesk.Revit.DB.Plumbing { internal class NamespaceOnly { } }
