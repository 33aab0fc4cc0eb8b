namespace UniversalPMBusGUI {
    public partial class MainForm : System.Windows.Forms.Form {
        
        private void InitializeComponent() {
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.adapterMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.standardMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.hiSpeedMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.skinMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.debugMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.detectButton = new System.Windows.Forms.Button();
            this.detectProgress = new System.Windows.Forms.ProgressBar();
            this.deviceList = new System.Windows.Forms.ListBox();
            this.statusLabel = new System.Windows.Forms.Label();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.commandsPage = new System.Windows.Forms.TabPage();
            this.codeBox = new System.Windows.Forms.ComboBox();
            this.typeBox = new System.Windows.Forms.ComboBox();
            this.pecBox = new System.Windows.Forms.CheckBox();
            this.readButton = new System.Windows.Forms.Button();
            this.valueBox = new System.Windows.Forms.TextBox();
            this.writeButton = new System.Windows.Forms.Button();
            this.resultLabel = new System.Windows.Forms.Label();
            this.fruPage = new System.Windows.Forms.TabPage();
            this.fruAddressBox = new System.Windows.Forms.TextBox();
            this.readFruButton = new System.Windows.Forms.Button();
            this.openFruButton = new System.Windows.Forms.Button();
            this.writeFruButton = new System.Windows.Forms.Button();
            this.fruList = new System.Windows.Forms.ListView();
            this.firmwarePage = new System.Windows.Forms.TabPage();
            this.openFwButton = new System.Windows.Forms.Button();
            this.exportHexButton = new System.Windows.Forms.Button();
            this.exportSrecButton = new System.Windows.Forms.Button();
            this.updateButton = new System.Windows.Forms.Button();
            this.infoButton = new System.Windows.Forms.Button();
            this.readMemoryButton = new System.Windows.Forms.Button();
            this.fwProgress = new System.Windows.Forms.ProgressBar();
            this.fwLabel = new System.Windows.Forms.Label();
            this.blockLabel = new System.Windows.Forms.Label();
            this.errorsPage = new System.Windows.Forms.TabPage();
            this.captureBox = new System.Windows.Forms.CheckBox();
            this.errorList = new System.Windows.Forms.ListView();
            this.scanWorker = new System.ComponentModel.BackgroundWorker();
            this.fwWorker = new System.ComponentModel.BackgroundWorker();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.skinCrafterLight1 = new NorbeRel.SkinCrafterLight();
            this.menuStrip1.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.commandsPage.SuspendLayout();
            this.fruPage.SuspendLayout();
            this.firmwarePage.SuspendLayout();
            this.errorsPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                        this.adapterMenu,
                        this.skinMenu,
                        this.debugMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(760, 24);
            // 
            // adapterMenu
            // 
            this.adapterMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                        this.standardMenuItem,
                        this.hiSpeedMenuItem});
            this.adapterMenu.Name = "adapterMenu";
            this.adapterMenu.Text = "Adapter";
            // 
            // standardMenuItem
            // 
            this.standardMenuItem.Name = "standardMenuItem";
            this.standardMenuItem.Text = "Standard (HID)";
            this.standardMenuItem.Click += new System.EventHandler(this.adapterMenuItem_Click);
            // 
            // hiSpeedMenuItem
            // 
            this.hiSpeedMenuItem.Name = "hiSpeedMenuItem";
            this.hiSpeedMenuItem.Text = "Hi-Speed";
            this.hiSpeedMenuItem.Click += new System.EventHandler(this.adapterMenuItem_Click);
            // 
            // skinMenu
            // 
            this.skinMenu.Name = "skinMenu";
            this.skinMenu.Text = "Skin";
            // 
            // debugMenuItem
            // 
            this.debugMenuItem.Name = "debugMenuItem";
            this.debugMenuItem.Text = "Debug";
            this.debugMenuItem.Click += new System.EventHandler(this.debugMenuItem_Click);
            // 
            // detectButton
            // 
            this.detectButton.Location = new System.Drawing.Point(12, 32);
            this.detectButton.Name = "detectButton";
            this.detectButton.Size = new System.Drawing.Size(90, 23);
            this.detectButton.Text = "Auto-detect";
            this.detectButton.Click += new System.EventHandler(this.detectButton_Click);
            // 
            // detectProgress
            // 
            this.detectProgress.Location = new System.Drawing.Point(110, 32);
            this.detectProgress.Name = "detectProgress";
            this.detectProgress.Size = new System.Drawing.Size(190, 23);
            // 
            // deviceList
            // 
            this.deviceList.Location = new System.Drawing.Point(310, 32);
            this.deviceList.Name = "deviceList";
            this.deviceList.Size = new System.Drawing.Size(438, 56);
            this.deviceList.SelectedIndexChanged += new System.EventHandler(this.deviceList_SelectedIndexChanged);
            // 
            // statusLabel
            // 
            this.statusLabel.Location = new System.Drawing.Point(12, 62);
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new System.Drawing.Size(290, 30);
            this.statusLabel.Text = "No device: run auto-detect.";
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.commandsPage);
            this.tabControl1.Controls.Add(this.fruPage);
            this.tabControl1.Controls.Add(this.firmwarePage);
            this.tabControl1.Controls.Add(this.errorsPage);
            this.tabControl1.Location = new System.Drawing.Point(12, 96);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(736, 420);
            // 
            // commandsPage
            // 
            this.commandsPage.Controls.Add(this.codeBox);
            this.commandsPage.Controls.Add(this.typeBox);
            this.commandsPage.Controls.Add(this.pecBox);
            this.commandsPage.Controls.Add(this.readButton);
            this.commandsPage.Controls.Add(this.valueBox);
            this.commandsPage.Controls.Add(this.writeButton);
            this.commandsPage.Controls.Add(this.resultLabel);
            this.commandsPage.Name = "commandsPage";
            this.commandsPage.Text = "Commands";
            // 
            // codeBox
            // 
            this.codeBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.codeBox.Location = new System.Drawing.Point(8, 8);
            this.codeBox.Name = "codeBox";
            this.codeBox.Size = new System.Drawing.Size(200, 21);
            // 
            // typeBox
            // 
            this.typeBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.typeBox.Location = new System.Drawing.Point(216, 8);
            this.typeBox.Name = "typeBox";
            this.typeBox.Size = new System.Drawing.Size(150, 21);
            // 
            // pecBox
            // 
            this.pecBox.Location = new System.Drawing.Point(376, 8);
            this.pecBox.Name = "pecBox";
            this.pecBox.Size = new System.Drawing.Size(60, 21);
            this.pecBox.Text = "PEC";
            // 
            // readButton
            // 
            this.readButton.Location = new System.Drawing.Point(8, 38);
            this.readButton.Name = "readButton";
            this.readButton.Size = new System.Drawing.Size(75, 23);
            this.readButton.Text = "Read";
            this.readButton.Click += new System.EventHandler(this.readButton_Click);
            // 
            // valueBox
            // 
            this.valueBox.Location = new System.Drawing.Point(216, 40);
            this.valueBox.Name = "valueBox";
            this.valueBox.Size = new System.Drawing.Size(150, 20);
            // 
            // writeButton
            // 
            this.writeButton.Location = new System.Drawing.Point(376, 38);
            this.writeButton.Name = "writeButton";
            this.writeButton.Size = new System.Drawing.Size(75, 23);
            this.writeButton.Text = "Write";
            this.writeButton.Click += new System.EventHandler(this.writeButton_Click);
            // 
            // resultLabel
            // 
            this.resultLabel.Location = new System.Drawing.Point(8, 72);
            this.resultLabel.Name = "resultLabel";
            this.resultLabel.Size = new System.Drawing.Size(712, 80);
            // 
            // fruPage
            // 
            this.fruPage.Controls.Add(this.fruAddressBox);
            this.fruPage.Controls.Add(this.readFruButton);
            this.fruPage.Controls.Add(this.openFruButton);
            this.fruPage.Controls.Add(this.writeFruButton);
            this.fruPage.Controls.Add(this.fruList);
            this.fruPage.Name = "fruPage";
            this.fruPage.Text = "FRU";
            // 
            // fruAddressBox
            // 
            this.fruAddressBox.Location = new System.Drawing.Point(8, 8);
            this.fruAddressBox.Name = "fruAddressBox";
            this.fruAddressBox.Size = new System.Drawing.Size(50, 20);
            this.fruAddressBox.Text = "A0";
            // 
            // readFruButton
            // 
            this.readFruButton.Location = new System.Drawing.Point(66, 6);
            this.readFruButton.Name = "readFruButton";
            this.readFruButton.Size = new System.Drawing.Size(90, 23);
            this.readFruButton.Text = "Read FRU";
            this.readFruButton.Click += new System.EventHandler(this.readFruButton_Click);
            // 
            // openFruButton
            // 
            this.openFruButton.Location = new System.Drawing.Point(162, 6);
            this.openFruButton.Name = "openFruButton";
            this.openFruButton.Size = new System.Drawing.Size(110, 23);
            this.openFruButton.Text = "Open FRU image";
            this.openFruButton.Click += new System.EventHandler(this.openFruButton_Click);
            // 
            // writeFruButton
            // 
            this.writeFruButton.Location = new System.Drawing.Point(278, 6);
            this.writeFruButton.Name = "writeFruButton";
            this.writeFruButton.Size = new System.Drawing.Size(90, 23);
            this.writeFruButton.Text = "Write FRU";
            this.writeFruButton.Click += new System.EventHandler(this.writeFruButton_Click);
            // 
            // fruList
            // 
            this.fruList.Columns.Add("Area", 180);
            this.fruList.Columns.Add("Field", 240);
            this.fruList.Columns.Add("Value", 260);
            this.fruList.FullRowSelect = true;
            this.fruList.Location = new System.Drawing.Point(8, 36);
            this.fruList.Name = "fruList";
            this.fruList.Size = new System.Drawing.Size(712, 350);
            this.fruList.View = System.Windows.Forms.View.Details;
            // 
            // firmwarePage
            // 
            this.firmwarePage.Controls.Add(this.openFwButton);
            this.firmwarePage.Controls.Add(this.exportHexButton);
            this.firmwarePage.Controls.Add(this.exportSrecButton);
            this.firmwarePage.Controls.Add(this.updateButton);
            this.firmwarePage.Controls.Add(this.infoButton);
            this.firmwarePage.Controls.Add(this.readMemoryButton);
            this.firmwarePage.Controls.Add(this.fwProgress);
            this.firmwarePage.Controls.Add(this.fwLabel);
            this.firmwarePage.Controls.Add(this.blockLabel);
            this.firmwarePage.Name = "firmwarePage";
            this.firmwarePage.Text = "Firmware";
            // 
            // openFwButton
            // 
            this.openFwButton.Location = new System.Drawing.Point(8, 6);
            this.openFwButton.Name = "openFwButton";
            this.openFwButton.Size = new System.Drawing.Size(110, 23);
            this.openFwButton.Text = "Open firmware";
            this.openFwButton.Click += new System.EventHandler(this.openFwButton_Click);
            // 
            // exportHexButton
            // 
            this.exportHexButton.Location = new System.Drawing.Point(124, 6);
            this.exportHexButton.Name = "exportHexButton";
            this.exportHexButton.Size = new System.Drawing.Size(100, 23);
            this.exportHexButton.Text = "Export HEX";
            this.exportHexButton.Click += new System.EventHandler(this.exportHexButton_Click);
            // 
            // exportSrecButton
            // 
            this.exportSrecButton.Enabled = false;
            this.exportSrecButton.Location = new System.Drawing.Point(230, 6);
            this.exportSrecButton.Name = "exportSrecButton";
            this.exportSrecButton.Size = new System.Drawing.Size(110, 23);
            this.exportSrecButton.Text = "Export S-record";
            this.exportSrecButton.Click += new System.EventHandler(this.exportSrecButton_Click);
            // 
            // updateButton
            // 
            this.updateButton.Location = new System.Drawing.Point(346, 6);
            this.updateButton.Name = "updateButton";
            this.updateButton.Size = new System.Drawing.Size(90, 23);
            this.updateButton.Text = "Update";
            this.updateButton.Click += new System.EventHandler(this.updateButton_Click);
            // 
            // infoButton
            // 
            this.infoButton.Location = new System.Drawing.Point(442, 6);
            this.infoButton.Name = "infoButton";
            this.infoButton.Size = new System.Drawing.Size(90, 23);
            this.infoButton.Text = "Device info";
            this.infoButton.Click += new System.EventHandler(this.infoButton_Click);
            // 
            // readMemoryButton
            // 
            this.readMemoryButton.Location = new System.Drawing.Point(538, 6);
            this.readMemoryButton.Name = "readMemoryButton";
            this.readMemoryButton.Size = new System.Drawing.Size(100, 23);
            this.readMemoryButton.Text = "Read memory";
            this.readMemoryButton.Click += new System.EventHandler(this.readMemoryButton_Click);
            // 
            // fwProgress
            // 
            this.fwProgress.Location = new System.Drawing.Point(8, 40);
            this.fwProgress.Name = "fwProgress";
            this.fwProgress.Size = new System.Drawing.Size(712, 23);
            // 
            // fwLabel
            // 
            this.fwLabel.Location = new System.Drawing.Point(8, 72);
            this.fwLabel.Name = "fwLabel";
            this.fwLabel.Size = new System.Drawing.Size(712, 60);
            // 
            // blockLabel
            // 
            this.blockLabel.Location = new System.Drawing.Point(8, 140);
            this.blockLabel.Name = "blockLabel";
            this.blockLabel.Size = new System.Drawing.Size(712, 40);
            // 
            // errorsPage
            // 
            this.errorsPage.Controls.Add(this.captureBox);
            this.errorsPage.Controls.Add(this.errorList);
            this.errorsPage.Name = "errorsPage";
            this.errorsPage.Text = "Errors";
            // 
            // captureBox
            // 
            this.captureBox.Location = new System.Drawing.Point(8, 8);
            this.captureBox.Name = "captureBox";
            this.captureBox.Size = new System.Drawing.Size(150, 21);
            this.captureBox.Text = "Capture errors";
            this.captureBox.CheckedChanged += new System.EventHandler(this.captureBox_CheckedChanged);
            // 
            // errorList
            // 
            this.errorList.Columns.Add("Time", 140);
            this.errorList.Columns.Add("Command", 140);
            this.errorList.Columns.Add("Code", 60);
            this.errorList.Columns.Add("Message", 360);
            this.errorList.FullRowSelect = true;
            this.errorList.Location = new System.Drawing.Point(8, 36);
            this.errorList.Name = "errorList";
            this.errorList.Size = new System.Drawing.Size(712, 350);
            this.errorList.View = System.Windows.Forms.View.Details;
            // 
            // scanWorker
            // 
            this.scanWorker.WorkerReportsProgress = true;
            this.scanWorker.WorkerSupportsCancellation = true;
            this.scanWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.scanWorker_DoWork);
            this.scanWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.scanWorker_ProgressChanged);
            this.scanWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.scanWorker_RunWorkerCompleted);
            // 
            // fwWorker
            // 
            this.fwWorker.WorkerReportsProgress = true;
            this.fwWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.fwWorker_DoWork);
            this.fwWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.fwWorker_ProgressChanged);
            this.fwWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.fwWorker_RunWorkerCompleted);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(760, 528);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.statusLabel);
            this.Controls.Add(this.deviceList);
            this.Controls.Add(this.detectProgress);
            this.Controls.Add(this.detectButton);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "MainForm";
            this.Text = "Universal PMBus GUI";
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.tabControl1.ResumeLayout(false);
            this.commandsPage.ResumeLayout(false);
            this.commandsPage.PerformLayout();
            this.fruPage.ResumeLayout(false);
            this.fruPage.PerformLayout();
            this.firmwarePage.ResumeLayout(false);
            this.errorsPage.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem adapterMenu;
        private System.Windows.Forms.ToolStripMenuItem standardMenuItem;
        private System.Windows.Forms.ToolStripMenuItem hiSpeedMenuItem;
        private System.Windows.Forms.ToolStripMenuItem skinMenu;
        private System.Windows.Forms.ToolStripMenuItem debugMenuItem;
        private System.Windows.Forms.Button detectButton;
        private System.Windows.Forms.ProgressBar detectProgress;
        private System.Windows.Forms.ListBox deviceList;
        private System.Windows.Forms.Label statusLabel;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage commandsPage;
        private System.Windows.Forms.ComboBox codeBox;
        private System.Windows.Forms.ComboBox typeBox;
        private System.Windows.Forms.CheckBox pecBox;
        private System.Windows.Forms.Button readButton;
        private System.Windows.Forms.TextBox valueBox;
        private System.Windows.Forms.Button writeButton;
        private System.Windows.Forms.Label resultLabel;
        private System.Windows.Forms.TabPage fruPage;
        private System.Windows.Forms.TextBox fruAddressBox;
        private System.Windows.Forms.Button readFruButton;
        private System.Windows.Forms.Button openFruButton;
        private System.Windows.Forms.Button writeFruButton;
        private System.Windows.Forms.ListView fruList;
        private System.Windows.Forms.TabPage firmwarePage;
        private System.Windows.Forms.Button openFwButton;
        private System.Windows.Forms.Button exportHexButton;
        private System.Windows.Forms.Button exportSrecButton;
        private System.Windows.Forms.Button updateButton;
        private System.Windows.Forms.Button infoButton;
        private System.Windows.Forms.Button readMemoryButton;
        private System.Windows.Forms.ProgressBar fwProgress;
        private System.Windows.Forms.Label fwLabel;
        private System.Windows.Forms.Label blockLabel;
        private System.Windows.Forms.TabPage errorsPage;
        private System.Windows.Forms.CheckBox captureBox;
        private System.Windows.Forms.ListView errorList;
        private System.ComponentModel.BackgroundWorker scanWorker;
        private System.ComponentModel.BackgroundWorker fwWorker;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private NorbeRel.SkinCrafterLight skinCrafterLight1;
    }
}
