/*
 * These tests drive the Gantt view end to end through the Gantt helper. Each test builds a Gantt
 * in a using block so it is disposed, changes one control by setting a combo index, a checkbox, a
 * picker value or a simulated click, then checks the list rows, chart properties, GlobalProperties
 * or the registry. In row strings, two leading spaces mark a task under its group header. A dialog
 * is answered by a handler registered with Gantt.When before the click that opens it.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Dbi.WinControl.Schedule;
using GanttForOutlook;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    public class ViewTests
    {
        [Fact]
        public void GroupByCategoryShowsATaskUnderEachOfItsCategories()
        {
            using (Gantt gantt = new Gantt())
            {
                gantt.Get<ToolStripComboBox>("cboGroupBy").SelectedIndex = 1;
                // Prototype appears under both Design and Review, so one task can fill several
                // rows. Feedback sits under a header shown as a single space.
                Assert.Equal(new[] { " ", "  Feedback", "Design", "  Specification", "  Prototype", "Review", "  Prototype", "  Design review" }, gantt.Rows());
                Assert.Equal(1, GlobalProperties.GroupBy);
            }
        }

        [Fact]
        public void OrderByEndDateDescending()
        {
            using (Gantt gantt = new Gantt())
            {
                gantt.Get<ToolStripComboBox>("cboSortBy").SelectedIndex = 1;
                gantt.Get<ToolStripComboBox>("cboSortByAscDesc").SelectedIndex = 1;
                // The groups are reordered along with their tasks, so Ben Carter now comes before
                // Anna Berg.
                Assert.Equal(new[] { "Ben Carter", "  Prototype", "Anna Berg", "  Design review", "  Specification", "  Feedback" }, gantt.Rows());
            }
        }

        [Fact]
        public void ViewTypeSwitchesTheRulerAndKeepsTheRangeAndZoomChangesTheScale()
        {
            using (Gantt gantt = new Gantt())
            {
                // Index 2 makes schedule 2 active with a month ruler. It takes its start and end
                // from schedule 0, so the visible range does not move.
                gantt.Get<ToolStripComboBox>("cboViewType").SelectedIndex = 2;
                Assert.Equal(2, gantt.Chart.ActiveSchedule);
                Assert.Equal(enumTimeType.Months, gantt.Chart.Schedules[2].TimeType);
                Assert.Equal(gantt.Chart.Schedules[0].Start, gantt.Chart.Schedules[2].Start);
                Assert.Equal(gantt.Chart.Schedules[0].End, gantt.Chart.Schedules[2].End);

                int distance = gantt.Chart.TimeDistance;
                // Each zoom step changes TimeDistance by 10 and GridFrequency follows it. Zooming
                // out returns the distance to its first value.
                gantt.Click("btnZoomIn");
                Assert.Equal(distance + 10, gantt.Chart.TimeDistance);
                Assert.Equal(gantt.Chart.TimeDistance, gantt.Chart.GridFrequency);
                gantt.Click("btnZoomOut");
                Assert.Equal(distance, gantt.Chart.TimeDistance);

                // Changing the view type sets TimeDistance to 10 again, whatever zoom was set
                // before.
                gantt.Get<ToolStripComboBox>("cboViewType").SelectedIndex = 3;
                Assert.Equal(enumTimeType.Years, gantt.Chart.Schedules[3].TimeType);
                Assert.Equal(10, gantt.Chart.TimeDistance);
            }
        }

        [Fact]
        public void DateButtonScrollsTheChartToThePickedDate()
        {
            using (Gantt gantt = new Gantt())
            {
                DateTime picked = new DateTime(2026, 12, 20);
                // OnDateSelected is protected on MonthCalendar, so it is called through reflection
                // to act as a user picking the date. The handler is registered before the click so
                // it runs on the popup that the click opens.
                Gantt.When<CalendarPopupForm>(f => typeof(MonthCalendar).GetMethod("OnDateSelected", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(f.Controls["calPopup"], new object[] { new DateRangeEventArgs(picked, picked) }));
                gantt.Click("btnDatePopup");

                Assert.Equal(picked, GlobalProperties.TaskDateStartSelected);
                Assert.Equal(picked.ToShortDateString(), gantt.Get<ToolStripLabel>("lblDate").Text);
                // viewStart is private in dbiSchedule, so reflection is used to show that the
                // chart scrolled to the picked date.
                Assert.Equal(picked, typeof(dbiSchedule).GetField("viewStart", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(gantt.Chart));
            }
        }

        [Fact]
        public void UpdateShowsATaskAddedInOutlook()
        {
            using (Gantt gantt = new Gantt())
            {
                // The task is saved straight into the Outlook folder, and the next assert shows
                // the view does not list it until btnUpdate reloads.
                TaskItem task = (TaskItem)GlobalProperties.currTaskFolder.Items.Add(OlItemType.olTaskItem);
                task.Subject = "Release";
                task.StartDate = task.DueDate = new DateTime(2026, 12, 28);
                task.Owner = "Ben Carter";
                task.Save();
                Assert.DoesNotContain("  Release", gantt.Rows());

                gantt.Click("btnUpdate");
                Assert.Equal(new[] { "Anna Berg", "  Specification", "  Feedback", "  Design review", "Ben Carter", "  Prototype", "  Release" }, gantt.Rows());
            }
        }

        [Fact]
        public void DateRangeFilterWithAndWithoutTasksWithoutDate()
        {
            using (Gantt gantt = new Gantt())
            {
                // With date range index 1, Feedback stays only while tasks without a date are
                // included. After that box is cleared, 5 rows remain: 2 owners and 3 tasks.
                gantt.Get<ToolStripComboBox>("cboDateRange").SelectedIndex = 1;
                Assert.Contains("  Feedback", gantt.Rows());
                gantt.Get<CheckBox>("chkIncludeDateNotSet").Checked = false;
                Assert.DoesNotContain("  Feedback", gantt.Rows());
                Assert.Equal(5, gantt.Rows().Count);

                // Setting dateTo filters at once, and btnUpdate keeps both the picker value and
                // the filter.
                gantt.Get<DateTimePicker>("dateTo").Value = new DateTime(2026, 12, 5);
                Assert.Equal(new[] { "Anna Berg", "  Specification" }, gantt.Rows());
                gantt.Click("btnUpdate");
                Assert.Equal(new DateTime(2026, 12, 5), gantt.Get<DateTimePicker>("dateTo").Value);
                Assert.Equal(new[] { "Anna Berg", "  Specification" }, gantt.Rows());
            }
        }

        [Fact]
        public void CategoryFilterShowsOnlyTheCheckedCategoriesAndNoneClearsIt()
        {
            using (Gantt gantt = new Gantt())
            {
                Gantt.When<TaskFilterForm>(f =>
                {
                    CheckedListBox categories = Gantt.Control<CheckedListBox>(f, "lstCategories");
                    // The list holds the two categories in use, so index 1 is Review.
                    Assert.Equal(new[] { "Design", "Review" }, categories.Items.Cast<string>());
                    categories.SetItemChecked(1, true);
                    Gantt.Control<Button>(f, "btnOK").PerformClick();
                });
                gantt.Click("btnFilter");
                Assert.Equal(new[] { "Anna Berg", "  Design review", "Ben Carter", "  Prototype" }, gantt.Rows());

                gantt.Get<ToolStripComboBox>("cboGroupBy").SelectedIndex = 1;
                // With the filter on, grouping by category leaves only the Review group.
                Assert.Equal(new[] { "Review", "  Prototype", "  Design review" }, gantt.Rows());

                Gantt.When<TaskFilterForm>(f =>
                {
                    Gantt.Control<CheckedListBox>(f, "lstCategories").SetItemChecked(1, false);
                    Gantt.Control<Button>(f, "btnOK").PerformClick();
                });
                gantt.Click("btnFilter");
                // Unchecking every category empties the filter, and all 8 grouped rows from the
                // first test return.
                Assert.Empty(GlobalProperties.aryCategoryFilter);
                Assert.Equal(8, gantt.Rows().Count);
            }
        }

        [Fact]
        public void ListTooltipShowsTheSubject()
        {
            using (Gantt gantt = new Gantt())
            {
                string tip = null;
                gantt.Chart.BeforeToolTips += (s, e) => tip = e.Text;
                // An x of 20 falls inside the task list. Y gives the row's vertical position, so
                // the tooltip shows that row's subject.
                gantt.Mouse("OnMouseMove", 20, gantt.Y(gantt.Row("Prototype")));
                Assert.Equal("Prototype", tip);
            }
        }

        [Fact]
        public void ListWidthIsKeptInTheRegistry()
        {
            using (Gantt gantt = new Gantt())
            {
                int y = gantt.Y(gantt.Row("Prototype"));
                // Pressing one pixel right of ListWidth grabs the divider, and releasing at 320
                // makes that x the new width.
                gantt.Mouse("OnMouseDown", gantt.Chart.ListWidth + 1, y);
                gantt.Mouse("OnMouseMove", 300, y);
                gantt.Mouse("OnMouseUp", 320, y);
                Assert.Equal(320, gantt.Chart.ListWidth);
                Assert.Equal(320, Registry.CurrentUser.OpenSubKey(Gantt.Keys + "\\Options").GetValue("TaskListWidth"));
            }
            // fresh: false reopens without resetting, so the width can only come back from the
            // value stored in the registry.
            using (Gantt gantt = new Gantt(fresh: false))
            {
                Assert.Equal(320, gantt.Chart.ListWidth);
            }
        }
    }
}
