/*
 * Checks how Utilities turns a task into the semicolon-joined text of the selected columns, with
 * work minutes shown in hours, days or weeks. It also checks how Utilities reads the default
 * browser path from the registry. Tasks are built through the Outlook Application class on the
 * shipped store file. The constructor, which xUnit runs before each test, selects all nine
 * columns.
 */
using System;
using System.IO;
using GanttForOutlook;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    public class UtilitiesTests
    {
        private static TaskItem NewTask(string subject)
        {
            Application outlook = new Application(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "store.xml"));
            TaskItem task = (TaskItem)outlook.GetNamespace("MAPI").GetDefaultFolder(OlDefaultFolders.olFolderTasks).Items.Add(OlItemType.olTaskItem);
            task.Subject = subject;
            return task;
        }

        public UtilitiesTests()
        {
            GlobalProperties.TaskColumns = "Subject;Start Date;Due Date;Mileage;Billing Information;Actual Work;Total Work;Status;Assigned To";
            GlobalProperties.TaskColumnsSelected = "-1;-1;-1;-1;-1;-1;-1;-1;-1";
        }

        [Fact]
        public void ColumnValuesInHoursWithDatesAndStatus()
        {
            // Format 0 shows work in hours: 45 minutes stays in minutes and 600 minutes is 10
            // hours.
            GlobalProperties.Option_ActualWorkFormat = GlobalProperties.Option_TotalWorkFormat = 0;
            TaskItem task = NewTask("Plan");
            task.StartDate = new DateTime(2026, 12, 1);
            task.DueDate = new DateTime(2026, 12, 3);
            task.Mileage = "12 km";
            task.BillingInformation = "P-1";
            task.ActualWork = 45;
            task.TotalWork = 600;
            task.Status = OlTaskStatus.olTaskDeferred;
            task.Owner = "Ben Carter";
            Assert.Equal("Plan;2026-12-01;2026-12-03;12 km;P-1;45 minutes;10 hours;Deferred;Ben Carter", Utilities.SetColumnsValues(task));

            task.ActualWork = 60;
            task.Status = OlTaskStatus.olTaskWaiting;
            // Only flags 5 and 7 (Actual Work and Status) are -1, so only those two values are
            // joined; 60 minutes reads as 1 hour in the singular, 90 as 1.5 hours.
            GlobalProperties.TaskColumnsSelected = "0;0;0;0;0;-1;0;-1;0";
            Assert.Equal("1 hour;Waiting", Utilities.SetColumnsValues(task));
            task.ActualWork = 90;
            Assert.Equal("1.5 hours;Waiting", Utilities.SetColumnsValues(task));
        }

        [Fact]
        public void ColumnValuesInDaysAndWeeksOfATaskWithoutDates()
        {
            // Format 1 counts 480 minutes to a day and format 2 five such days to a week: 960
            // minutes is 2 days, 2400 is 1 week, and 30 minutes (0.0625 day) shows as 0.1 day.
            GlobalProperties.Option_ActualWorkFormat = 1;
            GlobalProperties.Option_TotalWorkFormat = 2;
            TaskItem task = NewTask("Plan");
            task.ActualWork = 960;
            task.TotalWork = 2400;
            task.Complete = true;
            // A task with no dates shows today in both date columns, Complete makes the status
            // Completed, and unset text fields stay empty.
            string today = DateTime.Today.ToString("yyyy-MM-dd");
            Assert.Equal("Plan;" + today + ";" + today + ";;;2 days;1 week;Completed;", Utilities.SetColumnsValues(task));
            task.ActualWork = 30;
            Assert.Equal("Plan;" + today + ";" + today + ";;;0.1 day;1 week;Completed;", Utilities.SetColumnsValues(task));
        }

        [Fact]
        public void DefaultBrowserPathFromAQuotedOrAPlainCommandOrNone()
        {
            // With no htmlfile key the path is empty; a quoted command yields the text inside the
            // first quotes, and a plain one yields the text before the first space.
            Registry.ClassesRoot.DeleteSubKeyTree("htmlfile", false);
            Assert.Equal("", Utilities.GetDefaultBrowserPath());
            using (RegistryKey key = Registry.ClassesRoot.CreateSubKey(@"htmlfile\shell\open\command"))
            {
                key.SetValue(null, "\"C:\\Program Files\\Browser\\browser.exe\" -- \"%1\"");
                Assert.Equal(@"C:\Program Files\Browser\browser.exe", Utilities.GetDefaultBrowserPath());
                key.SetValue(null, @"C:\Browser\browser.exe %1");
                Assert.Equal(@"C:\Browser\browser.exe", Utilities.GetDefaultBrowserPath());
            }
            Registry.ClassesRoot.DeleteSubKeyTree("htmlfile", false);
        }
    }
}
