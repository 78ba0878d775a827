/*
 * Turns the typed text into the body of a new Outlook mail, created through the Outlook
 * Application held by the shared TaskForm, and opens it for the user to address and send.
 */
using System;
using System.Windows.Forms;

namespace GanttForOutlook
{
    /// <summary>Feedback button: the text becomes an Outlook mail that the user addresses and sends.</summary>
    public class Feedback : Form
    {
        private Label lblFeedback;
        private TextBox txtFeedback;
        private Button btnSend;
        private Button btnCancel;

        public Feedback()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.lblFeedback = new System.Windows.Forms.Label();
            this.txtFeedback = new System.Windows.Forms.TextBox();
            this.btnSend = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblFeedback
            // 
            this.lblFeedback.Location = new System.Drawing.Point(12, 9);
            this.lblFeedback.Name = "lblFeedback";
            this.lblFeedback.Size = new System.Drawing.Size(360, 20);
            this.lblFeedback.Text = "Your feedback on Gantt for Outlook:";
            // 
            // txtFeedback
            // 
            this.txtFeedback.Location = new System.Drawing.Point(12, 32);
            this.txtFeedback.Multiline = true;
            this.txtFeedback.Name = "txtFeedback";
            this.txtFeedback.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtFeedback.Size = new System.Drawing.Size(360, 150);
            // 
            // btnSend
            // 
            this.btnSend.Location = new System.Drawing.Point(196, 192);
            this.btnSend.Name = "btnSend";
            this.btnSend.Size = new System.Drawing.Size(85, 25);
            this.btnSend.Text = "Send...";
            this.btnSend.Click += new System.EventHandler(this.btnSend_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(287, 192);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(85, 25);
            this.btnCancel.Text = "Cancel";
            // 
            // Feedback
            // 
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(384, 229);
            this.Controls.Add(this.lblFeedback);
            this.Controls.Add(this.txtFeedback);
            this.Controls.Add(this.btnSend);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Feedback";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Feedback";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void btnSend_Click(object sender, EventArgs e)
        {
            Microsoft.Office.Interop.Outlook._Application theOutlookAppObj = GlobalProperties.TaskForm.OutlookAppObj as Microsoft.Office.Interop.Outlook._Application;
            Microsoft.Office.Interop.Outlook.MailItem mail = (Microsoft.Office.Interop.Outlook.MailItem)theOutlookAppObj.CreateItem(Microsoft.Office.Interop.Outlook.OlItemType.olMailItem);
            mail.Subject = "Gantt for Outlook - Feedback";
            mail.Body = this.txtFeedback.Text;
            // Display(false) opens the mail without blocking, so this form can close while the
            // mail stays open; no recipient is set.
            mail.Display(false);
            this.Close();
        }
    }
}
