/*
 * A dialog where each Revit dimension gets a map type and an item dimension in a grid. The
 * handlers are static and take the grid and column as arguments, and the form's private handlers
 * forward to them. EditingControlShowing makes the item-dimension combo editable and keeps it in a
 * static field. CellValidating then checks typed text against the item list, stores unknown text
 * as the row's formula and flags the row. CellValidated turns a flagged formula into a new list
 * entry through CheckDimensions and points the row at it. Rows whose map type is None are skipped
 * throughout.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.Revit.UI;

namespace RVTFabExchange.Import
{
    /// <summary>
    /// Grid that keeps caret keys inside an editable combo box editor instead of letting them move
    /// to another cell.
    /// </summary>
    class DimMappingDataGridView : DataGridView
    {
        protected override bool ProcessDataGridViewKey(KeyEventArgs e)
        {
            if (this.EditingControl != null &&
                this.EditingControl.GetType() == typeof(DataGridViewComboBoxEditingControl))
            {
                ComboBox combo = this.EditingControl as ComboBox;

                // DropDownList combos have no text caret, so they keep the grid's normal key
                // handling.
                if (combo.DropDownStyle != ComboBoxStyle.DropDownList)
                {
                    Keys key = e.KeyData;

                    // With the caret already at 0, Left falls through to the base, so the grid
                    // moves to the previous cell; Right at the text's end behaves the same way.
                    if (key == Keys.Left && combo.SelectionStart > 0)
                    {
                        combo.SelectionStart = combo.SelectionStart - 1;
                        return true;
                    }

                    if (key == Keys.Right && combo.SelectionStart < combo.Text.Length)
                    {
                        combo.SelectionStart = combo.SelectionStart + 1;
                        return true;
                    }

                    // Home and Ctrl+Left jump to the text's start; End and Ctrl+Right jump to its
                    // end. Returning true marks the key as handled.
                    if (key == Keys.Home || (key == (Keys.Left | Keys.Control)))
                    {
                        combo.SelectionStart = 0;
                        return true;
                    }

                    if (key == Keys.End || (key == (Keys.Right | Keys.Control)))
                    {
                        combo.SelectionStart = combo.Text.Length;
                        return true;
                    }
                }
            }

            return base.ProcessDataGridViewKey(e);
        }
    }

    /// <summary>
    /// Dimension-mapping form; its controls are built by InitializeComponent, and the rows are
    /// bound by SetGridDataSources.
    /// </summary>
    public class DimMappingUI : Form
    {
        /// <summary>
        /// Static, so it is shared by every open instance of the form; CellValidating reads it, so
        /// EditingControlShowing must have set it first.
        /// </summary>
        private static ComboBox comboBox;
        private IContainer components;
        private DimMappingDataGridView mappingDimensionsGrid;
        private DataGridViewTextBoxColumn revitDimensionColumn;
        private DataGridViewComboBoxColumn dimensionMapTypeColumn;
        private DataGridViewComboBoxColumn impDimensionColumn;

        public DimMappingUI(ref MappingDimensions mappingDimensions, List<ImpDimension> impDimensions)
        {
            InitializeComponent();
            SetGridDataSources(mappingDimensions, impDimensions, mappingDimensionsGrid,
                revitDimensionColumn, dimensionMapTypeColumn, impDimensionColumn);
        }

        /// <summary>
        /// Binds the rows and the two combo columns. Each row object supplies RevitDimName,
        /// DimTypeItem and ImpDimName; the item-dimension list supplies the drop-down entries.
        /// </summary>
        public static void SetGridDataSources(MappingDimensions mappingDimensions,
            List<ImpDimension> impDimensions,
            DataGridView mappingDimensionsGrid,
            DataGridViewTextBoxColumn revitDimensionColumn,
            DataGridViewComboBoxColumn dimensionMapTypeColumn,
            DataGridViewComboBoxColumn impDimensionColumn)
        {
            // Sorts the bound list in place, so the caller's MappingDimensions keeps the new
            // order.
            mappingDimensions.Sort();

            // Without this, binding would add a column for every public property next to the three
            // designer columns.
            mappingDimensionsGrid.AutoGenerateColumns = false;
            mappingDimensionsGrid.Rows.Clear();
            revitDimensionColumn.DataPropertyName = "RevitDimName";

            dimensionMapTypeColumn.DataPropertyName = "DimTypeItem";
            dimensionMapTypeColumn.DataSource = Constants.DimTypes;
            // The cell stores the entry's Type and shows its Name.
            dimensionMapTypeColumn.ValueMember = "Type";
            dimensionMapTypeColumn.DisplayMember = "Name";

            impDimensionColumn.DataPropertyName = "ImpDimName";
            // The same list is read back as the column's DataSource by the validation handlers,
            // which add new entries to it.
            impDimensionColumn.DataSource = impDimensions;
            impDimensionColumn.ValueMember = "Name";
            impDimensionColumn.DisplayMember = "Name";
            // Bound last, once the columns name their properties: Mono's grid does not fill the
            // cells of columns that get their property names after binding.
            mappingDimensionsGrid.DataSource = mappingDimensions;
        }

        /// <summary>
        /// Reports whether an entry with the given name exists, removing entries whose Name is null
        /// along the way. Example: for [entry with null Name, "A"] and name "A", the first pass
        /// removes the null entry and restarts, and the second pass finds "A" and returns true.
        /// </summary>
        static private bool findAndFix(List<ImpDimension> dimensions, string name)
        {
            bool found = false;
            bool removed;
            do
            {
                found = false;
                removed = false;

                foreach (ImpDimension imp in dimensions)
                {
                    if (imp.Name == null)
                    {
                        // Removing inside foreach invalidates the enumerator, so the scan breaks
                        // and the do-loop starts it again.
                        dimensions.Remove(imp);
                        removed = true;
                        break;
                    }
                    if (imp.Name.Equals(name))
                    {
                        found = true;
                        break;
                    }
                }

            } while (removed);

            return found;
        }

        /// <summary>
        /// Makes sure the list holds the "----" entry (value NaN) and an entry for name. It returns
        /// the entry found or added, and null when the catch path finds an existing one.
        /// </summary>
        public static ImpDimension CheckDimensions(List<ImpDimension> dimensions, string name, double value)
        {

            ImpDimension found = null;
            string sep = "----";

            try
            {
                // The separator is added once; later calls find it and add nothing.
                if ((dimensions.Find(x => x.Name == sep)) == null)
                {
                    dimensions.Add(new ImpDimension(sep, double.NaN));
                }
            }
            catch (Exception)
            {
                // If the search throws, findAndFix rescans the list without null-named entries and
                // adds the separator only if it is still missing.
                if (!findAndFix(dimensions, sep))
                {
                    dimensions.Add(new ImpDimension(sep, double.NaN));
                }
            }

            try
            {
                // Matching uses ImpDimension's Equals with the name string; when no entry is
                // found, a new one with the given value is appended.
                found = dimensions.Find(x => x.Equals(name));
                if (found == null)
                {
                    found = new ImpDimension(name, value);
                    dimensions.Add(found);
                }
            }
            catch (Exception)
            {
                if (!findAndFix(dimensions, name))
                {
                    found = new ImpDimension(name, value);
                    dimensions.Add(found);
                }
            }
            return found;
        }

        /// <summary>
        /// Runs before the item-dimension cell commits, so the typed text is still in
        /// e.FormattedValue. Other columns, unbound rows, None rows and non-combo cells return at
        /// once.
        /// </summary>
        public static void MappingDimensionsGrid_CellValidating(DataGridView mappingDimensionsGrid, DataGridViewComboBoxColumn impDimensionColumn, DataGridViewCellValidatingEventArgs e)
        {
            Trace.WriteLine(string.Format("CellValidating => Row: {0}, Col: {1} / {2}", e.RowIndex, e.ColumnIndex, e.ToString()));
            if (mappingDimensionsGrid.CurrentCell.ColumnIndex == impDimensionColumn.Index)
            {
                MappingDimension retDimension =
                    mappingDimensionsGrid.Rows[mappingDimensionsGrid.CurrentCell.RowIndex].DataBoundItem as MappingDimension;

                if (retDimension == null) return; // in a row adding state
                if (retDimension.DimTypeItem == DimType.None) return;
                if (!(mappingDimensionsGrid.CurrentCell is DataGridViewComboBoxCell)) return;

                // Look if the entry in the dimension NC column is an
                // existing NC dimension
                bool foundDimInList = false;
                // Not sure how could it be in any other
                // format, but documentation reports the possibility
                List<ImpDimension> impDimensions = impDimensionColumn.DataSource as List<ImpDimension>;
                if (impDimensions != null)
                {
                    foreach (var dimension in impDimensions)
                    {
                        // Exact, case-sensitive comparison with each entry's Name; the loop stops
                        // at the first match.
                        foundDimInList = dimension.Name == e.FormattedValue.ToString();
                        if (foundDimInList) break;
                    }
                }

                // Clearly a new dimension, then.
                if (!foundDimInList)
                {
                    // The text is kept in Formula and handled in CellValidated, once the cell has
                    // committed.
                    retDimension.Formula = e.FormattedValue.ToString();
                    retDimension.NeedsToBeUpdatedInDataGridView = true;
                    // Puts the first list entry's name into the edit box, so the value being
                    // committed is one the list contains; the typed text survives in Formula.
                    comboBox.Text = impDimensions[0].Name; // trick
                }
            }
        }

        /// <summary>
        /// Acts only on rows flagged by CellValidating. Example: typing "25" on a Constant row
        /// gives 25.0, adds an item named "25" with that value to the column's list, sets
        /// ConstValue to 25 and points ImpDimName at "25".
        /// </summary>
        public static void MappingDimensionsGrid_CellValidated(DataGridView mappingDimensionsGrid,
                                                               DataGridViewComboBoxColumn impDimensionColumn,
                                                               DataGridViewCellEventArgs e)
        {
            Trace.WriteLine(string.Format("CellValidating => Row: {0}, Col: {1} / {2}", e.RowIndex, e.ColumnIndex, e.ToString()));
            if (mappingDimensionsGrid.CurrentCell.ColumnIndex == impDimensionColumn.Index)
            {
                MappingDimension retDimension =
                    mappingDimensionsGrid.Rows[mappingDimensionsGrid.CurrentCell.RowIndex].DataBoundItem as MappingDimension;

                if (retDimension == null) return; // in adding row state
                if (retDimension.DimTypeItem == DimType.None) return;

                if (retDimension.NeedsToBeUpdatedInDataGridView)
                {
                    // dimension and drop-down list checked in CellValidating
                    // Just need to check formulae
                    List<ImpDimension> impDimensions = impDimensionColumn.DataSource as List<ImpDimension>;

                    if (retDimension.DimTypeItem == DimType.Constant)
                    {
                        try
                        {
                            // Parses with the current culture; text that does not parse throws and
                            // reaches the dialog below.
                            double constVal = Convert.ToDouble(retDimension.Formula);
                            CheckDimensions(impDimensions, retDimension.Formula, constVal);

                            retDimension.ConstValue = constVal;
                            retDimension.ImpDimName = retDimension.Formula;
                        }
                        catch (Exception e1)
                        {
                            TaskDialog.Show("Dimension mapping to 'constant'",
                                "\"" + retDimension.Formula + "\"" + "\nConvert to double failed.\n" + e1.Message);
                            // On failure the row shows "n/a" instead of the typed text.
                            retDimension.ImpDimName = "n/a";
                        }
                    }
                    else
                    {
                        try
                        {
                            // Non-constant formulas are added with a NaN value; no value is
                            // computed here.
                            CheckDimensions(impDimensions, retDimension.Formula, double.NaN);
                            retDimension.ImpDimName = retDimension.Formula;
                        }
                        catch (Exception e1)
                        {
                            TaskDialog.Show("Dimension mapping to 'calculate'",
                                "\"" + retDimension.Formula + "\"" + "\nDimension parsing failed.\n" + e1.Message);
                            retDimension.ImpDimName = "n/a";
                        }
                    }
                    // Cleared on both success and failure, so the next validation of the cell does
                    // not add the entry again.
                    retDimension.NeedsToBeUpdatedInDataGridView = false;
                }
            }
        }

        /// <summary>
        /// Marks the arrow keys as not input keys, so they go through the normal key preprocessing
        /// instead of staying with the combo box.
        /// </summary>
        public static void comboBox_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Left:
                case Keys.Up:
                case Keys.Right:
                case Keys.Down:
                    e.IsInputKey = false;
                    break;
            }
        }

        /// <summary>
        /// Item-dimension editors only; unbound rows and None rows keep the default editor.
        /// </summary>
        public static void MappingDimensionsGrid_EditingControlShowing(DataGridView mappingDimensionsGrid,
                                                                       DataGridViewComboBoxColumn impDimensionColumn,
                                                                       DataGridViewEditingControlShowingEventArgs e)
        {
            if (mappingDimensionsGrid.CurrentCell.ColumnIndex == impDimensionColumn.Index)
            {
                MappingDimension retDimension = mappingDimensionsGrid.Rows[mappingDimensionsGrid.CurrentCell.RowIndex].DataBoundItem as MappingDimension;
                if (retDimension == null) return;
                if (retDimension.DimTypeItem == DimType.None) return;

                // Make the expand button appear correctly
                DataGridViewComboBoxEditingControl cbx = e.Control as DataGridViewComboBoxEditingControl;
                if (cbx != null)
                {
                    // DropDown allows free typing, so names and formulas outside the list can be
                    // entered.
                    cbx.DropDownStyle = ComboBoxStyle.DropDown;
                }

                comboBox = cbx;
            }
        }

        /// <summary>
        /// Handling DataError stops the grid's default error dialog; the error is only traced.
        /// </summary>
        public static void dimensionGrid_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            Trace.WriteLine(string.Format("Row: {0}, Col: {1} / {2}", e.RowIndex, e.ColumnIndex, e.ToString()));
        }

        public static void MappingDimensionsGrid_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            Trace.WriteLine(string.Format("CellEnter => Row: {0}, Col: {1} / {2}", e.RowIndex, e.ColumnIndex, e.ToString()));
        }

        public static void MappingDimensionsGrid_CellLeave(object sender, DataGridViewCellEventArgs e)
        {
            Trace.WriteLine(string.Format("CellLeave => Row: {0}, Col: {1} / {2}", e.RowIndex, e.ColumnIndex, e.ToString()));
        }

        /// <summary>
        /// These wrappers forward to the static handlers, passing this form's grid and
        /// item-dimension column where a handler needs them.
        /// </summary>
        private void mappingDimensionsGrid_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            MappingDimensionsGrid_CellEnter(sender, e);
        }

        private void mappingDimensionsGrid_CellLeave(object sender, DataGridViewCellEventArgs e)
        {
            MappingDimensionsGrid_CellLeave(sender, e);
        }

        private void mappingDimensionsGrid_CellValidated(object sender, DataGridViewCellEventArgs e)
        {
            MappingDimensionsGrid_CellValidated(mappingDimensionsGrid, impDimensionColumn, e);
        }

        private void mappingDimensionsGrid_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            MappingDimensionsGrid_CellValidating(mappingDimensionsGrid, impDimensionColumn, e);
        }

        private void mappingDimensionsGrid_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            dimensionGrid_DataError(sender, e);
        }

        private void mappingDimensionsGrid_EditingControlShowing(object sender,
                                                                 DataGridViewEditingControlShowingEventArgs e)
        {
            MappingDimensionsGrid_EditingControlShowing(mappingDimensionsGrid, impDimensionColumn, e);
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Disposes the designer container as well as the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The grid opens an editor on entering a cell (EditOnEnter), so EditingControlShowing
        /// fires on entry. The close button is both AcceptButton and CancelButton with DialogResult
        /// OK, so Enter, Esc and a click all close the form with OK.
        /// </summary>
        private void InitializeComponent()
        {
            mappingDimensionsGrid = new DimMappingDataGridView();
            revitDimensionColumn = new DataGridViewTextBoxColumn();
            dimensionMapTypeColumn = new DataGridViewComboBoxColumn();
            impDimensionColumn = new DataGridViewComboBoxColumn();
            Button buttonClose = new Button();
            ((ISupportInitialize)mappingDimensionsGrid).BeginInit();
            SuspendLayout();
            // 
            // buttonClose
            // 
            buttonClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonClose.DialogResult = DialogResult.OK;
            buttonClose.Location = new Point(612, 491);
            buttonClose.Name = "buttonClose";
            buttonClose.Size = new Size(75, 23);
            buttonClose.TabIndex = 2;
            buttonClose.Text = "&Close";
            buttonClose.UseVisualStyleBackColor = true;
            buttonClose.Click += new EventHandler(buttonClose_Click);
            // 
            // mappingDimensionsGrid
            // 
            mappingDimensionsGrid.AllowUserToAddRows = false;
            mappingDimensionsGrid.AllowUserToDeleteRows = false;
            mappingDimensionsGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            mappingDimensionsGrid.BackgroundColor = SystemColors.Window;
            mappingDimensionsGrid.BorderStyle = BorderStyle.Fixed3D;
            mappingDimensionsGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            mappingDimensionsGrid.Columns.AddRange(new DataGridViewColumn[] {
                revitDimensionColumn,
                dimensionMapTypeColumn,
                impDimensionColumn});
            mappingDimensionsGrid.EditMode = DataGridViewEditMode.EditOnEnter;
            mappingDimensionsGrid.Location = new Point(12, 12);
            mappingDimensionsGrid.MultiSelect = false;
            mappingDimensionsGrid.Name = "mappingDimensionsGrid";
            mappingDimensionsGrid.RowHeadersVisible = false;
            mappingDimensionsGrid.SelectionMode = DataGridViewSelectionMode.CellSelect;
            mappingDimensionsGrid.ShowEditingIcon = false;
            mappingDimensionsGrid.Size = new Size(675, 473);
            mappingDimensionsGrid.StandardTab = true;
            mappingDimensionsGrid.TabIndex = 1;
            mappingDimensionsGrid.CellEnter += new DataGridViewCellEventHandler(mappingDimensionsGrid_CellEnter);
            mappingDimensionsGrid.CellLeave += new DataGridViewCellEventHandler(mappingDimensionsGrid_CellLeave);
            mappingDimensionsGrid.CellValidated += new DataGridViewCellEventHandler(mappingDimensionsGrid_CellValidated);
            mappingDimensionsGrid.CellValidating += new DataGridViewCellValidatingEventHandler(mappingDimensionsGrid_CellValidating);
            mappingDimensionsGrid.DataError += new DataGridViewDataErrorEventHandler(mappingDimensionsGrid_DataError);
            mappingDimensionsGrid.EditingControlShowing += new DataGridViewEditingControlShowingEventHandler(mappingDimensionsGrid_EditingControlShowing);
            // 
            // revitDimensionColumn
            // 
            revitDimensionColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            revitDimensionColumn.FillWeight = 63.45178F;
            revitDimensionColumn.HeaderText = "Revit Dimensions";
            revitDimensionColumn.MinimumWidth = 100;
            revitDimensionColumn.Name = "revitDimensionColumn";
            revitDimensionColumn.ReadOnly = true;
            // 
            // dimensionMapTypeColumn
            // 
            dimensionMapTypeColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            dimensionMapTypeColumn.DisplayStyle = DataGridViewComboBoxDisplayStyle.ComboBox;
            dimensionMapTypeColumn.DisplayStyleForCurrentCellOnly = true;
            dimensionMapTypeColumn.FillWeight = 6.073405F;
            dimensionMapTypeColumn.HeaderText = "Map Type";
            dimensionMapTypeColumn.MinimumWidth = 100;
            dimensionMapTypeColumn.Name = "dimensionMapTypeColumn";
            // 
            // impDimensionColumn
            // 
            impDimensionColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            impDimensionColumn.DisplayStyle = DataGridViewComboBoxDisplayStyle.ComboBox;
            impDimensionColumn.DisplayStyleForCurrentCellOnly = true;
            impDimensionColumn.FillWeight = 180.4748F;
            impDimensionColumn.HeaderText = "Item Dimensions";
            impDimensionColumn.MinimumWidth = 100;
            impDimensionColumn.Name = "impDimensionColumn";
            // 
            // DimMappingUI
            // 
            AcceptButton = buttonClose;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = buttonClose;
            ClientSize = new Size(699, 520);
            Controls.Add(buttonClose);
            Controls.Add(mappingDimensionsGrid);
            Name = "DimMappingUI";
            Text = "DimMappingUI";
            ((ISupportInitialize)mappingDimensionsGrid).EndInit();
            ResumeLayout(false);
        }
    }
}
