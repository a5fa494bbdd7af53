/*
 * Tests the reader, mapping, placement and lookup classes directly, without opening the command
 * window. The constructor sets the static active document and clears RevitUtils.FamiliesIterator,
 * so each test works on its own example document and not on state left by an earlier test. Message
 * boxes that a call may show are answered inside Dialogs.Run, which throws any failure raised
 * inside an answer and closes a box still open after a minute.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using bXMLManaged;
using RVTFabExchange.Export;
using RVTFabExchange.Import;
using Xunit;

namespace Tests
{
    public class RulesTests
    {
        readonly Document document = Example.Program.BuildDocument();

        public RulesTests()
        {
            ImportCmd.ActiveDocument = document;
            RevitUtils.FamiliesIterator = null;
        }

        /// <summary>
        /// Takes the first element of class T with that exact name. First throws when none matches.
        /// </summary>
        T Element<T>(string name) where T : Element =>
            (T)new FilteredElementCollector(document).WherePasses(new ElementClassFilter(typeof(T))).ToElements().First(x => x.Name == name);

        [Fact]
        public void RIFReader_ReadsInvariantNumbers_SkipsBlankLines_ListsEachServiceOnce()
        {
            // The file has a blank line, a trailing semicolon, a lowercase shape, and a number
            // with an exponent. It is read under de-DE to show numbers use the invariant culture:
            // 500.5 stays 500.5 and 1e2 becomes 100.
            string file = Dialogs.TempFile("rules.RIF", "A;Elbow;rectangular;Supply;Width=500.5;Height=300;\n\nA;Elbow small;Round;Return;Diameter=1e2\nB;Cap;Oval;Supply\n");
            RIFReader reader = HelperTests.InCulture("de-DE", () => new RIFReader(file));

            Assert.Equal(new[] { "Elbow", "Elbow small", "Cap" }, reader.ImpFamilyItemMapping.Select(x => x.Item));
            Assert.Equal(new[] { "A", "A", "B" }, reader.ImpFamilyItemMapping.Select(x => x.Name));
            // Shape names match regardless of case and are printed in the enum's casing.
            Assert.Equal(new[] { "Rectangular", "Round", "Oval" }, reader.ImpFamilyItemMapping.Select(x => x.Shape.ToString()));
            Assert.Equal(new[] { "Width=500.5", "Height=300" }, reader.ImpFamilyItemMapping[0].ItemDimensions.Select(x => x.Name + "=" + x.Value));
            Assert.Equal(100, reader.ImpFamilyItemMapping[1].ItemDimensions.Single().Value);
            // A line with no dimensions gives an empty list, not a failure.
            Assert.Empty(reader.ImpFamilyItemMapping[2].ItemDimensions);
            // Services are listed once each, in first-seen order: Supply appears twice in the
            // file.
            Assert.Equal(new[] { "Supply", "Return" }, reader.ServiceNames);
            // Every item shares the reader's single dictionary instance.
            Assert.Same(reader.MappingFamilyDictionary, reader.ImpFamilyItemMapping[2].FamilyDictionary);
        }

        [Fact]
        public void MappingFamilyDictionary_CreatesEntriesOnUse_ReadXmlReplacesContent_EmptyFileIsNoMapping()
        {
            string file = Dialogs.TempFile("rules.MAP");
            MappingFamilyDictionary saved = new MappingFamilyDictionary();
            // Indexing an unknown key creates its entry, so Flip can be set without adding the
            // entry first.
            saved["A"].Flip = true;
            saved.DimensionMappings("B", "Round Tee", "Standard").Add(new MappingDimension { RevitDimName = "Diameter", DimTypeItem = DimType.Calculate, Formula = "W*2" });
            saved.WriteXml(file);
            MappingFamilyDictionary read = new MappingFamilyDictionary();
            // read holds an entry 'C' before reading. ReadXml replaces the content, so only A and
            // B remain.
            read.MappingFamily("C");
            read.ReadXml(file);

            Assert.Equal(new[] { "A", "B" }, read.Keys);
            Assert.True(read["A"].Flip);
            Assert.Equal("Round Tee/Standard", read["B"].Family + "/" + read["B"].FamilySymbolName);
            // A constant that was never set reads back as NaN.
            Assert.Equal("Diameter Calculate W*2 NaN", string.Join(" ", read["B"].itemDimensionMappings.Select(x => $"{x.RevitDimName} {x.DimTypeItem} {x.Formula} {x.ConstValue}")));
            // An empty file reads as no mappings rather than throwing.
            File.WriteAllText(file, string.Empty);
            read.ReadXml(file);
            Assert.Empty(read);
        }

        [Fact]
        public void CheckDimensions_AddsTheSeparatorAndNewNamesOnce_AndDropsNamelessEntries()
        {
            ImpDimension width = new ImpDimension("W", 2);
            List<ImpDimension> dimensions = new List<ImpDimension> { width };
            // Adding 'W*2' places a '----' separator, valued NaN, between the original names and
            // the new one.
            ImpDimension added = DimMappingUI.CheckDimensions(dimensions, "W*2", double.NaN);

            // A name already present returns the existing dimension and adds nothing.
            Assert.Same(width, DimMappingUI.CheckDimensions(dimensions, "W", 5));
            Assert.Equal(new[] { "W", "----", "W*2" }, dimensions.Select(x => x.Name));
            Assert.True(double.IsNaN(dimensions[1].Value));
            Assert.Same(added, dimensions[2]);
            // A nameless entry is removed by the next call, even when that call adds nothing.
            dimensions.Insert(0, new ImpDimension(null, 1));
            DimMappingUI.CheckDimensions(dimensions, "W", 5);
            Assert.Equal(new[] { "W", "----", "W*2" }, dimensions.Select(x => x.Name));
        }

        [Fact]
        public void ExcludeFamilies_ReadFromItsFile_SavesBackToIt()
        {
            // TempFile deletes any earlier config file, and its folder is where ExcludeFamilies
            // reads and writes.
            string folder = Path.GetDirectoryName(Dialogs.TempFile("ExcludeFamiliesConfig.xml"));
            new ExcludeFamilies(folder) { Families = new List<string> { "Generic Annotations" } }.Serialize();
            ExcludeFamilies read = new ExcludeFamilies(folder);
            ExcludeFamilies.Deserialize(ref read);
            read.Families.Add("Ducts");
            List<string> messages = new List<string>();
            // The answer covers a message that saving might show. The empty list afterwards proves
            // none was shown.
            Dialogs.AnswerMessage(DialogResult.OK, messages);
            Dialogs.Run(() => { read.Serialize(); return 0; });
            ExcludeFamilies again = new ExcludeFamilies(folder);
            ExcludeFamilies.Deserialize(ref again);

            Assert.Empty(messages);
            Assert.Equal(new[] { "Generic Annotations", "Ducts" }, again.Families);
        }

        [Fact]
        public void RevitUtils_ShapesHostsParametersAndTypeLookup()
        {
            MappingDimensions family = new MappingDimensions();
            RevitUtils.lookForFamilyParameters(Element<Family>("Rectangular Elbow"), family);
            MappingDimensions round = new MappingDimensions();
            // A round duct type exposes only Diameter. The rectangular elbow family gives Width
            // and Height, in that order.
            RevitUtils.lookForMEPCurveParameters(Element<DuctType>("Round - Taps"), round);
            // Case is ignored in both family and symbol names: 'ceiling diffuser' with '600X600'
            // finds '600x600'.
            ImpItem item = new ImpItem { Family = "ceiling diffuser", FamilySymbolName = "600X600" };
            RevitUtils.lookForFamilySymbol(item);
            ImpItem missing = new ImpItem { Family = "Ceiling Diffuser", FamilySymbolName = "300x300" };
            // An unknown symbol leaves FamilySymbol null instead of throwing.
            RevitUtils.lookForFamilySymbol(missing);

            Assert.True(RevitUtils.GetMEPCurveTypeShape(Element<FlexDuctType>("Flex - Round"), out ConnectorProfileType shape));
            Assert.Equal(ConnectorProfileType.Round, shape);
            // A bare MEPCurveType has no shape, so the call returns false.
            Assert.False(RevitUtils.GetMEPCurveTypeShape(new MEPCurveType(), out shape));
            Assert.Equal(new[] { "Width", "Height" }, family.Select(x => x.RevitDimName));
            Assert.Equal(new[] { "Diameter" }, round.Select(x => x.RevitDimName));
            Assert.Equal("600x600", item.FamilySymbol.Name);
            // The ceiling diffuser type needs a host object; the mitered elbow does not.
            Assert.True(RevitUtils.elementNeedsHostObject(item.FamilySymbol));
            Assert.False(RevitUtils.elementNeedsHostObject(Element<FamilySymbol>("Mitered")));
            Assert.Null(missing.FamilySymbol);
        }

        [Fact]
        public void FamilyLoader_SkipsDuctTypesAndLoadedFamilies_ShowsItsNotesOnce()
        {
            // Items with the duct type marker, and families the project already has (matched
            // regardless of case), are skipped. The two Volume Damper types count as one family.
            List<ImpItem> items = new List<ImpItem>
            {
                new ImpItem { Family = "Round - Taps", FamilySymbolName = "MEPCurveType" },
                new ImpItem { Family = "round tee", FamilySymbolName = "Standard" },
                new ImpItem { Family = "Volume Damper", FamilySymbolName = "Standard" },
                new ImpItem { Family = "Volume Damper", FamilySymbolName = "Large" },
            };
            FamilyLoader loader = new FamilyLoader(Path.GetTempPath());
            loader.CheckFamilies(items, document);
            List<string> messages = new List<string>();
            Dialogs.AnswerMessage(DialogResult.OK, messages);
            // Calling ShowMessages twice must show a single box, so the notes are dropped once
            // shown.
            Dialogs.Run(() => { loader.ShowMessages(); loader.ShowMessages(); return 0; });

            Assert.Equal(new[] { "Family 'Volume Damper' not found." }, messages);
        }

        [Fact]
        public unsafe void ElementConnectorData_InsulationOverLining_LastServiceWins_PlaceholderWithoutService()
        {
            // Insulation takes precedence over lining and is written as Outside; lining alone is
            // written as Inside. The last service type wins, a missing service gives Not_Set, and
            // a blank type2 adds nothing to the name.
            ElementConnectorData insulated = new ElementConnectorData
            {
                type1 = "Duct", type2 = " ", guid = "g", InsulationThickness = 0.1, LiningThickness = 0.2,
                service_types = new[] { "SupplyAir", "ReturnAir" }, service_names = new[] { "A", "" }
            };
            ElementConnectorData lined = new ElementConnectorData { type1 = "Cap", type2 = "", guid = "h", LiningThickness = 0.2 };
            string xml;
            // The XML text is taken inside the using block, before the wrapper is disposed.
            using (bXMLWrapper wrapper = new bXMLWrapper())
            {
                insulated.WriteXml(wrapper, wrapper.AddChildElement(wrapper.GetRoot(), 1));
                lined.WriteXml(wrapper, wrapper.AddChildElement(wrapper.GetRoot(), 1));
                xml = bXMLWrapperTests.Xml(wrapper);
            }

            Assert.Equal("<bXML><T1 T11=\"g\"><T21>Duct</T21><T25><T20>ReturnAir</T20></T25><T26><T10>Outside</T10><T27>0.1</T27></T26><T12 /></T1>" +
                "<T1 T11=\"h\"><T21>Cap</T21><T25><T20>Not_Set</T20></T25><T26><T10>Inside</T10><T27>0.2</T27></T26><T12 /></T1></bXML>", xml);
        }

        [Fact]
        public void LookupFile_MatchesWholeNamesWithWildcards_FirstLineOfAPatternWins()
        {
            // '*' and '?' are wildcards over whole names, and '+' is literal. A line without a
            // colon is skipped. Only the first colon splits a line, so 'Tee,Branch:2' keeps its
            // colon.
            string file = Dialogs.TempFile("rules.lut", "Elbow*:Elbow,90\nElbow*:Other\nno colon\nTee?:Tee,Branch:2\nA+B:Plus\n");
            string exeFolder = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
            // The path is given relative to the executable's folder, as LookupFile takes it.
            LookupFile lookup = new LookupFile(MakeRelative(exeFolder, file));
            Assert.True(lookup.Read());

            // The input is trimmed, and the first of the two 'Elbow*' lines wins.
            Assert.Equal("Elbow,90", lookup.Lookup(" Elbow 45 "));
            Assert.Equal("Tee,Branch:2", lookup.Lookup("Tee1"));
            // '?' stands for exactly one character, so Tee12 fails. 'Big Elbow' fails because a
            // pattern must match from the start of the name.
            Assert.Null(lookup.Lookup("Tee12"));
            Assert.Null(lookup.Lookup("Big Elbow"));
            Assert.Equal("Plus", lookup.Lookup("A+B"));
            // '+' is not a quantifier here, so 'AAB' does not match 'A+B'.
            Assert.Null(lookup.Lookup("AAB"));
        }

        /// <summary>
        /// Climbs with one '../' per folder segment up to the root, then appends the absolute file
        /// path without its leading '/'. For '/opt/app' and '/tmp/x.lut' this gives
        /// '../../tmp/x.lut'. Only '/' separators are handled.
        /// </summary>
        static string MakeRelative(string folder, string file) =>
            string.Concat(Enumerable.Repeat("../", folder.Trim('/').Split('/').Length)) + file.TrimStart('/');
    }
}
