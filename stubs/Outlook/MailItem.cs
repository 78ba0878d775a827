// Stand-in for Microsoft Outlook: a mail, its plain window, and Send, which adds it to the store file.
using System;
using System.Windows.Forms;
using System.Xml.Linq;

namespace Microsoft.Office.Interop.Outlook
{
    public class MailItem
    {
        private readonly Store store;

        internal MailItem(Store store)
        {
            this.store = store;
        }

        public string To { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }

        public void Send()
        {
            if (string.IsNullOrEmpty(To))
                throw new System.Runtime.InteropServices.COMException("There must be at least one name or contact group in the To, Cc, or Bcc box.");
            // This stub only appends a mail element to the store file and saves it, so nothing is
            // transmitted, unlike Outlook's Send.
            store.Root.Add(new XElement("mail", new XAttribute("to", To), new XAttribute("subject", Subject ?? ""), new XAttribute("body", Body ?? "")));
            store.Save();
        }

        /// <summary>Opens a plain window with To, Subject and Body; its Send button sends the mail.</summary>
        public void Display(object Modal = null)
        {
            // This stub shows a plain window in place of Outlook's message inspector.
            Form window = new Form { Text = (Subject ?? "Untitled") + " - Message", Width = 460, Height = 320, Name = "MailInspector" };
            TextBox to = new TextBox { Name = "txtTo", Text = To, Left = 80, Top = 12, Width = 350 };
            TextBox subject = new TextBox { Name = "txtSubject", Text = Subject, Left = 80, Top = 40, Width = 350 };
            TextBox body = new TextBox { Name = "txtBody", Text = Body, Left = 12, Top = 70, Width = 418, Height = 160, Multiline = true };
            Button send = new Button { Name = "btnSend", Text = "Send", Left = 355, Top = 240 };
            window.Controls.Add(new Label { Text = "To:", Left = 12, Top = 15, Width = 60 });
            window.Controls.Add(new Label { Text = "Subject:", Left = 12, Top = 43, Width = 60 });
            window.Controls.AddRange(new Control[] { to, subject, body, send });
            send.Click += delegate
            {
                To = to.Text; Subject = subject.Text; Body = body.Text;
                try { Send(); window.Close(); }
                catch (Exception ex) { MessageBox.Show(ex.Message, "Microsoft Outlook"); }
            };
            if (Convert.ToBoolean(Modal)) window.ShowDialog(); else window.Show();
        }
    }
}
