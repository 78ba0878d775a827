/*
 * Lets the user choose which task categories are shown, and keeps the choice in the shared list
 * GlobalProperties.aryCategoryFilter. The constructor fills a checked list first with the
 * categories defined in Outlook's MAPI namespace, then with any further names found on tasks of
 * GlobalProperties.currTaskFolder. Entries already in the filter start checked, so reopening the
 * form shows the last choice. OK rewrites the filter from the checked entries, and Cancel leaves
 * it as it was.
 */
using System;
using System.Windows.Forms;

namespace GanttForOutlook
{
    /// <summary>Filter button: the checked categories are the ones whose tasks are shown; none checked clears the filter.</summary>
    public class TaskFilterForm : Form
    {
        private Label lblCategories;
        private CheckedListBox lstCategories;
        private Button btnOK;
        private Button btnCancel;

        public TaskFilterForm()
        {
            InitializeComponent();

            Microsoft.Office.Interop.Outlook._Application theOutlookAppObj = GlobalProperties.TaskForm.OutlookAppObj as Microsoft.Office.Interop.Outlook._Application;
            Microsoft.Office.Interop.Outlook.Categories categories = theOutlookAppObj.GetNamespace("MAPI").Categories;
            // Outlook collections are 1-based, so the loop runs from 1 through Count inclusive.
            for (int i = 1; i <= categories.Count; i++)
            {
                AddCategory(categories[i].Name);
            }

            Microsoft.Office.Interop.Outlook.Items folderItems = GlobalProperties.currTaskFolder.Items;
            for (int i = 1; i <= folderItems.Count; i++)
            {
                Microsoft.Office.Interop.Outlook.TaskItem taskItem = folderItems[i] as Microsoft.Office.Interop.Outlook.TaskItem;
                if (taskItem == null || taskItem.Categories == null) continue;
                // The separator is ';' when the string contains one, else ','. For example, "Work;
                // Home" splits into "Work" and " Home", and AddCategory trims the second.
                foreach (string category in taskItem.Categories.Split(taskItem.Categories.Contains(";") ? ';' : ','))
                {
                    AddCategory(category);
                }
            }
        }

        private void AddCategory(string category)
        {
            // Trimming and the Length test drop blank pieces, such as the one after a trailing
            // separator. The Contains test keeps each name in the list once, whether it came from
            // Outlook or from a task.
            category = category.Trim();
            if (category.Length > 0 && !this.lstCategories.Items.Contains(category))
            {
                this.lstCategories.Items.Add(category, GlobalProperties.aryCategoryFilter.Contains(category));
            }
        }

        private void InitializeComponent()
        {
            this.lblCategories = new System.Windows.Forms.Label();
            this.lstCategories = new System.Windows.Forms.CheckedListBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblCategories
            // 
            this.lblCategories.Location = new System.Drawing.Point(12, 9);
            this.lblCategories.Name = "lblCategories";
            this.lblCategories.Size = new System.Drawing.Size(250, 20);
            this.lblCategories.Text = "Show the tasks of these categories:";
            // 
            // lstCategories
            // 
            this.lstCategories.CheckOnClick = true;
            this.lstCategories.Location = new System.Drawing.Point(12, 32);
            this.lstCategories.Name = "lstCategories";
            this.lstCategories.Size = new System.Drawing.Size(250, 180);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(86, 222);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(85, 25);
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(177, 222);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(85, 25);
            this.btnCancel.Text = "Cancel";
            // 
            // TaskFilterForm
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(274, 259);
            this.Controls.Add(this.lblCategories);
            this.Controls.Add(this.lstCategories);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TaskFilterForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Filter";
            this.ResumeLayout(false);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            GlobalProperties.aryCategoryFilter.Clear();
            foreach (object category in this.lstCategories.CheckedItems)
            {
                GlobalProperties.aryCategoryFilter.Add(category.ToString());
            }
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
