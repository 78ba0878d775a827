/*
 * Shows a month calendar in a small tool window; picking a date stores it as the task view's
 * selected range and closes the window.
 */
using System;
using System.Windows.Forms;

namespace GanttForOutlook
{
    /// <summary>Date button: the user picks the date the chart scrolls to.</summary>
    public class CalendarPopupForm : Form
    {
        private MonthCalendar calPopup;

        public CalendarPopupForm()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.calPopup = new System.Windows.Forms.MonthCalendar();
            this.SuspendLayout();
            // 
            // calPopup
            // 
            this.calPopup.Location = new System.Drawing.Point(0, 0);
            this.calPopup.MaxSelectionCount = 1;
            this.calPopup.Name = "calPopup";
            this.calPopup.DateSelected += new System.Windows.Forms.DateRangeEventHandler(this.calPopup_DateSelected);
            // 
            // CalendarPopupForm
            // 
            this.ClientSize = this.calPopup.Size;
            this.Controls.Add(this.calPopup);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "CalendarPopupForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Select date";
            this.ResumeLayout(false);
        }

        private void calPopup_DateSelected(object sender, DateRangeEventArgs e)
        {
            // With any CurrentFolder other than "task" the pick is dropped, though the window
            // still closes.
            if (GlobalProperties.CurrentFolder == "task")
            {
                GlobalProperties.TaskDateStartSelected = e.Start;
                GlobalProperties.TaskDateEndSelected = e.End;
            }
            this.Close();
        }
    }
}
