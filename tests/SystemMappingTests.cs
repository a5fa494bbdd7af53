/*
 * Drives the system mapping dialog end to end inside an import. Each pass opens the dialog from
 * the main window's hidden button, picks types in the grid, answers the confirmation with Yes
 * while recording its text, and applies. Three passes with no valid picks, some and all check each
 * prompt in turn. A fourth opening then reads the grid back without applying, to show the saved
 * ids and the names they display.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using RVTFabExchange.Import;
using Xunit;

namespace Tests
{
    public class SystemMappingTests
    {
        /// <summary>
        /// Leaves the picked text in a row's type cell and ends the edit, as a pick with the mouse does in
        /// Mono's grid (which does not move into a cell of unbound rows from code); the dialog turns the
        /// text into the type's id.
        /// </summary>
        static void Choose(DataGridView grid, int row, string type)
        {
            // Column 1 holds the type, while column 0 holds the service name, as the test reads
            // them.
            grid.Rows[row].Cells[1].Value = type;
            // The dialog's end-edit handler is raised directly for column 1 of this row, so its
            // conversion runs as it would after a real edit.
            Dialogs.Raise(grid, "OnCellEndEdit", new DataGridViewCellEventArgs(1, row));
        }

        /// <summary>Opens the dialog through the main window's hidden button, acts in it and applies the mappings.</summary>
        static void OpenAndApply(MappingUI ui, System.Action<DataGridView> choose, List<string> prompts)
        {
            // The handler is registered before the click at the end of this method, so it is
            // waiting when the dialog opens.
            Dialogs.Answer<frmSystemMapping>(form =>
            {
                choose(Dialogs.Find<DataGridView>(form, "gvMappings"));
                // This is set up before Apply, so the confirmation that Apply shows is answered
                // Yes and its text is appended to prompts.
                Dialogs.AnswerMessage(DialogResult.Yes, prompts);
                Dialogs.Find<Button>(form, "btnApplyMappings").PerformClick();
            });
            Dialogs.Raise(Dialogs.Find<Button>(ui, "btnSystemMapping"), "OnClick");
        }

        [Fact]
        public void SystemMapping_ListsServicesAndTypes_PromptsByChoice_AndKeepsMappings()
        {
            ImportTests import = new ImportTests();
            List<string> prompts = new List<string>();
            List<string> services = null, types = null;
            List<object> reopened = null, shown = null;
            import.Import(ui =>
            {
                OpenAndApply(ui, grid =>
                {
                    services = grid.Rows.Cast<DataGridViewRow>().Select(x => (string)x.Cells[0].Value).ToList();
                    // Read while the dialog is open: the blank entry is in the list here, but the
                    // last assert checks that it is not left there afterward.
                    types = ImportCmd.ImpServiceSystem.lstRevitSystemTypes.Select(x => x.Value).ToList();
                    Choose(grid, 0, "");
                    // Exhaust Air is not among the listed types, so with row 0 blank this pass
                    // counts as no mapping and gets the first prompt.
                    Choose(grid, 1, "Exhaust Air");
                }, prompts);
                // Only row 0 gets a valid type, which gives the partial prompt.
                OpenAndApply(ui, grid => Choose(grid, 0, "Return Air"), prompts);
                OpenAndApply(ui, grid => { Choose(grid, 0, "Supply Air"); Choose(grid, 1, "Return Air"); }, prompts);
                // This opening only reads the grid and closes without applying, so what is checked
                // is what the third pass saved.
                Dialogs.Answer<frmSystemMapping>(form =>
                {
                    DataGridView grid = Dialogs.Find<DataGridView>(form, "gvMappings");
                    // Cell values hold the ids as int, while FormattedValue shows the type names.
                    reopened = grid.Rows.Cast<DataGridViewRow>().Select(x => x.Cells[1].Value).ToList();
                    shown = grid.Rows.Cast<DataGridViewRow>().Select(x => x.Cells[1].FormattedValue).ToList();
                    form.Close();
                });
                Dialogs.Raise(Dialogs.Find<Button>(ui, "btnSystemMapping"), "OnClick");
            });
            // The name-to-id lookup is built after the import, for the expected values below.
            Dictionary<string, long> ids = ImportCmd.ImpServiceSystem.lstRevitSystemTypes.ToDictionary(x => x.Value, x => x.Key.Value);

            Assert.Equal(new[] { "Supply Air", "Return Air" }, services);
            Assert.Equal(new[] { "", "Supply Air", "Return Air" }, types);
            Assert.Equal(new[] { "No Mappings assigned, Cancel?", "Partial Mappings Assigned, Continue?", "All Mappings assigned, Save?" }, prompts);
            Assert.Equal(new[] { new KeyValuePair<long, string>(ids["Supply Air"], "Supply Air"), new KeyValuePair<long, string>(ids["Return Air"], "Return Air") },
                ImportCmd.ImpServiceSystem.lstSystemMappings);
            // The ids are compared as int, the type the grid cells hold, not as long.
            Assert.Equal(new object[] { (int)ids["Supply Air"], (int)ids["Return Air"] }, reopened);
            Assert.Equal(new object[] { "Supply Air", "Return Air" }, shown);
            Assert.DoesNotContain(new KeyValuePair<ElementId, string>(new ElementId(-1), ""), ImportCmd.ImpServiceSystem.lstRevitSystemTypes);
        }
    }
}
