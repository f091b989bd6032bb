namespace WindowsFormsApplication1
{
    partial class Main
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.WPBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.languageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.francaisToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.englishToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabPageWP = new System.Windows.Forms.TabPage();
            this.tabPageGPS = new System.Windows.Forms.TabPage();
            this.tabPageSetup = new System.Windows.Forms.TabPage();
            this.tabPageUpgrade = new System.Windows.Forms.TabPage();
            this.tabPageAbout = new System.Windows.Forms.TabPage();
            this.panelStatus = new System.Windows.Forms.Panel();
            this.labelUSB_connectivity = new System.Windows.Forms.Label();
            this.pictureBoxdeviceID = new System.Windows.Forms.PictureBox();
            this.pictureBoxRFsignal = new System.Windows.Forms.PictureBox();
            this.button_RF_Tune = new System.Windows.Forms.Button();
            this.bindingNavigator1 = new System.Windows.Forms.BindingNavigator(this.components);
            this.bindingNavigatorAddNewItem = new System.Windows.Forms.ToolStripButton();
            this.bindingNavigatorDeleteItem = new System.Windows.Forms.ToolStripButton();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.Wp_number = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn6 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn8 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn7 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.WP_readfromdevice_button = new System.Windows.Forms.Button();
            this.WP_save_to_device_button = new System.Windows.Forms.Button();
            this.WP_erase_WP_from_device_button = new System.Windows.Forms.Button();
            this.WP_openfile_button = new System.Windows.Forms.Button();
            this.WP_savetofile_button = new System.Windows.Forms.Button();
            this.WP_print_button = new System.Windows.Forms.Button();
            this.Routes_button = new System.Windows.Forms.Button();
            this.Routes_erase_button = new System.Windows.Forms.Button();
            this.progressBarWP = new System.Windows.Forms.ProgressBar();
            this.GPS_readdevice_button = new System.Windows.Forms.Button();
            this.GPS_erasedevice_button = new System.Windows.Forms.Button();
            this.GPS_openfile_button = new System.Windows.Forms.Button();
            this.GPS_savetofile_button = new System.Windows.Forms.Button();
            this.GPS_print_button = new System.Windows.Forms.Button();
            this.GPS_exportgoogle_button = new System.Windows.Forms.Button();
            this.Timezone_label = new System.Windows.Forms.Label();
            this.Altitude_label = new System.Windows.Forms.Label();
            this.Distance_label = new System.Windows.Forms.Label();
            this.timezonecomboBox = new System.Windows.Forms.ComboBox();
            this.altitudecomboBox = new System.Windows.Forms.ComboBox();
            this.distancecomboBox = new System.Windows.Forms.ComboBox();
            this.textBoxGPS = new System.Windows.Forms.TextBox();
            this.progressBarGPS = new System.Windows.Forms.ProgressBar();
            this.labelRoute = new System.Windows.Forms.Label();
            this.comboBoxRoute = new System.Windows.Forms.ComboBox();
            this.labelMAGVAR = new System.Windows.Forms.Label();
            this.comboBoxMagVar = new System.Windows.Forms.ComboBox();
            this.labelDEVOffset = new System.Windows.Forms.Label();
            this.comboBoxDevOffset = new System.Windows.Forms.ComboBox();
            this.labelSLD = new System.Windows.Forms.Label();
            this.comboBoxSLDOffset = new System.Windows.Forms.ComboBox();
            this.labelTIMExit = new System.Windows.Forms.Label();
            this.comboBoxTIMExit = new System.Windows.Forms.ComboBox();
            this.labelSLDExit = new System.Windows.Forms.Label();
            this.comboBoxSLDExit = new System.Windows.Forms.ComboBox();
            this.labelTIMactivateSLD = new System.Windows.Forms.Label();
            this.comboBoxlabelTIMactivateSLD = new System.Windows.Forms.ComboBox();
            this.labelBarGraph = new System.Windows.Forms.Label();
            this.comboBoxBarGraph = new System.Windows.Forms.ComboBox();
            this.labelCalib = new System.Windows.Forms.Label();
            this.comboBoxCalib = new System.Windows.Forms.ComboBox();
            this.labelLoggerGPS = new System.Windows.Forms.Label();
            this.comboBoxLoggerGPS = new System.Windows.Forms.ComboBox();
            this.comboBoxLoggerGPScondition = new System.Windows.Forms.ComboBox();
            this.labelMAGGPS_Head = new System.Windows.Forms.Label();
            this.comboBoxMAGGPS_Head = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.labelBluetoothLive = new System.Windows.Forms.Label();
            this.comboBoxBluetooth = new System.Windows.Forms.ComboBox();
            this.groupBoxWP = new System.Windows.Forms.GroupBox();
            this.labelHeading = new System.Windows.Forms.Label();
            this.comboBoxWPheading = new System.Windows.Forms.ComboBox();
            this.labelDiffHeading = new System.Windows.Forms.Label();
            this.comboBoxWPDiffheading = new System.Windows.Forms.ComboBox();
            this.labelSpeed = new System.Windows.Forms.Label();
            this.comboBoxWPspeed = new System.Windows.Forms.ComboBox();
            this.labelDistance = new System.Windows.Forms.Label();
            this.comboBoxWPdistance = new System.Windows.Forms.ComboBox();
            this.buttonsetuploadfromdevice = new System.Windows.Forms.Button();
            this.buttonsetupsavetodevice = new System.Windows.Forms.Button();
            this.progressBarSetup = new System.Windows.Forms.ProgressBar();
            this.Device_upgrade_label3 = new System.Windows.Forms.Label();
            this.Device_upgrade_label4 = new System.Windows.Forms.Label();
            this.button13 = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.button4 = new System.Windows.Forms.Button();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            ((System.ComponentModel.ISupportInitialize)(this.WPBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingNavigator1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxdeviceID)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRFsignal)).BeginInit();
            this.SuspendLayout();
            // 
            // WPBindingSource
            // 
            this.WPBindingSource.DataSource = typeof(Lorvatra.Types.Waypoint);
            this.WPBindingSource.DataError += new System.Windows.Forms.BindingManagerDataErrorEventHandler(this.WPBindingSource_DataError);
            this.WPBindingSource.AddingNew += new System.ComponentModel.AddingNewEventHandler(this.WPBindingSource_AddingNew);
            this.WPBindingSource.ListChanged += new System.ComponentModel.ListChangedEventHandler(this.WPBindingSource_ListChanged);
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.languageToolStripMenuItem, this.helpToolStripMenuItem });
            this.languageToolStripMenuItem.Text = "Langue / Language";
            this.languageToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { this.francaisToolStripMenuItem, this.englishToolStripMenuItem });
            this.francaisToolStripMenuItem.Text = "Français";
            this.francaisToolStripMenuItem.Click += new System.EventHandler(this.francaisToolStripMenuItem_Click);
            this.englishToolStripMenuItem.Text = "English";
            this.englishToolStripMenuItem.Click += new System.EventHandler(this.englishToolStripMenuItem_Click);
            this.helpToolStripMenuItem.Text = "Online manual";
            // 
            // tabControl
            // 
            this.tabControl.Controls.AddRange(new System.Windows.Forms.Control[] { this.tabPageWP, this.tabPageGPS, this.tabPageSetup, this.tabPageUpgrade, this.tabPageAbout });
            this.tabControl.Location = new System.Drawing.Point(0, 28);
            this.tabControl.Size = new System.Drawing.Size(900, 552);
            this.tabControl.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.tabPageWP.Text = "Waypoints";
            this.tabPageGPS.Text = "GPS Data";
            this.tabPageSetup.Text = "NS360.Pro Setup";
            this.tabPageUpgrade.Text = "Device upgrade";
            this.tabPageAbout.Text = "About & registration";
            // 
            // panelStatus: USB link, device picture, radio signal and tuning
            // 
            this.panelStatus.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelStatus.Height = 40;
            this.panelStatus.Controls.AddRange(new System.Windows.Forms.Control[] { this.labelUSB_connectivity, this.pictureBoxdeviceID, this.pictureBoxRFsignal, this.button_RF_Tune });
            Place(this.labelUSB_connectivity, 10, 12, 150, "Disconnected");
            Place(this.pictureBoxdeviceID, 170, 4, 32, null);
            this.pictureBoxdeviceID.Visible = false;
            Place(this.pictureBoxRFsignal, 210, 4, 32, null);
            Place(this.button_RF_Tune, 250, 6, 150, "RF");
            this.button_RF_Tune.Click += new System.EventHandler(this.Click_RF);
            // 
            // Waypoints tab
            // 
            this.bindingNavigator1.AddNewItem = this.bindingNavigatorAddNewItem;
            this.bindingNavigator1.DeleteItem = this.bindingNavigatorDeleteItem;
            this.bindingNavigator1.BindingSource = this.WPBindingSource;
            this.bindingNavigator1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.bindingNavigatorAddNewItem, this.bindingNavigatorDeleteItem });
            this.bindingNavigatorAddNewItem.Text = "+";
            this.bindingNavigatorAddNewItem.Click += new System.EventHandler(this.bindingNavigatorAddNewItem_Click);
            this.bindingNavigatorDeleteItem.Text = "X";
            this.bindingNavigatorDeleteItem.Click += new System.EventHandler(this.bindingNavigatorDeleteItem_Click);
            this.dataGridView1.AutoGenerateColumns = false;
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { this.Wp_number, this.dataGridViewTextBoxColumn2, this.dataGridViewTextBoxColumn6, this.dataGridViewTextBoxColumn8, this.dataGridViewTextBoxColumn7 });
            this.dataGridView1.DataSource = this.WPBindingSource;
            this.dataGridView1.Location = new System.Drawing.Point(6, 30);
            this.dataGridView1.Size = new System.Drawing.Size(560, 450);
            this.Wp_number.DataPropertyName = "Wp_number";
            this.Wp_number.HeaderText = "N°";
            this.Wp_number.ReadOnly = true;
            this.dataGridViewTextBoxColumn2.DataPropertyName = "Wp_Name";
            this.dataGridViewTextBoxColumn2.Visible = false;
            this.dataGridViewTextBoxColumn6.DataPropertyName = "Wp_Name";
            this.dataGridViewTextBoxColumn6.HeaderText = "Waypoint name";
            this.dataGridViewTextBoxColumn8.DataPropertyName = "Wp_Latitude";
            this.dataGridViewTextBoxColumn8.HeaderText = "Latitude";
            this.dataGridViewTextBoxColumn7.DataPropertyName = "Wp_Longitude";
            this.dataGridViewTextBoxColumn7.HeaderText = "Longitude";
            this.tabPageWP.Controls.AddRange(new System.Windows.Forms.Control[] { this.bindingNavigator1, this.dataGridView1, this.WP_readfromdevice_button, this.WP_save_to_device_button, this.WP_erase_WP_from_device_button, this.WP_openfile_button, this.WP_savetofile_button, this.WP_print_button, this.Routes_button, this.Routes_erase_button, this.progressBarWP });
            Place(this.WP_readfromdevice_button, 580, 30, 300, null);
            Place(this.WP_save_to_device_button, 580, 80, 300, null);
            this.WP_save_to_device_button.Click += new System.EventHandler(this.Button_SaveWPtodevice);
            Place(this.WP_erase_WP_from_device_button, 580, 130, 300, null);
            this.WP_erase_WP_from_device_button.Click += new System.EventHandler(this.Button_Erase_WP);
            Place(this.WP_openfile_button, 580, 180, 300, null);
            Place(this.WP_savetofile_button, 580, 230, 300, null);
            this.WP_savetofile_button.Click += new System.EventHandler(this.WP_savetofile_button_Click);
            Place(this.WP_print_button, 580, 280, 300, null);
            Place(this.Routes_button, 580, 330, 300, "See or make routes");
            this.Routes_button.Click += new System.EventHandler(this.Routes_Button_click);
            Place(this.Routes_erase_button, 580, 380, 300, "Erase routes stored in the NS360.Pro");
            this.Routes_erase_button.Click += new System.EventHandler(this.Button_Erase_Route);
            Place(this.progressBarWP, 580, 440, 300, null);
            this.progressBarWP.Visible = false;
            // 
            // GPS data tab
            // 
            this.tabPageGPS.Controls.AddRange(new System.Windows.Forms.Control[] { this.GPS_readdevice_button, this.GPS_erasedevice_button, this.GPS_openfile_button, this.GPS_savetofile_button, this.GPS_print_button, this.GPS_exportgoogle_button, this.Timezone_label, this.timezonecomboBox, this.Altitude_label, this.altitudecomboBox, this.Distance_label, this.distancecomboBox, this.textBoxGPS, this.progressBarGPS });
            Place(this.GPS_readdevice_button, 6, 6, 280, null);
            Place(this.GPS_erasedevice_button, 296, 6, 280, null);
            Place(this.GPS_openfile_button, 586, 6, 90, null);
            Place(this.GPS_savetofile_button, 680, 6, 90, null);
            Place(this.GPS_print_button, 774, 6, 50, null);
            Place(this.GPS_exportgoogle_button, 828, 6, 56, null);
            Place(this.Timezone_label, 6, 48, 100, null);
            Place(this.timezonecomboBox, 110, 44, 80, null);
            this.timezonecomboBox.Items.AddRange(new object[] { "-12", "-11", "-10", "-9h30", "-9", "-8", "-7", "-6", "-5", "-4", "-3h30", "-3", "-2", "-1", "0", "+1", "+2", "+3", "+3h30", "+4", "+4h30", "+5", "+5h30", "+6", "+6h30", "+7", "+8", "+9", "+9h30", "+10", "+10h30", "+11", "+12", "+13", "+14" });
            this.timezonecomboBox.SelectedIndexChanged += new System.EventHandler(this.timezonecomboBox_SelectedIndexChanged);
            Place(this.Altitude_label, 210, 48, 80, null);
            Place(this.altitudecomboBox, 290, 44, 120, null);
            this.altitudecomboBox.Items.AddRange(this.item_altitude_english);
            this.altitudecomboBox.SelectedIndexChanged += new System.EventHandler(this.AltitudecomboBox_SelectedIndexChanged);
            Place(this.Distance_label, 430, 48, 80, null);
            Place(this.distancecomboBox, 510, 44, 140, null);
            this.distancecomboBox.Items.AddRange(this.item_distance_english);
            this.distancecomboBox.SelectedIndexChanged += new System.EventHandler(this.DistancecomboBox_SelectedValueChanged);
            this.textBoxGPS.Multiline = true;
            this.textBoxGPS.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBoxGPS.WordWrap = false;
            this.textBoxGPS.Location = new System.Drawing.Point(6, 80);
            this.textBoxGPS.Size = new System.Drawing.Size(878, 400);
            Place(this.progressBarGPS, 6, 490, 878, null);
            this.progressBarGPS.Visible = false;
            // 
            // Setup tab
            // 
            this.tabPageSetup.AutoScroll = true;
            this.tabPageSetup.Controls.AddRange(new System.Windows.Forms.Control[] { this.labelRoute, this.comboBoxRoute, this.labelMAGVAR, this.comboBoxMagVar, this.labelDEVOffset, this.comboBoxDevOffset, this.labelSLD, this.comboBoxSLDOffset, this.labelTIMExit, this.comboBoxTIMExit, this.labelSLDExit, this.comboBoxSLDExit, this.labelTIMactivateSLD, this.comboBoxlabelTIMactivateSLD, this.labelBarGraph, this.comboBoxBarGraph, this.labelCalib, this.comboBoxCalib, this.labelLoggerGPS, this.comboBoxLoggerGPS, this.comboBoxLoggerGPScondition, this.labelMAGGPS_Head, this.comboBoxMAGGPS_Head, this.label1, this.labelBluetoothLive, this.comboBoxBluetooth, this.groupBoxWP, this.buttonsetuploadfromdevice, this.buttonsetupsavetodevice, this.progressBarSetup });
            Place(this.labelRoute, 6, 10, 330, null);
            Place(this.comboBoxRoute, 340, 6, 200, null);
            Place(this.labelMAGVAR, 6, 40, 330, null);
            Place(this.comboBoxMagVar, 340, 36, 200, null);
            Place(this.labelDEVOffset, 6, 70, 330, null);
            Place(this.comboBoxDevOffset, 340, 66, 200, null);
            Place(this.labelSLD, 6, 100, 330, null);
            Place(this.comboBoxSLDOffset, 340, 96, 200, null);
            Place(this.labelTIMExit, 6, 130, 330, null);
            Place(this.comboBoxTIMExit, 340, 126, 200, null);
            Place(this.labelSLDExit, 6, 160, 330, null);
            Place(this.comboBoxSLDExit, 340, 156, 200, null);
            Place(this.labelTIMactivateSLD, 6, 190, 330, null);
            Place(this.comboBoxlabelTIMactivateSLD, 340, 186, 200, null);
            Place(this.labelBarGraph, 6, 220, 330, null);
            Place(this.comboBoxBarGraph, 340, 216, 200, null);
            Place(this.labelCalib, 6, 250, 330, null);
            Place(this.comboBoxCalib, 340, 246, 540, null);
            Place(this.labelLoggerGPS, 6, 280, 330, null);
            Place(this.comboBoxLoggerGPS, 340, 276, 100, null);
            Place(this.comboBoxLoggerGPScondition, 450, 276, 430, null);
            Place(this.labelMAGGPS_Head, 6, 310, 330, null);
            Place(this.comboBoxMAGGPS_Head, 340, 306, 200, null);
            Place(this.label1, 6, 340, 330, null);
            Place(this.labelBluetoothLive, 6, 364, 874, null);
            Place(this.comboBoxBluetooth, 340, 336, 540, null);
            this.groupBoxWP.Location = new System.Drawing.Point(560, 6);
            this.groupBoxWP.Size = new System.Drawing.Size(320, 150);
            this.groupBoxWP.Controls.AddRange(new System.Windows.Forms.Control[] { this.labelHeading, this.comboBoxWPheading, this.labelDiffHeading, this.comboBoxWPDiffheading, this.labelSpeed, this.comboBoxWPspeed, this.labelDistance, this.comboBoxWPdistance });
            Place(this.labelHeading, 10, 26, 150, null);
            Place(this.comboBoxWPheading, 170, 22, 140, null);
            Place(this.labelDiffHeading, 10, 56, 150, null);
            Place(this.comboBoxWPDiffheading, 170, 52, 140, null);
            Place(this.labelSpeed, 10, 86, 150, null);
            Place(this.comboBoxWPspeed, 170, 82, 140, null);
            Place(this.labelDistance, 10, 116, 150, null);
            Place(this.comboBoxWPdistance, 170, 112, 140, null);
            Place(this.buttonsetuploadfromdevice, 6, 400, 300, null);
            this.buttonsetuploadfromdevice.Click += new System.EventHandler(this.setuploadfromdevice);
            Place(this.buttonsetupsavetodevice, 320, 400, 300, null);
            this.buttonsetupsavetodevice.Click += new System.EventHandler(this.setupsavetodevice);
            Place(this.progressBarSetup, 6, 450, 614, null);
            this.progressBarSetup.Visible = false;
            // 
            // Device upgrade tab
            // 
            this.tabPageUpgrade.Controls.AddRange(new System.Windows.Forms.Control[] { this.Device_upgrade_label3, this.Device_upgrade_label4, this.button13 });
            Place(this.Device_upgrade_label3, 20, 20, 300, null);
            Place(this.Device_upgrade_label4, 20, 50, 300, "Disconnected");
            Place(this.button13, 20, 90, 400, null);
            // 
            // About & registration tab
            // 
            this.tabPageAbout.Controls.AddRange(new System.Windows.Forms.Control[] { this.label5, this.label6, this.button4, this.linkLabel1 });
            Place(this.label5, 20, 20, 400, "Wireless manager");
            Place(this.label6, 20, 20, 400, "Gestionnaire sans fil");
            Place(this.button4, 20, 60, 300, null);
            Place(this.linkLabel1, 20, 110, 300, null);
            // 
            // Main
            // 
            this.ClientSize = new System.Drawing.Size(900, 620);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.panelStatus);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "Main";
            this.Text = "Wireless manager";
            this.Load += new System.EventHandler(this.Startup);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Close_application);
            ((System.ComponentModel.ISupportInitialize)(this.WPBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingNavigator1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxdeviceID)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRFsignal)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Sets a control's position, width and, when given, its text; combo boxes take their
        /// items from the list only.
        /// </summary>
        private static void Place(System.Windows.Forms.Control control, int x, int y, int width, string text)
        {
            control.Location = new System.Drawing.Point(x, y);
            control.Size = new System.Drawing.Size(width, control is System.Windows.Forms.Button ? 36 : control is System.Windows.Forms.PictureBox ? 32 : 22);
            if (text != null)
                control.Text = text;
            if (control is System.Windows.Forms.ComboBox)
                ((System.Windows.Forms.ComboBox)control).DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        }

        #endregion

        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.BindingSource WPBindingSource;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem languageToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem francaisToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem englishToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tabPageWP;
        private System.Windows.Forms.TabPage tabPageGPS;
        private System.Windows.Forms.TabPage tabPageSetup;
        private System.Windows.Forms.TabPage tabPageUpgrade;
        private System.Windows.Forms.TabPage tabPageAbout;
        private System.Windows.Forms.Panel panelStatus;
        private System.Windows.Forms.Label labelUSB_connectivity;
        private System.Windows.Forms.PictureBox pictureBoxdeviceID;
        private System.Windows.Forms.PictureBox pictureBoxRFsignal;
        private System.Windows.Forms.Button button_RF_Tune;
        private System.Windows.Forms.BindingNavigator bindingNavigator1;
        private System.Windows.Forms.ToolStripButton bindingNavigatorAddNewItem;
        private System.Windows.Forms.ToolStripButton bindingNavigatorDeleteItem;
        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.DataGridViewTextBoxColumn Wp_number;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn6;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn8;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn7;
        private System.Windows.Forms.Button WP_readfromdevice_button;
        private System.Windows.Forms.Button WP_save_to_device_button;
        private System.Windows.Forms.Button WP_erase_WP_from_device_button;
        private System.Windows.Forms.Button WP_openfile_button;
        private System.Windows.Forms.Button WP_savetofile_button;
        private System.Windows.Forms.Button WP_print_button;
        private System.Windows.Forms.Button Routes_button;
        private System.Windows.Forms.Button Routes_erase_button;
        private System.Windows.Forms.ProgressBar progressBarWP;
        private System.Windows.Forms.Button GPS_readdevice_button;
        private System.Windows.Forms.Button GPS_erasedevice_button;
        private System.Windows.Forms.Button GPS_openfile_button;
        private System.Windows.Forms.Button GPS_savetofile_button;
        private System.Windows.Forms.Button GPS_print_button;
        private System.Windows.Forms.Button GPS_exportgoogle_button;
        private System.Windows.Forms.Label Timezone_label;
        private System.Windows.Forms.Label Altitude_label;
        private System.Windows.Forms.Label Distance_label;
        private System.Windows.Forms.ComboBox timezonecomboBox;
        private System.Windows.Forms.ComboBox altitudecomboBox;
        private System.Windows.Forms.ComboBox distancecomboBox;
        private System.Windows.Forms.TextBox textBoxGPS;
        private System.Windows.Forms.ProgressBar progressBarGPS;
        private System.Windows.Forms.Label labelRoute;
        private System.Windows.Forms.ComboBox comboBoxRoute;
        private System.Windows.Forms.Label labelMAGVAR;
        private System.Windows.Forms.ComboBox comboBoxMagVar;
        private System.Windows.Forms.Label labelDEVOffset;
        private System.Windows.Forms.ComboBox comboBoxDevOffset;
        private System.Windows.Forms.Label labelSLD;
        private System.Windows.Forms.ComboBox comboBoxSLDOffset;
        private System.Windows.Forms.Label labelTIMExit;
        private System.Windows.Forms.ComboBox comboBoxTIMExit;
        private System.Windows.Forms.Label labelSLDExit;
        private System.Windows.Forms.ComboBox comboBoxSLDExit;
        private System.Windows.Forms.Label labelTIMactivateSLD;
        private System.Windows.Forms.ComboBox comboBoxlabelTIMactivateSLD;
        private System.Windows.Forms.Label labelBarGraph;
        private System.Windows.Forms.ComboBox comboBoxBarGraph;
        private System.Windows.Forms.Label labelCalib;
        private System.Windows.Forms.ComboBox comboBoxCalib;
        private System.Windows.Forms.Label labelLoggerGPS;
        private System.Windows.Forms.ComboBox comboBoxLoggerGPS;
        private System.Windows.Forms.ComboBox comboBoxLoggerGPScondition;
        private System.Windows.Forms.Label labelMAGGPS_Head;
        private System.Windows.Forms.ComboBox comboBoxMAGGPS_Head;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label labelBluetoothLive;
        private System.Windows.Forms.ComboBox comboBoxBluetooth;
        private System.Windows.Forms.GroupBox groupBoxWP;
        private System.Windows.Forms.Label labelHeading;
        private System.Windows.Forms.ComboBox comboBoxWPheading;
        private System.Windows.Forms.Label labelDiffHeading;
        private System.Windows.Forms.ComboBox comboBoxWPDiffheading;
        private System.Windows.Forms.Label labelSpeed;
        private System.Windows.Forms.ComboBox comboBoxWPspeed;
        private System.Windows.Forms.Label labelDistance;
        private System.Windows.Forms.ComboBox comboBoxWPdistance;
        private System.Windows.Forms.Button buttonsetuploadfromdevice;
        private System.Windows.Forms.Button buttonsetupsavetodevice;
        private System.Windows.Forms.ProgressBar progressBarSetup;
        private System.Windows.Forms.Label Device_upgrade_label3;
        private System.Windows.Forms.Label Device_upgrade_label4;
        private System.Windows.Forms.Button button13;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Button button4;
        private System.Windows.Forms.LinkLabel linkLabel1;
    }
}
