/*
 * Edits the add-in options: the constructor copies GlobalProperties into the controls and lists
 * the task columns with their visibility, and OK copies every control back, encodes the column
 * checks as a string and calls Utilities.SetRegistrySettings. Cancel only closes the dialog,
 * leaving GlobalProperties as it was. Most controls are built by small helpers that also add them
 * to the form.
 */
using System;
using System.Windows.Forms;

namespace GanttForOutlook
{
    /// <summary>Edits the options; OK saves them in the registry, Cancel changes nothing.</summary>
    public class OptionsForm : Form
    {
        private CheckBox chkDisplayWeekTimeline;
        private CheckBox chkDisplayWeekendColor;
        private CheckBox chkBoldTaskOwner;
        private CheckBox chkSummaryLines;
        private CheckBox chkShowCompletedTasks;
        private CheckBox chkShowDateRangeSelector;
        private CheckBox chkActivateTaskFolders;
        private Label lblPrintTitle;
        private TextBox txtPrintTitle;
        private Label lblPrintSubTitle;
        private TextBox txtPrintSubTitle;
        private Label lblColumns;
        private CheckedListBox lstColumns;
        private Label lblActualWorkFormat;
        private ComboBox cboActualWorkFormat;
        private Label lblTotalWorkFormat;
        private ComboBox cboTotalWorkFormat;
        private Button btnOK;
        private Button btnCancel;

        public OptionsForm()
        {
            InitializeComponent();

            this.chkDisplayWeekTimeline.Checked = GlobalProperties.Option_DisplayWeekTimeline;
            this.chkDisplayWeekendColor.Checked = GlobalProperties.Option_DisplayWeekendColor;
            this.chkBoldTaskOwner.Checked = GlobalProperties.Option_BoldTaskOwner;
            this.chkSummaryLines.Checked = GlobalProperties.Option_SummaryLines;
            this.chkShowCompletedTasks.Checked = GlobalProperties.ShowCompletedTasks;
            this.chkShowDateRangeSelector.Checked = GlobalProperties.Option_ShowDateRangeSelector;
            this.chkActivateTaskFolders.Checked = GlobalProperties.ActivateTaskFolders;
            this.txtPrintTitle.Text = GlobalProperties.Option_PrintTitle;
            this.txtPrintSubTitle.Text = GlobalProperties.Option_PrintSubTitle;
            // SelectedIndex must be -1 to 2, matching the three items NewWorkFormatComboBox adds;
            // any other stored value throws here.
            this.cboActualWorkFormat.SelectedIndex = GlobalProperties.Option_ActualWorkFormat;
            this.cboTotalWorkFormat.SelectedIndex = GlobalProperties.Option_TotalWorkFormat;

            // The two arrays are read by the same index, so the status array must be at least as
            // long as the field array.
            Array fields = Utilities.GetTaskFields();
            Array isVisible = Utilities.GetTaskFieldStatus();
            for (int i = 0; i < fields.Length; i++)
            {
                // A column counts as visible when its status text contains "1", which matches both
                // "1" and the "-1" written on OK.
                this.lstColumns.Items.Add(fields.GetValue(i).ToString(), isVisible.GetValue(i).ToString().Contains("1"));
            }
        }

        /// <summary>
        /// Each helper adds its control to Controls, so InitializeComponent must not add these
        /// again.
        /// </summary>
        private CheckBox NewCheckBox(string name, string text, int top)
        {
            CheckBox chk = new CheckBox();
            chk.Location = new System.Drawing.Point(12, top);
            chk.Name = name;
            chk.Size = new System.Drawing.Size(230, 22);
            chk.Text = text;
            this.Controls.Add(chk);
            return chk;
        }

        private Label NewLabel(string name, string text, int left, int top)
        {
            Label lbl = new Label();
            lbl.Location = new System.Drawing.Point(left, top);
            lbl.Name = name;
            lbl.Size = new System.Drawing.Size(120, 20);
            lbl.Text = text;
            this.Controls.Add(lbl);
            return lbl;
        }

        private ComboBox NewWorkFormatComboBox(string name, int top)
        {
            ComboBox cbo = new ComboBox();
            cbo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // Item order fixes the stored number: 0 hours, 1 days, 2 weeks.
            cbo.Items.AddRange(new object[] { "Hours", "Days", "Weeks" });
            cbo.Location = new System.Drawing.Point(380, top);
            cbo.Name = name;
            cbo.Size = new System.Drawing.Size(120, 21);
            this.Controls.Add(cbo);
            return cbo;
        }

        /// <summary>
        /// Check boxes sit 24 pixels apart from top 12; the right-hand column starts at x 260 and
        /// the combo boxes at x 380.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.chkDisplayWeekTimeline = NewCheckBox("chkDisplayWeekTimeline", "Display week timeline", 12);
            this.chkDisplayWeekendColor = NewCheckBox("chkDisplayWeekendColor", "Display weekend colour", 36);
            this.chkBoldTaskOwner = NewCheckBox("chkBoldTaskOwner", "Group names in bold", 60);
            this.chkSummaryLines = NewCheckBox("chkSummaryLines", "Summary lines", 84);
            this.chkShowCompletedTasks = NewCheckBox("chkShowCompletedTasks", "Show completed tasks", 108);
            this.chkShowDateRangeSelector = NewCheckBox("chkShowDateRangeSelector", "Show date range selector", 132);
            this.chkActivateTaskFolders = NewCheckBox("chkActivateTaskFolders", "Gantt view for task folders", 156);
            this.lblPrintTitle = NewLabel("lblPrintTitle", "Print title:", 12, 192);
            this.txtPrintTitle = new System.Windows.Forms.TextBox();
            this.txtPrintTitle.Location = new System.Drawing.Point(12, 212);
            this.txtPrintTitle.Name = "txtPrintTitle";
            this.txtPrintTitle.Size = new System.Drawing.Size(230, 20);
            this.Controls.Add(this.txtPrintTitle);
            this.lblPrintSubTitle = NewLabel("lblPrintSubTitle", "Print subtitle:", 12, 240);
            this.txtPrintSubTitle = new System.Windows.Forms.TextBox();
            this.txtPrintSubTitle.Location = new System.Drawing.Point(12, 260);
            this.txtPrintSubTitle.Name = "txtPrintSubTitle";
            this.txtPrintSubTitle.Size = new System.Drawing.Size(230, 20);
            this.Controls.Add(this.txtPrintSubTitle);
            this.lblColumns = NewLabel("lblColumns", "Task columns:", 260, 12);
            this.lstColumns = new System.Windows.Forms.CheckedListBox();
            this.lstColumns.CheckOnClick = true;
            this.lstColumns.Location = new System.Drawing.Point(260, 32);
            this.lstColumns.Name = "lstColumns";
            this.lstColumns.Size = new System.Drawing.Size(240, 150);
            this.Controls.Add(this.lstColumns);
            this.lblActualWorkFormat = NewLabel("lblActualWorkFormat", "Actual work in:", 260, 195);
            this.cboActualWorkFormat = NewWorkFormatComboBox("cboActualWorkFormat", 192);
            this.lblTotalWorkFormat = NewLabel("lblTotalWorkFormat", "Total work in:", 260, 225);
            this.cboTotalWorkFormat = NewWorkFormatComboBox("cboTotalWorkFormat", 222);
            // 
            // btnOK
            // 
            this.btnOK = new System.Windows.Forms.Button();
            this.btnOK.Location = new System.Drawing.Point(324, 296);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(85, 25);
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            this.Controls.Add(this.btnOK);
            // 
            // btnCancel
            // 
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(415, 296);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(85, 25);
            this.btnCancel.Text = "Cancel";
            this.Controls.Add(this.btnCancel);
            // 
            // OptionsForm
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(512, 333);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OptionsForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Options";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            GlobalProperties.Option_DisplayWeekTimeline = this.chkDisplayWeekTimeline.Checked;
            GlobalProperties.Option_DisplayWeekendColor = this.chkDisplayWeekendColor.Checked;
            GlobalProperties.Option_BoldTaskOwner = this.chkBoldTaskOwner.Checked;
            GlobalProperties.Option_SummaryLines = this.chkSummaryLines.Checked;
            GlobalProperties.ShowCompletedTasks = this.chkShowCompletedTasks.Checked;
            GlobalProperties.Option_ShowDateRangeSelector = this.chkShowDateRangeSelector.Checked;
            GlobalProperties.ActivateTaskFolders = this.chkActivateTaskFolders.Checked;
            GlobalProperties.Option_PrintTitle = this.txtPrintTitle.Text;
            GlobalProperties.Option_PrintSubTitle = this.txtPrintSubTitle.Text;
            // A combo box with nothing selected stores -1.
            GlobalProperties.Option_ActualWorkFormat = this.cboActualWorkFormat.SelectedIndex;
            GlobalProperties.Option_TotalWorkFormat = this.cboTotalWorkFormat.SelectedIndex;

            // Columns are encoded in list order: checked, unchecked, checked gives "-1;0;-1", with
            // no ';' before the first entry; an empty list gives an empty string.
            string selected = "";
            for (int i = 0; i < this.lstColumns.Items.Count; i++)
            {
                selected += (i == 0 ? "" : ";") + (this.lstColumns.GetItemChecked(i) ? "-1" : "0");
            }
            GlobalProperties.TaskColumnsSelected = selected;

            // SetRegistrySettings takes no arguments, so every GlobalProperties value above is set
            // before it runs.
            Utilities.SetRegistrySettings();
            // Setting DialogResult OK lets a ShowDialog caller tell a save from a cancel.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
