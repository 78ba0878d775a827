/*
 * Shows the tasks of one Outlook folder as a Gantt chart in a schedule control and writes edits
 * made on the chart back to those tasks. BuildView does the main work: it reads
 * GlobalProperties.currTaskFolder, applies the date-range, completion and category filters, and
 * groups rows by owner or category with one bar per task and a summary bar per group, then sorts
 * and sets the visible time span. The grouping, sorting, filter, option, date and update handlers
 * all call BuildView, and the isBuildProcess flag stops control changes made during a build from
 * starting another one. The drag, resize, insert, double-click and Delete handlers find the
 * Outlook task through the EntryID and StoreID stored on rows and bars, then save, open or delete
 * it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Globalization;
using System.Reflection;


namespace GanttForOutlook
{
    public class TaskForm : ObroVik.OL.OBDELIXOlForm
    {
        /// <summary>
        /// Bar last clicked in the chart. TimeBarClick sets it together with
        /// objSelectedScheduleItem, and ListClick clears it, so a null value here means the
        /// selection came from the list side.
        /// </summary>
        private Dbi.WinControl.Schedule.dbiTimeBarItem objSelectedTimeBar;

        /// <summary>
        /// Zero means no build has run yet. The first BuildView sees zero and sets both this field
        /// and the control's TimeDistance to 25, so later builds keep any zoom level the user has
        /// chosen.
        /// </summary>
        private int TaskViewTimeDistance = 0;
        private int CalendarViewTimeDistance = 0;

        /// <summary>
        /// Set to true for the whole of BuildView and cleared on both the normal and the error
        /// exit. The picker, combo and checkbox handlers test it so that values BuildView writes
        /// into the controls do not start a nested rebuild.
        /// </summary>
        private bool isBuildProcess = false;
        private DateTime datStart;
        private DateTime datEnd;
        /// <summary>
        /// Earliest date the chart must show. BuildView only moves it earlier, to any task bar that
        /// starts before it, and dateFrom_ValueChanged sets it directly. The schedule then starts
        /// three months before this date.
        /// </summary>
        private DateTime FirstViewDate = DateTime.Now;
        /// <summary>
        /// Latest date the chart must show. BuildView only moves it later, to any bar that ends
        /// after it. The schedule then ends one year after this date. For example, a latest bar end
        /// on day D gives a schedule end of D plus one year.
        /// </summary>
        private DateTime LastViewDate = DateTime.Now.AddDays(1);
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripButton btnUpdate;
        private ToolStripLabel lblDate;
        private ToolStripButton btnDatePopup;
        private ToolStrip toolBar;
        private ToolStripButton btnLookup;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripButton btnZoomIn;
        private ToolStripButton btnZoomOut;
        
        private System.ComponentModel.IContainer components;
        private ToolStripLabel groupByLabel;
        private ToolStripComboBox cboGroupBy;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripButton btnTrial;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripButton btnOptions;
        private ToolStripSplitButton btnPrint;
        private ToolStripMenuItem printToolStripMenuItem;
        private ToolStripMenuItem createImageToolStripMenuItem;
        private ToolStripLabel toolStripLabel1;
        private ToolStripComboBox cboViewType;
        private ToolStripSeparator toolStripSeparator6;
        private Dbi.WinControl.Schedule.dbiScheduleObject dbiScheduleObject1;
        private Dbi.WinControl.Schedule.dbiScheduleObject dbiScheduleObject2;
        private Dbi.WinControl.Schedule.dbiScheduleObject dbiScheduleObject3;
        private Dbi.WinControl.Schedule.dbiScheduleObject dbiScheduleObject4;
        /// <summary>
        /// The schedule control. The constructor also publishes it through
        /// GlobalProperties.ganttTaskCtrl.
        /// </summary>
        public Dbi.WinControl.Schedule.dbiSchedule schView;
        /// <summary>
        /// Holds one format dictionary per entry of cboViewType, in the same order (Day, Week,
        /// Month, Year). cboViewType_SelectedIndexChanged looks up its entry by the selected index.
        /// </summary>
        private System.Collections.ArrayList viewTypeList = new System.Collections.ArrayList();
        private Dbi.WinControl.Schedule.dbiScheduleObject dayRuler;
        private Dbi.WinControl.Schedule.dbiScheduleObject weekRuler;
        private Dbi.WinControl.Schedule.dbiScheduleObject monthRuler;
        private Dbi.WinControl.Schedule.dbiScheduleObject yearRuler;
        private ToolStripButton btnFilter;
        private ToolStripSeparator toolStripSeparator7;
        private ToolStripSeparator toolStripSeparator8;
        private ToolStripButton btnAbout;
        private ToolStripButton TestButton;
        /// <summary>
        /// List row last clicked, either directly or through its bar. The Delete key handler uses
        /// it to find the task, and skips it when its Data is -1, which marks a group row.
        /// </summary>
        private Dbi.WinControl.Schedule.dbiScheduleItem objSelectedScheduleItem;
        /// <summary>
        /// Used first as the dictionary being filled in SetViewTypeList. After that it holds the
        /// dictionary of the view currently selected in cboViewType.
        /// </summary>
        private Dictionary<string, string> viewType;
        private DateTimePicker dateFrom;
        private DateTimePicker dateTo;
        private ToolStripControlHost dateFromControl;
        private ToolStripSeparator toolStripSeparator9;
        private ToolStripControlHost dateToControl;
        private ToolStripComboBox cboDateRange;
        private ToolStripControlHost labelHost;
        private CheckBox chkIncludeDateNotSet;
        private ToolStripLabel sortByLabel;
        private ToolStripComboBox cboSortBy;
        private ToolStripComboBox cboSortByAscDesc;
        private ToolStripButton btnFeedback;
        private ToolStripSeparator sepFeedback;
        private ToolStripControlHost includeDateNotSetControl;

        public TaskForm()
        {
            // The designer controls must exist before anything below touches schView, the pickers
            // or the toolbar.
            InitializeComponent();

            try
            {
                // Publishes this form and its schedule control in GlobalProperties before any
                // other step, so that the rest of the program can reach them.
                GlobalProperties.TaskForm = this;
                GlobalProperties.ganttTaskCtrl = this.schView;

                GlobalProperties.ganttTaskCtrl.ScrollToDateTime(GlobalProperties.TaskDateStartSelected, 0);

                // Looks up the index of a milestone bar style, adding one if none exists.
                // BuildView gives this style to bars of single-day tasks.
                GlobalProperties.milestoneIndex = this.MilestoneValue();

                this.SetViewTypeList();

                // The two pickers and the checkbox are built as plain form controls in
                // InitializeComponent. Wrapping each one in a ToolStripControlHost places it at
                // the end of the toolbar, after cboDateRange.
                this.dateFromControl = new ToolStripControlHost(this.dateFrom);
                this.toolBar.Items.Add(this.dateFromControl);

                this.dateToControl = new ToolStripControlHost(this.dateTo);
                this.toolBar.Items.Add(this.dateToControl);

                this.includeDateNotSetControl = new ToolStripControlHost(this.chkIncludeDateNotSet);
                this.toolBar.Items.Add(this.includeDateNotSetControl);

                // The pickers are set to their full range before their ValueChanged handlers are
                // attached, so this does not start a build. BuildView treats MinDate together with
                // MaxDate as "no date limit".
                this.dateFrom.Value = this.dateFrom.MinDate;
                this.dateTo.Value = this.dateTo.MaxDate;

                this.dateFrom.ValueChanged += new EventHandler(this.dateFrom_ValueChanged);
                this.dateTo.ValueChanged += new EventHandler(this.dateTo_ValueChanged);
                this.dateFrom.CloseUp += new EventHandler(this.dateFrom_CloseUp);
                this.dateTo.CloseUp += new EventHandler(this.dateTo_CloseUp);

                // Setting index 0 ("No date filter") before the SelectedIndexChanged handler is
                // attached avoids a rebuild here. The three lines below then disable the pickers
                // and the checkbox to match.
                this.cboDateRange.SelectedIndex = 0;

                this.dateFrom.Enabled = (this.cboDateRange.SelectedIndex != 0);
                this.dateTo.Enabled = (this.cboDateRange.SelectedIndex != 0);
                this.chkIncludeDateNotSet.Enabled = (this.cboDateRange.SelectedIndex != 0);

                this.cboDateRange.SelectedIndexChanged += new EventHandler(this.cboDateRange_SelectedIndexChanged);
                this.chkIncludeDateNotSet.CheckedChanged += new EventHandler(this.chkIncludeDateNotSet_CheckedChanged);

            }
            catch (Exception ex)
            {
                // Any failure during setup is reported in a message box with its stack trace, and
                // the form stays open.
                MessageBox.Show("Error has occurred:" + Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace, "Error");
            }
        }

        private void chkIncludeDateNotSet_CheckedChanged(object sender, EventArgs e)
        {
            // Toggling the checkbox changes whether tasks with a date of defaultDateTime pass the
            // date-range filter, so the view is rebuilt.
            if (!this.isBuildProcess) this.BuildView();
        }

        private void cboDateRange_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The pickers and the checkbox are usable only while a range mode (index 1 or 2) is
            // selected. Index 0 disables all three.
            this.dateFrom.Enabled = (this.cboDateRange.SelectedIndex != 0);
            this.dateTo.Enabled = (this.cboDateRange.SelectedIndex != 0);
            this.chkIncludeDateNotSet.Enabled = (this.cboDateRange.SelectedIndex != 0);

            if (!this.isBuildProcess) this.BuildView();
        }

        private void dateTo_CloseUp(object sender, EventArgs e)
        {
        }

        private void dateFrom_CloseUp(object sender, EventArgs e)
        {
           
        }

        private void dateTo_ValueChanged(object sender, EventArgs e)
        {
            if (!this.isBuildProcess)
            {
                // The picker value becomes the new end of the view span directly, which can narrow
                // the span that earlier builds widened. The date filter in BuildView reads the
                // picker value itself.
                this.LastViewDate = this.dateTo.Value;
                this.BuildView();
            }
        }

        private void dateFrom_ValueChanged(object sender, EventArgs e)
        {
            if (!this.isBuildProcess)
            {
                // Same as dateTo_ValueChanged, but for the start of the span.
                this.FirstViewDate = this.dateFrom.Value;
                this.BuildView();
            }
        }


        /// <summary>
        /// Builds the four view presets in the order Day, Week, Month, Year. cboViewType uses the
        /// same indexes, and so do schView.Schedules[0..3], which InitializeComponent creates with
        /// TimeType Days, Weeks, Months and Years. The string values are turned into control enums
        /// by GetFirstDayOfWeek, GetMonthFormat and GetTimeType.
        /// </summary>
        private void SetViewTypeList()
        {
            try
            {
                viewType = new Dictionary<string, string>();
                viewType.Add("DateFormat", "MMMM yyyy");
                viewType.Add("FirstDayOfWeek", "Monday");
                viewType.Add("MonthFormat", "Weeks");
                viewType.Add("TimeFormat", "HH:mm");
                viewType.Add("TimeType", "Days");
                this.viewTypeList.Add(viewType);

                viewType = new Dictionary<string, string>();
                viewType.Add("DateFormat", "MMM d, yyyy");
                viewType.Add("FirstDayOfWeek", "Monday");
                viewType.Add("MonthFormat", "Dates");
                viewType.Add("TimeFormat", "HH:mm");
                viewType.Add("TimeType", "Weeks");
                this.viewTypeList.Add(viewType);

                viewType = new Dictionary<string, string>();
                viewType.Add("DateFormat", "MMM d, yyyy");
                viewType.Add("FirstDayOfWeek", "Monday");
                viewType.Add("MonthFormat", "Dates");
                viewType.Add("TimeFormat", "HH:mm");
                viewType.Add("TimeType", "Months");
                this.viewTypeList.Add(viewType);

                viewType = new Dictionary<string, string>();
                viewType.Add("DateFormat", "yyyy");
                viewType.Add("FirstDayOfWeek", "Monday");
                viewType.Add("MonthFormat", "Dates");
                viewType.Add("TimeFormat", "MMMM");
                viewType.Add("TimeType", "Years");
                this.viewTypeList.Add(viewType);

            }
            catch (Exception ex)
            {
                MessageBox.Show("Error has occurred:" + Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace, "Error");
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-built layout. It creates four schedule objects (indexes 0 to 3 for Days, Weeks,
        /// Months and Years), six bar styles whose indexes 0 to 5 are the Style numbers used
        /// elsewhere, and the toolbar items. It also wires the control events, except for those of
        /// cboDateRange and the pickers, which the constructor attaches.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TaskForm));
            Dbi.WinControl.Schedule.dbiTimeBarStyle dbiTimeBarStyle1 = new Dbi.WinControl.Schedule.dbiTimeBarStyle();
            Dbi.WinControl.Schedule.dbiTimeBarStyle dbiTimeBarStyle2 = new Dbi.WinControl.Schedule.dbiTimeBarStyle();
            Dbi.WinControl.Schedule.dbiTimeBarStyle dbiTimeBarStyle3 = new Dbi.WinControl.Schedule.dbiTimeBarStyle();
            Dbi.WinControl.Schedule.dbiTimeBarStyle dbiTimeBarStyle4 = new Dbi.WinControl.Schedule.dbiTimeBarStyle();
            Dbi.WinControl.Schedule.dbiTimeBarStyle dbiTimeBarStyle5 = new Dbi.WinControl.Schedule.dbiTimeBarStyle();
            Dbi.WinControl.Schedule.dbiTimeBarStyle dbiTimeBarStyle6 = new Dbi.WinControl.Schedule.dbiTimeBarStyle();
            this.dbiScheduleObject1 = new Dbi.WinControl.Schedule.dbiScheduleObject();
            this.dbiScheduleObject2 = new Dbi.WinControl.Schedule.dbiScheduleObject();
            this.dbiScheduleObject3 = new Dbi.WinControl.Schedule.dbiScheduleObject();
            this.dbiScheduleObject4 = new Dbi.WinControl.Schedule.dbiScheduleObject();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.lblDate = new System.Windows.Forms.ToolStripLabel();
            this.toolBar = new System.Windows.Forms.ToolStrip();
            this.btnLookup = new System.Windows.Forms.ToolStripButton();
            this.groupByLabel = new System.Windows.Forms.ToolStripLabel();
            this.cboGroupBy = new System.Windows.Forms.ToolStripComboBox();
            this.sortByLabel = new System.Windows.Forms.ToolStripLabel();
            this.cboSortBy = new System.Windows.Forms.ToolStripComboBox();
            this.cboSortByAscDesc = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.btnDatePopup = new System.Windows.Forms.ToolStripButton();
            this.btnUpdate = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.btnZoomIn = new System.Windows.Forms.ToolStripButton();
            this.btnZoomOut = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            this.cboViewType = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.btnFilter = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.btnPrint = new System.Windows.Forms.ToolStripSplitButton();
            this.printToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.createImageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.btnOptions = new System.Windows.Forms.ToolStripButton();
            this.btnAbout = new System.Windows.Forms.ToolStripButton();
            this.btnTrial = new System.Windows.Forms.ToolStripButton();
            this.sepFeedback = new System.Windows.Forms.ToolStripSeparator();
            this.btnFeedback = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.TestButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            this.cboDateRange = new System.Windows.Forms.ToolStripComboBox();
            this.schView = new Dbi.WinControl.Schedule.dbiSchedule();
            this.dateFrom = new System.Windows.Forms.DateTimePicker();
            this.dateTo = new System.Windows.Forms.DateTimePicker();
            this.chkIncludeDateNotSet = new System.Windows.Forms.CheckBox();
            this.toolBar.SuspendLayout();
            this.SuspendLayout();
            // 
            // dbiScheduleObject1
            // 
            this.dbiScheduleObject1.AltColorEven = System.Drawing.Color.Empty;
            this.dbiScheduleObject1.AltColorOdd = System.Drawing.Color.Empty;
            this.dbiScheduleObject1.BackColor = System.Drawing.Color.Empty;
            this.dbiScheduleObject1.DateFormat = "MMMM yyyy";
            this.dbiScheduleObject1.DisplayTimeLines = true;
            this.dbiScheduleObject1.End = new System.DateTime(2011, 12, 30, 7, 24, 14, 462);
            this.dbiScheduleObject1.FirstDayOfWeek = Dbi.WinControl.Schedule.dbiScheduleObject.enumFirstDayOfWeek.Monday;
            this.dbiScheduleObject1.HeaderColor = System.Drawing.Color.Empty;
            this.dbiScheduleObject1.Location = new System.Drawing.Point(0, 0);
            this.dbiScheduleObject1.MonthFormat = Dbi.WinControl.Schedule.dbiScheduleObject.enumMonthFormat.Weeks;
            this.dbiScheduleObject1.Name = "dbiScheduleObject1";
            this.dbiScheduleObject1.RulerBackColor = System.Drawing.Color.White;
            this.dbiScheduleObject1.RulerBackColorTo = System.Drawing.Color.LightSteelBlue;
            this.dbiScheduleObject1.RulerBorder = Dbi.enumBorderType.raised;
            this.dbiScheduleObject1.RulerFillType = Dbi.enumFillType.Gradient_Vertical;
            this.dbiScheduleObject1.RulerForeColor = System.Drawing.Color.Empty;
            this.dbiScheduleObject1.RulerLineColor = System.Drawing.Color.Empty;
            this.dbiScheduleObject1.ScheduleLineColor = System.Drawing.Color.LightGray;
            this.dbiScheduleObject1.Size = new System.Drawing.Size(120, 17);
            this.dbiScheduleObject1.Start = new System.DateTime(2011, 12, 30, 7, 24, 14, 462);
            this.dbiScheduleObject1.TabIndex = 0;
            this.dbiScheduleObject1.TimeBarDateColor = System.Drawing.Color.Empty;
            this.dbiScheduleObject1.TimeFormat = "HH:mm";
            this.dbiScheduleObject1.TimeLineBreak = 7;
            this.dbiScheduleObject1.TimeLineColor = System.Drawing.Color.Empty;
            this.dbiScheduleObject1.TimeType = Dbi.WinControl.Schedule.enumTimeType.Days;
            this.dbiScheduleObject1.WeekendColor = System.Drawing.Color.Transparent;
            // 
            // dbiScheduleObject2
            // 
            this.dbiScheduleObject2.AltColorEven = System.Drawing.Color.Empty;
            this.dbiScheduleObject2.AltColorOdd = System.Drawing.Color.Empty;
            this.dbiScheduleObject2.BackColor = System.Drawing.Color.Empty;
            this.dbiScheduleObject2.DateFormat = "MMM d, yyyy";
            this.dbiScheduleObject2.End = new System.DateTime(2011, 12, 30, 23, 23, 3, 346);
            this.dbiScheduleObject2.FirstDayOfWeek = Dbi.WinControl.Schedule.dbiScheduleObject.enumFirstDayOfWeek.Monday;
            this.dbiScheduleObject2.HeaderColor = System.Drawing.Color.Empty;
            this.dbiScheduleObject2.Location = new System.Drawing.Point(0, 0);
            this.dbiScheduleObject2.Name = "dbiScheduleObject2";
            this.dbiScheduleObject2.RulerBackColor = System.Drawing.Color.White;
            this.dbiScheduleObject2.RulerBackColorTo = System.Drawing.Color.LightSteelBlue;
            this.dbiScheduleObject2.RulerBorder = Dbi.enumBorderType.raised;
            this.dbiScheduleObject2.RulerFillType = Dbi.enumFillType.Gradient_Vertical;
            this.dbiScheduleObject2.RulerForeColor = System.Drawing.Color.Empty;
            this.dbiScheduleObject2.RulerLineColor = System.Drawing.Color.Empty;
            this.dbiScheduleObject2.ScheduleLineColor = System.Drawing.Color.LightGray;
            this.dbiScheduleObject2.Size = new System.Drawing.Size(120, 17);
            this.dbiScheduleObject2.Start = new System.DateTime(2011, 12, 30, 23, 23, 3, 346);
            this.dbiScheduleObject2.TabIndex = 0;
            this.dbiScheduleObject2.TimeBarDateColor = System.Drawing.Color.Empty;
            this.dbiScheduleObject2.TimeFormat = "hh:mm";
            this.dbiScheduleObject2.TimeLineBreak = 7;
            this.dbiScheduleObject2.TimeLineColor = System.Drawing.Color.Empty;
            this.dbiScheduleObject2.TimeType = Dbi.WinControl.Schedule.enumTimeType.Weeks;
            this.dbiScheduleObject2.WeekendColor = System.Drawing.Color.Transparent;
            // 
            // dbiScheduleObject3
            // 
            this.dbiScheduleObject3.AltColorEven = System.Drawing.Color.Empty;
            this.dbiScheduleObject3.AltColorOdd = System.Drawing.Color.Empty;
            this.dbiScheduleObject3.BackColor = System.Drawing.Color.Empty;
            this.dbiScheduleObject3.DateFormat = "MMMM yyyy";
            this.dbiScheduleObject3.End = new System.DateTime(2011, 12, 30, 23, 23, 4, 17);
            this.dbiScheduleObject3.FirstDayOfWeek = Dbi.WinControl.Schedule.dbiScheduleObject.enumFirstDayOfWeek.Monday;
            this.dbiScheduleObject3.HeaderColor = System.Drawing.Color.Empty;
            this.dbiScheduleObject3.Location = new System.Drawing.Point(0, 0);
            this.dbiScheduleObject3.Name = "dbiScheduleObject3";
            this.dbiScheduleObject3.RulerBackColor = System.Drawing.Color.White;
            this.dbiScheduleObject3.RulerBackColorTo = System.Drawing.Color.LightSteelBlue;
            this.dbiScheduleObject3.RulerFillType = Dbi.enumFillType.Gradient_Vertical;
            this.dbiScheduleObject3.RulerForeColor = System.Drawing.Color.Empty;
            this.dbiScheduleObject3.RulerLineColor = System.Drawing.Color.Empty;
            this.dbiScheduleObject3.ScheduleLineColor = System.Drawing.Color.LightGray;
            this.dbiScheduleObject3.Size = new System.Drawing.Size(120, 17);
            this.dbiScheduleObject3.Start = new System.DateTime(2011, 12, 30, 23, 23, 4, 17);
            this.dbiScheduleObject3.TabIndex = 0;
            this.dbiScheduleObject3.TimeBarDateColor = System.Drawing.Color.Empty;
            this.dbiScheduleObject3.TimeFormat = "hh:mm";
            this.dbiScheduleObject3.TimeLineBreak = 7;
            this.dbiScheduleObject3.TimeLineColor = System.Drawing.Color.Empty;
            this.dbiScheduleObject3.TimeType = Dbi.WinControl.Schedule.enumTimeType.Months;
            this.dbiScheduleObject3.WeekendColor = System.Drawing.Color.Transparent;
            this.dbiScheduleObject3.WeekFormat = Dbi.WinControl.Schedule.dbiScheduleObject.enumWeekFormat.Days;
            // 
            // dbiScheduleObject4
            // 
            this.dbiScheduleObject4.AltColorEven = System.Drawing.Color.Empty;
            this.dbiScheduleObject4.AltColorOdd = System.Drawing.Color.Empty;
            this.dbiScheduleObject4.BackColor = System.Drawing.Color.Empty;
            this.dbiScheduleObject4.DateFormat = "yyyy";
            this.dbiScheduleObject4.End = new System.DateTime(2011, 12, 30, 23, 23, 4, 561);
            this.dbiScheduleObject4.FirstDayOfWeek = Dbi.WinControl.Schedule.dbiScheduleObject.enumFirstDayOfWeek.Monday;
            this.dbiScheduleObject4.HeaderColor = System.Drawing.Color.Empty;
            this.dbiScheduleObject4.Location = new System.Drawing.Point(0, 0);
            this.dbiScheduleObject4.Name = "dbiScheduleObject4";
            this.dbiScheduleObject4.RulerBackColor = System.Drawing.Color.White;
            this.dbiScheduleObject4.RulerBackColorTo = System.Drawing.Color.LightSteelBlue;
            this.dbiScheduleObject4.RulerBorder = Dbi.enumBorderType.raised;
            this.dbiScheduleObject4.RulerFillType = Dbi.enumFillType.Gradient_Vertical;
            this.dbiScheduleObject4.RulerForeColor = System.Drawing.Color.Empty;
            this.dbiScheduleObject4.RulerLineColor = System.Drawing.Color.Empty;
            this.dbiScheduleObject4.ScheduleLineColor = System.Drawing.Color.LightGray;
            this.dbiScheduleObject4.Size = new System.Drawing.Size(120, 17);
            this.dbiScheduleObject4.Start = new System.DateTime(2011, 12, 30, 23, 23, 4, 561);
            this.dbiScheduleObject4.TabIndex = 0;
            this.dbiScheduleObject4.TimeBarDateColor = System.Drawing.Color.Empty;
            this.dbiScheduleObject4.TimeFormat = "MMMM";
            this.dbiScheduleObject4.TimeLineBreak = 7;
            this.dbiScheduleObject4.TimeLineColor = System.Drawing.Color.Empty;
            this.dbiScheduleObject4.TimeType = Dbi.WinControl.Schedule.enumTimeType.Years;
            this.dbiScheduleObject4.WeekendColor = System.Drawing.Color.Transparent;
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 32);
            // 
            // lblDate
            // 
            this.lblDate.Name = "lblDate";
            this.lblDate.Size = new System.Drawing.Size(0, 29);
            this.lblDate.Visible = false;
            // 
            // toolBar
            // 
            this.toolBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.toolBar.AutoSize = false;
            this.toolBar.Dock = System.Windows.Forms.DockStyle.None;
            this.toolBar.GripMargin = new System.Windows.Forms.Padding(0);
            this.toolBar.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnLookup,
            this.groupByLabel,
            this.cboGroupBy,
            this.sortByLabel,
            this.cboSortBy,
            this.cboSortByAscDesc,
            this.toolStripSeparator1,
            this.lblDate,
            this.btnDatePopup,
            this.toolStripSeparator2,
            this.btnUpdate,
            this.toolStripSeparator3,
            this.btnZoomIn,
            this.btnZoomOut,
            this.toolStripSeparator4,
            this.toolStripLabel1,
            this.cboViewType,
            this.toolStripSeparator6,
            this.btnFilter,
            this.toolStripSeparator7,
            this.btnPrint,
            this.toolStripSeparator5,
            this.btnOptions,
            this.btnAbout,
            this.btnTrial,
            this.sepFeedback,
            this.btnFeedback,
            this.toolStripSeparator8,
            this.TestButton,
            this.toolStripSeparator9,
            this.cboDateRange});
            this.toolBar.Location = new System.Drawing.Point(0, 0);
            this.toolBar.Name = "toolBar";
            this.toolBar.Padding = new System.Windows.Forms.Padding(0);
            this.toolBar.Size = new System.Drawing.Size(7158, 32);
            this.toolBar.Stretch = true;
            this.toolBar.TabIndex = 5;
            this.toolBar.Resize += new System.EventHandler(this.toolBar_Resize);
            // 
            // btnLookup
            // 
            this.btnLookup.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnLookup.Image = ((System.Drawing.Image)(resources.GetObject("btnLookup.Image")));
            this.btnLookup.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnLookup.Name = "btnLookup";
            this.btnLookup.Size = new System.Drawing.Size(23, 29);
            this.btnLookup.Text = "toolStripButton1";
            this.btnLookup.ToolTipText = "Select Calendar(s)";
            this.btnLookup.Visible = false;
            this.btnLookup.Click += new System.EventHandler(this.btnLookup_Click);
            // 
            // groupByLabel
            // 
            this.groupByLabel.Name = "groupByLabel";
            this.groupByLabel.Size = new System.Drawing.Size(73, 29);
            this.groupByLabel.Text = "Group by:";
            // 
            // cboGroupBy
            // 
            this.cboGroupBy.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboGroupBy.Items.AddRange(new object[] {
            "Task Owner",
            "Category"});
            this.cboGroupBy.Name = "cboGroupBy";
            this.cboGroupBy.Size = new System.Drawing.Size(140, 32);
            this.cboGroupBy.SelectedIndexChanged += new System.EventHandler(this.cboGroupBy_SelectedIndexChanged);
            // 
            // sortByLabel
            // 
            this.sortByLabel.Name = "sortByLabel";
            this.sortByLabel.Size = new System.Drawing.Size(70, 29);
            this.sortByLabel.Text = "Order by:";
            // 
            // cboSortBy
            // 
            this.cboSortBy.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboSortBy.Items.AddRange(new object[] {
            "Start date",
            "End date"});
            this.cboSortBy.Name = "cboSortBy";
            this.cboSortBy.Size = new System.Drawing.Size(121, 32);
            this.cboSortBy.SelectedIndexChanged += new System.EventHandler(this.cboSortBy_SelectedIndexChanged);
            // 
            // cboSortByAscDesc
            // 
            this.cboSortByAscDesc.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboSortByAscDesc.Items.AddRange(new object[] {
            "Asc",
            "Desc"});
            this.cboSortByAscDesc.Name = "cboSortByAscDesc";
            this.cboSortByAscDesc.Size = new System.Drawing.Size(75, 32);
            this.cboSortByAscDesc.SelectedIndexChanged += new System.EventHandler(this.cboSortByAscDesc_SelectedIndexChanged);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 32);
            // 
            // btnDatePopup
            // 
            this.btnDatePopup.Image = ((System.Drawing.Image)(resources.GetObject("btnDatePopup.Image")));
            this.btnDatePopup.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnDatePopup.Name = "btnDatePopup";
            this.btnDatePopup.Size = new System.Drawing.Size(61, 29);
            this.btnDatePopup.Text = "Date";
            this.btnDatePopup.Click += new System.EventHandler(this.btnDatePopup_Click);
            // 
            // btnUpdate
            // 
            this.btnUpdate.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnUpdate.Image = ((System.Drawing.Image)(resources.GetObject("btnUpdate.Image")));
            this.btnUpdate.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnUpdate.Name = "btnUpdate";
            this.btnUpdate.Size = new System.Drawing.Size(23, 29);
            this.btnUpdate.Text = "toolStripButton1";
            this.btnUpdate.ToolTipText = "Update view";
            this.btnUpdate.Click += new System.EventHandler(this.btnUpdate_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 32);
            // 
            // btnZoomIn
            // 
            this.btnZoomIn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnZoomIn.Image = ((System.Drawing.Image)(resources.GetObject("btnZoomIn.Image")));
            this.btnZoomIn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnZoomIn.Name = "btnZoomIn";
            this.btnZoomIn.Size = new System.Drawing.Size(23, 29);
            this.btnZoomIn.ToolTipText = "Zoom in";
            this.btnZoomIn.Click += new System.EventHandler(this.btnZoomIn_Click);
            // 
            // btnZoomOut
            // 
            this.btnZoomOut.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnZoomOut.Image = ((System.Drawing.Image)(resources.GetObject("btnZoomOut.Image")));
            this.btnZoomOut.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnZoomOut.Name = "btnZoomOut";
            this.btnZoomOut.Size = new System.Drawing.Size(23, 29);
            this.btnZoomOut.ToolTipText = "Zoom out";
            this.btnZoomOut.Click += new System.EventHandler(this.btnZoomOut_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 32);
            // 
            // toolStripLabel1
            // 
            this.toolStripLabel1.Name = "toolStripLabel1";
            this.toolStripLabel1.Size = new System.Drawing.Size(44, 29);
            this.toolStripLabel1.Text = "View:";
            // 
            // cboViewType
            // 
            this.cboViewType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboViewType.Items.AddRange(new object[] {
            "Day",
            "Week",
            "Month",
            "Year"});
            this.cboViewType.Name = "cboViewType";
            this.cboViewType.Size = new System.Drawing.Size(105, 32);
            this.cboViewType.SelectedIndexChanged += new System.EventHandler(this.cboViewType_SelectedIndexChanged);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(6, 32);
            // 
            // btnFilter
            // 
            this.btnFilter.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnFilter.Image = ((System.Drawing.Image)(resources.GetObject("btnFilter.Image")));
            this.btnFilter.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnFilter.Name = "btnFilter";
            this.btnFilter.Size = new System.Drawing.Size(23, 29);
            this.btnFilter.Text = "Filter";
            this.btnFilter.ToolTipText = "Filter function";
            this.btnFilter.Click += new System.EventHandler(this.btnFilter_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(6, 32);
            // 
            // btnPrint
            // 
            this.btnPrint.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnPrint.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.printToolStripMenuItem,
            this.createImageToolStripMenuItem});
            this.btnPrint.Image = ((System.Drawing.Image)(resources.GetObject("btnPrint.Image")));
            this.btnPrint.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.Size = new System.Drawing.Size(32, 29);
            this.btnPrint.Text = "Print";
            this.btnPrint.ToolTipText = "Print the schedule";
            this.btnPrint.ButtonClick += new System.EventHandler(this.btnPrint_ButtonClick);
            // 
            // printToolStripMenuItem
            // 
            this.printToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("printToolStripMenuItem.Image")));
            this.printToolStripMenuItem.Name = "printToolStripMenuItem";
            this.printToolStripMenuItem.Size = new System.Drawing.Size(167, 24);
            this.printToolStripMenuItem.Text = "Print";
            this.printToolStripMenuItem.ToolTipText = "Print to printer";
            this.printToolStripMenuItem.Click += new System.EventHandler(this.printToolStripMenuItem_Click);
            // 
            // createImageToolStripMenuItem
            // 
            this.createImageToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("createImageToolStripMenuItem.Image")));
            this.createImageToolStripMenuItem.Name = "createImageToolStripMenuItem";
            this.createImageToolStripMenuItem.Size = new System.Drawing.Size(167, 24);
            this.createImageToolStripMenuItem.Text = "Create image";
            this.createImageToolStripMenuItem.ToolTipText = "Create an image of the schedule";
            this.createImageToolStripMenuItem.Click += new System.EventHandler(this.createImageToolStripMenuItem_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(6, 32);
            // 
            // btnOptions
            // 
            this.btnOptions.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnOptions.Image")));
            this.btnOptions.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnOptions.Name = "btnOptions";
            this.btnOptions.Size = new System.Drawing.Size(23, 29);
            this.btnOptions.Text = "toolStripButton1";
            this.btnOptions.ToolTipText = "Options";
            this.btnOptions.Click += new System.EventHandler(this.btnOptions_Click);
            // 
            // btnAbout
            // 
            this.btnAbout.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.btnAbout.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnAbout.Image = ((System.Drawing.Image)(resources.GetObject("btnAbout.Image")));
            this.btnAbout.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnAbout.Name = "btnAbout";
            this.btnAbout.Size = new System.Drawing.Size(23, 29);
            this.btnAbout.Text = "About...";
            this.btnAbout.Click += new System.EventHandler(this.btnAbout_Click);
            // 
            // btnTrial
            // 
            this.btnTrial.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.btnTrial.Image = ((System.Drawing.Image)(resources.GetObject("btnTrial.Image")));
            this.btnTrial.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnTrial.Name = "btnTrial";
            this.btnTrial.Size = new System.Drawing.Size(148, 29);
            this.btnTrial.Text = "Register product...";
            this.btnTrial.Click += new System.EventHandler(this.btnTrial_Click);
            // 
            // sepFeedback
            // 
            this.sepFeedback.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.sepFeedback.Name = "sepFeedback";
            this.sepFeedback.Size = new System.Drawing.Size(6, 32);
            // 
            // btnFeedback
            // 
            this.btnFeedback.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.btnFeedback.Image = global::GanttForOutlook.AppResources.comment_edit16;
            this.btnFeedback.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnFeedback.Name = "btnFeedback";
            this.btnFeedback.Size = new System.Drawing.Size(101, 29);
            this.btnFeedback.Text = "Feedback...";
            this.btnFeedback.Click += new System.EventHandler(this.btnFeedback_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.toolStripSeparator8.Size = new System.Drawing.Size(6, 32);
            this.toolStripSeparator8.Visible = false;
            // 
            // TestButton
            // 
            this.TestButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.TestButton.Image = ((System.Drawing.Image)(resources.GetObject("TestButton.Image")));
            this.TestButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.TestButton.Name = "TestButton";
            this.TestButton.Size = new System.Drawing.Size(23, 29);
            this.TestButton.Text = "TestButton";
            this.TestButton.Visible = false;
            this.TestButton.Click += new System.EventHandler(this.TestButton_Click);
            // 
            // toolStripSeparator9
            // 
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            this.toolStripSeparator9.Size = new System.Drawing.Size(6, 32);
            // 
            // cboDateRange
            // 
            this.cboDateRange.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.cboDateRange.Items.AddRange(new object[] {
            "No date filter",
            "Start Date Range",
            "Due Date Range"});
            this.cboDateRange.Name = "cboDateRange";
            this.cboDateRange.Size = new System.Drawing.Size(169, 32);
            // 
            // schView
            // 
            this.schView.AltColorOdd = System.Drawing.Color.WhiteSmoke;
            this.schView.AlternateColor = true;
            this.schView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.schView.BackColor = System.Drawing.SystemColors.Window;
            this.schView.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.schView.BarSelectBackColor = System.Drawing.Color.Empty;
            this.schView.BarSelectBackColorTo = System.Drawing.Color.Empty;
            this.schView.BarSelectBorderColor = System.Drawing.Color.Empty;
            this.schView.BarSelectForeColor = System.Drawing.Color.Empty;
            this.schView.BorderColor = System.Drawing.Color.Transparent;
            this.schView.BorderType = Dbi.enumBorderType.raised;
            this.schView.Culture = new System.Globalization.CultureInfo("");
            this.schView.CurrentTimeColor = System.Drawing.Color.Gainsboro;
            this.schView.CurrentTimeColorTo = System.Drawing.Color.Transparent;
            this.schView.CurrentTimeLine = true;
            this.schView.Cursor = System.Windows.Forms.Cursors.Hand;
            this.schView.DefaultStyle = 0;
            this.schView.GridFrequency = 30;
            this.schView.GuideSelectColor = System.Drawing.Color.Empty;
            this.schView.HeaderAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.schView.HeaderBackColor = System.Drawing.Color.White;
            this.schView.HeaderBackColorTo = System.Drawing.Color.LightSteelBlue;
            this.schView.HeaderBorder = Dbi.enumBorderType.raised;
            this.schView.HeaderColor = System.Drawing.Color.Empty;
            this.schView.HeaderFillType = Dbi.enumFillType.Gradient_Vertical;
            this.schView.HorzGridColor = System.Drawing.SystemColors.Control;
            this.schView.HorzGridLines = true;
            this.schView.ItemHeightOffset = 0;
            this.schView.ListBackColor = System.Drawing.SystemColors.Window;
            this.schView.ListWidth = 250;
            this.schView.Location = new System.Drawing.Point(0, 32);
            this.schView.MaskColor = System.Drawing.Color.Empty;
            this.schView.Name = "schView";
            this.schView.PrintListFormat = Dbi.WinControl.Schedule.enumPrintListFormat.WholePage;
            this.schView.PrintPageText = "Page: ";
            this.schView.PrintSubTitle = "- Gantt for Outlook -";
            this.schView.PrintTimeDistance = 120;
            this.schView.PrintTitle = "Print Schedule";
            this.schView.RulerSelectColor = System.Drawing.Color.Empty;
            this.schView.Schedules.Add(this.dbiScheduleObject1);
            this.schView.Schedules.Add(this.dbiScheduleObject2);
            this.schView.Schedules.Add(this.dbiScheduleObject3);
            this.schView.Schedules.Add(this.dbiScheduleObject4);
            this.schView.SelectedBackColor = System.Drawing.Color.LightGray;
            this.schView.Size = new System.Drawing.Size(5553, 0);
            this.schView.SnapToGrid = true;
            this.schView.SplitterBarColor = System.Drawing.Color.DimGray;
            this.schView.SplitterBarWidth = 4;
            this.schView.TabIndex = 4;
            this.schView.TextIntoView = true;
            this.schView.TimeBarBackColor = System.Drawing.Color.White;
            dbiTimeBarStyle1.BackColor = System.Drawing.Color.White;
            dbiTimeBarStyle1.BackColorTo = System.Drawing.Color.LightSteelBlue;
            dbiTimeBarStyle1.BarHeight = 16;
            dbiTimeBarStyle1.BorderColor = System.Drawing.Color.Empty;
            dbiTimeBarStyle1.FillType = Dbi.enumFillType.Gradient_Vertical;
            dbiTimeBarStyle1.ForeColor = System.Drawing.Color.Empty;
            dbiTimeBarStyle2.BackColor = System.Drawing.Color.Empty;
            dbiTimeBarStyle2.BackColorTo = System.Drawing.Color.Empty;
            dbiTimeBarStyle2.BarHeight = 16;
            dbiTimeBarStyle2.BorderColor = System.Drawing.Color.Empty;
            dbiTimeBarStyle2.FillType = Dbi.enumFillType.DiagonalGradientHatch;
            dbiTimeBarStyle2.ForeColor = System.Drawing.Color.Empty;
            dbiTimeBarStyle2.HatchStyle = System.Drawing.Drawing2D.HatchStyle.SolidDiamond;
            dbiTimeBarStyle3.BackColor = System.Drawing.Color.Empty;
            dbiTimeBarStyle3.BackColorTo = System.Drawing.Color.Empty;
            dbiTimeBarStyle3.BarHeight = 16;
            dbiTimeBarStyle3.BorderColor = System.Drawing.Color.Empty;
            dbiTimeBarStyle3.FillType = Dbi.enumFillType.Gradient_Vertical;
            dbiTimeBarStyle3.ForeColor = System.Drawing.Color.Empty;
            dbiTimeBarStyle4.BackColor = System.Drawing.Color.Gray;
            dbiTimeBarStyle4.BackColorTo = System.Drawing.Color.Gray;
            dbiTimeBarStyle4.BarHeight = 6;
            dbiTimeBarStyle4.BorderColor = System.Drawing.Color.Transparent;
            dbiTimeBarStyle4.FillType = Dbi.enumFillType.Gradient_Horizontal;
            dbiTimeBarStyle4.ForeColor = System.Drawing.Color.Empty;
            dbiTimeBarStyle5.BackColor = System.Drawing.Color.Black;
            dbiTimeBarStyle5.BackColorTo = System.Drawing.Color.Black;
            dbiTimeBarStyle5.BarHeight = 4;
            dbiTimeBarStyle5.BorderColor = System.Drawing.Color.Transparent;
            dbiTimeBarStyle5.EndImage = -5;
            dbiTimeBarStyle5.EndImageOffset = new System.Drawing.Point(0, 2);
            dbiTimeBarStyle5.FillType = Dbi.enumFillType.Gradient_Horizontal;
            dbiTimeBarStyle5.ForeColor = System.Drawing.Color.Empty;
            dbiTimeBarStyle5.HatchStyle = System.Drawing.Drawing2D.HatchStyle.SmallGrid;
            dbiTimeBarStyle5.StartImage = -5;
            dbiTimeBarStyle5.StartImageOffset = new System.Drawing.Point(0, 2);
            dbiTimeBarStyle5.VerticalOffset = -2;
            dbiTimeBarStyle6.BackColor = System.Drawing.Color.Transparent;
            dbiTimeBarStyle6.BackColorTo = System.Drawing.Color.Transparent;
            dbiTimeBarStyle6.BorderColor = System.Drawing.Color.Transparent;
            dbiTimeBarStyle6.ForeColor = System.Drawing.Color.Transparent;
            this.schView.TimeBarStyles.Add(dbiTimeBarStyle1);
            this.schView.TimeBarStyles.Add(dbiTimeBarStyle2);
            this.schView.TimeBarStyles.Add(dbiTimeBarStyle3);
            this.schView.TimeBarStyles.Add(dbiTimeBarStyle4);
            this.schView.TimeBarStyles.Add(dbiTimeBarStyle5);
            this.schView.TimeBarStyles.Add(dbiTimeBarStyle6);
            this.schView.TimeDistance = 120;
            this.schView.TipsOnOverBar = true;
            this.schView.TitleBackColorTo = System.Drawing.Color.LightSteelBlue;
            this.schView.TitleFillType = Dbi.enumFillType.Gradient_Vertical;
            this.schView.VertGridColor = System.Drawing.Color.LightGray;
            this.schView.VertGridLines = true;
            this.schView.WeekendDays.Add(System.DayOfWeek.Saturday);
            this.schView.WeekendDays.Add(System.DayOfWeek.Sunday);
            this.schView.ListWidthChanged += new System.EventHandler(this.schView_ListWidthChanged);
            this.schView.AfterTimeBarMoved += new Dbi.WinControl.Schedule.dbiSchedule.EventAfterTimeBarMovedHandler(this.schView_AfterTimeBarMoved);
            this.schView.AfterTimeBarSized += new Dbi.WinControl.Schedule.dbiSchedule.EventAfterTimeBarSizedHandler(this.schView_AfterTimeBarSized);
            this.schView.BeforeTimeBarInsert += new Dbi.WinControl.Schedule.dbiSchedule.EventBeforeTimeBarInsertHandler(this.schView_BeforeTimeBarInsert);
            this.schView.BeforeToolTips += new Dbi.WinControl.Schedule.dbiSchedule.EventBeforeToolTipsHandler(this.schView_BeforeToolTips);
            this.schView.ListDoubleClick += new Dbi.WinControl.Schedule.dbiSchedule.EventListDoubleClickHandler(this.schView_ListDoubleClick);
            this.schView.ListClick += new Dbi.WinControl.Schedule.dbiSchedule.EventListClickHandler(this.schView_ListClick);
            this.schView.TimeBarClick += new Dbi.WinControl.Schedule.dbiSchedule.EventTimeBarClickHandler(this.schView_TimeBarClick);
            this.schView.TimeBarDoubleClick += new Dbi.WinControl.Schedule.dbiSchedule.EventTimeBarDoubleClickHandler(this.schView_TimeBarDoubleClick);
            this.schView.EnabledChanged += new System.EventHandler(this.schView_EnabledChanged);
            this.schView.KeyUp += new System.Windows.Forms.KeyEventHandler(this.schView_KeyUp);
            // 
            // dateFrom
            // 
            this.dateFrom.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dateFrom.Location = new System.Drawing.Point(1161, 0);
            this.dateFrom.Name = "dateFrom";
            this.dateFrom.Size = new System.Drawing.Size(148, 23);
            this.dateFrom.TabIndex = 6;
            // 
            // dateTo
            // 
            this.dateTo.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dateTo.Location = new System.Drawing.Point(1357, 0);
            this.dateTo.Name = "dateTo";
            this.dateTo.Size = new System.Drawing.Size(148, 23);
            this.dateTo.TabIndex = 7;
            // 
            // chkIncludeDateNotSet
            // 
            this.chkIncludeDateNotSet.AutoSize = true;
            this.chkIncludeDateNotSet.Checked = true;
            this.chkIncludeDateNotSet.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkIncludeDateNotSet.Location = new System.Drawing.Point(1547, 2);
            this.chkIncludeDateNotSet.Name = "chkIncludeDateNotSet";
            this.chkIncludeDateNotSet.Size = new System.Drawing.Size(154, 21);
            this.chkIncludeDateNotSet.TabIndex = 8;
            this.chkIncludeDateNotSet.Text = "Include date not set";
            this.chkIncludeDateNotSet.UseVisualStyleBackColor = true;
            // 
            // TaskForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(7, 16);
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(1380, 191);
            this.Controls.Add(this.chkIncludeDateNotSet);
            this.Controls.Add(this.dateTo);
            this.Controls.Add(this.dateFrom);
            this.Controls.Add(this.schView);
            this.Controls.Add(this.toolBar);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "TaskForm";
            this.Text = "Gantt View";
            this.OBDELIXBeforeFormShow += new ObroVik.OL.OBDELIXOlForm.BeforeFormShow_EventHandler(this.TaskForm_OBDELIXBeforeFormShow);
            this.OBDELIXAfterFormShow += new ObroVik.OL.OBDELIXOlForm.AfterFormShow_EventHandler(this.TaskForm_OBDELIXAfterFormShow);
            this.Load += new EventHandler(this.TaskForm_Load);
            this.ClientSizeChanged += new System.EventHandler(this.TaskForm_ClientSizeChanged);
            this.Resize += new System.EventHandler(this.TaskForm_Resize);
            this.toolBar.ResumeLayout(false);
            this.toolBar.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private void btnLookup_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Opens the calendar popup preloaded with the selected task range. After the dialog closes
        /// it reads GlobalProperties.TaskDateStartSelected back into the hidden lblDate and
        /// rebuilds. Any change to the selection therefore has to reach GlobalProperties before
        /// ShowDialog returns.
        /// </summary>
        private void btnDatePopup_Click(object sender, EventArgs e)
        {
            try
            {
                Form frm = new CalendarPopupForm();
                MonthCalendar popUpCalendar = (MonthCalendar)frm.Controls["calPopup"];

                // Tells the shared popup that it is choosing dates for the task view.
                GlobalProperties.CurrentFolder = "task";
                popUpCalendar.SelectionRange.Start = GlobalProperties.TaskDateStartSelected;
                popUpCalendar.SelectionRange.End = GlobalProperties.TaskDateEndSelected;
                frm.ShowDialog();
                lblDate.Text = GlobalProperties.TaskDateStartSelected.ToShortDateString();
                if (!this.isBuildProcess) this.BuildView();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error has occurred:" + Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace, "Error");
            }
        }

        private void btnUpdate_Click(object sender, EventArgs e)
        {
            if (!this.isBuildProcess) this.BuildView();
        }


        private void btnZoomIn_Click(object sender, EventArgs e)
        {
            // One zoom step widens each time unit by 10, and the grid follows the same spacing.
            // For example, 25 becomes 35.
            schView.TimeDistance = schView.TimeDistance + 10;
            schView.GridFrequency = schView.TimeDistance;
        }

        private void btnZoomOut_Click(object sender, EventArgs e)
        {
            // Zooming out never goes below 10. For example, 25 becomes 15, then 10, then stays at
            // 10.
            schView.TimeDistance = Math.Max(10, schView.TimeDistance - 10);
            schView.GridFrequency = schView.TimeDistance;
        }

        /// <summary>
        /// Applies the license state, sizes the toolbar and chart to the form, builds the columns,
        /// and then restores the stored view, grouping and sort choices. Setting each combo index
        /// fires that combo's handler whenever the value differs from the current one (the start
        /// value is -1). Group and sort changes each rebuild the view, so loading can run BuildView
        /// more than once.
        /// </summary>
        private void TaskForm_Load(object sender, EventArgs e)
        {
            try
            {
                if (GlobalProperties.IsLicensed) this.btnTrial.Visible = false;
                // Without a license and with no trial days left, the form is minimized and
                // disabled. schView_EnabledChanged rebuilds once the control is enabled again.
                if (!GlobalProperties.IsLicensed && GlobalProperties.TrialDaysLeft <1)
                {
                    this.WindowState = FormWindowState.Minimized;
                    this.Enabled = false;
                }

                this.toolBar.Width = this.Width;
                this.schView.Width = this.Width;

                // Columns must be in place before the first build, because row text and cell
                // indexes 1 and 2 are positions in this column list.
                SetViewColumns();
                
                lblDate.Text = GlobalProperties.TaskDateStartSelected.ToShortDateString();

                // Selecting the Day view runs cboViewType_SelectedIndexChanged, which copies the
                // formats of the first preset onto Schedules[0] and makes it the active schedule.
                cboViewType.SelectedIndex = 0;

                
                this.cboDateRange.Visible = GlobalProperties.Option_ShowDateRangeSelector;
                this.dateFrom.Visible = GlobalProperties.Option_ShowDateRangeSelector;
                this.dateTo.Visible = GlobalProperties.Option_ShowDateRangeSelector;
                this.chkIncludeDateNotSet.Visible = GlobalProperties.Option_ShowDateRangeSelector;

                cboGroupBy.SelectedIndex = GlobalProperties.GroupBy;
                
                cboSortBy.SelectedIndex = GlobalProperties.SortBy;
                cboSortByAscDesc.SelectedIndex = GlobalProperties.SortByAscDesc;

            }
            catch (Exception ex)
            {
                MessageBox.Show("Error has occurred:" + Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace, "Error");
            }
        }

        private void schView_TimeBarDoubleClick(object sender, Dbi.WinControl.Schedule.TimeBarDoubleClickEventArgs e)
        {
            try
            {
                // Summary bars of group rows carry an empty EntryID and are ignored. Task bars
                // hold the task EntryID and, in Cargo, the StoreID of the folder, which
                // GetItemFromID needs to open the item.
                if (e.TimeBarItem.EntryID != "")
                {
                    Microsoft.Office.Interop.Outlook._Application theOutlookAppObj = base.OutlookAppObj as Microsoft.Office.Interop.Outlook._Application;
                    Microsoft.Office.Interop.Outlook.TaskItem taskObj = (Microsoft.Office.Interop.Outlook.TaskItem)theOutlookAppObj.GetNamespace("MAPI").GetItemFromID(e.TimeBarItem.EntryID, e.TimeBarItem.Cargo);
                    taskObj.Display(false);
                    return;
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show("Error has occurred:" + Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace, "Error");
            }
        }

 

        /// <summary>
        /// Runs after a bar is dragged. The task's start and due dates are set to the calendar day
        /// of each bar end, and the task is saved. The list cells and the group summary bar are
        /// then updated without a full rebuild.
        /// </summary>
        private void schView_AfterTimeBarMoved(object sender, Dbi.WinControl.Schedule.AfterTimeBarMovedEventArgs e)
        {
            try
            {
                Microsoft.Office.Interop.Outlook._Application theOutlookAppObj = base.OutlookAppObj as Microsoft.Office.Interop.Outlook._Application;
                Microsoft.Office.Interop.Outlook.TaskItem taskObj = (Microsoft.Office.Interop.Outlook.TaskItem)theOutlookAppObj.GetNamespace("MAPI").GetItemFromID(e.TimeBarItem.EntryID, e.TimeBarItem.Cargo);

                // Only the date part is stored. A single-day bar, which BuildView ends 1439
                // minutes after its start, therefore still saves the same day as its due date.
                taskObj.StartDate = e.TimeBarItem.Start.Date;
                taskObj.DueDate = e.TimeBarItem.End.Date;

                taskObj.Save();

                // Cells 1 and 2 are the Start and End columns when those come second and third in
                // the list built by SetViewColumns.
                e.ScheduleItemFrom.SetCellText(1, e.TimeBarItem.Start.ToShortDateString());
                e.ScheduleItemFrom.SetCellText(2, e.TimeBarItem.End.ToShortDateString());

                // The moved row's parent is the group row, whose first bar is the summary bar that
                // SetParentDateRange stretches over all of its children.
                SetParentDateRange((Dbi.WinControl.Schedule.dbiScheduleItem)e.ScheduleItemFrom.Parent);

            }
            catch (Exception ex)
            {
                MessageBox.Show("Error has occurred:" + Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace, "Error");
            }
        }

       


        /// <summary>
        /// Same write-back as schView_AfterTimeBarMoved, but for a bar whose start or end was
        /// dragged. The event supplies the row as ScheduleItem, not ScheduleItemFrom.
        /// </summary>
        private void schView_AfterTimeBarSized(object sender, Dbi.WinControl.Schedule.AfterTimeBarSizedEventArgs e)
        {
            try
            {
                Microsoft.Office.Interop.Outlook._Application theOutlookAppObj = base.OutlookAppObj as Microsoft.Office.Interop.Outlook._Application;
                Microsoft.Office.Interop.Outlook.TaskItem taskObj = (Microsoft.Office.Interop.Outlook.TaskItem)theOutlookAppObj.GetNamespace("MAPI").GetItemFromID(e.TimeBarItem.EntryID, e.TimeBarItem.Cargo);

                taskObj.StartDate = e.TimeBarItem.Start.Date;
                taskObj.DueDate = e.TimeBarItem.End.Date;

                taskObj.Save();

                e.ScheduleItem.SetCellText(1, e.TimeBarItem.Start.ToShortDateString());
                e.ScheduleItem.SetCellText(2, e.TimeBarItem.End.ToShortDateString());

                SetParentDateRange((Dbi.WinControl.Schedule.dbiScheduleItem)e.ScheduleItem.Parent);

            }
            catch (Exception ex)
            {
                MessageBox.Show("Error has occurred:" + Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace, "Error");
            }
        }

        /// <summary>
        /// Delete removes the selected Outlook task after a Yes/No prompt, then rebuilds. The task
        /// is found from the bar when one was clicked. Otherwise it comes from the row, whose Cargo
        /// holds the EntryID and whose Tag holds the StoreID.
        /// </summary>
        private void schView_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.KeyCode == Keys.Delete)
                {
                    // Nothing is selected until a list row or a bar has been clicked.
                    if (objSelectedTimeBar == null && objSelectedScheduleItem == null)
                    {
                        MessageBox.Show("No task item selected in the view", "Delete...", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }

                    // Group rows have Data set to -1 in BuildView, and pressing Delete on them
                    // does nothing.
                    if (objSelectedScheduleItem.Data == -1)
                    {
                        return;
                    }

                    // Cell 0 holds the row text shown in the prompt.
                    String sTask = objSelectedScheduleItem.GetCellText(0).ToString();
                    Microsoft.Office.Interop.Outlook._Application theOutlookAppObj = base.OutlookAppObj as Microsoft.Office.Interop.Outlook._Application;

                    if (MessageBox.Show("Do you want to delete this task \"" + sTask + "\"?", "Delete...", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        Microsoft.Office.Interop.Outlook.TaskItem taskObj;

                        if (objSelectedTimeBar == null)
                            taskObj = (Microsoft.Office.Interop.Outlook.TaskItem)theOutlookAppObj.GetNamespace("MAPI").GetItemFromID(objSelectedScheduleItem.Cargo, objSelectedScheduleItem.Tag.ToString());
                        else
                            taskObj = (Microsoft.Office.Interop.Outlook.TaskItem)theOutlookAppObj.GetNamespace("MAPI").GetItemFromID(objSelectedTimeBar.EntryID, objSelectedTimeBar.Cargo);

                        taskObj.Delete();

                        // Both references are cleared before the rebuild, because BuildView clears
                        // schView.Items and the old row and bar objects are no longer part of the
                        // chart.
                        this.objSelectedScheduleItem = null;
                        this.objSelectedTimeBar = null;
                        if (!this.isBuildProcess) this.BuildView();

                    }

                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error has occurred:" + Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace, "Error");
            }
        }

        private void schView_TimeBarClick(object sender, Dbi.WinControl.Schedule.TimeBarClickEventArgs e)
        {
            try
            {
                this.objSelectedTimeBar =  e.TimeBarItem;
                this.objSelectedScheduleItem = e.ScheduleItem;
                // Moves focus to the chart so that a following Delete key reaches schView_KeyUp.
                schView.Focus();

            }
            catch (Exception ex)
            {
                MessageBox.Show("Error has occurred:" + Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace, "Error");
            }
        }

        /// <summary>
        /// Rebuilds the whole chart from GlobalProperties.currTaskFolder: it clears the rows, walks
        /// the folder items, filters by date range, completion and category, and adds a task row
        /// with one bar under the matching group row. It then sorts, sets the schedule span from
        /// FirstViewDate and LastViewDate, and adds and sizes one summary bar per group.
        /// isBuildProcess stays true until the end so that writes to the pickers do not start a
        /// nested build.
        /// </summary>
        public void BuildView()
        {
            try
            {
                isBuildProcess = true;

                // All range and format settings in this method go to Schedules[0].
                // cboViewType_SelectedIndexChanged copies them onto the schedule of the view that
                // is shown.
                Dbi.WinControl.Schedule.dbiScheduleObject schobj = (Dbi.WinControl.Schedule.dbiScheduleObject)schView.Schedules[0];
                Dbi.WinControl.Schedule.dbiScheduleItem schGroupItem, schTaskItem;

                Microsoft.Office.Interop.Outlook._Application theOutlookAppObj = base.OutlookAppObj as Microsoft.Office.Interop.Outlook._Application;
                Microsoft.Office.Interop.Outlook.NameSpace theNameSpace = theOutlookAppObj.GetNamespace("MAPI");
                Microsoft.Office.Interop.Outlook.MAPIFolder folder = GlobalProperties.currTaskFolder;
                Microsoft.Office.Interop.Outlook.View folderView = folder.CurrentView;
                // The folder and its current Outlook view are shown in the tooltip of the About
                // button.
                btnAbout.ToolTipText = "Folder: " + folder.Name + Environment.NewLine + "View: " + folderView.Name;

                // Any task whose StartDate or DueDate equals this value counts as having no date.
                // The checkbox governs such tasks in the date filter, and the code below gives
                // them substitute dates for drawing.
                DateTime defaultDateTime = DateTime.Parse("01-01-4501");
                String sNewValue, sLastValue ="";
                System.Collections.ArrayList aTaskNames = new System.Collections.ArrayList();
                System.Collections.ArrayList aCategoryNames = new System.Collections.ArrayList();
                System.Collections.ArrayList aTaskCategoryNames = new System.Collections.ArrayList();

                schView.Items.Clear();
                schView.ListForeColor = Color.Black;
                schView.ListWidth = GlobalProperties.TaskListWidth;
                // Lets the cleared list repaint before the loop that reads the folder. The loop
                // also calls DoEvents for each item.
                Application.DoEvents();

                if (this.TaskViewTimeDistance == 0)
                {
                    this.TaskViewTimeDistance = 25;
                    schView.TimeDistance = this.TaskViewTimeDistance;
                    schView.GridFrequency = schView.TimeDistance;
                }

                // Without a license, the "trial" resource image is used as the background of the
                // schedule.
                if (GlobalProperties.IsLicensed == false)
                {
                    System.Resources.ResourceManager resources = new System.Resources.ResourceManager("GanttForOutlook.AppResources", this.GetType().Assembly);
                    schobj.BackgroundImage = (System.Drawing.Image)resources.GetObject("trial");
                }

                Application.DoEvents();

                String strItemFilter;

                // Outlook compares the message class as a string, so this keeps every class that
                // sorts at or after 'IPM.Task'. The IsTaskItem cast below does the exact type
                // check.
                strItemFilter = "[MessageClass] >= 'IPM.Task'";

                Microsoft.Office.Interop.Outlook.Items folderItems = folder.Items;
                // The items are sorted by start date ascending and recurring items are included
                // before Restrict, so the restricted collection follows the same order.
                folderItems.Sort("[StartDate]", false);
                folderItems.IncludeRecurrences = true;

                Microsoft.Office.Interop.Outlook.Items sItems = folderItems.Restrict(strItemFilter);

                // A placeholder group, replaced as soon as the first task that passes the filters
                // finds or creates its real group row.
                schGroupItem = new Dbi.WinControl.Schedule.dbiScheduleItem();


                // Outlook item collections are indexed from 1, so the loop runs from 1 to Count.
                for (int i = 1; i <= sItems.Count; i++)
                {
                    Application.DoEvents();

                    try
                    {
                        if (IsTaskItem(sItems[i]))
                        {
                            Microsoft.Office.Interop.Outlook.TaskItem taskItem = (Microsoft.Office.Interop.Outlook.TaskItem)sItems[i];

                            bool Ok = true;

                            // The date filter applies only in modes 1 (by StartDate) and 2 (by
                            // DueDate), and only once a picker has moved off MinDate or MaxDate. A
                            // task passes when its date falls between the two picker values, both
                            // ends included. Tasks with no date pass only while the checkbox is
                            // checked.
                            switch (this.cboDateRange.SelectedIndex)
                            {
                                case 1: 
                                    if (this.dateFrom.Value != this.dateFrom.MinDate || this.dateTo.Value != this.dateTo.MaxDate)
                                    {
                                        DateTime tskStart;

                                        tskStart = taskItem.StartDate;

                                        if (tskStart.Equals(defaultDateTime))
                                        {
                                            if (!this.chkIncludeDateNotSet.Checked) Ok = false;
                                        }
                                        else
                                        {
                                            if (tskStart.CompareTo(this.dateFrom.Value) < 0 || tskStart.CompareTo(this.dateTo.Value) > 0) Ok = false;
                                        }
                                    }

                                    break;

                                case 2: 
                                    if (this.dateFrom.Value != this.dateFrom.MinDate || this.dateTo.Value != this.dateTo.MaxDate)
                                    {
                                        DateTime tskEnd;

                                        tskEnd = taskItem.DueDate;

                                        if (tskEnd.Equals(defaultDateTime))
                                        {
                                            if (!this.chkIncludeDateNotSet.Checked) Ok = false;
                                        }
                                        else
                                        {
                                            if (tskEnd.CompareTo(this.dateFrom.Value) < 0 || tskEnd.CompareTo(this.dateTo.Value) > 0) Ok = false;
                                        }
                                    }

                                    break;
                            }

                            if (!Ok) continue;

                            // Completed tasks are shown only when
                            // GlobalProperties.ShowCompletedTasks is set.
                            if (taskItem.Complete == false ||
                                    (taskItem.Complete == true && GlobalProperties.ShowCompletedTasks))
                            {
                                // These lists are rebuilt for each task. aTaskCategoryNames holds
                                // the groups the task goes into, and aCategoryNames holds its
                                // categories for the category filter.
                                aTaskCategoryNames.Clear();
                                aCategoryNames.Clear();

                                String[] categoryValues;

                                switch (cboGroupBy.SelectedIndex)
                                {
                                    case 0:

                                        // Grouping by owner: a missing Owner, or an Owner equal to
                                        // "Unknown" in any letter case, is replaced by the current
                                        // user's name, so such tasks are grouped under that user.
                                        sNewValue = (taskItem.Owner != null) ? taskItem.Owner : "Unknown";

                                        Console.WriteLine(taskItem.Recipients.Count);

                                        if (sNewValue.Equals("Unknown", StringComparison.CurrentCultureIgnoreCase))
                                        {
                                            sNewValue = theNameSpace.CurrentUser.Name;
                                        }
                                        else
                                        {
                                            if (taskItem.Recipients.Count > 0)
                                            {
                                                Microsoft.Office.Interop.Outlook.Recipient taskOwner = taskItem.Recipients[1];

                                                string recipAddress = taskOwner.EntryID;
                                            }
                                        }

                                        aTaskCategoryNames.Add(sNewValue);

                                        break;

                                    case 1:

                                        // Grouping by category: a task with no Categories gets a
                                        // single " " entry and lands in a group named by one
                                        // space. The list is split on ';' when one is present and
                                        // on ',' otherwise. For example, "Red, Blue" gives "Red"
                                        // and " Blue", which Trim turns into "Red" and "Blue".
                                        if (taskItem.Categories == null)
                                        {
                                            categoryValues = " ".Split(';');
                                        }
                                        else
                                        {
                                            if (taskItem.Categories.Contains(";"))
                                            {
                                                categoryValues = taskItem.Categories.Split(';');
                                            }
                                            else
                                            {
                                                categoryValues = taskItem.Categories.Split(',');
                                            }
                                        }

                                        for (int tt = 0; tt < categoryValues.Length; tt++)
                                        {
                                            if (cboGroupBy.SelectedIndex == 1)
                                            {
                                                if (categoryValues[tt] == " ")
                                                {
                                                    aTaskCategoryNames.Add(categoryValues[tt]);
                                                }
                                                else
                                                {
                                                    // With a category filter set, only the task's
                                                    // categories that are in the filter become groups.
                                                    // The " " entry is kept either way, and a task with
                                                    // several such categories is added once under each
                                                    // of them.
                                                    if (GlobalProperties.aryCategoryFilter.Count == 0 || GlobalProperties.aryCategoryFilter.Contains(categoryValues[tt].Trim()))
                                                    {
                                                        aTaskCategoryNames.Add(categoryValues[tt].Trim());
                                                    }
                                                }
                                            }
                                        }

                                        break;

                                }

                                // Collects all of the task's categories, trimmed, for the filter
                                // check below. When Categories is null the single entry becomes an
                                // empty string after Trim.
                                if (GlobalProperties.aryCategoryFilter.Count != 0)
                                {
                                    if (taskItem.Categories == null)
                                    {
                                        categoryValues = " ".Split(';');
                                    }
                                    else
                                    {
                                        if (taskItem.Categories.Contains(";"))
                                        {
                                            categoryValues = taskItem.Categories.Split(';');
                                        }
                                        else
                                        {
                                            categoryValues = taskItem.Categories.Split(',');
                                        }
                                    }

                                    for (int tt = 0; tt < categoryValues.Length; tt++)
                                    {
                                        aCategoryNames.Add(categoryValues[tt].Trim());
                                    }
                                }


                                foreach (string taskCategoryName in aTaskCategoryNames)
                                {
                                    Boolean ItemCheckedForFilter = false;

                                    // The task is added to a group only when at least one of its
                                    // categories is in the filter. When no filter is set, every
                                    // task passes.
                                    if (GlobalProperties.aryCategoryFilter.Count != 0)
                                    {
                                        foreach (string categoryName in aCategoryNames)
                                        {
                                            if (GlobalProperties.aryCategoryFilter.Contains(categoryName))
                                            {
                                                ItemCheckedForFilter = true;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        ItemCheckedForFilter = true;
                                    }

                                    if (ItemCheckedForFilter == true)
                                    {
                                        // sLastValue saves a search when consecutive tasks share a
                                        // group. Otherwise the top-level rows are searched by
                                        // text, and a new group row is created only when none
                                        // matches.
                                        if (!taskCategoryName.Equals(sLastValue))
                                        {
                                            Boolean itemFound = false;

                                            for (int itemExists = 0; itemExists < schView.Items.Count; itemExists++)
                                            {
                                                if (taskCategoryName.Equals(schView.Items[itemExists].Text))
                                                {
                                                    schGroupItem = (Dbi.WinControl.Schedule.dbiScheduleItem)schView.Items[itemExists];

                                                    itemFound = true;
                                                    break;
                                                }
                                            }


                                            if (itemFound == false)
                                            {
                                                schGroupItem = new Dbi.WinControl.Schedule.dbiScheduleItem();

                                                schGroupItem.ForeColor = Color.Black;
                                                schGroupItem.Text = taskCategoryName;

                                                if (GlobalProperties.Option_BoldTaskOwner)
                                                {
                                                    schGroupItem.Font = new Font(schView.Font.Name, schView.Font.Size, System.Drawing.FontStyle.Bold);
                                                }
                                                else
                                                {
                                                    schGroupItem.Font = new Font(schView.Font.Name, schView.Font.Size, System.Drawing.FontStyle.Regular);
                                                }
                                                schGroupItem.ReadOnly = false;
                                                // Data -1 marks a group row. schView_KeyUp and
                                                // schView_BeforeTimeBarInsert both test for it.
                                                schGroupItem.Data = -1;

                                                schGroupItem.Expand();
                                                schView.Items.Add(schGroupItem);
                                            }

                                            sLastValue = taskCategoryName;
                                        }

                                        DateTime tskStart, tskEnd;

                                        tskStart = taskItem.StartDate;
                                        tskEnd = taskItem.DueDate;

                                        // Substitute dates for drawing. With no start, the due
                                        // date is used, or the creation day when neither date is
                                        // set. With no due date, the start is used. For example,
                                        // no start and a due date on day D gives a bar from D to
                                        // D.
                                        if (tskStart == defaultDateTime)
                                        {
                                            if (tskEnd == defaultDateTime)
                                            {
                                                tskStart = taskItem.CreationTime.Date;
                                            }
                                            else
                                            {
                                                tskStart = tskEnd;
                                            }
                                        }
                                        else
                                        {
                                            tskStart = taskItem.StartDate;
                                        }

                                        if (tskEnd == defaultDateTime)
                                        {
                                            tskEnd = tskStart;
                                        }
                                        else
                                        {
                                            tskEnd = taskItem.DueDate;
                                        }

                                        schTaskItem = new Dbi.WinControl.Schedule.dbiScheduleItem();

                                        // The row text comes from Utilities.SetColumnsValues.
                                        // Cargo (the EntryID) and Tag (the StoreID) let the list
                                        // handlers reopen the task without a bar.
                                        schTaskItem.Text = Utilities.SetColumnsValues(taskItem);
                                        schTaskItem.Cargo = taskItem.EntryID;
                                        schTaskItem.Tag = folder.StoreID;
                                        schTaskItem.ReadOnly = false;
                                        schTaskItem.ForeColor = System.Drawing.Color.Black;

                                        schGroupItem.Items.Add(schTaskItem);

                                        
                                        if (taskItem.Complete == false ||
                                            (taskItem.Complete == true && GlobalProperties.ShowCompletedTasks))
                                        {
                                            Dbi.WinControl.Schedule.dbiTimeBarItem ticket = new Dbi.WinControl.Schedule.dbiTimeBarItem();
                                            ticket.Start = tskStart;
                                            // When start equals end, the bar gets the milestone
                                            // style and is stretched by 1439 minutes, so a task on
                                            // day D runs from D 00:00 to D 23:59 and is still
                                            // visible.
                                            if (tskStart.Equals(tskEnd)) 
                                            {
                                              
                                                ticket.End = tskEnd.AddMinutes(1439); 
                                                ticket.Style = GlobalProperties.milestoneIndex;
                                            }
                                            else
                                            {
                                                ticket.End = tskEnd;   
                                                ticket.Style = 0;
                                            }

                                            // The bar stores the task EntryID and the folder's
                                            // StoreID (in Cargo), which the bar handlers pass to
                                            // GetItemFromID.
                                            ticket.EntryID = taskItem.EntryID;
                                            ticket.Cargo = folder.StoreID;

                                            if (ticket.Style != 1)
                                            {
                                                // Category colors are read only when the first two
                                                // characters of the Outlook version parse to 12 or
                                                // more. For example, "12.0.x" gives 12. The
                                                // Categories collection of the namespace, with its
                                                // Count, Item, Name and gradient colors, is read
                                                // through late-bound reflection calls.
                                                if (Convert.ToInt16(theOutlookAppObj.Version.Substring(0, 2)) >= 12)
                                                {
                                                    if (taskItem.Categories != null)
                                                    {
                                                        // The same separator rule as for grouping: ';' when
                                                        // present, otherwise ','.
                                                        String[] tskCategories = taskItem.Categories.Split(taskItem.Categories.Contains(";") ? ';' : ',');

                                                        Boolean blnItemFound = false;
                                                        
                                                        for (int j = 0; j < tskCategories.Length; j++)
                                                        {
                                                            blnItemFound = false;
                                                            //check category color
                                                            Object objCategories = theNameSpace.GetType().InvokeMember("Categories", System.Reflection.BindingFlags.GetProperty,null, theNameSpace, null);
                                                            if (objCategories != null)
                                                            {
                                                                int Count = (int)objCategories.GetType().InvokeMember("Count", System.Reflection.BindingFlags.GetProperty, null, objCategories, null);
                                                                for (int i1 = 1; i1 <= Count; i1++)
                                                                {
                                                                    Object[] args = new Object[1];
                                                                    args[0] = i1;
                                                                    Object obj = objCategories.GetType().InvokeMember("Item",System.Reflection.BindingFlags.GetProperty, null, objCategories, args);
                                                                    Object objName, objGradientTopColor,objGradientBottomColor;
                                                                    objName = obj.GetType().InvokeMember("Name", System.Reflection.BindingFlags.GetProperty, null, obj, null);
                                                                    Console.Write(objName.ToString());
                                                                   
                                                                     
                                                                    // The first of the task's categories that matches a
                                                                    // defined category by trimmed name sets the bar's
                                                                    // gradient colors. Both loops stop at that match.
                                                                    if (objName.ToString().Trim().Equals(tskCategories[j].Trim()))
                                                                    {
                                                                        objGradientTopColor = obj.GetType().InvokeMember("CategoryGradientTopColor", System.Reflection.BindingFlags.GetProperty, null, obj, null);
                                                                        objGradientBottomColor = obj.GetType().InvokeMember("CategoryGradientBottomColor", System.Reflection.BindingFlags.GetProperty, null, obj, null);
                                                                    
                                                                        // Outlook returns the colors as OLE color integers,
                                                                        // which ColorTranslator.FromOle turns into Color
                                                                        // values.
                                                                        ticket.BackColor = System.Drawing.ColorTranslator.FromOle((Int32)objGradientTopColor);
                                                                        ticket.BackColorTo = System.Drawing.ColorTranslator.FromOle((Int32)objGradientBottomColor);
                                                                        blnItemFound = true;
                                                                        break;
                                                                    }
                                                                }

                                                                if (blnItemFound == true)
                                                                {
                                                                    // A colored bar switches to style 2, unless it is a
                                                                    // milestone bar, which keeps its style.
                                                                    if (ticket.Style != GlobalProperties.milestoneIndex)
                                                                        ticket.Style = 2;

                                                                    break;
                                                                }
                                                            }
                                                        }
                                                    }




                                                }

                                            }

                                            ticket.ReadOnly = false;

                                            schTaskItem.TimeBars.Add(ticket);

                                            // The task's percent complete is shown on the bar. It
                                            // is set after the bar has been added to its row.
                                            ticket.PercentValue = taskItem.PercentComplete;

                                            // The view span only grows here: FirstViewDate moves
                                            // back to the earliest bar start and LastViewDate
                                            // moves forward to the latest bar end.
                                            if (DateTime.Compare(this.FirstViewDate, tskStart) > 0)
                                            {
                                                FirstViewDate = tskStart;
                                            }

                                            if (DateTime.Compare(this.LastViewDate, tskEnd) < 0)
                                            {
                                                LastViewDate = tskEnd;
                                            }

                                        }
   
                                    }
                                }
                            }


                        }

                        // Scrolls the chart to the selected start date. This runs once for each
                        // folder item that is processed.
                        schView.ScrollToDateTime(GlobalProperties.TaskDateStartSelected, 0);

                    }
                    catch (Exception eex)
                    {
                        // A failure on one item is written to the console and the loop moves on,
                        // so one bad item does not stop the build.
                        Console.Write("not a task item");
                    }

                }

                if (this.cboSortBy.SelectedIndex == 0)
                {
                    // Column positions used as sort keys. For example, {1, 2, 0} sorts by start,
                    // then end, then subject text. "End date" swaps the first two keys. The sort
                    // is ascending when GlobalProperties.SortByAscDesc is 0.
                    int[] sortField = new int[3] { 1, 2, 0 };

                    schView.Items.Sort(sortField, (GlobalProperties.SortByAscDesc == 0), true);
                }
                else
                {
                    int[] sortField = new int[3] { 2, 1, 0 };

                    schView.Items.Sort(sortField, (GlobalProperties.SortByAscDesc == 0), true);
                }

                // The schedule span is padded by three months before the earliest bar and one year
                // after the latest. For example, bars from day A to day B give a span from A minus
                // three months to B plus one year.
                schobj.Start = this.FirstViewDate.AddMonths(-3);
                schobj.End = this.LastViewDate.AddYears(1);
                schobj.DisplayTimeLines = GlobalProperties.Option_DisplayWeekTimeline;

                // The number of days from the span's start to the next Monday, so that the week
                // lines of the schedule fall on Mondays. For example, a Tuesday start gives 6 and
                // a Sunday start gives 1.
                switch (schobj.Start.DayOfWeek)
                {
                    
                    case DayOfWeek.Monday:
                        schobj.TimeLineStart = 0;
                        break;
                    case DayOfWeek.Tuesday:
                        schobj.TimeLineStart = 6;
                        break;
                    case DayOfWeek.Wednesday:
                        schobj.TimeLineStart = 5;
                        break;
                    case DayOfWeek.Thursday:
                        schobj.TimeLineStart = 4;
                        break;
                    case DayOfWeek.Friday:
                        schobj.TimeLineStart = 3;
                        break;
                    case DayOfWeek.Saturday:
                        schobj.TimeLineStart = 2;
                        break;
                    case DayOfWeek.Sunday:
                        schobj.TimeLineStart = 1;
                        break;
                }

                // With no date filter, the pickers are set to show the computed span.
                // isBuildProcess is still true here, so their ValueChanged handlers do not rebuild
                // or overwrite the view dates.
                if (this.cboDateRange.SelectedIndex == 0)
                {
                    this.dateFrom.Value = schobj.Start;
                    this.dateTo.Value = schobj.End;
                }

                if (GlobalProperties.Option_DisplayWeekendColor)
                {
                    schobj.WeekendColor = System.Drawing.Color.Silver;
                }
                else
                {
                    schobj.WeekendColor = System.Drawing.Color.Transparent;
                }

                // Each top-level row gets a summary bar first, which becomes TimeBars[0] because
                // group rows have no other bars. SetParentDateRange then stretches that bar over
                // the row's children, so the order of these two calls matters.
                foreach (Dbi.WinControl.Schedule.dbiScheduleItem sp in schView.Items)
                {
                    CreateOwnerBar(sp);
                    this.SetParentDateRange(sp);
                }

                isBuildProcess = false;

            }
            catch (Exception ex)
            {
                // The flag is cleared on failure as well. Otherwise every later handler would skip
                // BuildView.
                isBuildProcess = false;

                MessageBox.Show("Error has occurred:" + Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace, "Error");
            }
        }




      
        /// <summary>
        /// Opens the task behind a list row. A row without a bar is opened through its Cargo and
        /// Tag. A row whose first bar has an empty EntryID, such as a group row's summary bar, is
        /// ignored. Any other row is opened through its first bar.
        /// </summary>
        private void schView_ListDoubleClick(object sender, Dbi.WinControl.Schedule.ListDoubleClickEventArgs e)
        {
            try
            {
                Microsoft.Office.Interop.Outlook._Application theOutlookAppObj = base.OutlookAppObj as Microsoft.Office.Interop.Outlook._Application;
                Microsoft.Office.Interop.Outlook.TaskItem taskObj;

                if (e.ScheduleItem.TimeBars.Count < 1)
                {
                    taskObj = (Microsoft.Office.Interop.Outlook.TaskItem)theOutlookAppObj.GetNamespace("MAPI").GetItemFromID(e.ScheduleItem.Cargo, e.ScheduleItem.Tag.ToString());
                }
                else
                {
                    if (e.ScheduleItem.TimeBars[0].EntryID == "")
                    {
                        return;
                    }
                    taskObj = (Microsoft.Office.Interop.Outlook.TaskItem)theOutlookAppObj.GetNamespace("MAPI").GetItemFromID(e.ScheduleItem.TimeBars[0].EntryID, e.ScheduleItem.TimeBars[0].Cargo);
                }

                taskObj.Display(false);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error has occurred:" + Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace, "Error");
            }

            
        }

        private void schView_EnabledChanged(object sender, EventArgs e)
        {
            try
            {
                // When the chart is enabled again and GlobalProperties.UpdateTaskView is set, the
                // view is rebuilt once and the flag is cleared.
                if (schView.Enabled == true)
                {
                    if (GlobalProperties.UpdateTaskView == true)
                    {
                        if (!isBuildProcess) this.BuildView();
                        GlobalProperties.UpdateTaskView = false;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error has occurred:" + Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace, "Error");
            }
        }

        private void TaskForm_OBDELIXBeforeFormShow()
        {
            
        }


        /// <summary>
        /// Reports whether the COM object can be cast to an Outlook TaskItem. A failed cast throws,
        /// and the catch turns that into false.
        /// </summary>
        protected bool IsTaskItem(object objItem)
        {
            try
            {
                Microsoft.Office.Interop.Outlook.TaskItem taskItem = (Microsoft.Office.Interop.Outlook.TaskItem)objItem;

                return true;
            }
            catch(Exception ex)
            {
                return false;
            }
        
        }

        /// <summary>
        /// Same cast test as IsTaskItem, for MailItem.
        /// </summary>
        protected bool IsMailItem(object objItem)
        {
            try
            {
                Microsoft.Office.Interop.Outlook.MailItem mailItem = (Microsoft.Office.Interop.Outlook.MailItem)objItem;

                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }   
      
     

       

        private void btnPrint_Click(object sender, EventArgs e)
        {
            this.PrintSchedule();
        }

        private void cboGroupBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!isBuildProcess)
            {
                // Stores the choice globally before rebuilding, because TaskForm_Load restores
                // cboGroupBy from GlobalProperties.GroupBy.
                GlobalProperties.GroupBy = cboGroupBy.SelectedIndex;
                this.BuildView();
            }
        }

        private void btnTrial_Click(object sender, EventArgs e)
        {
            Form frm = new ActivationForm();
            frm.ShowDialog();

            // The Register button is hidden as soon as the activation dialog leaves the product
            // licensed.
            if (GlobalProperties.IsLicensed) this.btnTrial.Visible = false;
        }

        private void btnOptions_Click(object sender, EventArgs e)
        {
            Form frm = new OptionsForm();
            frm.ShowDialog();

            // The options dialog can change the visible fields, the date-range selector, summary
            // lines and weekend coloring, so the columns, the visibility and the chart are all
            // reapplied after it closes.
            SetViewColumns();

            this.cboDateRange.Visible = GlobalProperties.Option_ShowDateRangeSelector;
            this.dateFrom.Visible = GlobalProperties.Option_ShowDateRangeSelector;
            this.dateTo.Visible = GlobalProperties.Option_ShowDateRangeSelector;
            this.chkIncludeDateNotSet.Visible = GlobalProperties.Option_ShowDateRangeSelector;

            if (!isBuildProcess) this.BuildView();
        }

        /// <summary>
        /// Runs when the user selects a new date range on a row. AllowInsert is set to false on
        /// every path, so the control never adds a bar by itself and this handler creates or
        /// changes bars and tasks. The selection's end is treated as exclusive: an end at 00:00 on
        /// day D+1 saves a due date of day D.
        /// </summary>
        private void schView_BeforeTimeBarInsert(object sender, Dbi.WinControl.Schedule.BeforeTimeBarInsertEventArgs e)
        {
            Microsoft.Office.Interop.Outlook._Application theOutlookAppObj = base.OutlookAppObj as Microsoft.Office.Interop.Outlook._Application;
            Microsoft.Office.Interop.Outlook.TaskItem taskObj;
            Dbi.WinControl.Schedule.dbiTimeBarItem ticket;
    
            // A child row that already has a bar: on Yes, the existing bar takes the selected
            // range (ending one minute early) and the task dates are saved. On No, nothing
            // changes.
            if (e.ScheduleItem.TimeBars.Count > 0 && e.ScheduleItem.Parent != null)
            {
                if (MessageBox.Show("A date range already exist for this task. Do you want to change it to the currently selected range?", "Date range", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                {
                    e.AllowInsert = false;
                    ticket = e.ScheduleItem.TimeBars[0];
                    ticket.Start = e.TimeBarItem.Start;
                    ticket.End = e.TimeBarItem.End.AddMinutes(-1);
                    taskObj = (Microsoft.Office.Interop.Outlook.TaskItem)theOutlookAppObj.GetNamespace("MAPI").GetItemFromID(ticket.EntryID, ticket.Cargo);
                    taskObj.StartDate = e.TimeBarItem.Start.Date;
                    taskObj.DueDate = e.TimeBarItem.End.Date.AddDays(-1);
                    taskObj.Save();
                    e.ScheduleItem.SetCellText(1, e.TimeBarItem.Start.ToShortDateString());
                    e.ScheduleItem.SetCellText(2, e.TimeBarItem.End.AddDays(-1).ToShortDateString());
                    return;
                }
                e.AllowInsert = false;
            }
            else
            {
                // A group row (Data -1) instead offers a new task in the current folder, with the
                // selected dates. When grouping by owner and the row is not the current user, the
                // task is assigned to the user named by the row's text. When grouping by category,
                // the row's text becomes the task's category. The task is then opened for the
                // user.
                if (e.ScheduleItem.Data == -1)
                {
                    if (MessageBox.Show("Do you want to create a new task?", "Insert task", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                    {
                        e.AllowInsert = false;

                        Microsoft.Office.Interop.Outlook.NameSpace theNameSpace = theOutlookAppObj.GetNamespace("MAPI");
                        Microsoft.Office.Interop.Outlook.MAPIFolder folder = GlobalProperties.currTaskFolder;

                        
                        taskObj = (Microsoft.Office.Interop.Outlook.TaskItem)folder.Items.Add(Microsoft.Office.Interop.Outlook.OlItemType.olTaskItem);
                        taskObj.StartDate = e.TimeBarItem.Start;
                        taskObj.DueDate = e.TimeBarItem.End.AddDays(-1);
                        if (cboGroupBy.SelectedIndex == 0)
                        {
                            if (!e.ScheduleItem.Text.Equals(theNameSpace.CurrentUser.Name)) 
                            {
                                taskObj.Assign();
                                taskObj.Recipients.Add(e.ScheduleItem.Text);
                                if (taskObj.Recipients.ResolveAll())
                                {

                                }
                            }
                            
                            
                        }
                        else
                        {
                            taskObj.Categories = e.ScheduleItem.Text;
                        }

                        taskObj.Display(false);

                        return;
                    }
                }
                else
                {
                    // A task row with no bar yet gets a style 0 bar built from the row's Cargo
                    // (EntryID) and Tag (StoreID), and the task's start and due dates are saved.
                    if (MessageBox.Show("Do you want to create a Start and Due Date for this task using the currently selected date range?", "Date range", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                    {
                        e.AllowInsert = false;
                        ticket = new Dbi.WinControl.Schedule.dbiTimeBarItem();
                        ticket.Start = e.TimeBarItem.Start;
                        ticket.End = e.TimeBarItem.End;
                        ticket.Style = 0;
                        ticket.EntryID = e.ScheduleItem.Cargo;
                        ticket.Cargo = e.ScheduleItem.Tag.ToString();
                        e.ScheduleItem.TimeBars.Add(ticket);
                        taskObj = (Microsoft.Office.Interop.Outlook.TaskItem)theOutlookAppObj.GetNamespace("MAPI").GetItemFromID(ticket.EntryID, ticket.Cargo);
                        taskObj.StartDate = e.TimeBarItem.Start.Date;
                        taskObj.DueDate = e.TimeBarItem.End.Date.AddDays(-1);
                        taskObj.Save();
                        e.ScheduleItem.SetCellText(1, e.TimeBarItem.Start.ToShortDateString());
                        e.ScheduleItem.SetCellText(2, e.TimeBarItem.End.AddDays(-1).ToShortDateString());

                        return;
                    }
                }

                e.AllowInsert = false;
            }
        }

        private void schView_ListClick(object sender, Dbi.WinControl.Schedule.ListClickEventArgs e)
        {
            // Clicking a list row selects only the row, so Delete then works through the row's
            // Cargo and Tag instead of a bar.
            this.objSelectedScheduleItem = e.ScheduleItem;
            this.objSelectedTimeBar = null;
        }

        public void PrintSchedule()
        {
            try
            {
                Form frm = new PrintOptionsForm();
                frm.ShowDialog();
                
            }
            catch (Exception ex)
            {
	            // Errors from the print options dialog are shown in a message box.
	            MessageBox.Show(ex.Message,"Print schedule");
            }
        }

        public void CreateScheduleImage()
        {
            Form frm = new CreateImageForm();
            frm.ShowDialog();
        }

        private void schView_BeforeToolTips(object sender, Dbi.WinControl.Schedule.BeforeToolTipsEventArgs e)
        {
            try
            {
                if (e.TipsType == Dbi.WinControl.Schedule.enumTipsType.OnList)
                {
                    // Tooltips over the list show the text of cell 0. Any error while building the
                    // tooltip is ignored.
                    e.Text = e.ScheduleItem.GetCellText(0).ToString();
                }
            }
            catch (Exception)
            {
            }
        }

        private void printToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.PrintSchedule();
        }

        private void btnPrint_ButtonClick(object sender, EventArgs e)
        {
            this.PrintSchedule();
        }

        private void createImageToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.CreateScheduleImage();
        }

        /// <summary>
        /// Switches the view between Day, Week, Month and Year. First the span, week lines and
        /// weekend color that BuildView set on Schedules[0] are copied onto the chosen schedule.
        /// Then the formats of the chosen preset are written to Schedules[0], and the chosen
        /// schedule is made active.
        /// </summary>
        private void cboViewType_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                this.viewType = (this.viewTypeList[cboViewType.SelectedIndex] as Dictionary<string, string>);

                // For index 0 these lines copy Schedules[0] onto itself.
                this.schView.Schedules[cboViewType.SelectedIndex].Start = schView.Schedules[0].Start;
                this.schView.Schedules[cboViewType.SelectedIndex].End = schView.Schedules[0].End;
                this.schView.Schedules[cboViewType.SelectedIndex].DisplayTimeLines = schView.Schedules[0].DisplayTimeLines;
                this.schView.Schedules[cboViewType.SelectedIndex].TimeLineStart = schView.Schedules[0].TimeLineStart;
                this.schView.Schedules[cboViewType.SelectedIndex].WeekendColor = schView.Schedules[0].WeekendColor;

                this.schView.Schedules[0].DateFormat = viewType["DateFormat"];
                this.schView.Schedules[0].FirstDayOfWeek = this.GetFirstDayOfWeek(viewType["FirstDayOfWeek"]);
                this.schView.Schedules[0].MonthFormat = this.GetMonthFormat(viewType["MonthFormat"]);
                this.schView.Schedules[0].TimeFormat = viewType["TimeFormat"];
                this.schView.Schedules[0].TimeType = this.GetTimeType(viewType["TimeType"]);

                if (GlobalProperties.IsLicensed == false)
                {
                    System.Resources.ResourceManager resources = new System.Resources.ResourceManager("GanttForOutlook.AppResources", this.GetType().Assembly);
                    schView.Schedules[cboViewType.SelectedIndex].BackgroundImage = (System.Drawing.Image)resources.GetObject("trial");
                
                }


                schView.ActiveSchedule = cboViewType.SelectedIndex;

                switch (cboViewType.SelectedIndex)
                {
                    // The Day view keeps a time unit width of at least 25, and the Year view keeps
                    // it at 10 or less. For example, switching to Year with a width of 35 sets it
                    // to 10.
                    case 0:

                        if (schView.TimeDistance < 25)
                        {
                            schView.TimeDistance = 25;
                        }
                        
                        break;
                    case 3:

                        if (schView.TimeDistance > 10)
                        {
                            schView.TimeDistance = 10;
                        } 
 
                        break;

                }


            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message,"View change");
            }

        }

        /// <summary>
        /// Unknown strings fall back to Days. "Hours" is also accepted, though none of the presets
        /// uses it.
        /// </summary>
        private Dbi.WinControl.Schedule.enumTimeType GetTimeType(string timeTypeString)
        {
            switch (timeTypeString)
            {
                case "Hours":
                    return Dbi.WinControl.Schedule.enumTimeType.Hours;

                case "Days":
                    return Dbi.WinControl.Schedule.enumTimeType.Days;

                case "Weeks":
                    return Dbi.WinControl.Schedule.enumTimeType.Weeks;

                case "Months":
                    return Dbi.WinControl.Schedule.enumTimeType.Months;

                case "Years":
                    return Dbi.WinControl.Schedule.enumTimeType.Years;

                default:
                    return Dbi.WinControl.Schedule.enumTimeType.Days;
            }
        }

        /// <summary>
        /// Unknown strings fall back to Monday.
        /// </summary>
        private Dbi.WinControl.Schedule.dbiScheduleObject.enumFirstDayOfWeek GetFirstDayOfWeek(string firstDayOfWeekString)
        {
            switch (firstDayOfWeekString)
            {
                case "Monday":
                    return Dbi.WinControl.Schedule.dbiScheduleObject.enumFirstDayOfWeek.Monday;

                case "Tuesday":
                    return Dbi.WinControl.Schedule.dbiScheduleObject.enumFirstDayOfWeek.Tuesday;

                case "Wednesday":
                    return Dbi.WinControl.Schedule.dbiScheduleObject.enumFirstDayOfWeek.Wednesday;

                case "Thursday":
                    return Dbi.WinControl.Schedule.dbiScheduleObject.enumFirstDayOfWeek.Thursday;

                case "Friday":
                    return Dbi.WinControl.Schedule.dbiScheduleObject.enumFirstDayOfWeek.Friday;

                case "Saturday":
                    return Dbi.WinControl.Schedule.dbiScheduleObject.enumFirstDayOfWeek.Saturday;

                case "Sunday":
                    return Dbi.WinControl.Schedule.dbiScheduleObject.enumFirstDayOfWeek.Sunday;

                default:
                    return Dbi.WinControl.Schedule.dbiScheduleObject.enumFirstDayOfWeek.Monday;

            }
        }


        /// <summary>
        /// Unknown strings fall back to Dates.
        /// </summary>
        private Dbi.WinControl.Schedule.dbiScheduleObject.enumMonthFormat GetMonthFormat(string monthFormatString)
        {
            switch (monthFormatString)
            {
                case "Dates":
                    return Dbi.WinControl.Schedule.dbiScheduleObject.enumMonthFormat.Dates;

                case "Weeks":
                    return Dbi.WinControl.Schedule.dbiScheduleObject.enumMonthFormat.Weeks;

                default:
                    return Dbi.WinControl.Schedule.dbiScheduleObject.enumMonthFormat.Dates;

            }
        }

        public void SetMonthNames()
        {
            schView.MonthNames = CommonFunctions.GetMonthNames();
        }

        public void SetDayNames()
        {
        }

        /// <summary>
        /// Adds a read-only summary bar to a group row, starting and ending at the 1900 value that
        /// SetParentDateRange treats as unset. With summary lines enabled it uses style 4 (a gray
        /// bar 6 high); otherwise it uses style 5 (a black bar 4 high with start and end images).
        /// The summary bar has no EntryID, so the open handlers skip it.
        /// </summary>
        protected Dbi.WinControl.Schedule.dbiTimeBarItem CreateOwnerBar(Dbi.WinControl.Schedule.dbiScheduleItem schItem)
        {
            Dbi.WinControl.Schedule.dbiTimeBarItem ticket;

            ticket = new Dbi.WinControl.Schedule.dbiTimeBarItem();
            ticket.Start = DateTime.Parse("01/01/1900");
            ticket.End = DateTime.Parse("01/01/1900");
            ticket.ReadOnly = true;

            if (GlobalProperties.Option_SummaryLines)
            {
                ticket.Style = 4;
            }
            else
            {
                ticket.Style = 5;
            }

            schItem.TimeBars.Add(ticket);

            return ticket;
        
        }

        /// <summary>
        /// Stretches the group row's first bar over its children. The bar is reset to 1900, then
        /// takes the earliest start and the latest end among each child's first bar, and children
        /// without bars are skipped. For example, children spanning days 5–8 and 3–6 give days 3–8.
        /// A group with no barred children keeps the 1900 value.
        /// </summary>
        protected void SetParentDateRange(Dbi.WinControl.Schedule.dbiScheduleItem ParentItem)
        {
            try
            {
                Dbi.WinControl.Schedule.dbiTimeBarItem ticket = ParentItem.TimeBars[0];
                ticket.Start = DateTime.Parse("01/01/1900");
                ticket.End = DateTime.Parse("01/01/1900");


                foreach (Dbi.WinControl.Schedule.dbiScheduleItem item in ParentItem.Items)
                {
                    if (item.TimeBars.Count > 0)
                    {
                        Dbi.WinControl.Schedule.dbiTimeBarItem ticketItemStart = item.TimeBars[0];

                        // The first child with a bar replaces the 1900 value. After that the
                        // comparisons below only widen the range.
                        if (ticket.Start == DateTime.Parse("01/01/1900"))
                        {
                            ticket.Start = ticketItemStart.Start;
                        }

                        if (ticket.End == DateTime.Parse("01/01/1900"))
                        {
                            ticket.End = ticketItemStart.End;
                        }

                        if (DateTime.Compare(ticket.Start, ticketItemStart.Start) > 0)
                        {
                            ticket.Start = ticketItemStart.Start;
                        }

                        if (DateTime.Compare(ticket.End, ticketItemStart.End) < 0)
                        {
                            ticket.End = ticketItemStart.End;
                        }
                    }

                 }


            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message,"Set summary line");

            }
        }

        private void btnFilter_Click(object sender, EventArgs e)
        {
            Form frm = new TaskFilterForm();
            frm.ShowDialog();

            // The filter dialog changes GlobalProperties.aryCategoryFilter, which BuildView reads,
            // so the view is rebuilt afterwards.
            if (!this.isBuildProcess) this.BuildView();
        }

        /// <summary>
        /// Rebuilds the list columns from two parallel arrays: the field names, and a flag at the
        /// same index that counts as visible when its text contains "1". Column order follows the
        /// field array, and that order sets which cell index holds which value for SetCellText and
        /// the sort keys in BuildView. Field names not handled by the switch add no column.
        /// </summary>
        protected void SetViewColumns()
        {
            try
            {
                Array fields = Utilities.GetTaskFields();
                Array isVisible = Utilities.GetTaskFieldStatus();

                schView.Columns.Clear();

                for (int i = 0; i < fields.Length; i++)
                {
                    if (isVisible.GetValue(i).ToString().Contains("1"))
                    {
                        switch (fields.GetValue(i).ToString())
                        {
                            case "Subject":
                                Dbi.WinControl.dbiColumnItem newCol = new Dbi.WinControl.dbiColumnItem();
                                newCol.Text = "Subject";
                                newCol.Width = 150;
                                newCol.DataType = Dbi.WinControl.enumDataType.String;
                                schView.Columns.Add(newCol);
                                break;
                            case "Start Date":
                                newCol = new Dbi.WinControl.dbiColumnItem();
                                newCol.Text = "Start";
                                newCol.Width = 80;
                                newCol.DataType = Dbi.WinControl.enumDataType.String;
                                schView.Columns.Add(newCol);
                                break;
                            case "Due Date":
                                newCol = new Dbi.WinControl.dbiColumnItem();
                                newCol.Text = "End";
                                newCol.Width = 80;
                                newCol.DataType = Dbi.WinControl.enumDataType.String;
                                schView.Columns.Add(newCol);
                                break;
                            case "Mileage":
                                newCol = new Dbi.WinControl.dbiColumnItem();
                                newCol.Text = "Mileage";
                                newCol.Width = 80;
                                newCol.DataType = Dbi.WinControl.enumDataType.String;
                                schView.Columns.Add(newCol);
                                break;
                            case "Billing Information":
                                newCol = new Dbi.WinControl.dbiColumnItem();
                                newCol.Text = "Billing";
                                newCol.Width = 80;
                                newCol.DataType = Dbi.WinControl.enumDataType.String;
                                schView.Columns.Add(newCol);
                                break;
                            case "Actual Work":
                                newCol = new Dbi.WinControl.dbiColumnItem();
                                newCol.Text = "Actual Work";
                                newCol.Width = 80;
                                newCol.DataType = Dbi.WinControl.enumDataType.String;
                                schView.Columns.Add(newCol);
                                break;
                            case "Total Work":
                                newCol = new Dbi.WinControl.dbiColumnItem();
                                newCol.Text = "Total Work";
                                newCol.Width = 80;
                                newCol.DataType = Dbi.WinControl.enumDataType.String;
                                schView.Columns.Add(newCol);
                                break;
                            case "Status":
                                newCol = new Dbi.WinControl.dbiColumnItem();
                                newCol.Text = "Status";
                                newCol.Width = 80;
                                newCol.DataType = Dbi.WinControl.enumDataType.String;
                                schView.Columns.Add(newCol);
                                break;
                            case "Assigned To":
                                newCol = new Dbi.WinControl.dbiColumnItem();
                                newCol.Text = "Assigned To";
                                newCol.Width = 80;
                                newCol.DataType = Dbi.WinControl.enumDataType.String;
                                schView.Columns.Add(newCol);
                                break;
                        }

                    }
                }


            }
            catch (Exception ex)
            {
                MessageBox.Show("Error has occurred:" + Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace, "Error");
            }

        }

        private void schView_ListWidthChanged(object sender, EventArgs e)
        {
            // Keeps the list width in GlobalProperties, where BuildView reads it back, and saves
            // it through Utilities.SetRegistrySettings on every change.
            GlobalProperties.TaskListWidth = schView.ListWidth;
            Utilities.SetRegistrySettings();
        }

        private void TaskForm_Resize(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Returns the index of the first bar style flagged as a milestone. If there is none, it
        /// adds a new milestone style (bar height 4) and returns the index that Add gives it.
        /// </summary>
        private int MilestoneValue()
        {
            for (int OrdIndex = 0; OrdIndex < schView.TimeBarStyles.Count; OrdIndex++)
            {
                if (schView.TimeBarStyles[OrdIndex].Milestone) return OrdIndex;
            }

            Dbi.WinControl.Schedule.dbiTimeBarStyle TimeBarMilestone;
            TimeBarMilestone = new Dbi.WinControl.Schedule.dbiTimeBarStyle();
            TimeBarMilestone.StartImage = -12;
            TimeBarMilestone.BarHeight = 4;
            TimeBarMilestone.Milestone = true;
            return schView.TimeBarStyles.Add(TimeBarMilestone);
 
            
        }

        private void btnAbout_Click(object sender, EventArgs e)
        {
            Form frm = new AboutForm();
            frm.ShowDialog();
        }

        private void TestButton_Click(object sender, EventArgs e)
        {
            // Hides the Week, Month and Year schedules. This button is invisible on the toolbar.
            schView.Schedules[1].Visible = false;
            schView.Schedules[2].Visible = false;
            schView.Schedules[3].Visible = false;
        }

        private void toolBar_Resize(object sender, EventArgs e)
        {
            
        }

        private void cboSortBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!isBuildProcess)
            {
                // Stores the choice in GlobalProperties, where BuildView and TaskForm_Load read
                // it, before rebuilding.
                GlobalProperties.SortBy = cboSortBy.SelectedIndex;
                this.BuildView();
            }
        }

        private void cboSortByAscDesc_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!isBuildProcess)
            {
                // BuildView sorts ascending when this stored index is 0 and descending otherwise.
                GlobalProperties.SortByAscDesc = cboSortByAscDesc.SelectedIndex;
                this.BuildView();
            }
        }

        private void TaskForm_ClientSizeChanged(object sender, EventArgs e)
        {
            this.ResizeScheduleView();
        }

        private void ResizeScheduleView()
        {
            try
            {
                // The chart starts below the 32-pixel toolbar, so it takes the rest of the form's
                // height.
                this.schView.Height = this.Height-32;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error has occurred:" + Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace, "Error");
            }

        }

        private void TaskForm_OBDELIXAfterFormShow()
        {
            // Sizes the chart once the form is shown, because the client size may not have changed
            // since loading.
            this.ResizeScheduleView();

        }

        private void btnFeedback_Click(object sender, EventArgs e)
        {
            Feedback feedbackForm = new Feedback();
            feedbackForm.ShowDialog();
        }
    }
}
