// Replacement for the native tagged-XML library (bXML) that bXMLManaged wraps, written from the
// wrapper's calls: unmanaged blocks for the document, the file, elements and attributes, which point
// at a managed tree of tagged elements. Elements and attributes are keyed by integer tags; the file's
// key elements name the tags in the XML it writes. The binary form is this replacement's own.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;

internal sealed class bXMLNode
{
    public DocState Doc;
    public int Tag;
    public object Value;
    public List<bXMLAttr> Attributes = new List<bXMLAttr>();
    public List<bXMLNode> Children = new List<bXMLNode>();
    public IntPtr Block;
    public Snapshot Locked;

    public bXMLNode(DocState doc, int tag) { Doc = doc; Tag = tag; }

    public bool IsEmpty(bool keepKids) => Value == null && Attributes.Count == 0 && (!keepKids || Children.Count == 0);

    public void Save(BinaryWriter writer)
    {
        writer.Write(Tag);
        WriteValue(writer, Value);
        writer.Write(Attributes.Count);
        foreach (bXMLAttr attr in Attributes)
        {
            writer.Write(attr.Tag);
            writer.Write(attr.Name ?? string.Empty);
            WriteValue(writer, attr.Value);
        }
        writer.Write(Children.Count);
        Children.ForEach(c => c.Save(writer));
    }

    public static bXMLNode Load(BinaryReader reader, DocState doc)
    {
        bXMLNode node = new bXMLNode(doc, reader.ReadInt32()) { Value = ReadValue(reader) };
        for (int i = reader.ReadInt32(); i > 0; i--)
        {
            int tag = reader.ReadInt32();
            string name = reader.ReadString();
            node.Attributes.Add(new bXMLAttr { Tag = tag, Name = name.Length > 0 ? name : null, Value = ReadValue(reader) });
        }
        for (int i = reader.ReadInt32(); i > 0; i--)
        {
            node.Children.Add(Load(reader, doc));
        }
        return node;
    }

    private static void WriteValue(BinaryWriter writer, object value)
    {
        switch (value)
        {
            case string text: writer.Write((byte)1); writer.Write(text); break;
            case double real: writer.Write((byte)2); writer.Write(real); break;
            case bool flag: writer.Write((byte)3); writer.Write(flag); break;
            case int number: writer.Write((byte)4); writer.Write(number); break;
            case double[] reals: writer.Write((byte)5); writer.Write(reals.Length); Array.ForEach(reals, writer.Write); break;
            default: writer.Write((byte)0); break;
        }
    }

    private static object ReadValue(BinaryReader reader)
    {
        switch (reader.ReadByte())
        {
            case 1: return reader.ReadString();
            case 2: return reader.ReadDouble();
            case 3: return reader.ReadBoolean();
            case 4: return reader.ReadInt32();
            case 5: return Enumerable.Range(0, reader.ReadInt32()).Select(i => reader.ReadDouble()).ToArray();
            default: return null;
        }
    }

    public static string Format(object value) => value switch
    {
        double real => real.ToString("R", CultureInfo.InvariantCulture),
        bool flag => flag ? "true" : "false",
        int number => number.ToString(CultureInfo.InvariantCulture),
        double[] reals => string.Join(" ", reals.Select(r => r.ToString("R", CultureInfo.InvariantCulture))),
        _ => (string)value,
    };
}

internal sealed class bXMLAttr
{
    public int Tag;
    public string Name;
    public object Value;
}

/// <summary>An element's content as it was at Lock, its children's included.</summary>
internal sealed class Snapshot
{
    private readonly bXMLNode node;
    private readonly object value;
    private readonly List<bXMLAttr> attributes;
    private readonly object[] attributeValues;
    private readonly List<bXMLNode> children;
    private readonly List<Snapshot> childSnapshots;

    public Snapshot(bXMLNode node)
    {
        this.node = node;
        value = node.Value;
        attributes = new List<bXMLAttr>(node.Attributes);
        attributeValues = attributes.Select(a => a.Value).ToArray();
        children = new List<bXMLNode>(node.Children);
        childSnapshots = children.Select(c => new Snapshot(c)).ToList();
    }

    public void Restore()
    {
        node.Value = value;
        node.Attributes = new List<bXMLAttr>(attributes);
        for (int i = 0; i < attributes.Count; i++)
        {
            attributes[i].Value = attributeValues[i];
        }
        node.Children = new List<bXMLNode>(children);
        childSnapshots.ForEach(s => s.Restore());
    }
}

internal sealed class DocState
{
    public bXMLNode Root;
    /// <summary>Every unmanaged block handed out for this document, freed with it.</summary>
    public readonly List<IntPtr> Blocks = new List<IntPtr>();
    public readonly List<GCHandle> Handles = new List<GCHandle>();

    public DocState() { Root = new bXMLNode(this, -1); }

    public unsafe IntPtr NewBlock(object target)
    {
        GCHandle handle = GCHandle.Alloc(target);
        IntPtr block = Marshal.AllocHGlobal(sizeof(IntPtr));
        *(IntPtr*)block = GCHandle.ToIntPtr(handle);
        Handles.Add(handle);
        Blocks.Add(block);
        return block;
    }

    public byte[] ToBinary()
    {
        using (MemoryStream stream = new MemoryStream())
        using (BinaryWriter writer = new BinaryWriter(stream))
        {
            writer.Write("bXML");
            Root.Save(writer);
            writer.Flush();
            return stream.ToArray();
        }
    }
}

internal sealed class FileState
{
    public string FileName;
    public bool OwnsDocument;
    public readonly List<string> Keys = new List<string>();
}

public struct bXMLNav { }

public struct bXMLAttrib
{
    internal IntPtr attr;
}

public unsafe struct bXMLElement
{
    internal IntPtr node;

    internal static bXMLNode Node(bXMLElement* element) => (bXMLNode)GCHandle.FromIntPtr(element->node).Target;

    internal static bXMLElement* Of(bXMLNode node)
    {
        if (node.Block == IntPtr.Zero)
        {
            node.Block = node.Doc.NewBlock(node);
        }
        return (bXMLElement*)node.Block;
    }
}

public unsafe struct bXMLDoc
{
    private IntPtr state;

    internal DocState State => (DocState)GCHandle.FromIntPtr(state).Target;

    public static bXMLDoc* Create()
    {
        bXMLDoc* doc = (bXMLDoc*)Marshal.AllocHGlobal(sizeof(bXMLDoc));
        doc->state = GCHandle.ToIntPtr(GCHandle.Alloc(new DocState()));
        return doc;
    }

    /// <summary>Frees the document with every element and attribute block it handed out.</summary>
    public static void Delete(bXMLDoc* doc)
    {
        DocState docState = doc->State;
        docState.Blocks.ForEach(Marshal.FreeHGlobal);
        docState.Handles.ForEach(h => h.Free());
        GCHandle.FromIntPtr(doc->state).Free();
        Marshal.FreeHGlobal((IntPtr)doc);
    }

    public bXMLElement* Root() => bXMLElement.Of(State.Root);

    /// <summary>Bytes of the document in the binary form WriteBinary writes.</summary>
    public long GetSize() => State.ToBinary().Length;

    /// <summary>Adds a child with the tag at the end of the parent's children, with text when given.</summary>
    public static bXMLElement* AddChildElement(bXMLElement* parent, int tag, char* text)
    {
        bXMLNode node = bXMLElement.Node(parent);
        bXMLNode child = new bXMLNode(node.Doc, tag) { Value = text == null ? null : new string(text) };
        node.Children.Add(child);
        return bXMLElement.Of(child);
    }

    private static bXMLAttrib* SetAttribute(bXMLElement* element, int tag, string name, object value)
    {
        bXMLNode node = bXMLElement.Node(element);
        bXMLAttr attr = node.Attributes.FirstOrDefault(a => a.Tag == tag && a.Name == name);
        if (attr == null)
        {
            attr = new bXMLAttr { Tag = tag, Name = name };
            node.Attributes.Add(attr);
        }
        attr.Value = value;
        return (bXMLAttrib*)node.Doc.NewBlock(attr);
    }

    public static bXMLAttrib* SetTextAttribute(bXMLElement* element, int tag, char* text) =>
        SetAttribute(element, tag, null, text == null ? null : new string(text));

    public static bXMLAttrib* SetIntAttribute(bXMLElement* element, int tag, int data) => SetAttribute(element, tag, null, data);

    public static bXMLAttrib* SetRealAttribute(bXMLElement* element, int tag, double data) => SetAttribute(element, tag, null, data);

    /// <summary>An attribute keyed by its name instead of a tag.</summary>
    public static bXMLAttrib* SetNamedAttribute(bXMLElement* element, char* name, char* text) =>
        SetAttribute(element, -1, new string(name), text == null ? null : new string(text));

    public static void SetText(bXMLElement* element, char* text) => bXMLElement.Node(element).Value = text == null ? null : new string(text);

    public static void SetReal(bXMLElement* element, double data) => bXMLElement.Node(element).Value = data;

    public static void SetBool(bXMLElement* element, int data) => bXMLElement.Node(element).Value = data != 0;

    public static void SetRealArray(bXMLElement* element, double* data, int count)
    {
        double[] values = new double[count];
        Marshal.Copy((IntPtr)data, values, 0, count);
        bXMLElement.Node(element).Value = values;
    }

    public static int ChildCount(bXMLElement* element) => bXMLElement.Node(element).Children.Count;

    /// <summary>The first child with the tag, or null.</summary>
    public static bXMLElement* GetChildByTag(bXMLElement* element, int tag)
    {
        bXMLNode child = bXMLElement.Node(element).Children.FirstOrDefault(c => c.Tag == tag);
        return child == null ? null : bXMLElement.Of(child);
    }

    public static void Lock(bXMLElement* element)
    {
        bXMLNode node = bXMLElement.Node(element);
        node.Locked = new Snapshot(node);
    }

    /// <summary>Ends a Lock; without keepchanges the element returns to what it was at Lock.</summary>
    public static void Unlock(bXMLElement* element, int keepchanges)
    {
        bXMLNode node = bXMLElement.Node(element);
        if (keepchanges == 0)
        {
            node.Locked?.Restore();
        }
        node.Locked = null;
    }

    /// <summary>
    /// Removes the empty elements below the element: those with no value and no attributes; with
    /// keepkids, one that still has children stays. Nonzero when anything was removed.
    /// </summary>
    public static int bXMLElement_Compress(bXMLElement* element, int keepkids) => Compress(bXMLElement.Node(element), keepkids != 0) ? 1 : 0;

    private static bool Compress(bXMLNode node, bool keepKids)
    {
        bool removed = false;
        foreach (bXMLNode child in node.Children.ToList())
        {
            removed |= Compress(child, keepKids);
            if (child.IsEmpty(keepKids))
            {
                node.Children.Remove(child);
                removed = true;
            }
        }
        return removed;
    }
}

public unsafe struct bXMLFile
{
    public bXMLDoc* Document;
    private IntPtr state;

    private FileState State => (FileState)GCHandle.FromIntPtr(state).Target;

    public static bXMLFile* Create()
    {
        bXMLFile* file = (bXMLFile*)Marshal.AllocHGlobal(sizeof(bXMLFile));
        file->Document = null;
        file->state = GCHandle.ToIntPtr(GCHandle.Alloc(new FileState()));
        return file;
    }

    /// <summary>Frees the file, and the document with it when the file owns it.</summary>
    public static void Delete(bXMLFile* file)
    {
        if (file->Document != null && file->State.OwnsDocument)
        {
            bXMLDoc.Delete(file->Document);
        }
        GCHandle.FromIntPtr(file->state).Free();
        Marshal.FreeHGlobal((IntPtr)file);
    }

    public static void SetDocument(bXMLFile* file, bXMLDoc* doc, int own)
    {
        file->Document = doc;
        file->State.OwnsDocument = own != 0;
    }

    /// <summary>Names the next tag: the n-th key element names tag n in the XML.</summary>
    public void AddKeyElement(char* name) => State.Keys.Add(new string(name));

    public void SetFilename(char* name) => State.FileName = new string(name);

    /// <summary>
    /// Writes the document, or the element given, as XML to the file name given or else the one
    /// set. Tags without a key element are written as T and the number.
    /// </summary>
    public void WriteXML(int noIndent, char* fileName, int noDeclaration, bXMLElement* start)
    {
        FileState file = State;
        XmlWriterSettings settings = new XmlWriterSettings { Indent = noIndent == 0, OmitXmlDeclaration = noDeclaration != 0 };
        using (XmlWriter writer = XmlWriter.Create(fileName == null ? file.FileName : new string(fileName), settings))
        {
            WriteNode(writer, file, start == null ? Document->State.Root : bXMLElement.Node(start));
        }
    }

    private static string TagName(FileState file, int tag) =>
        tag < 0 ? "bXML" : tag < file.Keys.Count ? file.Keys[tag] : "T" + tag.ToString(CultureInfo.InvariantCulture);

    private static void WriteNode(XmlWriter writer, FileState file, bXMLNode node)
    {
        writer.WriteStartElement(TagName(file, node.Tag));
        foreach (bXMLAttr attr in node.Attributes)
        {
            writer.WriteAttributeString(attr.Name ?? TagName(file, attr.Tag), bXMLNode.Format(attr.Value));
        }
        if (node.Value != null)
        {
            writer.WriteString(bXMLNode.Format(node.Value));
        }
        node.Children.ForEach(c => WriteNode(writer, file, c));
        writer.WriteEndElement();
    }

    public void WriteBinary() => File.WriteAllBytes(State.FileName, Document->State.ToBinary());

    /// <summary>Replaces the document's content with the binary file's.</summary>
    public void ReadBinary()
    {
        DocState doc = Document->State;
        using (BinaryReader reader = new BinaryReader(File.OpenRead(State.FileName)))
        {
            if (reader.ReadString() != "bXML")
            {
                throw new InvalidDataException(State.FileName + " is no bXML binary file.");
            }
            doc.Root = bXMLNode.Load(reader, doc);
        }
    }
}
