/*
 * Holds static fields shared by the add-in's forms: options, licence state and the current task
 * view, read and written directly with no locking or change events.
 */
using System;

namespace GanttForOutlook
{
    /// <summary>The add-in's options (read from and written to the registry by Utilities) and the state its forms share.</summary>
    public static class GlobalProperties
    {
        // Options
        public static bool Option_MoveWithCalendarDateChange;
        public static bool Option_DisplayWeekTimeline;
        public static bool Option_DisplayWeekendColor;
        public static string Option_PrintTitle;
        public static string Option_PrintSubTitle;
        public static bool Option_BoldTaskOwner;
        public static bool Option_SummaryLines;
        /// <summary>
        /// Index into the Hours, Days, Weeks list of OptionsForm, so 0 to 2 when set there.
        /// </summary>
        public static int Option_ActualWorkFormat;
        public static int Option_TotalWorkFormat;
        public static bool Option_ShowDateRangeSelector;
        public static bool ActivateTaskFolders;
        public static bool ActivateCalendarFolders;
        public static bool ShowCompletedTasks;
        public static bool HideSplashScreen;
        public static string TaskColumns;
        /// <summary>
        /// One "-1" or "0" per task column, joined by ';', as OptionsForm builds it.
        /// </summary>
        public static string TaskColumnsSelected;
        public static string TaskColumnsWidth;
        public static int TaskListWidth;
        public static int GroupBy;
        public static int SortBy;
        public static int SortByAscDesc;

        // Licence
        public static bool IsLicensed;
        /// <summary>
        /// AboutForm treats 0 or less as an ended trial.
        /// </summary>
        public static int TrialDaysLeft;

        // Shared state
        public static TaskForm TaskForm;
        /// <summary>
        /// PrintOptionsForm prints through this control, so it must be set before that form is
        /// used.
        /// </summary>
        public static Dbi.WinControl.Schedule.dbiSchedule ganttTaskCtrl;
        public static Microsoft.Office.Interop.Outlook.MAPIFolder currTaskFolder;
        /// <summary>
        /// Both start at today until CalendarPopupForm stores a picked date.
        /// </summary>
        public static DateTime TaskDateStartSelected = DateTime.Today;
        public static DateTime TaskDateEndSelected = DateTime.Today;
        public static string CurrentFolder;
        public static int milestoneIndex;
        public static bool UpdateTaskView;
        /// <summary>The categories whose tasks are shown; empty: no filter.</summary>
        public static System.Collections.ArrayList aryCategoryFilter = new System.Collections.ArrayList();
    }
}
