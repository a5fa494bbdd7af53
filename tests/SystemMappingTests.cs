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
        /// Puts the chosen type's id into a row's type cell, where the user's pick puts it (Mono's grid
        /// does not move into a cell of unbound rows from code).
        /// </summary>
        static void Choose(DataGridView grid, int row, string type)
        {
            grid.Rows[row].Cells[1].Value = (int)ImportCmd.ImpServiceSystem.lstRevitSystemTypes.First(x => x.Value == type).Key.Value;
        }

        /// <summary>Opens the dialog through the main window's hidden button, acts in it and applies the mappings.</summary>
        static void OpenAndApply(MappingUI ui, System.Action<DataGridView> choose, List<string> prompts)
        {
            Dialogs.Answer<frmSystemMapping>(form =>
            {
                choose(Dialogs.Find<DataGridView>(form, "gvMappings"));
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
            List<object> reopened = null;
            import.Import(ui =>
            {
                OpenAndApply(ui, grid =>
                {
                    services = grid.Rows.Cast<DataGridViewRow>().Select(x => (string)x.Cells[0].Value).ToList();
                    types = ImportCmd.ImpServiceSystem.lstRevitSystemTypes.Select(x => x.Value).ToList();
                }, prompts);
                OpenAndApply(ui, grid => Choose(grid, 0, "Return Air"), prompts);
                OpenAndApply(ui, grid => { Choose(grid, 0, "Supply Air"); Choose(grid, 1, "Return Air"); }, prompts);
                Dialogs.Answer<frmSystemMapping>(form =>
                {
                    reopened = Dialogs.Find<DataGridView>(form, "gvMappings").Rows.Cast<DataGridViewRow>().Select(x => x.Cells[1].Value).ToList();
                    form.Close();
                });
                Dialogs.Raise(Dialogs.Find<Button>(ui, "btnSystemMapping"), "OnClick");
            });
            Dictionary<string, long> ids = ImportCmd.ImpServiceSystem.lstRevitSystemTypes.ToDictionary(x => x.Value, x => x.Key.Value);

            Assert.Equal(new[] { "Supply Air", "Return Air" }, services);
            Assert.Equal(new[] { "", "Supply Air", "Return Air" }, types);
            Assert.Equal(new[] { "No Mappings assigned, Cancel?", "Partial Mappings Assigned, Continue?", "All Mappings assigned, Save?" }, prompts);
            Assert.Equal(new[] { new KeyValuePair<long, string>(ids["Supply Air"], "Supply Air"), new KeyValuePair<long, string>(ids["Return Air"], "Return Air") },
                ImportCmd.ImpServiceSystem.lstSystemMappings);
            Assert.Equal(new object[] { (int)ids["Supply Air"], (int)ids["Return Air"] }, reopened);
            Assert.DoesNotContain(new KeyValuePair<ElementId, string>(new ElementId(-1), ""), ImportCmd.ImpServiceSystem.lstRevitSystemTypes);
        }
    }
}
