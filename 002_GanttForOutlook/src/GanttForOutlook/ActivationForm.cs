/*
 * Registers the add-in: the constructor shows this installation's client key, and Activate stores
 * the typed key with that client key through Utilities, reloads the licence state and reports the
 * result taken from GlobalProperties.IsLicensed.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;

namespace GanttForOutlook
{
    /// <summary>Register product: shows this installation's client key and takes the activation key given for it.</summary>
    public class ActivationForm : Form
    {
        private Label lblClientKey;
        private TextBox txtClientKey;
        private Label lblActivationKey;
        private TextBox txtActivationKey;
        private Button btnActivate;
        private Button btnCancel;

        public ActivationForm()
        {
            InitializeComponent();
            this.txtClientKey.Text = ClientKey();
        }

        private void InitializeComponent()
        {
            this.lblClientKey = new System.Windows.Forms.Label();
            this.txtClientKey = new System.Windows.Forms.TextBox();
            this.lblActivationKey = new System.Windows.Forms.Label();
            this.txtActivationKey = new System.Windows.Forms.TextBox();
            this.btnActivate = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblClientKey
            // 
            this.lblClientKey.Location = new System.Drawing.Point(12, 15);
            this.lblClientKey.Name = "lblClientKey";
            this.lblClientKey.Size = new System.Drawing.Size(100, 20);
            this.lblClientKey.Text = "Client key:";
            // 
            // txtClientKey
            // 
            this.txtClientKey.Location = new System.Drawing.Point(115, 12);
            this.txtClientKey.Name = "txtClientKey";
            this.txtClientKey.ReadOnly = true;
            this.txtClientKey.Size = new System.Drawing.Size(280, 20);
            // 
            // lblActivationKey
            // 
            this.lblActivationKey.Location = new System.Drawing.Point(12, 45);
            this.lblActivationKey.Name = "lblActivationKey";
            this.lblActivationKey.Size = new System.Drawing.Size(100, 20);
            this.lblActivationKey.Text = "Activation key:";
            // 
            // txtActivationKey
            // 
            this.txtActivationKey.Location = new System.Drawing.Point(115, 42);
            this.txtActivationKey.Name = "txtActivationKey";
            this.txtActivationKey.Size = new System.Drawing.Size(280, 20);
            // 
            // btnActivate
            // 
            this.btnActivate.Location = new System.Drawing.Point(219, 78);
            this.btnActivate.Name = "btnActivate";
            this.btnActivate.Size = new System.Drawing.Size(85, 25);
            this.btnActivate.Text = "Activate";
            this.btnActivate.Click += new System.EventHandler(this.btnActivate_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(310, 78);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(85, 25);
            this.btnCancel.Text = "Cancel";
            // 
            // ActivationForm
            // 
            this.AcceptButton = this.btnActivate;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(407, 115);
            this.Controls.Add(this.lblClientKey);
            this.Controls.Add(this.txtClientKey);
            this.Controls.Add(this.lblActivationKey);
            this.Controls.Add(this.txtActivationKey);
            this.Controls.Add(this.btnActivate);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ActivationForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Register product";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>The client key already registered, else one derived from this user, machine and installation.</summary>
        private static string ClientKey()
        {
            // OpenSubKey yields null when the key is absent, so both reads below fall back to an
            // empty value.
            RegistryKey keys = Registry.CurrentUser.OpenSubKey("Software\\TorteVio\\GanttForOutlook\\Keys");
            string registered = keys == null ? "" : keys.GetValue("Key 3", "").ToString();
            // A stored value is reused only if it splits on '-' into five parts, the shape of a
            // Guid string; anything else makes a key be derived.
            if (registered.Split('-').Length == 5) return registered;

            string installation = Environment.UserName + "@" + Environment.MachineName + "/" + (keys == null ? "" : keys.GetValue("Key 1", "").ToString());
            using (MD5 md5 = MD5.Create())
            {
                // MD5 gives exactly the 16 bytes the Guid constructor needs, so the same user,
                // machine and stored value always give the same upper-case key.
                return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(installation))).ToString().ToUpper();
            }
        }

        private void btnActivate_Click(object sender, EventArgs e)
        {
            string activationKey = this.txtActivationKey.Text.Trim();
            if (activationKey.Length == 0)
            {
                MessageBox.Show("Please enter the activation key.", "Register product", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            // The key is stored first and the licence state read again; on failure the form stays
            // open so another key can be tried.
            Utilities.SetRegistryClientLicense(activationKey, this.txtClientKey.Text);
            Utilities.GetLicenseInformation();

            if (GlobalProperties.IsLicensed)
            {
                MessageBox.Show("Thank you: Gantt for Outlook is registered.", "Register product");
                this.Close();
            }
            else
            {
                MessageBox.Show("The activation key is not valid for this client key.", "Register product", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }
    }
}
