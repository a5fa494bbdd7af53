using System;
using System.Runtime.InteropServices;

namespace bXMLManaged
{
    public partial class bXMLWrapper
    {
        /// <summary>
        /// Callers number their tags from 0 to TagCount - 1; Tags holds the native tag for each.
        /// </summary>
        const int TagCount = 64;

        unsafe public bXMLWrapper()
        {
            bXMLDocUnman = bXMLDoc.Create();
            bXMLFileUnman = bXMLFile.Create();
            Tags = (int*)Marshal.AllocHGlobal(TagCount * sizeof(int));
            for (int i = 0; i < TagCount; i++)
            {
                Tags[i] = i;
            }
        }

        ~bXMLWrapper()
        {
            Dispose(false);
        }

        unsafe int Tag(int tag)
        {
            return Tags[tag];
        }

        unsafe static void delete(bXMLFile* file)
        {
            bXMLFile.Delete(file);
        }

        unsafe static void delete(bXMLDoc* doc)
        {
            bXMLDoc.Delete(doc);
        }

        unsafe static void delete(int* block)
        {
            Marshal.FreeHGlobal((IntPtr)block);
        }

        /// <summary>
        /// The document's root element, the parent of the top-level elements.
        /// </summary>
        unsafe public IntPtr GetRoot()
        {
            IntPtr _returnValue = new IntPtr(bXMLDocUnman->Root());
            GC.KeepAlive(this);
            return _returnValue;
        }

        unsafe public void SetText(IntPtr ElementPtr, String Data)
        {
            char* text = (char*)Marshal.StringToHGlobalUni(Data);
            bXMLDoc.SetText((bXMLElement*)(void*)ElementPtr, text);
            Marshal.FreeHGlobal((IntPtr)(text));
            GC.KeepAlive(this);
        }

        unsafe public void SetReal(IntPtr ElementPtr, Double Data)
        {
            bXMLDoc.SetReal((bXMLElement*)(void*)ElementPtr, Data);
            GC.KeepAlive(this);
        }

        unsafe public void SetBool(IntPtr ElementPtr, [MarshalAs(UnmanagedType.U1)] bool Data)
        {
            bXMLDoc.SetBool((bXMLElement*)(void*)ElementPtr, Data ? 1 : 0);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// The values are copied during the call, so the caller's buffer needs to stay pinned only
        /// while it runs.
        /// </summary>
        unsafe public void SetRealArray(IntPtr ElementPtr, double* Data, Int32 Count)
        {
            bXMLDoc.SetRealArray((bXMLElement*)(void*)ElementPtr, Data, Count);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// An attribute keyed by its name rather than by a tag.
        /// </summary>
        unsafe public IntPtr SetAttribute(IntPtr ElementPtr, String Name, String Data)
        {
            char* name = (char*)Marshal.StringToHGlobalUni(Name);
            char* text = (char*)Marshal.StringToHGlobalUni(Data);
            bXMLAttrib* attrib = bXMLDoc.SetNamedAttribute((bXMLElement*)(void*)ElementPtr, name, text);
            Marshal.FreeHGlobal((IntPtr)(name));
            Marshal.FreeHGlobal((IntPtr)(text));
            GC.KeepAlive(this);
            return new IntPtr(attrib);
        }
    }
}
