// Stand-in for Microsoft Outlook: a task of the store, its recipients, and the plain window that Display opens.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;

namespace Microsoft.Office.Interop.Outlook
{
    public class TaskItem
    {
        /// <summary>Outlook's value for "no date".</summary>
        internal static readonly DateTime None = new DateTime(4501, 1, 1);

        private readonly Store store;
        private XElement element;

        /// <summary>A task read from its element of the store, or a new one (element null) not yet saved.</summary>
        internal TaskItem(Store store, XElement element)
        {
            this.store = store;
            this.element = element;
            Recipients = new Recipients();
            if (element == null)
            {
                StartDate = DueDate = None;
                CreationTime = DateTime.Now;
                return;
            }
            Subject = (string)element.Attribute("subject");
            StartDate = ReadDate("start");
            DueDate = ReadDate("due");
            CreationTime = ReadDate("created");
            Owner = (string)element.Attribute("owner");
            Categories = (string)element.Attribute("categories");
            Status = (OlTaskStatus)Enum.Parse(typeof(OlTaskStatus), "olTask" + ((string)element.Attribute("status") ?? "NotStarted"));
            PercentComplete = (int?)element.Attribute("percent") ?? 0;
            ActualWork = (int?)element.Attribute("actualwork") ?? 0;
            TotalWork = (int?)element.Attribute("totalwork") ?? 0;
            Mileage = (string)element.Attribute("mileage");
            BillingInformation = (string)element.Attribute("billing");
            foreach (string name in ((string)element.Attribute("recipients") ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                Recipients.Add(name);
        }

        public string Subject { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime DueDate { get; set; }
        public DateTime CreationTime { get; private set; }
        public string Owner { get; set; }
        public string Categories { get; set; }
        public OlTaskStatus Status { get; set; }
        public int PercentComplete { get; set; }
        public int ActualWork { get; set; }
        public int TotalWork { get; set; }
        public string Mileage { get; set; }
        public string BillingInformation { get; set; }
        public Recipients Recipients { get; private set; }

        public string MessageClass { get { return "IPM.Task"; } }

        /// <summary>Empty until the task is first saved.</summary>
        public string EntryID { get { return element == null ? "" : (string)element.Attribute("id"); } }

        public bool Complete
        {
            get { return Status == OlTaskStatus.olTaskComplete; }
            set { Status = value ? OlTaskStatus.olTaskComplete : OlTaskStatus.olTaskNotStarted; }
        }

        /// <summary>Makes the task an assignment: its recipient becomes its owner when it is saved.</summary>
        public void Assign()
        {
            assigned = true;
        }

        private bool assigned;

        public void Save()
        {
            if (element == null)
            {
                element = new XElement("task", new XAttribute("id", store.NewEntryID()));
                store.Root.Add(element);
            }
            if (assigned && Recipients.Count > 0)
                Owner = Recipients[1].Name;
            element.SetAttributeValue("subject", Subject);
            WriteDate("start", StartDate);
            WriteDate("due", DueDate);
            WriteDate("created", CreationTime);
            element.SetAttributeValue("owner", Owner);
            element.SetAttributeValue("categories", Categories);
            element.SetAttributeValue("status", Status.ToString().Substring("olTask".Length));
            element.SetAttributeValue("percent", PercentComplete);
            element.SetAttributeValue("actualwork", ActualWork);
            element.SetAttributeValue("totalwork", TotalWork);
            element.SetAttributeValue("mileage", Mileage);
            element.SetAttributeValue("billing", BillingInformation);
            element.SetAttributeValue("recipients", Recipients.Count == 0 ? null : string.Join(";", Recipients.Names));
            store.Save();
        }

        public void Delete()
        {
            if (element != null)
            {
                element.Remove();
                element = null;
                store.Save();
            }
        }

        /// <summary>Opens a plain window with the task's subject (editable) and dates; its Save button saves the task.</summary>
        public void Display(object Modal)
        {
            // This stub's plain window shows only the subject and the dates, unlike Outlook's full
            // task inspector.
            Form window = new Form { Text = (Subject ?? "Untitled") + " - Task", Width = 420, Height = 190, Name = "TaskInspector" };
            TextBox subject = new TextBox { Name = "txtSubject", Text = Subject, Left = 90, Top = 12, Width = 300 };
            Button save = new Button { Name = "btnSave", Text = "Save", Left = 310, Top = 110 };
            window.Controls.Add(new Label { Text = "Subject:", Left = 12, Top = 15, Width = 75 });
            window.Controls.Add(subject);
            window.Controls.Add(new Label { Text = "Start date: " + ShowDate(StartDate), Left = 12, Top = 45, Width = 380 });
            window.Controls.Add(new Label { Text = "Due date: " + ShowDate(DueDate), Left = 12, Top = 70, Width = 380 });
            window.Controls.Add(save);
            save.Click += delegate { Subject = subject.Text; Save(); window.Close(); };
            if (Convert.ToBoolean(Modal)) window.ShowDialog(); else window.Show();
        }

        private static string ShowDate(DateTime date)
        {
            return date == None ? "None" : date.ToShortDateString();
        }

        private DateTime ReadDate(string name)
        {
            string text = (string)element.Attribute(name);
            return text == null ? None : DateTime.Parse(text, CultureInfo.InvariantCulture);
        }

        private void WriteDate(string name, DateTime date)
        {
            element.SetAttributeValue(name, date == None ? null : date.ToString(date.TimeOfDay == TimeSpan.Zero ? "yyyy-MM-dd" : "yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture));
        }
    }

    public class Recipients
    {
        private readonly List<Recipient> items = new List<Recipient>();

        public int Count { get { return items.Count; } }

        /// <summary>1-based, as in Outlook.</summary>
        public Recipient this[object Index] { get { return items[Convert.ToInt32(Index) - 1]; } }

        public Recipient Add(string Name)
        {
            Recipient recipient = new Recipient(Name);
            items.Add(recipient);
            return recipient;
        }

        /// <summary>True when every recipient has a name to resolve.</summary>
        public bool ResolveAll()
        {
            // This stub consults no address book and counts any non-empty name as resolved,
            // whereas Outlook resolves each name against its address books.
            return items.All(r => !string.IsNullOrEmpty(r.Name));
        }

        internal IEnumerable<string> Names { get { return items.Select(r => r.Name); } }
    }

    public class Recipient
    {
        internal Recipient(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        /// <summary>The store knows people by name only.</summary>
        public string EntryID { get { return Name; } }
    }
}
