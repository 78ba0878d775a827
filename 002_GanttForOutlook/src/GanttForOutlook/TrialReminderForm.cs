/*
 * Shows the end-of-trial notice with Register and Close buttons. Register opens ActivationForm
 * modally and closes this notice only if GlobalProperties.IsLicensed is true afterwards; otherwise
 * the notice stays open.
 */
using System;
using System.Windows.Forms;

namespace GanttForOutlook
{
    /// <summary>Shown when the trial period has ended: the user may register the product.</summary>
    public class TrialReminderForm : Form
    {
        private Label lblMessage;
        private Button btnRegister;
        private Button btnClose;

        public TrialReminderForm()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.lblMessage = new System.Windows.Forms.Label();
            this.btnRegister = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblMessage
            // 
            this.lblMessage.Location = new System.Drawing.Point(12, 12);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(360, 60);
            this.lblMessage.Text = "The trial period of Gantt for Outlook has ended." + Environment.NewLine + "Please register the product to go on using it.";
            // 
            // btnRegister
            // 
            this.btnRegister.Location = new System.Drawing.Point(196, 80);
            this.btnRegister.Name = "btnRegister";
            this.btnRegister.Size = new System.Drawing.Size(85, 25);
            this.btnRegister.Text = "Register...";
            this.btnRegister.Click += new System.EventHandler(this.btnRegister_Click);
            // 
            // btnClose
            // 
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(287, 80);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(85, 25);
            this.btnClose.Text = "Close";
            // 
            // TrialReminderForm
            // 
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(384, 117);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.btnRegister);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TrialReminderForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Gantt for Outlook - Trial";
            this.ResumeLayout(false);
        }

        private void btnRegister_Click(object sender, EventArgs e)
        {
            Form frm = new ActivationForm();
            frm.ShowDialog();

            if (GlobalProperties.IsLicensed) this.Close();
        }
    }
}
