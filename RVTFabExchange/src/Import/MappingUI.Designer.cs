namespace RVTFabExchange.Import
{
    partial class MappingUI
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
            System.Windows.Forms.Button cancelButton;
            System.Windows.Forms.Button okButton;
            System.Windows.Forms.Button btnSystemMapping;
            this.saveMappingButton = new System.Windows.Forms.Button();
            this.readMappingButton = new System.Windows.Forms.Button();
            this.clearMappingButton = new System.Windows.Forms.Button();
            this.importedFamilyItemList = new System.Windows.Forms.ListBox();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.treeViewFamilies = new System.Windows.Forms.TreeView();
            this.handorientedCheckBox = new System.Windows.Forms.CheckBox();
            this.selectedItemLabel = new System.Windows.Forms.Label();
            this.flipCheckBox = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.textBoxTempY = new System.Windows.Forms.TextBox();
            this.textBoxTempX = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.clearButton = new System.Windows.Forms.Button();
            this.loadNewFamilyButton = new System.Windows.Forms.Button();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.wallBasedCheckBox = new System.Windows.Forms.CheckBox();
            this.mepCurveBasedCheckBox = new System.Windows.Forms.CheckBox();
            this.ceilingBasedCheckBox = new System.Windows.Forms.CheckBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.buttonDimMappingUI = new System.Windows.Forms.Button();
            this.importInchValueCheckBox = new System.Windows.Forms.CheckBox();
            this.mappingDimensionsGrid = new RVTFabExchange.Import.DimMappingDataGridView();
            this.revitDimensionColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dimensionMapTypeColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.impDimensionColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusBIXFile = new System.Windows.Forms.ToolStripStatusLabel();
            cancelButton = new System.Windows.Forms.Button();
            okButton = new System.Windows.Forms.Button();
            btnSystemMapping = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mappingDimensionsGrid)).BeginInit();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // cancelButton
            // 
            cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            cancelButton.Location = new System.Drawing.Point(956, 522);
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new System.Drawing.Size(75, 23);
            cancelButton.TabIndex = 5;
            cancelButton.Text = "&Cancel";
            cancelButton.UseVisualStyleBackColor = true;
            // 
            // okButton
            // 
            okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            okButton.Location = new System.Drawing.Point(865, 522);
            okButton.Name = "okButton";
            okButton.Size = new System.Drawing.Size(75, 23);
            okButton.TabIndex = 4;
            okButton.Text = "&OK";
            okButton.UseVisualStyleBackColor = true;
            okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // btnSystemMapping
            // 
            btnSystemMapping.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            btnSystemMapping.Location = new System.Drawing.Point(525, 522);
            btnSystemMapping.Name = "btnSystemMapping";
            btnSystemMapping.Size = new System.Drawing.Size(118, 23);
            btnSystemMapping.TabIndex = 7;
            btnSystemMapping.Text = "&System Mapping";
            btnSystemMapping.UseVisualStyleBackColor = true;
            btnSystemMapping.Visible = false;
            btnSystemMapping.Click += new System.EventHandler(this.btnSystemMapping_Click);
            // 
            // saveMappingButton
            // 
            saveMappingButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            saveMappingButton.Location = new System.Drawing.Point(155, 522);
            saveMappingButton.Name = "saveMappingButton";
            saveMappingButton.Size = new System.Drawing.Size(151, 23);
            saveMappingButton.TabIndex = 2;
            saveMappingButton.Text = "&Save Mapping ...";
            saveMappingButton.UseVisualStyleBackColor = true;
            saveMappingButton.Click += new System.EventHandler(this.saveMappingsButton_Click);
            // 
            // readMappingButton
            // 
            this.readMappingButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.readMappingButton.Location = new System.Drawing.Point(-2, 522);
            this.readMappingButton.Name = "readMappingButton";
            this.readMappingButton.Size = new System.Drawing.Size(151, 23);
            this.readMappingButton.TabIndex = 1;
            this.readMappingButton.Text = "&Read Mapping ...";
            this.readMappingButton.UseVisualStyleBackColor = true;
            this.readMappingButton.Click += new System.EventHandler(this.readMappingsButton_Click);
            // 
            // clearMappingButton
            // 
            this.clearMappingButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.clearMappingButton.Location = new System.Drawing.Point(312, 522);
            this.clearMappingButton.Name = "clearMappingButton";
            this.clearMappingButton.Size = new System.Drawing.Size(122, 23);
            this.clearMappingButton.TabIndex = 3;
            this.clearMappingButton.Text = "&Clear Mappings";
            this.clearMappingButton.UseVisualStyleBackColor = true;
            this.clearMappingButton.Click += new System.EventHandler(this.clearMappingsButton_Click);
            // 
            // importedFamilyItemList
            // 
            this.importedFamilyItemList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.importedFamilyItemList.FormattingEnabled = true;
            this.importedFamilyItemList.Location = new System.Drawing.Point(0, 0);
            this.importedFamilyItemList.Margin = new System.Windows.Forms.Padding(0);
            this.importedFamilyItemList.Name = "importedFamilyItemList";
            this.importedFamilyItemList.Size = new System.Drawing.Size(147, 514);
            this.importedFamilyItemList.TabIndex = 1;
            this.importedFamilyItemList.SelectedIndexChanged += new System.EventHandler(this.itemList_SelectedIndexChanged);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.splitContainer1.Location = new System.Drawing.Point(3, 2);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.splitContainer2);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.handorientedCheckBox);
            this.splitContainer1.Panel2.Controls.Add(this.selectedItemLabel);
            this.splitContainer1.Panel2.Controls.Add(this.flipCheckBox);
            this.splitContainer1.Panel2.Controls.Add(this.label3);
            this.splitContainer1.Panel2.Controls.Add(this.label2);
            this.splitContainer1.Panel2.Controls.Add(this.textBoxTempY);
            this.splitContainer1.Panel2.Controls.Add(this.textBoxTempX);
            this.splitContainer1.Panel2.Controls.Add(this.label1);
            this.splitContainer1.Panel2.Controls.Add(this.clearButton);
            this.splitContainer1.Panel2.Controls.Add(this.loadNewFamilyButton);
            this.splitContainer1.Panel2.Controls.Add(this.groupBox4);
            this.splitContainer1.Panel2.Controls.Add(this.groupBox2);
            this.splitContainer1.Size = new System.Drawing.Size(1033, 514);
            this.splitContainer1.SplitterDistance = 512;
            this.splitContainer1.TabIndex = 0;
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.Location = new System.Drawing.Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.importedFamilyItemList);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.treeViewFamilies);
            this.splitContainer2.Size = new System.Drawing.Size(512, 514);
            this.splitContainer2.SplitterDistance = 147;
            this.splitContainer2.TabIndex = 3;
            // 
            // treeViewFamilies
            // 
            this.treeViewFamilies.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeViewFamilies.Location = new System.Drawing.Point(0, 0);
            this.treeViewFamilies.Name = "treeViewFamilies";
            this.treeViewFamilies.Size = new System.Drawing.Size(361, 514);
            this.treeViewFamilies.TabIndex = 2;
            this.treeViewFamilies.DoubleClick += new System.EventHandler(this.treeViewFamilies_DoubleClick);
            // 
            // handorientedCheckBox
            // 
            this.handorientedCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.handorientedCheckBox.Location = new System.Drawing.Point(179, 96);
            this.handorientedCheckBox.Name = "handorientedCheckBox";
            this.handorientedCheckBox.Size = new System.Drawing.Size(126, 17);
            this.handorientedCheckBox.TabIndex = 16;
            this.handorientedCheckBox.Text = "Hand oriented";
            this.handorientedCheckBox.UseVisualStyleBackColor = true;
            this.handorientedCheckBox.CheckedChanged += new System.EventHandler(this.handorientedCheckBox_CheckedChanged);
            // 
            // selectedItemLabel
            // 
            this.selectedItemLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.selectedItemLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.selectedItemLabel.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.selectedItemLabel.Location = new System.Drawing.Point(9, 0);
            this.selectedItemLabel.Name = "selectedItemLabel";
            this.selectedItemLabel.Size = new System.Drawing.Size(498, 53);
            this.selectedItemLabel.TabIndex = 15;
            this.selectedItemLabel.Text = "Group\r\nFamily\r\nSymbol";
            // 
            // flipCheckBox
            // 
            this.flipCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.flipCheckBox.Location = new System.Drawing.Point(6, 96);
            this.flipCheckBox.Name = "flipCheckBox";
            this.flipCheckBox.Size = new System.Drawing.Size(89, 17);
            this.flipCheckBox.TabIndex = 14;
            this.flipCheckBox.Text = "Flip";
            this.flipCheckBox.UseVisualStyleBackColor = true;
            this.flipCheckBox.CheckedChanged += new System.EventHandler(this.flipCheckBox_CheckedChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(107, 72);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(17, 13);
            this.label3.TabIndex = 13;
            this.label3.Text = "Y:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 72);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(17, 13);
            this.label2.TabIndex = 12;
            this.label2.Text = "X:";
            // 
            // textBoxTempY
            // 
            this.textBoxTempY.Location = new System.Drawing.Point(130, 68);
            this.textBoxTempY.Name = "textBoxTempY";
            this.textBoxTempY.Size = new System.Drawing.Size(72, 20);
            this.textBoxTempY.TabIndex = 11;
            this.textBoxTempY.Leave += new System.EventHandler(this.textBoxTempY_Leave);
            // 
            // textBoxTempX
            // 
            this.textBoxTempX.Location = new System.Drawing.Point(23, 68);
            this.textBoxTempX.Name = "textBoxTempX";
            this.textBoxTempX.Size = new System.Drawing.Size(72, 20);
            this.textBoxTempX.TabIndex = 10;
            this.textBoxTempX.Leave += new System.EventHandler(this.textBoxTempX_Leave);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 53);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(103, 13);
            this.label1.TabIndex = 9;
            this.label1.Text = "Temporary Insertion:";
            // 
            // clearButton
            // 
            this.clearButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.clearButton.Location = new System.Drawing.Point(350, 67);
            this.clearButton.Name = "clearButton";
            this.clearButton.Size = new System.Drawing.Size(75, 23);
            this.clearButton.TabIndex = 8;
            this.clearButton.Text = "Clear";
            this.clearButton.UseVisualStyleBackColor = true;
            this.clearButton.Click += new System.EventHandler(this.clearButton_Click);
            // 
            // loadNewFamilyButton
            // 
            this.loadNewFamilyButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.loadNewFamilyButton.Location = new System.Drawing.Point(431, 67);
            this.loadNewFamilyButton.Name = "loadNewFamilyButton";
            this.loadNewFamilyButton.Size = new System.Drawing.Size(87, 23);
            this.loadNewFamilyButton.TabIndex = 4;
            this.loadNewFamilyButton.Text = "Load Family ...";
            this.loadNewFamilyButton.UseVisualStyleBackColor = true;
            this.loadNewFamilyButton.Click += new System.EventHandler(this.loadFamilyButton_Click);
            // 
            // groupBox4
            // 
            this.groupBox4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox4.Controls.Add(this.wallBasedCheckBox);
            this.groupBox4.Controls.Add(this.mepCurveBasedCheckBox);
            this.groupBox4.Controls.Add(this.ceilingBasedCheckBox);
            this.groupBox4.Location = new System.Drawing.Point(0, 119);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(517, 69);
            this.groupBox4.TabIndex = 5;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Face based Family";
            // 
            // wallBasedCheckBox
            // 
            this.wallBasedCheckBox.AutoSize = true;
            this.wallBasedCheckBox.Location = new System.Drawing.Point(179, 19);
            this.wallBasedCheckBox.Name = "wallBasedCheckBox";
            this.wallBasedCheckBox.Size = new System.Drawing.Size(79, 17);
            this.wallBasedCheckBox.TabIndex = 1;
            this.wallBasedCheckBox.Text = "Wall based";
            this.wallBasedCheckBox.UseVisualStyleBackColor = true;
            this.wallBasedCheckBox.CheckedChanged += new System.EventHandler(this.wallBasedCheckBox_CheckedChanged);
            // 
            // mepCurveBasedCheckBox
            // 
            this.mepCurveBasedCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.mepCurveBasedCheckBox.AutoSize = true;
            this.mepCurveBasedCheckBox.Location = new System.Drawing.Point(6, 42);
            this.mepCurveBasedCheckBox.Name = "mepCurveBasedCheckBox";
            this.mepCurveBasedCheckBox.Size = new System.Drawing.Size(112, 17);
            this.mepCurveBasedCheckBox.TabIndex = 2;
            this.mepCurveBasedCheckBox.Text = "MEP Curve based";
            this.mepCurveBasedCheckBox.UseVisualStyleBackColor = true;
            this.mepCurveBasedCheckBox.CheckedChanged += new System.EventHandler(this.mepCurveBasedCheckBox_CheckedChanged);
            // 
            // ceilingBasedCheckBox
            // 
            this.ceilingBasedCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ceilingBasedCheckBox.AutoSize = true;
            this.ceilingBasedCheckBox.Location = new System.Drawing.Point(6, 19);
            this.ceilingBasedCheckBox.Name = "ceilingBasedCheckBox";
            this.ceilingBasedCheckBox.Size = new System.Drawing.Size(89, 17);
            this.ceilingBasedCheckBox.TabIndex = 0;
            this.ceilingBasedCheckBox.Text = "Ceiling based";
            this.ceilingBasedCheckBox.UseVisualStyleBackColor = true;
            this.ceilingBasedCheckBox.CheckedChanged += new System.EventHandler(this.ceilingBasedCheckBox_CheckedChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.Controls.Add(this.buttonDimMappingUI);
            this.groupBox2.Controls.Add(this.importInchValueCheckBox);
            this.groupBox2.Controls.Add(this.mappingDimensionsGrid);
            this.groupBox2.Location = new System.Drawing.Point(0, 194);
            this.groupBox2.Margin = new System.Windows.Forms.Padding(0);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(517, 318);
            this.groupBox2.TabIndex = 7;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "&Dimensions Map:";
            // 
            // buttonDimMappingUI
            // 
            this.buttonDimMappingUI.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonDimMappingUI.Location = new System.Drawing.Point(411, 13);
            this.buttonDimMappingUI.Name = "buttonDimMappingUI";
            this.buttonDimMappingUI.Size = new System.Drawing.Size(98, 23);
            this.buttonDimMappingUI.TabIndex = 2;
            this.buttonDimMappingUI.Text = "&Edit Dimension ...";
            this.buttonDimMappingUI.UseVisualStyleBackColor = true;
            this.buttonDimMappingUI.Click += new System.EventHandler(this.buttonDimMappingUI_Click);
            // 
            // importInchValueCheckBox
            // 
            this.importInchValueCheckBox.AutoSize = true;
            this.importInchValueCheckBox.Location = new System.Drawing.Point(6, 19);
            this.importInchValueCheckBox.Name = "importInchValueCheckBox";
            this.importInchValueCheckBox.Size = new System.Drawing.Size(114, 17);
            this.importInchValueCheckBox.TabIndex = 1;
            this.importInchValueCheckBox.Text = "Import &Inch Values";
            this.importInchValueCheckBox.UseVisualStyleBackColor = true;
            // 
            // mappingDimensionsGrid
            // 
            this.mappingDimensionsGrid.AllowUserToAddRows = false;
            this.mappingDimensionsGrid.AllowUserToDeleteRows = false;
            this.mappingDimensionsGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.mappingDimensionsGrid.BackgroundColor = System.Drawing.SystemColors.Window;
            this.mappingDimensionsGrid.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.mappingDimensionsGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.mappingDimensionsGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.revitDimensionColumn,
            this.dimensionMapTypeColumn,
            this.impDimensionColumn});
            this.mappingDimensionsGrid.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.mappingDimensionsGrid.Location = new System.Drawing.Point(6, 42);
            this.mappingDimensionsGrid.MultiSelect = false;
            this.mappingDimensionsGrid.Name = "mappingDimensionsGrid";
            this.mappingDimensionsGrid.RowHeadersVisible = false;
            this.mappingDimensionsGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.mappingDimensionsGrid.ShowEditingIcon = false;
            this.mappingDimensionsGrid.Size = new System.Drawing.Size(503, 270);
            this.mappingDimensionsGrid.StandardTab = true;
            this.mappingDimensionsGrid.TabIndex = 0;
            this.mappingDimensionsGrid.CellEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.mappingDimensionsGrid_CellEnter);
            this.mappingDimensionsGrid.CellLeave += new System.Windows.Forms.DataGridViewCellEventHandler(this.mappingDimensionsGrid_CellLeave);
            this.mappingDimensionsGrid.CellValidated += new System.Windows.Forms.DataGridViewCellEventHandler(this.mappingDimensionsGrid_CellValidated);
            this.mappingDimensionsGrid.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.mappingDimensionsGrid_CellValidating);
            this.mappingDimensionsGrid.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dimensionGrid_DataError);
            this.mappingDimensionsGrid.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.mappingDimensionsGrid_EditingControlShowing);
            // 
            // revitDimensionColumn
            // 
            this.revitDimensionColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.revitDimensionColumn.HeaderText = "Revit Dimensions";
            this.revitDimensionColumn.Name = "revitDimensionColumn";
            this.revitDimensionColumn.ReadOnly = true;
            // 
            // dimensionMapTypeColumn
            // 
            this.dimensionMapTypeColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dimensionMapTypeColumn.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.ComboBox;
            this.dimensionMapTypeColumn.DisplayStyleForCurrentCellOnly = true;
            this.dimensionMapTypeColumn.HeaderText = "Map Type";
            this.dimensionMapTypeColumn.Name = "dimensionMapTypeColumn";
            // 
            // impDimensionColumn
            // 
            this.impDimensionColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.impDimensionColumn.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.ComboBox;
            this.impDimensionColumn.DisplayStyleForCurrentCellOnly = true;
            this.impDimensionColumn.HeaderText = "Item Dimensions";
            this.impDimensionColumn.Name = "impDimensionColumn";
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusBIXFile});
            this.statusStrip1.Location = new System.Drawing.Point(0, 560);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(1038, 22);
            this.statusStrip1.TabIndex = 6;
            this.statusStrip1.Text = "statusStrip";
            // 
            // toolStripStatusBIXFile
            // 
            this.toolStripStatusBIXFile.Name = "toolStripStatusBIXFile";
            this.toolStripStatusBIXFile.Size = new System.Drawing.Size(119, 17);
            this.toolStripStatusBIXFile.Text = "toolStripStatusBIXFile";
            // 
            // MappingUI
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1038, 582);
            this.Controls.Add(btnSystemMapping);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.clearMappingButton);
            this.Controls.Add(saveMappingButton);
            this.Controls.Add(okButton);
            this.Controls.Add(this.readMappingButton);
            this.Controls.Add(cancelButton);
            this.Controls.Add(this.splitContainer1);
            this.Name = "MappingUI";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Load RIF";
            this.Shown += new System.EventHandler(this.MappingUI_Shown);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
            this.splitContainer2.ResumeLayout(false);
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mappingDimensionsGrid)).EndInit();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.Button clearMappingButton;
        private System.Windows.Forms.Button loadNewFamilyButton;
        private System.Windows.Forms.Button saveMappingButton;
        private System.Windows.Forms.Button readMappingButton;
        private DimMappingDataGridView mappingDimensionsGrid;
        private System.Windows.Forms.ListBox importedFamilyItemList;
        private System.Windows.Forms.Button clearButton;
        private System.Windows.Forms.CheckBox importInchValueCheckBox;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.CheckBox wallBasedCheckBox;
        private System.Windows.Forms.CheckBox mepCurveBasedCheckBox;
        private System.Windows.Forms.CheckBox ceilingBasedCheckBox;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox textBoxTempY;
        private System.Windows.Forms.TextBox textBoxTempX;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusBIXFile;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button buttonDimMappingUI;
        private System.Windows.Forms.CheckBox flipCheckBox;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private System.Windows.Forms.TreeView treeViewFamilies;
        private System.Windows.Forms.Label selectedItemLabel;
        private System.Windows.Forms.DataGridViewTextBoxColumn revitDimensionColumn;
        private System.Windows.Forms.DataGridViewComboBoxColumn dimensionMapTypeColumn;
        private System.Windows.Forms.DataGridViewComboBoxColumn impDimensionColumn;
        private System.Windows.Forms.CheckBox handorientedCheckBox;
    }
}
