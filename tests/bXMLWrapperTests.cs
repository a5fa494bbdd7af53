/*
 * Tests a managed wrapper over a tagged element tree whose element handles are nint values. Xml
 * serializes any wrapper to an unformatted XML string through a temp file, and each test builds a
 * tree, changes it and compares that string. One test writes a tree to XML and to a binary file,
 * then reads the binary back into a second wrapper. The others cover Lock and Unlock, Compress,
 * and repeated Dispose and finalization.
 */
using System;
using System.IO;
using System.Xml.Linq;
using bXMLManaged;
using Xunit;

namespace Tests
{
    public class bXMLWrapperTests
    {
        /// <summary>The wrapper's document as XML written by the wrapper, without formatting.</summary>
        internal static string Xml(bXMLWrapper wrapper)
        {
            string file = Dialogs.TempFile("wrapper.xml");
            // The order is filename, then document, then write. The reader test calls SetDocument
            // a second time through here after reading, and its tree still prints in full.
            wrapper.bXMLFile_SetFilename(file);
            wrapper.bXMLFile_SetDocument();
            wrapper.bXMLFile_WriteXML();
            // Reloading the file and printing the root without formatting gives one line to
            // compare against literal strings.
            return XDocument.Load(file).Root.ToString(SaveOptions.DisableFormatting);
        }

        [Fact]
        public unsafe void TaggedTree_WrittenAsXml_AndReadBackFromBinary()
        {
            // Unnamed tags print as T plus their number, attributes included. Tag 1 prints as Part
            // once the key elements Root and Part are added. The real array prints space separated
            // as 1 2.5 -3.
            const string expected = "<bXML><Part T2=\"guid-1\" T3=\"7\" T4=\"1.5\"><T5>Elbow</T5><T6>2.25</T6><T7>true</T7>" +
                "<T8 key=\"Flex spline controls\">1 2.5 -3</T8><T5><T6>4</T6></T5></Part></bXML>";
            string binaryFile = Dialogs.TempFile("wrapper.bin");
            long size;
            using (bXMLWrapper writer = new bXMLWrapper())
            {
                nint part = writer.AddChildElement(writer.GetRoot(), 1);
                writer.SetTextAttribute(part, 2, "guid-1");
                writer.SetIntAttribute(part, 3, 7);
                writer.SetRealAttribute(part, 4, 1.5);
                writer.SetText(writer.AddChildElement(part, 5), "Elbow");
                writer.SetReal(writer.AddChildElement(part, 6), 2.25);
                writer.SetBool(writer.AddChildElement(part, 7), true);
                nint array = writer.AddChildElement(part, 8);
                double[] values = { 1, 2.5, -3 };
                // fixed pins the array so the pointer stays valid during the native call; 3 is the
                // element count.
                fixed (double* ptr = values)
                {
                    writer.SetRealArray(array, ptr, 3);
                }
                writer.SetAttribute(array, "key", "Flex spline controls");
                // A second tag 5 under part, holding a tag 6 set to 4, shows that a tag can repeat
                // among siblings.
                writer.SetReal(writer.AddChildElement(writer.AddChildElement(part, 5), 6), 4);
                writer.bXMLFile_AddKeyElement("Root");
                writer.bXMLFile_AddKeyElement("Part");
                Assert.Equal(expected, Xml(writer));
                writer.bXMLFile_SetFilename(binaryFile);
                writer.bXMLFile_WriteBinary();
                // The size is read after the binary write, and is later matched to the file length
                // and to the reader's size.
                size = writer.bXMLDoc_GetSize();
            }

            using (bXMLWrapper reader = new bXMLWrapper())
            {
                // The reader registers the same key elements in the same order as the writer
                // before it reads.
                reader.bXMLFile_AddKeyElement("Root");
                reader.bXMLFile_AddKeyElement("Part");
                reader.bXMLFile_SetFilename(binaryFile);
                reader.bXMLFile_SetDocument();
                reader.bXMLFile_ReadBinary();
                nint part = reader.GetChildByTag(reader.GetRoot(), 1);

                Assert.Equal(1, reader.ChildCount(reader.GetRoot()));
                // Part has five children: T5, T6, T7, T8 and the second T5. The three attributes
                // are not counted.
                Assert.Equal(5, reader.ChildCount(part));
                // Asking for a tag with no matching child gives a zero handle.
                Assert.Equal(IntPtr.Zero, reader.GetChildByTag(part, 9));
                Assert.Equal(new FileInfo(binaryFile).Length, size);
                Assert.Equal(size, reader.bXMLDoc_GetSize());
                Assert.Equal(expected, Xml(reader));
            }
        }

        [Fact]
        public void Unlock_DropsOrKeepsTheChangesMadeAfterLock()
        {
            using (bXMLWrapper wrapper = new bXMLWrapper())
            {
                nint element = wrapper.AddChildElement(wrapper.GetRoot(), 1);
                wrapper.SetText(element, "a");
                nint child = wrapper.AddChildElement(element, 2);
                wrapper.SetReal(child, 1);

                // The changes after Lock reach the element's text, a child's value, a new child
                // and a new attribute, and Unlock with false drops all of them.
                wrapper.Lock(element);
                wrapper.SetText(element, "b");
                wrapper.SetReal(child, 2);
                wrapper.AddChildElement(element, 3);
                wrapper.SetTextAttribute(element, 4, "x");
                wrapper.Unlock(element, false);
                string dropped = Xml(wrapper);

                wrapper.Lock(element);
                wrapper.SetText(element, "c");
                // Unlock with true keeps the change, so the text c stays.
                wrapper.Unlock(element, true);

                Assert.Equal("<bXML><T1>a<T2>1</T2></T1></bXML>", dropped);
                Assert.Equal("<bXML><T1>c<T2>1</T2></T1></bXML>", Xml(wrapper));
            }
        }

        [Fact]
        public void Compress_RemovesEmptyElements_KeepkidsKeepsThoseWithChildren()
        {
            using (bXMLWrapper wrapper = new bXMLWrapper())
            {
                nint root = wrapper.GetRoot();
                wrapper.SetText(wrapper.AddChildElement(root, 1), "kept");
                wrapper.AddChildElement(root, 2);
                nint parent = wrapper.AddChildElement(root, 3);
                wrapper.SetText(wrapper.AddChildElement(parent, 4), "kid");

                // With true, T2, which has neither text nor children, is removed, and T3 stays for
                // its child. True means something was removed, so the second pass gives false.
                Assert.True(wrapper.bXMLElement_Compress(root, true));
                Assert.False(wrapper.bXMLElement_Compress(root, true));
                Assert.Equal("<bXML><T1>kept</T1><T3><T4>kid</T4></T3></bXML>", Xml(wrapper));
                // Without the flag, T3 goes too, together with its child, because T3 holds no text
                // of its own.
                Assert.True(wrapper.bXMLElement_Compress(root));
                Assert.Equal("<bXML><T1>kept</T1></bXML>", Xml(wrapper));
            }
        }

        [Fact]
        public void Dispose_FreesOnceWithOrWithoutTheFileHoldingTheDocument_AndTheFinalizerToo()
        {
            bXMLWrapper unbound = new bXMLWrapper();
            unbound.AddChildElement(unbound.GetRoot(), 1);
            unbound.Dispose();
            // A second Dispose on the same wrapper must not fail.
            unbound.Dispose();
            bXMLWrapper bound = new bXMLWrapper();
            // Disposing after SetDocument covers the case where the file holds the document.
            bound.bXMLFile_SetDocument();
            bound.Dispose();
            // This wrapper is never disposed and is left to its finalizer, which the forced
            // collection and wait run before the test ends. The test passes if nothing throws.
            new bXMLWrapper().bXMLFile_SetDocument();
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
    }
}
