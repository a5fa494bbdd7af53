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
        public const string Rif =
            "ELBOW;Elbow 90;Rectangular;Supply Air;Width=500;Height=300\n" +
            "\n" +
            "TEE;Tee 315;Round;Return Air;Diameter=315;Length=600\n" +
            "DIFFUSER;Diffuser 600;Rectangular;Supply Air;Width=600;Height=600\n" +
            "ELBOW;Elbow 90 small;Rectangular;Supply Air;Width=200;Height=100\n";

        readonly Document document = Example.Program.BuildDocument();
        readonly string rifFile = Dialogs.TempFile("items.RIF", Rif);

        public ImportTests()
        {
            App.SetLastUsedBIXFile(Dialogs.TempFile("start.MAP", string.Empty));
        }

        /// <summary>Runs the import command on the RIF file and acts in the mapping window; Cancel unless the action closed it.</summary>
        Result Import(Action<MappingUI> act)
        {
            Dialogs.PickFile(rifFile);
            Dialogs.Answer<MappingUI>(ui =>
            {
                act(ui);
                if (ui.DialogResult == DialogResult.None)
                {
                    ui.DialogResult = DialogResult.Cancel;
                }
            });
            return Dialogs.Execute(new ImportCmd(), document);
        }

        static ListBox Items(MappingUI ui) => Dialogs.Find<ListBox>(ui, "importedFamilyItemList");
        static TreeView Tree(MappingUI ui) => Dialogs.Find<TreeView>(ui, "treeViewFamilies");
        static string Label(MappingUI ui) => Dialogs.Find<Label>(ui, "selectedItemLabel").Text;
        static DataGridView Grid(Control form) => Dialogs.Find<DataGridView>(form, "mappingDimensionsGrid");

        static List<string> Rows(Control form) => Grid(form).Rows.Cast<DataGridViewRow>()
            .Select(x => string.Join("|", x.Cells.Cast<DataGridViewCell>().Select(c => c.FormattedValue))).ToList();

        static ImpItem Select(MappingUI ui, string item)
        {
            ListBox items = Items(ui);
            items.SelectedItem = items.Items.Cast<ImpItem>().First(x => x.Item == item);
            return (ImpItem)items.SelectedItem;
        }

        /// <summary>Double-clicks the node at the path of names in the tree.</summary>
        static void DoubleClick(MappingUI ui, params string[] path)
        {
            TreeNodeCollection nodes = Tree(ui).Nodes;
            TreeNode node = null;
            foreach (string name in path)
            {
                node = nodes.Cast<TreeNode>().First(x => x.Text == name);
                nodes = node.Nodes;
            }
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
                status = ui.Controls.OfType<StatusStrip>().Single().Items[0].Text;
            });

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
    }
}
