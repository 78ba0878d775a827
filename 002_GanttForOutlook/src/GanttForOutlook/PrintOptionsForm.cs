/*
 * Lets the user set the printout's title and subtitle, prefilled from the saved options, then
 * print or preview the shared Gantt control; the typed titles go only to the control, not back to
 * the options.
 */
using System;
using System.Windows.Forms;

namespace GanttForOutlook
{
    /// <summary>Print button: title and subtitle of the printout, then print or preview the chart.</summary>
    public class PrintOptionsForm : Form
    {
        private Label lblTitle;
        private TextBox txtTitle;
        private Label lblSubTitle;
        private TextBox txtSubTitle;
        private Button btnPrint;
        private Button btnPreview;
        private Button btnCancel;

        public PrintOptionsForm()
        {
            InitializeComponent();

            this.txtTitle.Text = GlobalProperties.Option_PrintTitle;
            this.txtSubTitle.Text = GlobalProperties.Option_PrintSubTitle;
        }

        private void InitializeComponent()
        {
            this.lblTitle = new System.Windows.Forms.Label();
            this.txtTitle = new System.Windows.Forms.TextBox();
            this.lblSubTitle = new System.Windows.Forms.Label();
            this.txtSubTitle = new System.Windows.Forms.TextBox();
            this.btnPrint = new System.Windows.Forms.Button();
            this.btnPreview = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.Location = new System.Drawing.Point(12, 15);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(70, 20);
            this.lblTitle.Text = "Title:";
            // 
            // txtTitle
            // 
            this.txtTitle.Location = new System.Drawing.Point(85, 12);
            this.txtTitle.Name = "txtTitle";
            this.txtTitle.Size = new System.Drawing.Size(270, 20);
            // 
            // lblSubTitle
            // 
            this.lblSubTitle.Location = new System.Drawing.Point(12, 45);
            this.lblSubTitle.Name = "lblSubTitle";
            this.lblSubTitle.Size = new System.Drawing.Size(70, 20);
            this.lblSubTitle.Text = "Subtitle:";
            // 
            // txtSubTitle
            // 
            this.txtSubTitle.Location = new System.Drawing.Point(85, 42);
            this.txtSubTitle.Name = "txtSubTitle";
            this.txtSubTitle.Size = new System.Drawing.Size(270, 20);
            // 
            // btnPrint
            // 
            this.btnPrint.Location = new System.Drawing.Point(88, 78);
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.Size = new System.Drawing.Size(85, 25);
            this.btnPrint.Text = "Print";
            this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
            // 
            // btnPreview
            // 
            this.btnPreview.Location = new System.Drawing.Point(179, 78);
            this.btnPreview.Name = "btnPreview";
            this.btnPreview.Size = new System.Drawing.Size(85, 25);
            this.btnPreview.Text = "Preview";
            this.btnPreview.Click += new System.EventHandler(this.btnPreview_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(270, 78);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(85, 25);
            this.btnCancel.Text = "Cancel";
            // 
            // PrintOptionsForm
            // 
            this.AcceptButton = this.btnPrint;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(367, 115);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.txtTitle);
            this.Controls.Add(this.lblSubTitle);
            this.Controls.Add(this.txtSubTitle);
            this.Controls.Add(this.btnPrint);
            this.Controls.Add(this.btnPreview);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PrintOptionsForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Print schedule";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Called before each print and preview, so titles changed after a preview are used by the
        /// next Print.
        /// </summary>
        private void SetPrintTitles()
        {
            GlobalProperties.ganttTaskCtrl.PrintTitle = this.txtTitle.Text;
            GlobalProperties.ganttTaskCtrl.PrintSubTitle = this.txtSubTitle.Text;
        }

        private void btnPrint_Click(object sender, EventArgs e)
        {
            SetPrintTitles();
            GlobalProperties.ganttTaskCtrl.Print();
            this.Close();
        }

        private void btnPreview_Click(object sender, EventArgs e)
        {
            SetPrintTitles();
            // Preview leaves the form open, unlike Print.
            GlobalProperties.ganttTaskCtrl.PrintPreview();
        }
    }
}
