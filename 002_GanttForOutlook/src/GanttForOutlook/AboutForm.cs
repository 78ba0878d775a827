/*
 * Builds the About dialog: the product name is fixed in the layout, while the constructor fills
 * the version line from the assembly and the licence line from GlobalProperties.
 */
using System;
using System.Windows.Forms;

namespace GanttForOutlook
{
    /// <summary>The product's name and version, and its licence or trial state.</summary>
    public class AboutForm : Form
    {
        private Label lblProduct;
        private Label lblVersion;
        private Label lblLicense;
        private Button btnOK;

        public AboutForm()
        {
            InitializeComponent();

            this.lblVersion.Text = "Version " + typeof(AboutForm).Assembly.GetName().Version.ToString();
            // IsLicensed takes precedence over any trial count; a TrialDaysLeft of 0 or less reads
            // as ended, while 5 shows "Trial version: 5 days left".
            if (GlobalProperties.IsLicensed)
                this.lblLicense.Text = "Licensed";
            else if (GlobalProperties.TrialDaysLeft > 0)
                this.lblLicense.Text = "Trial version: " + GlobalProperties.TrialDaysLeft + " days left";
            else
                this.lblLicense.Text = "Trial version: the trial period has ended";
        }

        private void InitializeComponent()
        {
            this.lblProduct = new System.Windows.Forms.Label();
            this.lblVersion = new System.Windows.Forms.Label();
            this.lblLicense = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblProduct
            // 
            this.lblProduct.Font = new System.Drawing.Font(this.Font.FontFamily, 12F, System.Drawing.FontStyle.Bold);
            this.lblProduct.Location = new System.Drawing.Point(12, 12);
            this.lblProduct.Name = "lblProduct";
            this.lblProduct.Size = new System.Drawing.Size(300, 24);
            this.lblProduct.Text = "Gantt for Outlook";
            // 
            // lblVersion
            // 
            this.lblVersion.Location = new System.Drawing.Point(12, 42);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Size = new System.Drawing.Size(300, 20);
            // 
            // lblLicense
            // 
            this.lblLicense.Location = new System.Drawing.Point(12, 64);
            this.lblLicense.Name = "lblLicense";
            this.lblLicense.Size = new System.Drawing.Size(300, 20);
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(227, 92);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(85, 25);
            this.btnOK.Text = "OK";
            // 
            // AboutForm
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnOK;
            this.ClientSize = new System.Drawing.Size(324, 129);
            this.Controls.Add(this.lblProduct);
            this.Controls.Add(this.lblVersion);
            this.Controls.Add(this.lblLicense);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "About Gantt for Outlook";
            this.ResumeLayout(false);
        }
    }
}
