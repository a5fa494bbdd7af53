/*
 * Drives the import command end to end through its dialogs. A file-dialog answer picks the RIF
 * file, then an answer on MappingUI runs a test's actions inside the open mapping window and
 * cancels the window unless they closed it. The actions only collect values into locals, which are
 * asserted after Execute returns. An assertion failing inside the window would surface only as a
 * wrapped dialog failure after every form was closed. Nested dialogs (the dimension dialog,
 * message boxes, further file dialogs) get their answers queued just before the click that opens
 * them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using RVTFabExchange.Import;
using Xunit;
using App = RVTFabExchange.Application;

namespace Tests
{
    public class ImportTests
    {
        /// <summary>
        /// Four items and a blank line. The two ELBOW lines share a name but stay separate items,
        /// and DIFFUSER is the item mapped to a ceiling-hosted family in the placement tests.
        /// </summary>
        public const string Rif =
            "ELBOW;Elbow 90;Rectangular;Supply Air;Width=500;Height=300\n" +
            "\n" +
            "TEE;Tee 315;Round;Return Air;Diameter=315;Length=600\n" +
            "DIFFUSER;Diffuser 600;Rectangular;Supply Air;Width=600;Height=600\n" +
            "ELBOW;Elbow 90 small;Rectangular;Supply Air;Width=200;Height=100\n";

        readonly Document document = Example.Program.BuildDocument();
        /// <summary>
        /// The RIF file is rewritten for every test instance, so each import starts from the same
        /// four items.
        /// </summary>
        readonly string rifFile = Dialogs.TempFile("items.RIF", Rif);

        public ImportTests()
        {
            // The last-used map file is pointed at a new empty file, so mappings saved by one test
            // are not loaded at the start of the next. Tests that need other start-up mappings
            // overwrite this file or set another path.
            App.SetLastUsedBIXFile(Dialogs.TempFile("start.MAP", string.Empty));
        }

        /// <summary>Runs the import command on the RIF file and acts in the mapping window; Cancel unless the action closed it.</summary>
        internal Result Import(Action<MappingUI> act)
        {
            // Both answers wait on their own timers and each matches only its own kind of form:
            // the file dialog by its form type name, and the window as MappingUI.
            Dialogs.PickFile(rifFile);
            Dialogs.Answer<MappingUI>(ui =>
            {
                act(ui);
                // If act pressed OK or otherwise set a result, that result stands and decides the
                // command's result. Otherwise Cancel closes the window and the command returns
                // Cancelled.
                if (ui.DialogResult == DialogResult.None)
                {
                    ui.DialogResult = DialogResult.Cancel;
                }
            });
            return Dialogs.Execute(new ImportCmd(), document);
        }

        /// <summary>
        /// Controls are found by name anywhere inside the window. Single throws if a name is
        /// missing or appears twice.
        /// </summary>
        static ListBox Items(MappingUI ui) => Dialogs.Find<ListBox>(ui, "importedFamilyItemList");
        static TreeView Tree(MappingUI ui) => Dialogs.Find<TreeView>(ui, "treeViewFamilies");
        static string Label(MappingUI ui) => Dialogs.Find<Label>(ui, "selectedItemLabel").Text;
        static DataGridView Grid(Control form) => Dialogs.Find<DataGridView>(form, "mappingDimensionsGrid");

        /// <summary>
        /// Each grid row becomes its formatted cells joined by '|'. For example,
        /// 'Height|Import|Height' holds the dimension name, its map type and the item dimension
        /// text.
        /// </summary>
        static List<string> Rows(Control form) => Grid(form).Rows.Cast<DataGridViewRow>()
            .Select(x => string.Join("|", x.Cells.Cast<DataGridViewCell>().Select(c => c.FormattedValue))).ToList();

        static ImpItem Select(MappingUI ui, string item)
        {
            ListBox items = Items(ui);
            // Setting SelectedItem raises the list's selection change, which makes the window show
            // that item's mapping. First throws if no item has that text.
            items.SelectedItem = items.Items.Cast<ImpItem>().First(x => x.Item == item);
            return (ImpItem)items.SelectedItem;
        }

        /// <summary>Double-clicks the node at the path of names in the tree.</summary>
        static void DoubleClick(MappingUI ui, params string[] path)
        {
            // Each name is looked up among the children of the node found for the previous name,
            // so the path must start at a top-level category.
            TreeNodeCollection nodes = Tree(ui).Nodes;
            TreeNode node = null;
            foreach (string name in path)
            {
                node = nodes.Cast<TreeNode>().First(x => x.Text == name);
                nodes = node.Nodes;
            }
            // The node is selected first, since the raised OnDoubleClick carries only
            // EventArgs.Empty and names no node of its own.
            Tree(ui).SelectedNode = node;
            Dialogs.Raise(Tree(ui), "OnDoubleClick");
        }

        [Fact]
        public void Import_ShowsItemsTreeAndMapFile_AndRemembersTheRifFile()
        {
            List<string> items = null, categories = null;
            string status = null;
            Result result = Import(ui =>
            {
                items = Items(ui).Items.Cast<ImpItem>().Select(x => x.Item).ToList();
                categories = Tree(ui).Nodes.Cast<TreeNode>().Select(x => x.Text).ToList();
                // The first item of the status strip shows the map file in use.
                status = ui.Controls.OfType<StatusStrip>().Single().Items[0].Text;
            });

            // No OK was pressed, so the command ends Cancelled. The chosen RIF file is remembered
            // all the same.
            Assert.Equal(Result.Cancelled, result);
            Assert.Equal(new[] { "Elbow 90", "Tee 315", "Diffuser 600", "Elbow 90 small" }, items);
            Assert.Equal(new[] { "Duct Fittings", "Ducts", "Flex Ducts", "Mechanical Equipment" }, categories);
            Assert.Equal(App.LastUsedBIXFile, status);
            Assert.Equal(rifFile, App.LastUsedRIFFile);
        }

        [Fact]
        public void Import_CancelledFileDialog_EndsCancelled()
        {
            Dialogs.CancelFile();
            Assert.Equal(Result.Cancelled, Dialogs.Execute(new ImportCmd(), document));
        }

        [Fact]
        public void DoubleClick_MapsFamilyTypeOrDuctType_AndClearUnmaps()
        {
            ImpItem item = null;
            string familyLabel = null, ductLabel = null, clearedLabel = null;
            FamilySymbol symbol = null;
            string symbolName = null, ductMarker = null;
            List<string> familyRows = null, ductRows = null;
            bool entryAfterClear = true;
            Import(ui =>
            {
                item = Select(ui, "Elbow 90");
                // Mapping to a family type writes the three-level tree path into the label, one
                // level per line, and sets the item's FamilySymbol.
                DoubleClick(ui, "Duct Fittings", "Rectangular Elbow", "Mitered");
                familyLabel = Label(ui);
                symbol = item.FamilySymbol;
                symbolName = item.FamilySymbolName;
                familyRows = Rows(ui);
                // A duct type maps with the marker 'MEPCurveType' in place of a symbol name. The
                // label drops the shape level: the path Ducts/Rectangular/Radius Elbows / Taps
                // shows as 'Ducts', 'Radius Elbows / Taps', 'MEPCurveType'.
                DoubleClick(ui, "Ducts", "Rectangular", "Radius Elbows / Taps");
                ductLabel = Label(ui);
                ductMarker = item.FamilySymbolName;
                ductRows = Rows(ui);
                // Clear empties the label, resets Family and removes the item's entry from the
                // dictionary.
                Dialogs.Find<Button>(ui, "clearButton").PerformClick();
                clearedLabel = Label(ui);
                // The dictionary is keyed by the item's RIF name (ELBOW), not by its item text
                // (Elbow 90).
                entryAfterClear = item.FamilyDictionary.ContainsKey("ELBOW");
            });

            Assert.Equal("Duct Fittings\nRectangular Elbow\nMitered", familyLabel);
            Assert.Equal("Mitered", symbolName);
            Assert.Equal("Mitered", symbol.Name);
            Assert.Equal(new[] { "Height|Import|Height", "Width|Import|Width" }, familyRows);
            Assert.Equal("Ducts\nRadius Elbows / Taps\nMEPCurveType", ductLabel);
            Assert.Equal("MEPCurveType", ductMarker);
            Assert.Equal(new[] { "Height|Import|Height", "Width|Import|Width" }, ductRows);
            Assert.Equal(string.Empty, clearedLabel);
            Assert.Null(item.Family);
            Assert.False(entryAfterClear);
        }

        /// <summary>Chooses the map type of a row and types the text into its item dimension cell, as a user would.</summary>
        static void EditRow(DataGridView grid, int row, DimType type, string text)
        {
            // Each cell must become current for the grid to open its editing control. Column 1
            // gives the map type combo, whose index is the DimType value, and column 2 gives the
            // text box. Moving to column 0 ends the edit and commits both values.
            grid.CurrentCell = grid.Rows[row].Cells[1];
            ((ComboBox)grid.EditingControl).SelectedIndex = (int)type;
            grid.CurrentCell = grid.Rows[row].Cells[2];
            grid.EditingControl.Text = text;
            grid.CurrentCell = grid.Rows[row].Cells[0];
        }

        [Fact]
        public void EditDimensionDialog_MapsConstantsAndFormulas_AndRejectsBadConstants()
        {
            MappingDimensions rows = null;
            List<string> dialogRows = null, choices = null;
            string badConstant = null;
            // The refused constant's message is read from what the command writes to standard
            // output.
            string output = Dialogs.Output(() => Import(ui =>
            {
                ImpItem item = Select(ui, "Elbow 90");
                DoubleClick(ui, "Duct Fittings", "Rectangular Elbow", "Standard");
                // rows is the live list held in the mapping dictionary, so the dialog's edits can
                // be read from it after the dialog has closed.
                rows = item.FamilyDictionary["ELBOW"].itemDimensionMappings;
                // Queued before the click that opens the dimension dialog. That dialog is shown
                // modally while the mapping window's answer is still running.
                Dialogs.Answer<DimMappingUI>(dialog =>
                {
                    dialogRows = Rows(dialog);
                    // Mono's grid commits the typed text after CellValidated, where .NET commits it
                    // before; the row is read as CellValidated leaves it.
                    string validated = null;
                    Grid(dialog).CellValidated += (sender, e) => validated = rows[0].ImpDimName;
                    // 'abc' is not a number, so the constant is refused and the item dimension
                    // becomes 'n/a'.
                    EditRow(Grid(dialog), 0, DimType.Constant, "abc");
                    badConstant = validated;
                    // A valid constant is kept both as ConstValue 12.5 and as the item dimension
                    // text '12.5'.
                    EditRow(Grid(dialog), 0, DimType.Constant, "12.5");
                    // A formula is kept as text under Calculate and is added to the item's
                    // dimension choices.
                    EditRow(Grid(dialog), 1, DimType.Calculate, "Width*2");
                    dialog.Close();
                });
                Dialogs.Find<Button>(ui, "buttonDimMappingUI").PerformClick();
                choices = item.ItemDimensions.Select(x => x.Name).ToList();
            }));

            Assert.Equal(new[] { "Height|Import|Height", "Width|Import|Width" }, dialogRows);
            Assert.Equal("n/a", badConstant);
            Assert.Contains("Convert to double failed", output);
            Assert.Equal(DimType.Constant, rows[0].DimTypeItem);
            Assert.Equal(12.5, rows[0].ConstValue);
            Assert.Equal("12.5", rows[0].ImpDimName);
            Assert.Equal(DimType.Calculate, rows[1].DimTypeItem);
            Assert.Equal("Width*2", rows[1].ImpDimName);
            Assert.Contains("Width*2", choices);
            Assert.Contains("12.5", choices);
        }

        [Fact]
        public void PlacementOptions_HostBoxesForFaceHostedTypes_FlipForUnmappedItems_SettingsKeptOnOk()
        {
            bool plainEnabled = true, hostedEnabled = false, ceilingAfterMep = true;
            ImpItem diffuser = null, tee = null;
            HostFaceType afterCeiling = HostFaceType.None;
            string hostsReselected = null;
            Result result = Import(ui =>
            {
                Select(ui, "Elbow 90");
                DoubleClick(ui, "Duct Fittings", "Rectangular Elbow", "Standard");
                // A plain duct fitting needs no host, so the host boxes stay disabled. Mapping the
                // ceiling diffuser type enables them.
                plainEnabled = Dialogs.Find<CheckBox>(ui, "ceilingBasedCheckBox").Enabled;
                diffuser = Select(ui, "Diffuser 600");
                DoubleClick(ui, "Mechanical Equipment", "Ceiling Diffuser", "600x600");
                hostedEnabled = Dialogs.Find<CheckBox>(ui, "ceilingBasedCheckBox").Enabled;
                // Ticking a host box stores the host face type in that item's mapping at once.
                Dialogs.Find<CheckBox>(ui, "ceilingBasedCheckBox").Checked = true;
                afterCeiling = diffuser.FamilyDictionary["DIFFUSER"].HostFaceType;
                // A second hosted item on the wall: each keeps its own host when selected again.
                ImpItem elbow = Select(ui, "Elbow 90");
                DoubleClick(ui, "Mechanical Equipment", "Ceiling Diffuser", "600x600");
                // The wall host goes to the elbow while the diffuser keeps the ceiling. After both
                // items are selected again, the result reads 'Ceiling Wall True'.
                Dialogs.Find<CheckBox>(ui, "wallBasedCheckBox").Checked = true;
                Select(ui, "Diffuser 600");
                Select(ui, "Elbow 90");
                hostsReselected = $"{diffuser.HostFaceType} {elbow.HostFaceType} {Dialogs.Find<CheckBox>(ui, "wallBasedCheckBox").Checked}";
                Select(ui, "Diffuser 600");
                // The host boxes exclude each other: choosing the MEP curve host unticks the
                // ceiling box and replaces the stored host face type.
                Dialogs.Find<CheckBox>(ui, "mepCurveBasedCheckBox").Checked = true;
                ceilingAfterMep = Dialogs.Find<CheckBox>(ui, "ceilingBasedCheckBox").Checked;
                tee = Select(ui, "Tee 315");
                // The tee was never mapped, yet the flip and hand-oriented boxes still create its
                // entry and set both flags.
                Dialogs.Find<CheckBox>(ui, "flipCheckBox").Checked = true;
                Dialogs.Find<CheckBox>(ui, "handorientedCheckBox").Checked = true;
                TextBox tempX = Dialogs.Find<TextBox>(ui, "textBoxTempX");
                tempX.Text = "7";
                // Setting Text does not move focus, so Leave is raised by hand for the window to
                // take the typed value.
                Dialogs.Raise(tempX, "OnLeave");
                // With inch values on, the drawing factor becomes 1/12 of a foot per unit and the
                // setting is saved.
                Dialogs.Find<CheckBox>(ui, "importInchValueCheckBox").Checked = true;
                // OK gives the window a result, so the command succeeds and the options are kept.
                Dialogs.Find<Button>(ui, "okButton").PerformClick();
            });
            string shownX = null;
            // A second import opens a new window, which must show the kept X value.
            Import(ui => shownX = Dialogs.Find<TextBox>(ui, "textBoxTempX").Text);

            Assert.False(plainEnabled);
            Assert.True(hostedEnabled);
            Assert.Equal(HostFaceType.Ceiling, afterCeiling);
            Assert.Equal("Ceiling Wall True", hostsReselected);
            Assert.False(ceilingAfterMep);
            Assert.Equal(HostFaceType.MEPCurve, diffuser.FamilyDictionary["DIFFUSER"].HostFaceType);
            Assert.True(tee.FamilyDictionary["TEE"].Flip && tee.FamilyDictionary["TEE"].HandOriented);
            Assert.Equal(Result.Succeeded, result);
            Assert.Equal(1 / 12.0, ImportCmd.DrawingFeetFactor);
            Assert.True(RVTFabExchange.Properties.Settings.Default.ImportInchValues);
            Assert.Equal("7", shownX);
        }

        [Fact]
        public void SaveClearAndReadMappings_RestoreFamiliesTypesRowsAndOptions()
        {
            string mapFile = Dialogs.TempFile("saved.MAP");
            string clearedLabel = null, readLabel = null;
            // These start opposite to the expected values, so the assertions prove that Clear
            // changed them, including setting the grid's DataSource to null.
            object clearedGrid = 1;
            bool clearedFlip = true, readFlip = false, readCeiling = false;
            List<string> readRows = null;
            Import(ui =>
            {
                Select(ui, "Elbow 90");
                DoubleClick(ui, "Duct Fittings", "Rectangular Elbow", "Standard");
                EditRow(Grid(ui), 0, DimType.Constant, "12.5");
                Select(ui, "Tee 315");
                DoubleClick(ui, "Ducts", "Round", "Round - Taps");
                Select(ui, "Diffuser 600");
                DoubleClick(ui, "Mechanical Equipment", "Ceiling Diffuser", "600x600");
                Dialogs.Find<CheckBox>(ui, "ceilingBasedCheckBox").Checked = true;
                Dialogs.Find<CheckBox>(ui, "flipCheckBox").Checked = true;
                // Each file button opens its own file dialog, so an answer is queued before each
                // click.
                Dialogs.PickFile(mapFile);
                Dialogs.Find<Button>(ui, "saveMappingButton").PerformClick();

                Dialogs.Find<Button>(ui, "clearMappingButton").PerformClick();
                clearedLabel = Label(ui);
                clearedGrid = Grid(ui).DataSource;
                clearedFlip = Dialogs.Find<CheckBox>(ui, "flipCheckBox").Checked;

                Dialogs.PickFile(mapFile);
                Dialogs.Find<Button>(ui, "readMappingButton").PerformClick();
                // Tee and then diffuser are selected, so the check boxes show the diffuser's
                // options as read back from the file.
                Select(ui, "Tee 315");
                Select(ui, "Diffuser 600");
                readFlip = Dialogs.Find<CheckBox>(ui, "flipCheckBox").Checked;
                readCeiling = Dialogs.Find<CheckBox>(ui, "ceilingBasedCheckBox").Checked;
                Select(ui, "Elbow 90");
                readLabel = Label(ui);
                readRows = Rows(ui);
            });
            string saved = File.ReadAllText(mapFile);

            Assert.Contains("<Family>Rectangular Elbow</Family>", saved);
            // The tee was mapped to a duct type and is saved with the MEPCurveType marker.
            Assert.Contains("<FamilySymbolName>MEPCurveType</FamilySymbolName>", saved);
            Assert.Contains("<HostFaceType>Ceiling</HostFaceType>", saved);
            Assert.Contains("<ConstValue>12.5</ConstValue>", saved);
            // Saving makes the saved file the last-used map file.
            Assert.Equal(mapFile, App.LastUsedBIXFile);
            Assert.Equal(string.Empty, clearedLabel);
            Assert.Null(clearedGrid);
            Assert.False(clearedFlip);
            Assert.Equal("Duct Fittings\nRectangular Elbow\nStandard", readLabel);
            // The constant set before saving comes back in the grid as 'Constant|12.5'.
            Assert.Equal(new[] { "Height|Constant|12.5", "Width|Import|Width" }, readRows);
            Assert.True(readFlip && readCeiling);
        }

        [Fact]
        public void Start_LoadsMappedFamiliesTheProjectLacks_AndSaysSoOnce()
        {
            // The family loader's config sits beside the add-in assembly. The shipped content is
            // restored in finally so other tests see it unchanged.
            string config = Path.Combine(Path.GetDirectoryName(App.AssemblyPath), "FamilyLoaderConfig.xml");
            string shipped = File.ReadAllText(config);
            File.WriteAllText(config, "<ArrayOfFamilyLoaderItem><FamilyLoaderItem><FamilyName>Fire Damper</FamilyName>" +
                "<FamilyPath>Families/Fire Damper.rfa</FamilyPath></FamilyLoaderItem></ArrayOfFamilyLoaderItem>");
            MappingFamilyDictionary mapping = new MappingFamilyDictionary();
            // Both families are missing from the example project. Fire Damper is listed in the
            // config with a path; Missing Family is not listed at all.
            mapping.DimensionMappings("ELBOW", "Fire Damper", "Fire Damper");
            mapping.DimensionMappings("TEE", "Missing Family", "Standard");
            // Written as the last-used map file, so the command loads these mappings when it
            // starts.
            mapping.WriteXml(App.LastUsedBIXFile);
            List<string> messages = new List<string>();
            List<string> families = null;
            try
            {
                // The message box appears at start, before the mapping window, so its answer is
                // queued ahead of Import's answers.
                Dialogs.AnswerMessage(DialogResult.OK, messages);
                Import(ui => families = Tree(ui).Nodes.Cast<TreeNode>().First(x => x.Text == "Generic Models").Nodes.Cast<TreeNode>().Select(x => x.Text).ToList());
            }
            finally
            {
                File.WriteAllText(config, shipped);
            }

            // Both notes arrive in one message box, one line each, and the box is shown only once.
            Assert.Equal(new[] { "Family 'Fire Damper' loaded from 'Families/Fire Damper.rfa'.\nFamily 'Missing Family' not found." }, messages);
            Assert.Equal(new[] { "Fire Damper" }, families);
        }

        [Fact]
        public void FirstStart_WithoutMapFile_OpensWithTheDefaultEmptyMapFile()
        {
            // A path to a file that does not exist makes the command fall back to its default map
            // file, which must exist afterwards.
            App.SetLastUsedBIXFile(Dialogs.TempFile("missing.MAP"));
            string status = null;
            Import(ui => status = ui.Controls.OfType<StatusStrip>().Single().Items[0].Text);

            Assert.EndsWith("RvtMapDefinition.MAP", status);
            Assert.True(File.Exists(status));
        }

        [Fact]
        public void LoadFamily_LoadsThePickedFileOnce_AndRebuildsTheTree()
        {
            // Picking the same family file a second time must leave the tree unchanged, with one
            // family under Generic Models.
            string familyFile = Dialogs.TempFile("Volume Damper.rfa", "family");
            List<string> loaded = null, again = null;
            Import(ui =>
            {
                Dialogs.PickFile(familyFile);
                Dialogs.Find<Button>(ui, "loadNewFamilyButton").PerformClick();
                // Each node becomes 'name:child count', so a second load that added a family would
                // change a count.
                loaded = Tree(ui).Nodes.Cast<TreeNode>().Select(x => x.Text + ":" + x.Nodes.Count).ToList();
                Dialogs.PickFile(familyFile);
                Dialogs.Find<Button>(ui, "loadNewFamilyButton").PerformClick();
                again = Tree(ui).Nodes.Cast<TreeNode>().Select(x => x.Text + ":" + x.Nodes.Count).ToList();
            });

            Assert.Contains("Generic Models:1", loaded);
            Assert.Equal(loaded, again);
        }
    }
}
