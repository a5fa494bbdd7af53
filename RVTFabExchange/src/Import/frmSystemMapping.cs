/*
 * A dialog for mapping each FAB service name to a Revit MEP system type, working on the shared
 * lists in ImportCmd.ImpServiceSystem. On load, a blank entry with id -1 is put at the head of the
 * system type list. The combo column is bound to that list, and one row is added per service, with
 * any existing mapping preselected. Apply rebuilds the mapping list from the grid and asks for
 * confirmation. Closing removes the blank entry again, so other users of the type list never see
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;




namespace RVTFabExchange.Import
{
    public partial class frmSystemMapping : Form
    {
        public frmSystemMapping()
        {
            InitializeComponent();
        }

        private void frmSystemMapping_Load(object sender, EventArgs e)
        {
            bindMappingGrid();

        }
        private void frmSystemMapping_FormClosing(object sender, FormClosingEventArgs e)
        {
            removeEmptyListEntry();
        }

        /// <summary>
        /// Yes closes the form. No leaves it open, but the mapping list has already been rebuilt
        /// from the grid.
        /// </summary>
        private void btnApplyMappings_Click(object sender, EventArgs e)
        {

            string sysName = string.Empty;
            DataGridViewComboBoxCell sysType;
            int sysId;
            int emptyTypeCount = 0;
            int rowsCount = gvMappings.Rows.Count;

            // Rows left blank therefore lose any earlier mapping, so afterwards the list holds
            // only rows whose type is set now.
            ImportCmd.ImpServiceSystem.lstSystemMappings.Clear(); // clear out mappings prior to updating bindings

            for (int r = 0; r < gvMappings.Rows.Count; r++)
            {
                sysType = (DataGridViewComboBoxCell)gvMappings.Rows[r].Cells[1];

                // Null covers both the blank entry and a cell never chosen. The count drives which
                // prompt is shown below.
                if (sysType.Value == null)
                {
                    emptyTypeCount++;
                    continue;
                }

                sysName = gvMappings.Rows[r].Cells[0].Value.ToString();
                // The value is the int Id from the column's data source, or one put there by the
                // CellEndEdit handler.
                sysId = (int)sysType.Value;
                ImportCmd.ImpServiceSystem.applyMappingToList(new KeyValuePair<long, string>(sysId, sysName));
            }

            // all mapping selections empty
            if (emptyTypeCount == rowsCount)
            {
                // Reached when every row is blank, e.g. 3 blank of 3 rows. It is also reached when
                // the grid has no rows, since then 0 == 0.
                DialogResult allDel = MessageBox.Show("No Mappings assigned, Cancel?", "Information", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (allDel == DialogResult.Yes)
                {
                    this.Close();
                    return;
                }

                return;
            }

            // some mapping selections not assigned
            if(emptyTypeCount < rowsCount && emptyTypeCount > 0)
            {
                // For example, 1 blank of 3 rows lands here, and the other 2 are already in the
                // mapping list.
                DialogResult someDel = MessageBox.Show("Partial Mappings Assigned, Continue?", "Information", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                if (someDel == DialogResult.Yes)
                {
                    this.Close();
                    return;
                }
                return;
            }

            // Only reached when no row is blank and the grid has at least one row.
            DialogResult save = MessageBox.Show("All Mappings assigned, Save?", "Information", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            
            if (save == DialogResult.Yes)
            {
                this.Close();
                return;
            }

        }

        /// <summary>
        /// One row a service of the RIF file. The type column offers the system types, the blank
        /// entry first; a cell's value is the type's integer id, and null for the blank entry as for
        /// a cell not chosen yet. A service already mapped starts with its type chosen.
        /// A grid that keeps the picked name as the cell's value (Mono's does) has it turned into the
        /// id when the edit ends; a cell that holds an id shows the type's name.
        /// </summary>
        private void bindMappingGrid()
        {
            insertEmptyListEntry();
            // The blank entry's id of -1 becomes a null Id, so picking it leaves the cell null
            // like an unset one. A type with id 42 gets Id 42.
            colRevitSystemType.DataSource = ImportCmd.ImpServiceSystem.lstRevitSystemTypes
                .Select(x => new { Id = x.Key.Value < 0 ? (int?)null : (int)x.Key.Value, Name = x.Value }).ToList();
            colRevitSystemType.ValueMember = "Id";
            colRevitSystemType.DisplayMember = "Name";
            gvMappings.CellEndEdit += (s, e) =>
            {
                DataGridViewCell cell = gvMappings.Rows[e.RowIndex].Cells[e.ColumnIndex];
                if (e.ColumnIndex == colRevitSystemType.Index && cell.Value is string name)
                {
                    // Find returns a default pair when no name matches, and its null Key is
                    // handled on the next line.
                    ElementId id = ImportCmd.ImpServiceSystem.lstRevitSystemTypes.Find(x => x.Value == name).Key;
                    cell.Value = id == null || id.Value < 0 ? (int?)null : (int)id.Value;
                }
            };
            gvMappings.CellFormatting += (s, e) =>
            {
                if (e.ColumnIndex == colRevitSystemType.Index && e.Value is int id)
                {
                    e.Value = ImportCmd.ImpServiceSystem.lstRevitSystemTypes.Find(x => x.Key.Value == id).Value;
                    e.FormattingApplied = true;
                }
            };
            // Rows.Add puts the name in the first column and returns the new row's index, which is
            // used to preset the type cell.
            foreach (string serviceName in ImportCmd.ImpServiceSystem.lstServiceNames)
            {
                // Reset for every row, and read only when a mapping is found.
                long sysId = 0;
                int row = gvMappings.Rows.Add(serviceName);
                if (checkExistingMapping(serviceName, ref sysId))
                {
                    gvMappings.Rows[row].Cells[1].Value = (int)sysId;
                }
            }
        }

        /// <summary>
        /// The Contains check keeps a repeated load from adding a second blank entry.
        /// </summary>
        private void insertEmptyListEntry()
        {
            KeyValuePair<ElementId, string> nullEntry = new KeyValuePair<ElementId, string>(new ElementId(-1L), "");
            bool containsNull = ImportCmd.ImpServiceSystem.lstRevitSystemTypes.Contains(nullEntry);
            if (!containsNull)
            {
                ImportCmd.ImpServiceSystem.lstRevitSystemTypes.Insert(0, nullEntry);
            }
        }

        /// <summary>
        /// Runs on FormClosing, whichever way the form is closed.
        /// </summary>
        private void removeEmptyListEntry()
        {
            KeyValuePair<ElementId, string> nullEntry = new KeyValuePair<ElementId, string>(new ElementId(-1L), "");
            bool containsNull = ImportCmd.ImpServiceSystem.lstRevitSystemTypes.Contains(nullEntry);
            if (containsNull)
            {
                ImportCmd.ImpServiceSystem.lstRevitSystemTypes.Remove(nullEntry);
            }
        }

        /// <summary>
        /// Find yields a default pair with a null Value when no mapping has this name, which is the
        /// not-found test. Otherwise the first match's id is passed back through sysId.
        /// </summary>
        private bool checkExistingMapping(string fabServiceName, ref long sysId)
        {
            KeyValuePair<long, string> systemMappings = ImportCmd.ImpServiceSystem.lstSystemMappings.Find(item => item.Value == fabServiceName);


            if (systemMappings.Value != null)
            {
                // mapping already exists
                sysId = systemMappings.Key;
                return true;
            }
            return false;
        }





    }




}
