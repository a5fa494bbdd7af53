/*
 * Lets the user map each item read by a RIFReader to a Revit family type or MEP curve type in the
 * active document, along with its host face, flip, hand orientation and dimension mappings. The
 * constructor loads the BIX mapping file into RIFFile.MappingFamilyDictionary and copies matching
 * entries onto the items. It then collects the document's families and curve types into
 * elementDictionary, grouped by category and filtered by an exclusion pattern, and shows them in
 * the tree. Selecting a list item selects its tree node, fills the label and dimension grid, and
 * sets the host-face boxes. Double-clicking a tree leaf assigns that type to the selected item.
 * Most handlers act on the list's selected item and write changes both to the item and to its
 * entry in the mapping dictionary.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text.RegularExpressions;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;

namespace RVTFabExchange.Import
{
    partial class MappingUI : Form
    {
        /// <summary>
        /// Holds the bound item list (ImpFamilyItemMapping) and the mapping dictionary that is read
        /// from and written to the BIX file and updated by the checkbox handlers.
        /// </summary>
        private RIFReader RIFFile;
        /// <summary>
        /// Built on the add-in's directory; CheckFamilies runs on every mapping read, and
        /// ShowMessages shows what it reported.
        /// </summary>
        private FamilyLoader familyLoader;

        /// <summary>
        /// Path of the current BIX file; the save and read dialogs may replace it through a ref
        /// argument, and the status strip shows it.
        /// </summary>
        private string BIXfamilyMappingFile;
        /// <summary>
        /// Stays false for the whole constructor. Binding the list raises SelectedIndexChanged
        /// before initFamilies has built elementDictionary, and findGroup (reached through
        /// setItemLabel) iterates that dictionary without a null check. So the selection handler
        /// and the element lookup return early until this is set.
        /// </summary>
        private bool initializingComplete;
        /// <summary>
        /// Alternation of excluded names built by initExcludeFamilies, such as "A|B"; null or empty
        /// means nothing is excluded.
        /// </summary>
        private string excludeFamilyPattern;
        /// <summary>
        /// Category name mapped to the families and curve types shown under that category node;
        /// findGroup and findFamilyOrCurve search it by element name.
        /// </summary>
        Dictionary<string, List<Element>> elementDictionary;

        public MappingUI(RIFReader RIFFile, string BIXfamilyMappingFile)
        {
            // Closes the gate before any control exists, so events raised during setup are
            // ignored.
            initializingComplete = false;
            this.RIFFile = RIFFile;
            this.BIXfamilyMappingFile = BIXfamilyMappingFile;
            familyLoader = new FamilyLoader(System.IO.Path.GetDirectoryName(Application.AssemblyPath));
            // Runs before InitializeComponent because it touches only the mapping data, the file
            // system and the loader, not any control.
            initializeFamilyMapData();
            InitializeComponent();
            this.Text = "MAP Import";
            toolStripStatusBIXFile.Text = BIXfamilyMappingFile;
            // Binding shows each item's Item property and uses Name as its value; the same ImpItem
            // objects are later read back through SelectedItem.
            importedFamilyItemList.DataSource = RIFFile.ImpFamilyItemMapping;
            importedFamilyItemList.DisplayMember = "Item";
            importedFamilyItemList.ValueMember = "Name";
            // Indexing element 0 assumes at least one imported item; an empty list throws here.
            importedFamilyItemList.SelectedItem = RIFFile.ImpFamilyItemMapping[0];
            // Builds elementDictionary and the tree; this must happen before the first real
            // selection pass at the end of the constructor.
            initFamilies();
            // Sets the flip, hand and host-face boxes for item 0, which is also the selected item.
            // The CheckedChanged handlers this raises therefore act on the same item.
            checkFamilyControlEnablings(RIFFile.ImpFamilyItemMapping[0]);
            // Defaults the inch option to checked when the document displays imperial units;
            // okButton_Click turns the final state into the unit factor.
            importInchValueCheckBox.Checked = (ImportCmd.ActiveDocument.DisplayUnitSystem == DisplayUnit.IMPERIAL);
            textBoxTempY.Text = Application.TempY.ToString();
            textBoxTempX.Text = Application.TempX.ToString();  
            // Opens the gate and then runs the selection handler by hand, so that the work skipped
            // while binding (tree node, label, dimension grid) is done once for the selected item.
            initializingComplete = true;
            itemList_SelectedIndexChanged(null, null);
        }
        /// <summary>
        /// Display all logged messages
        /// </summary>
        public void MappingUI_Shown(object sender, EventArgs e)
        {
            // Messages gathered while the constructor ran CheckFamilies appear only once the form
            // is visible.
            familyLoader.ShowMessages();
        }
        /// <summary>
        /// Initialize family mapping data from xml file (BIX)
        /// </summary>
        private void initializeFamilyMapData()
        {
            //////////////////////////////////
            //
            // Init mapping families
            //
            if (File.Exists(BIXfamilyMappingFile))
            {
                // Fills the dictionary from the XML; its keys are item names, and the loop below
                // applies each entry to the matching items.
                RIFFile.MappingFamilyDictionary.ReadXml(BIXfamilyMappingFile);
                foreach (KeyValuePair<string, MappingFamily> kvp in RIFFile.MappingFamilyDictionary)
                {
                    // Names match case-insensitively, and every matching item receives the same
                    // family, type, host face, flip and hand orientation. The type is looked up
                    // again from its names.
                    List<ImpItem> impItems = RIFFile.ImpFamilyItemMapping.FindAll(x => x.Name.Equals(kvp.Key, StringComparison.OrdinalIgnoreCase));
                    // Entries whose name matches no imported item are skipped but stay in the
                    // dictionary.
                    if (impItems.Count > 0)
                    {
                        impItems.ForEach(x => { x.Family = kvp.Value.Family; x.FamilySymbolName = kvp.Value.FamilySymbolName; x.FamilySymbol = null; });
                        impItems.ForEach(x => x.HostFaceType = kvp.Value.HostFaceType);
                        impItems.ForEach(x => x.Flip = kvp.Value.Flip);
                        impItems.ForEach(x => x.Handoriented = kvp.Value.HandOriented);
                    }
                }
            }
            else
            {
                // A missing mapping file is created empty. The stream that File.Create returns is
                // disposed at once, so no handle stays open on the file.
                File.Create(BIXfamilyMappingFile).Dispose();
            }
            // Runs in both branches, so items are checked against the active document whether or
            // not a mapping was read.
            familyLoader.CheckFamilies(RIFFile.ImpFamilyItemMapping, ImportCmd.ActiveDocument);
        }
        /// <summary>
        /// Find all families and curves in the project
        /// </summary>
        private void initFamilies()
        {
            // Collects Family elements and MEPCurveType elements; the Revit duct and flex duct
            // types derive from MEPCurveType, so they are included.
            ElementClassFilter typeFamilyFilter = new ElementClassFilter(typeof(Autodesk.Revit.DB.Family));
            ElementClassFilter ductFilter = new ElementClassFilter(typeof(MEPCurveType));

            List<ElementFilter> filters = new List<ElementFilter>();
            filters.Add(typeFamilyFilter);
            filters.Add(ductFilter);

            // A LogicalOrFilter passes an element that satisfies either class filter, so a single
            // collector returns both kinds.
            LogicalOrFilter filter = new LogicalOrFilter(filters);
            FilteredElementCollector fec = new FilteredElementCollector(ImportCmd.ActiveDocument);
            fec.WherePasses(filter);

            // ToElements materializes the results into a list, so the tree is built from a
            // snapshot of the document at this moment.
            IList<Element> existingElements = fec.ToElements();
            // Also reached after a family is loaded, so the dictionary and tree are rebuilt to
            // include it.
            initFamilyTree(existingElements);
        }
        /// <summary>
        ///  Check if family controls ae enabled or disabled
        /// </summary>
        /// <param name="impItem"></param>
        private void checkFamilyControlEnablings(ImpItem impItem)
        {
            // Setting these raises the flip and hand handlers, but those write only when the box
            // differs from the selected item's value. When impItem is the selected item, syncing
            // causes no write.
            flipCheckBox.Checked = impItem.Flip;
            handorientedCheckBox.Checked = impItem.Handoriented;
            // The type is looked up only when a family and type name are set, the mapping is not
            // to a curve type (curve mappings store the marker "MEPCurveType" as the type name),
            // and no FamilySymbol is cached yet.
            if ((impItem.Family != null) && (impItem.FamilySymbolName != null) && (impItem.FamilySymbolName != "MEPCurveType") && (impItem.FamilySymbol == null))
            {
               RevitUtils.lookForFamilySymbol(impItem);
            }
            // The host-face boxes are enabled only for a resolved type that RevitUtils reports as
            // needing a host. A null symbol, as for curve mappings or a failed lookup, disables
            // them. Disabled boxes keep their current checks.
            bool familyFaceBased = impItem.FamilySymbol != null && RevitUtils.elementNeedsHostObject(impItem.FamilySymbol);
            ceilingBasedCheckBox.Enabled = familyFaceBased;
            wallBasedCheckBox.Enabled = familyFaceBased;
            mepCurveBasedCheckBox.Enabled = familyFaceBased;
            if (familyFaceBased)
            {
                // Each assignment that changes a box raises its CheckedChanged handler, which
                // recomputes HostFaceType for the item selected in the list from the boxes as they
                // stand and stores it in the mapping dictionary. So the item's own value is read
                // once, before the first box changes. WallOrCeiling checks both the ceiling and the
                // wall box.
                HostFaceType hostFaceType = impItem.HostFaceType;
                // Example: a WallOrCeiling value checks the ceiling and wall boxes and clears the
                // MEP curve box; a None value clears all three.
                ceilingBasedCheckBox.Checked = (hostFaceType == HostFaceType.Ceiling) || (hostFaceType == HostFaceType.WallOrCeiling);
                wallBasedCheckBox.Checked = (hostFaceType == HostFaceType.Wall) || (hostFaceType == HostFaceType.WallOrCeiling);
                mepCurveBasedCheckBox.Checked = (hostFaceType == HostFaceType.MEPCurve);
            }
        }
        /// <summary>
        /// Update information about project item
        /// </summary>
        private void setItemLabel()
        {
            ImpItem currentItem = importedFamilyItemList.SelectedItem as ImpItem;
            // Yields the category name, or an empty string when no listed element carries the
            // item's family name.
            selectedItemLabel.Text = findGroup(currentItem);
            // Builds up to three lines: group, family, type. For example, group "Duct Fittings",
            // family "Elbow" and type "Standard" give three lines. With no group, the text starts
            // at the family name. A null Family appends nothing.
            if (selectedItemLabel.Text.Length > 0)
            {
                selectedItemLabel.Text += "\n"; 
            }
            selectedItemLabel.Text += currentItem.Family;
            if (!string.IsNullOrEmpty(currentItem.FamilySymbolName))
            {
                selectedItemLabel.Text += "\n";
                selectedItemLabel.Text += currentItem.FamilySymbolName;
            }
            // Keeps the flip and hand boxes in step with the newly selected item; the handlers see
            // no difference and write nothing.
            flipCheckBox.Checked = currentItem.Flip;
            handorientedCheckBox.Checked = currentItem.Handoriented;
        }
        /// <summary>
        /// Handler for project item selection changes
        /// </summary>
        private void itemList_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Ignores the selection events raised while the constructor binds the list.
            if (!initializingComplete)
            {
                return;
            }
            // Tree selection and label come first; findFamilyOrCurve then fills the dimension grid
            // and finally resets the check boxes for the item.
            setItemNode();
            setItemLabel();
            findFamilyOrCurve(importedFamilyItemList.SelectedItem as ImpItem);
        }
        /// <summary>
        /// Handler for Load von family
        /// </summary>
        private void loadFamilyButton_Click(object sender, EventArgs e)
        {
            string familyPath = "";
            Utils.GetFamilyNameFromUser("New Family", ref familyPath);
            // An empty path after the file dialog skips loading entirely.
            if (familyPath.Length > 0)
            {
                Family family;
                // Revit changes the document only inside a transaction. When LoadFamily returns
                // false, the rollback leaves the document unchanged; when it throws, disposing
                // the transaction rolls it back.
                using (Transaction transaction = new Transaction(ImportCmd.ActiveDocument, "LoadFamily"))
                {
                    transaction.Start();
                    if (ImportCmd.ActiveDocument.LoadFamily(familyPath, out family))
                    {

                        transaction.Commit();
                    }
                    else
                    {
                        transaction.RollBack();
                    }
                }
                // Runs after a commit or a rollback alike; the tree is rebuilt from the document
                // as it now stands.
                initFamilies();
                RevitUtils.FamiliesIterator = null;
            }
        }
        /// <summary>
        /// Handler for clear family in mapping
        /// </summary>
        private void clearButton_Click(object sender, EventArgs e)
        {
            ImpItem impItem = importedFamilyItemList.SelectedItem as ImpItem;
            // Removes the item's entry, keyed by its name, from the mapping it was read with
            // (RIFFile.MappingFamilyDictionary). The item's flip and host settings remain.
            impItem.FamilyDictionary.Remove(impItem.Name);
            // Only the family and type names are cleared. Flip, hand orientation and host face
            // remain on the item and are shown again the next time it is selected.
            impItem.Family = null;
            impItem.FamilySymbolName = null;
            // Unbinds the grid and blanks the label. The tree selection and the check boxes are
            // left as they are.
            clearMappingDimensionsGrid();
            selectedItemLabel.Text = string.Empty;
        }
        /// <summary>
        /// Handler for save family mapping xml file (BIX)
        /// </summary>
        private void saveMappingsButton_Click(object sender, EventArgs e)
        {
            // The mapping is written only when the dialog helper returns true; the helper may also
            // change BIXfamilyMappingFile through the ref argument.
            if (Utils.SetMappingDefinitionFileName(null, ref BIXfamilyMappingFile))
            {
                // Writes the entire dictionary, including entries for every item, not only the
                // selected one.
                RIFFile.MappingFamilyDictionary.WriteXml(BIXfamilyMappingFile);
                // Records the path so that it can be offered as the default file later.
                Application.SetLastUsedBIXFile(BIXfamilyMappingFile);
                toolStripStatusBIXFile.Text = BIXfamilyMappingFile;
            }
        }
        /// <summary>
        /// Handler for read family mapping xml file (BIX)
        /// </summary>
        private void readMappingsButton_Click(object sender, EventArgs e)
        {
            // The read happens only when the dialog helper returns true; BIXfamilyMappingFile may
            // have been replaced through ref.
            if (Utils.GetMappingDefinitionFileName(null, ref BIXfamilyMappingFile))
            {
                // Re-reads the file, applies it to the matching items and reruns CheckFamilies
                // against the document.
                initializeFamilyMapData();
                // Shown here directly, because Shown fires only once, when the form first opens.
                familyLoader.ShowMessages();
                toolStripStatusBIXFile.Text = BIXfamilyMappingFile;
            }
        }
        /// <summary>
        /// Handler for clear mappings
        /// </summary>
        private void clearMappingsButton_Click(object sender, EventArgs e)
        {
            // Unbinds the grid before the dictionary that supplies its rows is cleared, then
            // clears every item and rebuilds the label and check boxes for the selected item.
            clearMappingDimensionsGrid();
            RIFFile.MappingFamilyDictionary.Clear();
            RIFFile.ImpFamilyItemMapping.ForEach(x => x.Clear());
            mappingDimensionsGrid.Refresh();
            setItemLabel();
            checkFamilyControlEnablings(importedFamilyItemList.SelectedItem as ImpItem);
        }
        /// <summary>
        /// Handler for ok button
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            // Saves the inch option as the setting for later imports.
            Application.SetImportInchValues(importInchValueCheckBox.Checked);
            // Sets the factor that converts imported lengths to feet: inches divide by 12 (24 in ×
            // 1/12 = 2 ft); otherwise millimeters divide by 304.8 (609.6 mm × 1/304.8 = 2 ft).
            ImportCmd.DrawingFeetFactor = importInchValueCheckBox.Checked ? 1/12.0 : 1/304.8;

            DialogResult = DialogResult.OK;  // Setting OK also closes the Form,
            Close();                         // thus no further this is needed
        }
        /// <summary>
        /// update face based types in data model and MappingFamily
        /// </summary>
        private void setFaceBasedType()
        {
            // Derives one host face from the three boxes, checked in this order. Ceiling and wall
            // together give WallOrCeiling, then ceiling alone, then wall alone, then MEP curve,
            // and otherwise None.
            ImpItem currentItem = importedFamilyItemList.SelectedItem as ImpItem;
            if (ceilingBasedCheckBox.Checked && wallBasedCheckBox.Checked)
            {
                currentItem.HostFaceType = HostFaceType.WallOrCeiling;
            }
            else if (ceilingBasedCheckBox.Checked)
            {
                currentItem.HostFaceType = HostFaceType.Ceiling;
            }
            else if (wallBasedCheckBox.Checked)
            {
                currentItem.HostFaceType = HostFaceType.Wall;
            }
            else if (mepCurveBasedCheckBox.Checked)
            {
                currentItem.HostFaceType = HostFaceType.MEPCurve;
            }
            else
            {
                currentItem.HostFaceType = HostFaceType.None;
            }
            // Writes the same value into the item's dictionary entry, so a saved BIX file keeps
            // it.
            RIFFile.MappingFamilyDictionary.MappingFamily(currentItem.Name).HostFaceType = currentItem.HostFaceType;
        }
        /// <summary>
        /// Handler for ceiling based faces
        /// </summary>
        private void ceilingBasedCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Ceiling and wall exclude MEP curve. Clearing the MEP box raises its handler, which
            // recomputes the face first; this handler then recomputes it again. For example,
            // checking ceiling while MEP is checked ends with Ceiling.
            if (ceilingBasedCheckBox.Checked)
            {
                mepCurveBasedCheckBox.Checked = false;
            }
            setFaceBasedType();
        }
        /// <summary>
        /// Handler for wall based faces
        /// </summary>
        private void wallBasedCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Same exclusion as ceiling. Checking wall while ceiling is already checked leaves
            // both checked, which setFaceBasedType turns into WallOrCeiling.
            if (wallBasedCheckBox.Checked)
            {
                mepCurveBasedCheckBox.Checked = false;
            }
            setFaceBasedType();
        }
        /// <summary>
        /// Handler for mep curve based faces
        /// </summary>
        private void mepCurveBasedCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Clearing the wall and ceiling boxes raises their handlers while MEP is already
            // checked. Each intermediate recomputation therefore also yields MEPCurve.
            if (mepCurveBasedCheckBox.Checked)
            {
                wallBasedCheckBox.Checked = false;
                ceilingBasedCheckBox.Checked = false;
            }
            setFaceBasedType();
        }
        /// <summary>
        /// Handler for y temp location
        /// </summary>
        private void textBoxTempY_Leave(object sender, EventArgs e)
        {
            double temp;
            // Parses with the current culture. Text that does not parse leaves both the stored
            // value and the text box unchanged.
            if (double.TryParse(textBoxTempY.Text, out temp))
            {
                Application.TempY = temp;
            }
        }
        /// <summary>
        /// Handler for x temp location
        /// </summary>
        private void textBoxTempX_Leave(object sender, EventArgs e)
        {
            // Same as the Y box: only text that parses updates Application.TempX.
            double temp;
            if (double.TryParse(textBoxTempX.Text, out temp))
            {
                Application.TempX = temp;
            }
        }
        /// <summary>
        /// Handle Flip Checkbox Event
        /// </summary>
        private void flipCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            ImpItem currentItem = importedFamilyItemList.SelectedItem as ImpItem;
            // Writes only on a real change. Assignments made while syncing the box to the item
            // therefore leave the dictionary alone.
            if (currentItem.Flip != flipCheckBox.Checked)
            {
                currentItem.Flip = flipCheckBox.Checked;
                // The entry is indexed by the item name, which is the same key used when reading
                // and clearing mappings.
                RIFFile.MappingFamilyDictionary[currentItem.Name].Flip = currentItem.Flip;
            }
        }
        /// <summary>
        /// Handle Handoriented Checkbox Event
        /// </summary>
        private void handorientedCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Same change check as the flip box, applied to hand orientation.
            ImpItem currentItem = importedFamilyItemList.SelectedItem as ImpItem;
            if (currentItem.Handoriented != handorientedCheckBox.Checked)
            {
                currentItem.Handoriented = handorientedCheckBox.Checked;
                RIFFile.MappingFamilyDictionary[currentItem.Name].HandOriented = currentItem.Handoriented;
            }
        }
        /// <summary>
        /// Open modal dialog for system property mapping
        /// </summary>
        private void btnSystemMapping_Click(object sender, EventArgs e)
        {
            // Refreshes the Revit system types before the system mapping form opens; the form is
            // modal, so this dialog waits until it closes.
            ImportCmd.ImpServiceSystem.setRevitSystemTypes();
            frmSystemMapping systemMappingForm = new frmSystemMapping();
            systemMappingForm.ShowDialog();
        }
        /// <summary>
        /// Clear family dimension mappings
        /// </summary>
        private void clearMappingDimensionsGrid()
        {
            // Unbinding the data source empties the grid. The dimension data itself is left
            // untouched.
            mappingDimensionsGrid.DataSource = null;
        }
        /// <summary>
        /// Populate family dimension mappings
        /// </summary>
        private void UpdateDimensions(Element element, ref MappingDimensions mappingDimensions, List<ImpDimension> impDimensions)
        {
            // The grid is always cleared first, so a null mapping or an unsupported element leaves
            // it empty.
            clearMappingDimensionsGrid();
            if (mappingDimensions == null)
            {
                return;
            }
            Family family = element as Family;
            MEPCurveType curve = element as MEPCurveType;
            // Only an empty mapping is filled from the element's parameters; saved mappings are
            // kept as they are.
            if (mappingDimensions.Count == 0)
            { // if family has no saved mappings, get dimensions from project items
                if (curve != null)
                {
                    RevitUtils.lookForMEPCurveParameters(curve, mappingDimensions);
                }
                else
                {
                    RevitUtils.lookForFamilyParameters(family, mappingDimensions);
                }
            }
            // Elements that are neither a family nor a curve type leave the grid empty.
            if ((curve != null) || (family != null))
            {
                foreach (MappingDimension mappingDimension in mappingDimensions)
                {
                    // For an Import entry, a name absent from the item's dimensions is replaced by
                    // the first one. For example, a saved "D2" with item dimensions "D1" and "L"
                    // becomes "D1". This fallback needs at least one item dimension.
                    if (mappingDimension.DimTypeItem == DimType.Import)
                    {
                        bool itemFound = false;
                        foreach (ImpDimension impDimension in impDimensions)
                        {
                            if (mappingDimension.ImpDimName == impDimension.Name)
                            {
                                itemFound = true;
                                break;
                            }
                        }
                        if (!itemFound)
                        {
                            mappingDimension.ImpDimName = impDimensions[0].Name;
                        }
                    }
                    else
                    {
                        // Constant entries pass their value; every other type passes NaN to mark
                        // that there is no constant.
                        var constValue = (mappingDimension.DimTypeItem == DimType.Constant) ? mappingDimension.ConstValue : double.NaN;
                        DimMappingUI.CheckDimensions(impDimensions, mappingDimension.ImpDimName, constValue);
                    }
                }
                // Binds the grid rows and fills the three columns' choices from the mapping and
                // the item dimensions.
                DimMappingUI.SetGridDataSources(mappingDimensions, impDimensions, mappingDimensionsGrid, revitDimensionColumn, dimensionMapTypeColumn, impDimensionColumn);
            }
        }
        /// <summary>
        /// Handler for dimension mapping button
        /// </summary>
        private void buttonDimMappingUI_Click(object sender, EventArgs e)
        {
            ImpItem currentItem = importedFamilyItemList.SelectedItem as ImpItem;
            Element insertedElement;
            MappingFamily mappingFamily;
            // Also refreshes the grid and check boxes; both outs stay null when no element carries
            // the item's family name.
            findFamilyOrCurve(currentItem, out insertedElement, out mappingFamily);
            if ((insertedElement != null) && (mappingFamily != null))
            {
                MappingDimensions mappingDimensions = mappingFamily.itemDimensionMappings;
                // The dialog edits the same dimension mapping object that the dictionary holds, so
                // its edits reach the saved mapping. The grid is rebuilt from that mapping after
                // the dialog closes.
                DimMappingUI dimMappingForm = new DimMappingUI(ref mappingDimensions, currentItem.ItemDimensions);
                dimMappingForm.ShowDialog();
                // maybe update dependent dimension if mapping was updated
                UpdateDimensions(insertedElement, ref mappingDimensions, currentItem.ItemDimensions);
            }
        }
        /// <summary>
        /// Handler for DataError in DimMappingDataGridView
        /// </summary>
        private void dimensionGrid_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // This handler and the four after it forward to static DimMappingUI helpers, so this
            // grid follows the same editing and validation rules as the grid in the separate
            // dimension dialog.
            DimMappingUI.dimensionGrid_DataError(sender, e);
        }
        /// <summary>
        /// Handler for enable/disable editing in column 3 in DimMappingDataGridView
        /// </summary>
        private void mappingDimensionsGrid_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            // Passes the item dimension column so the helper can handle editing in that column.
            DimMappingUI.MappingDimensionsGrid_EditingControlShowing(mappingDimensionsGrid, impDimensionColumn, e);
        }
        /// <summary>
        /// Handler for validating values in column 3 in DimMappingDataGridView
        /// </summary>
        private void mappingDimensionsGrid_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            DimMappingUI.MappingDimensionsGrid_CellValidating(mappingDimensionsGrid, impDimensionColumn, e);
        }
        /// <summary>
        /// Handler for entering cells in  DimMappingDataGridView
        /// </summary>
        private void mappingDimensionsGrid_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            DimMappingUI.MappingDimensionsGrid_CellEnter(sender, e);
        }
        /// <summary>
        /// Handler for leaving cells in  DimMappingDataGridView
        /// </summary>
        private void mappingDimensionsGrid_CellLeave(object sender, DataGridViewCellEventArgs e)
        {
            DimMappingUI.MappingDimensionsGrid_CellLeave(sender, e);
        }
        /// <summary>
        /// Handler for validated not null cells in  DimMappingDataGridView
        /// </summary>
        private void mappingDimensionsGrid_CellValidated(object sender, DataGridViewCellEventArgs e)
        {
            DimMappingUI.MappingDimensionsGrid_CellValidated(mappingDimensionsGrid, impDimensionColumn, e);
        }

        /// <summary>
        /// Read excluded Families from RIF directory
        /// </summary>
        private void initExcludeFamilies()
        {
            // Created on the add-in's directory and then filled by Deserialize through ref.
            ExcludeFamilies excludeFamilies = new ExcludeFamilies(System.IO.Path.GetDirectoryName(Application.AssemblyPath));
            ExcludeFamilies.Deserialize(ref excludeFamilies);
            if (excludeFamilies.Families != null)
            {
                // Builds an alternation. For example, names "Mass" and "Site" give "Mass|Site|",
                // and the trim removes the outer bars to give "Mass|Site". Names are used as regex
                // syntax as written.
                foreach (string candidate in excludeFamilies.Families)
                {
                    excludeFamilyPattern += candidate;
                    excludeFamilyPattern += "|";
                }
                excludeFamilyPattern = excludeFamilyPattern.Trim('|');
            }
        }
        /// <summary>
        /// Init family tree
        /// </summary>
        /// <param name="existingElements"></param>
        private void initFamilyTree(IList<Element> existingElements)
        {
            // Reads the exclusion pattern before any element is grouped.
            initExcludeFamilies();
            elementDictionary = new Dictionary<string, List<Element>>();
            foreach (Element element in existingElements)
            {
                string elementName = element.Name;
                string groupName = null;
                Family family = element as Family;
                MEPCurveType curve = element as MEPCurveType;
                if (family != null)
                {
                    // Families are grouped by their family category and curve types by their own
                    // category; an element with neither kind of group is left out.
                    groupName = family.FamilyCategory.Name;
                   }
                else if (curve != null)
                {
                    groupName = curve.Category.Name;
                }
                // exlude families => not elements in tree
                if (groupName != null)
                {
                    // IsMatch is unanchored. For example, the pattern "Equipment" excludes the
                    // category "Mechanical Equipment", because any part of the category name may
                    // match.
                    if (string.IsNullOrEmpty(excludeFamilyPattern) || !new Regex(excludeFamilyPattern).IsMatch(groupName))
                    {
                        List<Element> dictionaryElements;
                        // Adds the element to its category's list, starting a new list the first
                        // time a category appears.
                        if (elementDictionary.TryGetValue(groupName, out dictionaryElements))
                        {
                            dictionaryElements.Add(element);
                        }
                        else
                        {
                            elementDictionary[groupName] = new List<Element>() { element };
                        }
                    }
                }
            }
            populateTree();
        }
        /// <summary>
        /// Search TreeNode in TreeView
        /// </summary>
        /// <param name="node"></param>
        /// <param name="text"></param>
        /// <param name="resultNode"></param>
        /// <returns></returns>
        private bool searchNode(TreeNode node, string text, ref TreeNode resultNode)
        {
            // Depth-first, visiting the node itself before its children. The comparison ignores
            // case under the current culture. The first match found wins, and resultNode is set
            // only on success.
            if (node.Text.Equals(text, StringComparison.CurrentCultureIgnoreCase))
            {
                resultNode = node;
                return true;
            }
            foreach (TreeNode childNode in node.Nodes)
            {
                if (searchNode(childNode, text, ref resultNode))
                { 
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Set actual project item selected in tree view
        /// </summary>
        private void setItemNode(ImpItem impItem)
        {
            // An item with no type name selects nothing in the tree.
            if ((treeViewFamilies.Nodes != null) && (impItem.FamilySymbolName != null))
            {
                string parentText = null;
                // Family mappings search for the family name as parent. Curve mappings search for
                // the shape name, such as Round, and are skipped when the shape is Invalid.
                if (!impItem.FamilySymbolName.Equals("MEPCurveType"))
                {
                    parentText = impItem.Family;
                }
                else if (impItem.Shape != ConnectorProfileType.Invalid)
                {
                    parentText = impItem.Shape.ToString();
                }
                if (parentText != null)
                {
                    // Each category subtree is tried in turn. When the parent is found but the
                    // leaf is not, the search goes on in the next category.
                    foreach (TreeNode groupNode in treeViewFamilies.Nodes)
                    {
                        TreeNode resultNode = null;
                        if (searchNode(groupNode, parentText, ref resultNode))
                        {
                            // Focus is given to the tree so that the selection is shown
                            // highlighted.
                            treeViewFamilies.Focus();
                            // The leaf is the type name for a family, but the curve type's own
                            // name, which curve mappings store in Family.
                            string text = impItem.FamilySymbolName.Equals("MEPCurveType") ? impItem.Family : impItem.FamilySymbolName;
                            if (searchNode(resultNode, text, ref resultNode))
                            {
                                resultNode.Expand();
                                treeViewFamilies.SelectedNode = resultNode;
                                break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Set actual project item selected in tree view with project item list selection
        /// </summary>
        private void setItemNode()
        {
            // Overload used by the selection handler; it acts on the list's selected item.
            ImpItem currentItem = importedFamilyItemList.SelectedItem as ImpItem;
            setItemNode(currentItem);
        }
        /// <summary>
        /// Populate family (or curve) TreeView
        /// </summary>
        private void populateTree()
        {
            // Clears the old nodes, so a rebuild after loading a family leaves no duplicates.
            treeViewFamilies.Nodes.Clear();
            List<string> keyList = new List<string>(elementDictionary.Keys);
            // Category nodes appear in sorted order; elements keep the order in which the
            // collector returned them.
            keyList.Sort();
            foreach (string category in keyList)
            {
                TreeNode categoryNode = new TreeNode(category);
                treeViewFamilies.Nodes.Add(categoryNode);
                foreach (Element element in elementDictionary[category])
                {
                    Family family = element as Family;
                    if (family != null)
                    {
                        // Builds Category, then Family, then Type. The family node's Tag holds the
                        // Family, which the double-click handler reads from a type leaf's parent.
                        TreeNode familyNode = new TreeNode(element.Name);
                        familyNode.Tag = element;
                        categoryNode.Nodes.Add(familyNode);
                        foreach (ElementId idFsym in family.GetFamilySymbolIds())
                        {
                            FamilySymbol symbol = ImportCmd.ActiveDocument.GetElement(idFsym) as FamilySymbol;
                            TreeNode symbolNode = new TreeNode(symbol.Name);
                            symbolNode.Tag = symbol;
                            familyNode.Nodes.Add(symbolNode);
                        }
                    }
                    else if (element as DuctType != null || element as Autodesk.Revit.DB.Mechanical.FlexDuctType != null)
                    {
                        ConnectorProfileType connectorType;
                        // Duct and flex duct types go under one shape node per shape in each
                        // category; searchNode reuses an existing shape node. A curve whose shape
                        // cannot be read sits directly under its category.
                        if (RevitUtils.GetMEPCurveTypeShape(element as MEPCurveType, out connectorType))
                        {
                            TreeNode shapeNode = null;
                            if (!searchNode(categoryNode, connectorType.ToString(), ref shapeNode))
                            {
                                shapeNode = new TreeNode(connectorType.ToString());
                                categoryNode.Nodes.Add(shapeNode);
                            }
                            TreeNode ductNode = new TreeNode(element.Name);
                            ductNode.Tag = element;
                            shapeNode.Nodes.Add(ductNode);
                        }
                        else
                        {
                            TreeNode mepNode = new TreeNode(element.Name);
                            mepNode.Tag = element;
                            categoryNode.Nodes.Add(mepNode);
                        }
                    }
                    else
                    {
                        // Other curve types, such as pipe types, sit directly under their
                        // category.
                        TreeNode mepNode = new TreeNode(element.Name);
                        mepNode.Tag = element;
                        categoryNode.Nodes.Add(mepNode);
                    }
                }
            }
        }
        /// <summary>
        /// Find Group of item
        /// </summary>
        /// <param name="item"></param>
        /// <returns>Name of group</returns>
        private string findGroup(ImpItem item)
        {
            // Returns the first category holding an element whose name matches the item's family
            // case-insensitively; a null family matches nothing.
            foreach (KeyValuePair<string, List<Element>> kvp in elementDictionary)
            {
                foreach (Element element in kvp.Value)
                {
                    if (element.Name.Equals(item.Family, StringComparison.CurrentCultureIgnoreCase))
                    {
                        return kvp.Key;
                    }
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// Find Revit element and MappingFamily corresponding to selected item
        /// </summary>
        private void findFamilyOrCurve()
        {
            // Overload that works on the list's selected item.
            findFamilyOrCurve(importedFamilyItemList.SelectedItem as ImpItem);
        }
        /// <summary>
        /// Find Revit element and MappingFamily corresponding to item
        /// </summary>
        private void findFamilyOrCurve(ImpItem selectedItem)
        {
            // With no mapping, the grid and check boxes are left as they are.
            if (selectedItem.Family == null)
            {
                return;
            }
            Element selectedElement;
            MappingFamily mappingFamily;
            findFamilyOrCurve(selectedItem, out selectedElement, out mappingFamily);
        }
        /// <summary>
        /// Find Revit element and mapping family corresponding to an item, update mapping dimensions
        /// </summary>
        private void findFamilyOrCurve(ImpItem selectedItem, out Element selectedElement, out MappingFamily family)
        {
            // Both outs are reset first, so every early return leaves them null.
            selectedElement = null;
            family = null;
            // Does nothing until the constructor has finished and the tree data exists.
            if ((elementDictionary == null) || !initializingComplete)
            {
                return;
            }
            // There is no break, so when several elements share the name, the last one met across
            // all categories is kept.
            foreach (KeyValuePair<string, List<Element>> kvp in elementDictionary)
            {
                foreach (Element element in kvp.Value)
                {
                    if (element.Name.Equals(selectedItem.Family, StringComparison.CurrentCultureIgnoreCase))
                    {
                        selectedElement = element;
                    }
                }
            }
            if (selectedElement != null)
            {
                // Fetches the item's mapping by name and fills the grid from it, using the
                // element's parameters when the mapping is empty.
                family = RIFFile.MappingFamilyDictionary.MappingFamily(selectedItem.Name);
                MappingDimensions mappingDimensions = family.itemDimensionMappings;
                UpdateDimensions(selectedElement, ref mappingDimensions, selectedItem.ItemDimensions);
            }
            else
            {
                clearMappingDimensionsGrid();
            }
            // Runs whether or not an element was found, so the check boxes always follow the item.
            checkFamilyControlEnablings(selectedItem);
        }
        /// <summary>
        /// Map actually selected item to a family symbol
        /// </summary>
        private void setFamilyItemMapping(Family family, FamilySymbol symbol)
        {
            ImpItem currentItem = importedFamilyItemList.SelectedItem as ImpItem;
            // Choosing the same family and type again, ignoring case, returns early and keeps the
            // existing dimension mapping.
            if ((currentItem.Family != null) && (currentItem.FamilySymbolName != null) 
                && (currentItem.Family.Equals(family.Name, StringComparison.CurrentCultureIgnoreCase))
                && (currentItem.FamilySymbolName.Equals(symbol.Name, StringComparison.CurrentCultureIgnoreCase)))
            { return; } // no changes, nothing to do 
            currentItem.Family = family.Name;
            currentItem.FamilySymbolName = symbol.Name;
            currentItem.FamilySymbol = symbol;
            // A new type starts with no host face. checkFamilyControlEnablings below clears the
            // boxes when the type is hosted, or disables them when it is not.
            currentItem.HostFaceType = HostFaceType.None;
            // Gets the item's mapping under the new names and empties it, so UpdateDimensions
            // refills it from the family's parameters.
            MappingDimensions mappingDimensions = RIFFile.MappingFamilyDictionary.DimensionMappings(currentItem.Name, family.Name, symbol.Name);
            mappingDimensions.Clear();
            UpdateDimensions(family, ref mappingDimensions, currentItem.ItemDimensions);
            setItemLabel();
            checkFamilyControlEnablings(currentItem);
        }
        /// <summary>
        /// Map actually selected item to a MEP curve type
        /// </summary>
        private void setMEPCurveItemMapping(MEPCurveType curve)
        {
            ImpItem currentItem = importedFamilyItemList.SelectedItem as ImpItem;
            // Only the curve name is compared, so choosing the same curve again keeps its mapping.
            if ((currentItem.Family != null) && (currentItem.FamilySymbolName != null) 
                && (currentItem.Family.Equals(curve.Name, StringComparison.CurrentCultureIgnoreCase)))
            { return; } // no changes, nothing to do 
            currentItem.Family = curve.Name;
            // The marker "MEPCurveType" as type name is how the rest of this class tells a curve
            // mapping from a family mapping.
            currentItem.FamilySymbolName = "MEPCurveType";
            currentItem.FamilySymbol = null;
            currentItem.HostFaceType = HostFaceType.None;
            // As with families, the mapping is emptied and refilled from the curve type's
            // parameters.
            MappingDimensions mappingDimensions = RIFFile.MappingFamilyDictionary.DimensionMappings(currentItem.Name, curve.Name, "MEPCurveType");
            mappingDimensions.Clear();
            UpdateDimensions(curve, ref mappingDimensions, currentItem.ItemDimensions);
            setItemLabel();
        }
        /// <summary>
        /// Handle doubleclick in tree vew
        /// </summary>
        private void treeViewFamilies_DoubleClick(object sender, EventArgs e)
        {
            TreeNode selectedNode = treeViewFamilies.SelectedNode;
            if (selectedNode != null)
            {
                // Only leaves count: type nodes and curve type nodes. Category, family and shape
                // nodes with children are ignored, and so are leaves whose Tag is neither a
                // FamilySymbol nor an MEPCurveType.
                if (selectedNode.Nodes.Count == 0)
                {
                    Element element = selectedNode.Tag as Element;
                    if (element != null)
                    {
                        if (element is FamilySymbol)
                        {
                            // populateTree adds type nodes under family nodes, so the parent's Tag
                            // is that Family.
                            Family family = selectedNode.Parent.Tag as Family;
                            setFamilyItemMapping(family, (FamilySymbol)element);
                        }
                        else if (element is MEPCurveType)
                        {
                            setMEPCurveItemMapping((MEPCurveType)element);
                        }
                    } 
                }
            }
        }
    }
    
}
