/*
 * Wraps a native XML document, file and tag table behind unsafe pointer fields, exposing element
 * handles to callers as IntPtr values that are cast back to native element pointers on each call.
 * Strings are copied into temporary unmanaged UTF-16 buffers for the duration of a native call and
 * freed right after. Each public method ends with GC.KeepAlive(this) so the wrapper stays
 * reachable until its native call has returned. Disposal frees the native file, document and tag
 * table.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;


namespace bXMLManaged
{
    public partial class bXMLWrapper : IDisposable
    {
        /// <summary>
        /// Native document that element-level calls and GetSize operate on; it may also be the
        /// document held by bXMLFileUnman, which changes how it is freed.
        /// </summary>
        unsafe bXMLDoc* bXMLDocUnman;
        unsafe bXMLFile* bXMLFileUnman;
        unsafe int* Tags;
        unsafe bXMLNav* bXMLNavUnman;
        public double conversionFactor;
        private void CppFinalizer()
        {
            Dispose();
        }

        /// <summary>
        /// Frees native objects in order: file first, then document, then tag table, nulling each
        /// pointer so a repeated call skips what is already gone.
        /// </summary>
        unsafe void NativeDispose()
        {
            if (bXMLFileUnman != null)
            {
                // When the file holds this same document, only the file is deleted and the
                // document pointer is nulled without its own delete, so the document is not
                // deleted a second time below.
                if (bXMLFileUnman->Document == bXMLDocUnman)
                {
                    delete(bXMLFileUnman);
                    bXMLFileUnman = null;
                    bXMLDocUnman = null;
                }
                else
                {
                    delete(bXMLFileUnman);
                    bXMLFileUnman = null;
                }
            }
            if (bXMLDocUnman != null)
            {
                delete(bXMLDocUnman);
                bXMLDocUnman = null;
            }
            if (Tags != null)
            {
                delete(Tags);
                Tags = null;
            }
            GC.KeepAlive(this);
        }
        unsafe public IntPtr AddChildElement(IntPtr Parent, Int32 tag)
        {
            // The element handle is reinterpreted as a native pointer with no checks, so it must
            // be a live element from this wrapper's document.
            IntPtr _returnValue = new IntPtr(bXMLDoc.AddChildElement((bXMLElement*)(void*)Parent, Tag(tag), null));
            GC.KeepAlive(this);
            return _returnValue;
        }
        unsafe public IntPtr SetTextAttribute(IntPtr ElementPtr, Int32 tag, String Data)
        {
            // The unmanaged copy is freed immediately after the call, so the native side must copy
            // the text if it needs it later.
            char* text = (char*)Marshal.StringToHGlobalUni(Data);
            bXMLAttrib* attrib = bXMLDoc.SetTextAttribute((bXMLElement*)(void*)ElementPtr, Tag(tag), text);

            Marshal.FreeHGlobal((IntPtr)(text));
            GC.KeepAlive(this);
            return new IntPtr(attrib);
        }
        unsafe public IntPtr SetIntAttribute(IntPtr ElementPtr, Int32 tag, int data)
        {
            
            bXMLAttrib* attrib = bXMLDoc.SetIntAttribute((bXMLElement*)(void*)ElementPtr, Tag(tag), data);

            GC.KeepAlive(this);
            return new IntPtr(attrib);
        }
        unsafe public IntPtr SetRealAttribute(IntPtr ElementPtr, Int32 tag, Double data)
        {
            
            bXMLAttrib* attrib = bXMLDoc.SetRealAttribute((bXMLElement*)(void*)ElementPtr, Tag(tag), data);

           
            GC.KeepAlive(this);
            return new IntPtr(attrib);
        }
        unsafe public Int32 ChildCount(IntPtr ElementPtr)
        {
            Int32 _returnValue = bXMLDoc.ChildCount((bXMLElement*)(void*)ElementPtr);
            GC.KeepAlive(this);
            return _returnValue;
        }
        unsafe public IntPtr GetChildByTag(IntPtr ElementPtr, Int32 tag)
        {
            IntPtr _returnValue = new IntPtr(bXMLDoc.GetChildByTag((bXMLElement*)(void*)ElementPtr, Tag(tag)));
            GC.KeepAlive(this);
            return _returnValue;
        }
        unsafe public void Unlock(IntPtr ElementPtr, [MarshalAs(UnmanagedType.U1)] bool Keepchanges)
        {
            // The managed bool becomes 1 or 0 for the native call; passing false is the case where
            // the changes are not kept.
            bXMLDoc.Unlock((bXMLElement*)(void*)ElementPtr, Keepchanges ? 1 : 0);
            GC.KeepAlive(this);
        }
        unsafe public void Lock(IntPtr ElementPtr)
        {
            bXMLDoc.Lock((bXMLElement*)(void*)ElementPtr);
            GC.KeepAlive(this);
        }
        [return: MarshalAs(UnmanagedType.U1)]
        unsafe  public bool bXMLElement_Compress(IntPtr ElementPtr,[MarshalAs(UnmanagedType.U1)] bool keepkids)
        {
            bool _returnValue = bXMLDoc.bXMLElement_Compress((bXMLElement*)(void*)ElementPtr, keepkids ? 1 : 0) != 0;
            GC.KeepAlive(this);
            return _returnValue;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        unsafe  public bool bXMLElement_Compress(IntPtr ElementPtr)
        {
            // Same as calling the two-argument overload with keepkids false, since 0 is passed.
            bool _returnValue = bXMLDoc.bXMLElement_Compress((bXMLElement*)(void*)ElementPtr, 0) != 0;
            GC.KeepAlive(this);
            return _returnValue;
        }
        unsafe public void bXMLFile_AddKeyElement(String Name) {
            char* text = (char*)Marshal.StringToHGlobalUni(Name);
            // Requires bXMLFileUnman to be non-null; it is dereferenced directly.
            bXMLFileUnman->AddKeyElement(text);
            Marshal.FreeHGlobal((IntPtr)(text));
            GC.KeepAlive(this);
        }
        unsafe public void bXMLFile_SetFilename(String Name)
        {
            char* text = (char*)Marshal.StringToHGlobalUni(Name);
            bXMLFileUnman->SetFilename(text);
            Marshal.FreeHGlobal((IntPtr)(text));
            GC.KeepAlive(this);
        }
        unsafe public void bXMLFile_WriteXML()
        {
            // Both the numeric arguments are 0 and both pointer arguments are null.
            bXMLFileUnman->WriteXML(0, null, 0, null);
            GC.KeepAlive(this);
        }
        unsafe public void bXMLFile_WriteBinary()
        {
            bXMLFileUnman->WriteBinary();
            GC.KeepAlive(this);
        }
        unsafe public void bXMLFile_ReadBinary()
        {
            bXMLFileUnman->ReadBinary();
            GC.KeepAlive(this);
        }
        unsafe public void bXMLFile_SetDocument()
        {
            bXMLFile.SetDocument(bXMLFileUnman, bXMLDocUnman, 1);
            GC.KeepAlive(this);
        }
        unsafe public int bXMLDoc_GetSize()
        {
            // The native size is narrowed to int by the cast.
            int _returnValue = (int)bXMLDocUnman->GetSize();
            GC.KeepAlive(this);
            return _returnValue;
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // The false path goes through CppFinalizer, which calls Dispose() and so reaches
            // NativeDispose by way of Dispose(true).
            if (disposing)
            {
                NativeDispose();
            }
            else
            {
                CppFinalizer();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Native memory has already been released here, so finalization is suppressed to avoid
            // a second disposal from the finalizer queue.
            GC.SuppressFinalize(this);
        }
    }
}
