/*
 * Lets the user save a picture of the Gantt control held in GlobalProperties.ganttTaskCtrl. The
 * control is drawn into a bitmap of its own size and saved under the typed file name in the format
 * picked in the combo box. The form closes only when saving succeeds.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace GanttForOutlook
{
    /// <summary>Create image: saves a picture of the schedule to a file as PNG, JPEG or BMP.</summary>
    public class CreateImageForm : Form
    {
        private Label lblFileName;
        private TextBox txtFileName;
        private Button btnBrowse;
        private Label lblFormat;
        private ComboBox cboFormat;
        private Button btnCreate;
        private Button btnCancel;

        public CreateImageForm()
        {
            InitializeComponent();

            // Starts on PNG so that SelectedFormat and the save dialog's filter agree from the
            // start.
            this.cboFormat.SelectedIndex = 0;
        }

        private void InitializeComponent()
        {
            this.lblFileName = new System.Windows.Forms.Label();
            this.txtFileName = new System.Windows.Forms.TextBox();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.lblFormat = new System.Windows.Forms.Label();
            this.cboFormat = new System.Windows.Forms.ComboBox();
            this.btnCreate = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblFileName
            // 
            this.lblFileName.Location = new System.Drawing.Point(12, 15);
            this.lblFileName.Name = "lblFileName";
            this.lblFileName.Size = new System.Drawing.Size(70, 20);
            this.lblFileName.Text = "File name:";
            // 
            // txtFileName
            // 
            this.txtFileName.Location = new System.Drawing.Point(85, 12);
            this.txtFileName.Name = "txtFileName";
            this.txtFileName.Size = new System.Drawing.Size(240, 20);
            // 
            // btnBrowse
            // 
            this.btnBrowse.Location = new System.Drawing.Point(331, 10);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(75, 25);
            this.btnBrowse.Text = "Browse...";
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // lblFormat
            // 
            this.lblFormat.Location = new System.Drawing.Point(12, 45);
            this.lblFormat.Name = "lblFormat";
            this.lblFormat.Size = new System.Drawing.Size(70, 20);
            this.lblFormat.Text = "Format:";
            // 
            // cboFormat
            // 
            this.cboFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboFormat.Items.AddRange(new object[] {
            "PNG",
            "JPEG",
            "BMP"});
            this.cboFormat.Location = new System.Drawing.Point(85, 42);
            this.cboFormat.Name = "cboFormat";
            this.cboFormat.Size = new System.Drawing.Size(100, 21);
            // 
            // btnCreate
            // 
            this.btnCreate.Location = new System.Drawing.Point(230, 78);
            this.btnCreate.Name = "btnCreate";
            this.btnCreate.Size = new System.Drawing.Size(85, 25);
            this.btnCreate.Text = "Create";
            this.btnCreate.Click += new System.EventHandler(this.btnCreate_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(321, 78);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(85, 25);
            this.btnCancel.Text = "Cancel";
            // 
            // CreateImageForm
            // 
            this.AcceptButton = this.btnCreate;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(418, 115);
            this.Controls.Add(this.lblFileName);
            this.Controls.Add(this.txtFileName);
            this.Controls.Add(this.btnBrowse);
            this.Controls.Add(this.lblFormat);
            this.Controls.Add(this.cboFormat);
            this.Controls.Add(this.btnCreate);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CreateImageForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Create image";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private ImageFormat SelectedFormat()
        {
            // Index 0 or no selection gives PNG, 1 gives JPEG and 2 gives BMP, the order of the
            // combo box items.
            switch (this.cboFormat.SelectedIndex)
            {
                case 1: return ImageFormat.Jpeg;
                case 2: return ImageFormat.Bmp;
                default: return ImageFormat.Png;
            }
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "PNG image (*.png)|*.png|JPEG image (*.jpg)|*.jpg|Bitmap (*.bmp)|*.bmp";
            // FilterIndex counts from 1 and the filters are in combo order, so JPEG at index 1
            // selects filter 2.
            dialog.FilterIndex = this.cboFormat.SelectedIndex + 1;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                this.txtFileName.Text = dialog.FileName;
                // A filter picked in the dialog sets the format. The file's extension itself is
                // never checked.
                this.cboFormat.SelectedIndex = dialog.FilterIndex - 1;
            }
            dialog.Dispose();
        }

        private void btnCreate_Click(object sender, EventArgs e)
        {
            if (this.txtFileName.Text.Trim().Length == 0)
            {
                MessageBox.Show("Please enter a file name.", "Create image", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            try
            {
                Control schedule = GlobalProperties.ganttTaskCtrl;
                using (Bitmap image = new Bitmap(schedule.Width, schedule.Height))
                {
                    schedule.DrawToBitmap(image, new Rectangle(0, 0, schedule.Width, schedule.Height));
                    // The name is trimmed. An error such as a bad path goes to the catch below and
                    // leaves the form open.
                    image.Save(this.txtFileName.Text.Trim(), SelectedFormat());
                }
                this.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Create image");
            }
        }
    }
}
