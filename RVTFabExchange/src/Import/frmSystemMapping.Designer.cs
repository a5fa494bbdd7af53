using System.Windows.Forms;
using System.Drawing;

namespace RVTFabExchange.Import
{
    partial class frmSystemMapping
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.gvMappings = new System.Windows.Forms.DataGridView();
            this.colServiceName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colRevitSystemType = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.btnApplyMappings = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.gvMappings)).BeginInit();
            this.SuspendLayout();
            // 
            // gvMappings
            // 
            this.gvMappings.AllowUserToAddRows = false;
            this.gvMappings.AllowUserToDeleteRows = false;
            this.gvMappings.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.gvMappings.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.gvMappings.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gvMappings.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colServiceName,
            this.colRevitSystemType});
            this.gvMappings.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.gvMappings.Location = new System.Drawing.Point(12, 12);
            this.gvMappings.Name = "gvMappings";
            this.gvMappings.Size = new System.Drawing.Size(543, 242);
            this.gvMappings.TabIndex = 0;
            // 
            // colServiceName
            // 
            this.colServiceName.HeaderText = "FAB Service Name";
            this.colServiceName.Name = "colServiceName";
            this.colServiceName.ReadOnly = true;
            // 
            // colRevitSystemType
            // 
            this.colRevitSystemType.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colRevitSystemType.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.ComboBox;
            this.colRevitSystemType.DisplayStyleForCurrentCellOnly = true;
            this.colRevitSystemType.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.colRevitSystemType.HeaderText = "Revit MEP System Type";
            this.colRevitSystemType.MinimumWidth = 100;
            this.colRevitSystemType.Name = "colRevitSystemType";
            // 
            // btnApplyMappings
            // 
            this.btnApplyMappings.Location = new System.Drawing.Point(456, 260);
            this.btnApplyMappings.Name = "btnApplyMappings";
            this.btnApplyMappings.Size = new System.Drawing.Size(99, 23);
            this.btnApplyMappings.TabIndex = 1;
            this.btnApplyMappings.Text = "Apply Mappings";
            this.btnApplyMappings.UseVisualStyleBackColor = true;
            this.btnApplyMappings.Click += new System.EventHandler(this.btnApplyMappings_Click);
            // 
            // frmSystemMapping
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(571, 294);
            this.Controls.Add(this.btnApplyMappings);
            this.Controls.Add(this.gvMappings);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmSystemMapping";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Service to System Mappings";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmSystemMapping_FormClosing);
            this.Load += new System.EventHandler(this.frmSystemMapping_Load);
            ((System.ComponentModel.ISupportInitialize)(this.gvMappings)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        private DataGridView gvMappings;
        private Button btnApplyMappings;
        private DataGridViewTextBoxColumn colServiceName;
        private DataGridViewComboBoxColumn colRevitSystemType;
    }
}
