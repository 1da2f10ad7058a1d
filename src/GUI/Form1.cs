/*
 * Shows the laps held by a Model and passes the toolbar's jobs to it. The constructor registers
 * the window as an observer, and update redraws the grid, the three text fields and the title from
 * the model. Every job goes through runJob, which turns the model's expected failures into a
 * message box. Open, Download and closing the window first ask canDropData, so unsaved laps are
 * only dropped after the user agrees or after they have been saved. Edits in the text fields go
 * back to the model through modifyDataRecords, except while update is filling them.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace PELVONIX.GUI
{
    /// <summary>
    /// The main window, the view of the model: it shows the laps of the model's DataRecords with
    /// their motorcycle, driver and notes, and hands the toolbar's jobs to the model.
    /// </summary>
    public class Form1 : Form, Observer
    {
        /// <summary>
        /// Used by both the open and the save dialog, so each lists only .pelvonix files.
        /// </summary>
        private const string fileFilter = "PELVONIX laps (*.pelvonix)|*.pelvonix";
        private Model.Model model;
        /// <summary>
        /// Set while the fields are filled from the model, so that filling them is no edit.
        /// </summary>
        private bool fillingFields;
        private System.ComponentModel.IContainer components;
        private ToolStrip toolStrip;
        private ToolStripButton openBtn;
        private ToolStripButton downloadBtn;
        private ToolStripButton saveBtn;
        private ToolStripButton exitBtn;
        private Label motorcycleLabel;
        private TextBox motorcycleTextBox;
        private Label driverLabel;
        private TextBox driverTextBox;
        private Label notesLabel;
        private TextBox notesTextBox;
        private DataGridView lapsGridView;

        /// <summary>
        /// InitializeComponent must run first, because update writes to the controls it creates.
        /// The direct update call puts the window into its empty state: fields disabled and a plain
        /// title.
        /// </summary>
        public Form1()
        {
            InitializeComponent();
            model = new Model.Model();
            model.AddObserver(this);
            update(model);
        }

        /// <summary>
        /// A lap file that the window shows once it opens, or null.
        /// </summary>
        public string SelectedFile { get; set; }

        /// <summary>
        /// The grid and fields are rebuilt only when the model has no data or reports a changed
        /// source. Otherwise they are left as they are, and only the enabled state and the title
        /// are refreshed.
        /// </summary>
        public void update(Object o)
        {
            Model.Model m = (Model.Model)o;
            // Setting Text below raises TextChanged, and this flag keeps those events from being
            // sent back to the model as edits.
            fillingFields = true;
            if (!m.isDataSetted())
            {
                lapsGridView.Columns.Clear();
                motorcycleTextBox.Text = driverTextBox.Text = notesTextBox.Text = "";
            }
            else if (m.isSourceChanged())
            {
                Model.DataRecords dr = m.getDataRecords();
                // Clearing first stops the previous source's columns from staying next to the new
                // ones.
                lapsGridView.Columns.Clear();
                foreach (string name in dr.getFieldsNames())
                    lapsGridView.Columns.Add(name, name);
                // Each row's strings fill the cells in column order, as one cell per array
                // element.
                foreach (List<string> row in dr.getSData())
                    lapsGridView.Rows.Add(row.ToArray());
                // Index 0 is the motorcycle, 1 the driver and 2 the notes, the same order
                // textualData_TextChanged uses to build the list.
                List<string> texts = dr.getTextualData();
                motorcycleTextBox.Text = texts[0];
                driverTextBox.Text = texts[1];
                notesTextBox.Text = texts[2];
            }
            fillingFields = false;
            motorcycleTextBox.Enabled = driverTextBox.Enabled = notesTextBox.Enabled = m.isDataSetted();
            // For example, an edited file gives the title "PELVONIX - <source name> (not saved)".
            Text = "PELVONIX";
            if (m.isDataSetted())
                Text += " - " + m.getSourceName() + (m.isDataSaved() ? "" : " (not saved)");
        }

        /// <summary>
        /// Runs one of the model's jobs. A failure it can explain is shown and gives false; if the
        /// model then holds no laps, the window shows none either.
        /// </summary>
        private bool runJob(MethodInvoker job)
        {
            // Any other exception type is not caught here and passes on to the caller.
            try
            {
                job();
                return true;
            }
            catch (Exception e) when (e is ApplicationException || e is IOException || e is FormatException)
            {
                MessageBox.Show(this, e.Message, "PELVONIX", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // If the failed job left the model without laps, unsetData is called on it.
                if (!model.isDataSetted())
                    model.unsetData();
                return false;
            }
        }

        private void openFile(string fileName)
        {
            // The type and version strings are the same ones saveData writes, so the window opens
            // the files it saves. The result is ignored because runJob has already shown any
            // failure.
            runJob(delegate { model.getDataFromPersistenceSource(fileName, "PELVONIX1", "0.2"); });
        }

        /// <summary>
        /// Returns false when nothing was saved.
        /// </summary>
        private bool saveData()
        {
            if (!model.isDataSetted())
            {
                MessageBox.Show(this, "There are no laps to save.", "PELVONIX");
                return false;
            }
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = fileFilter;
            // The name of the current source, without its folder, is offered as the default file
            // name.
            dialog.FileName = Path.GetFileName(model.getSourceName());
            // Short-circuit: a cancelled dialog returns false without saving, and a failed save
            // also returns false, so canDropData keeps the laps.
            return dialog.ShowDialog(this) == DialogResult.OK
                && runJob(delegate { model.saveDataToFile(dialog.FileName, "PELVONIX1", "0.2"); });
        }

        /// <summary>
        /// Asks before laps that are not saved are dropped; returns false when the user stops.
        /// </summary>
        private bool canDropData()
        {
            if (!model.isDataSetted() || model.isDataSaved())
                return true;
            switch (MessageBox.Show(this, "The laps are not saved. Save them?", "PELVONIX",
                MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
            {
                case DialogResult.Yes:
                    // The data may only be dropped if saving actually succeeded. Cancelling the
                    // save dialog therefore stops the whole action.
                    return saveData();
                case DialogResult.No:
                    return true;
                default:
                    // Cancel, or closing the question box, keeps the laps and stops the action.
                    return false;
            }
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            // Load runs when the form is first shown, so SelectedFile has to be set before Show to
            // have any effect.
            if (SelectedFile != null)
                openFile(SelectedFile);
        }

        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            e.Cancel = !canDropData();
        }

        private void openBtn_Click(object sender, EventArgs e)
        {
            if (!canDropData())
                return;
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = fileFilter;
            if (dialog.ShowDialog(this) == DialogResult.OK)
                openFile(dialog.FileName);
        }

        private void downloadBtn_Click(object sender, EventArgs e)
        {
            List<string> devices = null;
            // The question about unsaved laps comes before the unit list is read. The lambda fills
            // devices only when the list call succeeds, and a failure ends the click here.
            if (!canDropData() || !runJob(delegate { devices = model.getDevList(); }))
                return;
            DeviceSelectionForm selection = new DeviceSelectionForm();
            selection.setData(devices);
            if (selection.ShowDialog(this) != DialogResult.OK)
                return;
            // A negative index means no unit was picked. Otherwise it is used on getDevListSN, so
            // that list must be in the same order as getDevList.
            int index = selection.selectedDeviceIndx;
            if (index < 0)
            {
                MessageBox.Show(this, "No unit was picked.", "PELVONIX");
                return;
            }
            runJob(delegate
            {
                try
                {
                    model.connectToDevice(model.getDevListSN()[index]);
                    model.getDataFromDevice();
                }
                finally
                {
                    // Disconnecting in finally happens even when the read throws. The exception
                    // then still reaches runJob and is shown there.
                    model.disconnectDevice();
                }
            });
        }

        private void saveBtn_Click(object sender, EventArgs e)
        {
            saveData();
        }

        private void exitBtn_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Any edit hands all three fields to the model; notes keep their line breaks as \r\n.
        /// </summary>
        private void textualData_TextChanged(object sender, EventArgs e)
        {
            if (fillingFields)
                return;
            List<string> texts = new List<string>();
            texts.Add(motorcycleTextBox.Text);
            texts.Add(driverTextBox.Text);
            // All three fields are sent on every edit, in the order update reads them back.
            texts.Add(String.Join("\r\n", notesTextBox.Lines));
            model.modifyDataRecords(texts);
        }

        #region Codice generato da Progettazione Windows Form

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls and attaches every event handler, including the three TextChanged
        /// handlers that share textualData_TextChanged.
        /// </summary>
        private void InitializeComponent()
        {
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.openBtn = new System.Windows.Forms.ToolStripButton();
            this.downloadBtn = new System.Windows.Forms.ToolStripButton();
            this.saveBtn = new System.Windows.Forms.ToolStripButton();
            this.exitBtn = new System.Windows.Forms.ToolStripButton();
            this.motorcycleLabel = new System.Windows.Forms.Label();
            this.motorcycleTextBox = new System.Windows.Forms.TextBox();
            this.driverLabel = new System.Windows.Forms.Label();
            this.driverTextBox = new System.Windows.Forms.TextBox();
            this.notesLabel = new System.Windows.Forms.Label();
            this.notesTextBox = new System.Windows.Forms.TextBox();
            this.lapsGridView = new System.Windows.Forms.DataGridView();
            this.toolStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lapsGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // toolStrip
            // 
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openBtn,
            this.downloadBtn,
            this.saveBtn,
            this.exitBtn});
            this.toolStrip.Location = new System.Drawing.Point(0, 0);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Size = new System.Drawing.Size(784, 25);
            this.toolStrip.TabIndex = 0;
            // 
            // openBtn
            // 
            this.openBtn.Image = global::PELVONIX.Properties.Resources.apri;
            this.openBtn.Name = "openBtn";
            this.openBtn.Text = "Open";
            this.openBtn.Click += new System.EventHandler(this.openBtn_Click);
            // 
            // downloadBtn
            // 
            this.downloadBtn.Image = global::PELVONIX.Properties.Resources.Drive;
            this.downloadBtn.Name = "downloadBtn";
            this.downloadBtn.Text = "Download";
            this.downloadBtn.Click += new System.EventHandler(this.downloadBtn_Click);
            // 
            // saveBtn
            // 
            this.saveBtn.Image = global::PELVONIX.Properties.Resources.floppy;
            this.saveBtn.Name = "saveBtn";
            this.saveBtn.Text = "Save";
            this.saveBtn.Click += new System.EventHandler(this.saveBtn_Click);
            // 
            // exitBtn
            // 
            this.exitBtn.Image = global::PELVONIX.Properties.Resources.exit;
            this.exitBtn.Name = "exitBtn";
            this.exitBtn.Text = "Exit";
            this.exitBtn.Click += new System.EventHandler(this.exitBtn_Click);
            // 
            // motorcycleLabel
            // 
            this.motorcycleLabel.Location = new System.Drawing.Point(8, 33);
            this.motorcycleLabel.Name = "motorcycleLabel";
            this.motorcycleLabel.Size = new System.Drawing.Size(70, 20);
            this.motorcycleLabel.Text = "Motorcycle";
            // 
            // motorcycleTextBox
            // 
            this.motorcycleTextBox.Location = new System.Drawing.Point(80, 30);
            this.motorcycleTextBox.Name = "motorcycleTextBox";
            this.motorcycleTextBox.Size = new System.Drawing.Size(220, 20);
            this.motorcycleTextBox.TabIndex = 1;
            this.motorcycleTextBox.TextChanged += new System.EventHandler(this.textualData_TextChanged);
            // 
            // driverLabel
            // 
            this.driverLabel.Location = new System.Drawing.Point(8, 59);
            this.driverLabel.Name = "driverLabel";
            this.driverLabel.Size = new System.Drawing.Size(70, 20);
            this.driverLabel.Text = "Driver";
            // 
            // driverTextBox
            // 
            this.driverTextBox.Location = new System.Drawing.Point(80, 56);
            this.driverTextBox.Name = "driverTextBox";
            this.driverTextBox.Size = new System.Drawing.Size(220, 20);
            this.driverTextBox.TabIndex = 2;
            this.driverTextBox.TextChanged += new System.EventHandler(this.textualData_TextChanged);
            // 
            // notesLabel
            // 
            this.notesLabel.Location = new System.Drawing.Point(316, 33);
            this.notesLabel.Name = "notesLabel";
            this.notesLabel.Size = new System.Drawing.Size(50, 20);
            this.notesLabel.Text = "Notes";
            // 
            // notesTextBox
            // 
            this.notesTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.notesTextBox.Location = new System.Drawing.Point(368, 30);
            this.notesTextBox.Multiline = true;
            this.notesTextBox.Name = "notesTextBox";
            this.notesTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.notesTextBox.Size = new System.Drawing.Size(408, 46);
            this.notesTextBox.TabIndex = 3;
            this.notesTextBox.TextChanged += new System.EventHandler(this.textualData_TextChanged);
            // 
            // lapsGridView
            // 
            this.lapsGridView.AllowUserToAddRows = false;
            this.lapsGridView.AllowUserToDeleteRows = false;
            this.lapsGridView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lapsGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.lapsGridView.Location = new System.Drawing.Point(0, 84);
            this.lapsGridView.Name = "lapsGridView";
            this.lapsGridView.ReadOnly = true;
            this.lapsGridView.RowHeadersVisible = false;
            this.lapsGridView.Size = new System.Drawing.Size(784, 378);
            this.lapsGridView.TabIndex = 4;
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(784, 462);
            this.Controls.Add(this.lapsGridView);
            this.Controls.Add(this.notesTextBox);
            this.Controls.Add(this.notesLabel);
            this.Controls.Add(this.driverTextBox);
            this.Controls.Add(this.driverLabel);
            this.Controls.Add(this.motorcycleTextBox);
            this.Controls.Add(this.motorcycleLabel);
            this.Controls.Add(this.toolStrip);
            this.Name = "Form1";
            this.Text = "PELVONIX";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lapsGridView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
