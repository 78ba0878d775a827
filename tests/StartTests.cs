/*
 * Checks start-up, the first view, and the licence and settings code. The first two tests start
 * the add-in through the Gantt harness on a wiped registry. The rest clear the registry and call
 * Utilities.GetRegistrySettings to write fresh settings before altering them. The trial reminder
 * is a modal form, so its handler is registered with Gantt.When before the call that shows it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Dbi.WinControl.Schedule;
using dbiScheduleE;
using GanttForOutlook;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void StartCreatesSettingsChecksTrialAndOpensTheGanttView()
        {
            using (Gantt gantt = new Gantt())
            {
                // A fresh start writes default options, among them a task list width of 250, and
                // starts a 30-day trial.
                Assert.Equal("250", Registry.CurrentUser.OpenSubKey(Gantt.Keys + "\\Options").GetValue("TaskListWidth"));
                Assert.False(GlobalProperties.IsLicensed);
                Assert.Equal(30, GlobalProperties.TrialDaysLeft);
                Assert.True(gantt.Form.Visible);
                // Tasks appear under group rows, each group followed by its tasks indented.
                Assert.Equal(new[] { "Anna Berg", "  Specification", "  Feedback", "  Design review", "Ben Carter", "  Prototype" }, gantt.Rows());
            }
        }

        [Fact]
        public void GanttViewShowsColumnsBarsMilestonesCategoryColoursAndSummaryBars()
        {
            using (Gantt gantt = new Gantt())
            {
                Assert.Equal(new[] { "Subject", "Start", "End" }, gantt.Chart.Columns.Select(c => c.Text));
                // A row's Text joins its cells with semicolons, with dates in yyyy-MM-dd form.
                Assert.Equal("Specification;2026-12-01;2026-12-11", gantt.Row("Specification").Text);

                dbiTimeBarItem bar = gantt.Row("Specification").TimeBars[0];
                Assert.Equal(new DateTime(2026, 12, 1), bar.Start);
                Assert.Equal(new DateTime(2026, 12, 11), bar.End);
                Assert.Equal(2, bar.Style);
                // Compared by ARGB value, since Color equality also compares whether a colour is a
                // named one.
                Assert.Equal(ColorTranslator.FromHtml("#4F81BD").ToArgb(), bar.BackColorTo.ToArgb());

                dbiTimeBarItem milestone = gantt.Row("Design review").TimeBars[0];
                Assert.True(gantt.Chart.TimeBarStyles[milestone.Style].Milestone);
                // A milestone ends at 23:59 of its day; the group's summary bar runs from its
                // earliest start to that end and is read-only.
                Assert.Equal(new DateTime(2026, 12, 14, 23, 59, 0), milestone.End);

                dbiTimeBarItem summary = gantt.Row("Anna Berg").TimeBars[0];
                Assert.True(summary.ReadOnly);
                Assert.Equal(new DateTime(2026, 12, 1), summary.Start);
                Assert.Equal(milestone.End, summary.End);
            }
        }

        [Fact]
        public void TrialThatEndedShowsTheReminderAndDisablesTheView()
        {
            Registry.CurrentUser.DeleteSubKeyTree("Software\\TorteVio", false);
            // Creates the settings keys, so that the Keys subkey exists and can be opened for
            // writing.
            Utilities.GetRegistrySettings();
            // Key 1 gets an install date 31 days back, written as day-month-year and encrypted, so
            // the trial has run out by the time the add-in starts.
            DateTime installed = DateTime.Today.AddDays(-31);
            Registry.CurrentUser.OpenSubKey(Gantt.Keys + "\\Keys", true).SetValue("Key 1", EncDec.Encrypt(installed.Day + "-" + installed.Month + "-" + installed.Year, "00000000-0000-0000-0000-000000000000"));
            bool reminded = false;
            // Registered before the harness is built, because the reminder appears during the
            // start-up in its constructor.
            Gantt.When<TrialReminderForm>(f => { reminded = true; f.Close(); });

            using (Gantt gantt = new Gantt(fresh: false))
            {
                Assert.True(reminded);
                Assert.True(GlobalProperties.TrialDaysLeft < 1);
                Assert.False(gantt.Form.Enabled);
            }
        }

        [Fact]
        public void LicenceNeedsTwoDifferentKeysThatAreNotTheEmptyKey()
        {
            Registry.CurrentUser.DeleteSubKeyTree("Software\\TorteVio", false);
            Utilities.GetRegistrySettings();
            string zero = "00000000-0000-0000-0000-000000000000", client = Guid.NewGuid().ToString();
            // None of the four key pairs licenses the add-in, and each one leaves the trial count
            // at 30.
            foreach (string[] keys in new[] { new[] { "", "" }, new[] { client, client }, new[] { zero, client }, new[] { "1-2-3", client } })
            {
                Utilities.SetRegistryClientLicense(keys[0], keys[1]);
                Utilities.GetLicenseInformation();
                Assert.False(GlobalProperties.IsLicensed);
                Assert.Equal(30, GlobalProperties.TrialDaysLeft);
            }
        }

        [Fact]
        public void UnreadableLicenceInformationEndsTheTrial()
        {
            Registry.CurrentUser.DeleteSubKeyTree("Software\\TorteVio", false);
            Utilities.GetRegistrySettings();
            // A Key 1 that cannot be read as a date ends the trial with -1 days and shows the
            // reminder.
            Registry.CurrentUser.OpenSubKey(Gantt.Keys + "\\Keys", true).SetValue("Key 1", "not a date");
            int reminders = 0;
            Gantt.When<TrialReminderForm>(f => { reminders++; f.Close(); });
            Utilities.GetLicenseInformation();
            Assert.Equal(-1, GlobalProperties.TrialDaysLeft);

            // With the whole Keys subkey gone, a message box reports invalid licence information,
            // the count becomes 0 and the reminder shows again, two reminders in all.
            Registry.CurrentUser.OpenSubKey(Gantt.Keys, true).DeleteSubKeyTree("Keys");
            List<string> said = new List<string>();
            Gantt.Answer(DialogResult.OK, said);
            Gantt.When<TrialReminderForm>(f => { reminders++; f.Close(); });
            Utilities.GetLicenseInformation();
            Assert.Equal("Invalid license information. The trial period has ended.", said.Single());
            Assert.Equal(0, GlobalProperties.TrialDaysLeft);
            Assert.Equal(2, reminders);
        }

        [Fact]
        public void SettingsAreWrittenAndReadBack()
        {
            Registry.CurrentUser.DeleteSubKeyTree("Software\\TorteVio", false);
            Utilities.GetRegistrySettings();
            // Values are written, overwritten in memory and read back, so the asserts below can
            // only pass through the registry round trip.
            GlobalProperties.Option_SummaryLines = true;
            GlobalProperties.Option_PrintTitle = "Team plan";
            GlobalProperties.TaskListWidth = 321;
            GlobalProperties.GroupBy = 1;
            GlobalProperties.Option_TotalWorkFormat = 2;
            Utilities.SetRegistrySettings();
            GlobalProperties.Option_SummaryLines = false;
            GlobalProperties.Option_PrintTitle = GlobalProperties.TaskColumns = "";
            GlobalProperties.TaskListWidth = GlobalProperties.GroupBy = GlobalProperties.Option_TotalWorkFormat = 0;

            Utilities.GetRegistrySettings();
            Assert.True(GlobalProperties.Option_SummaryLines);
            Assert.Equal("Team plan", GlobalProperties.Option_PrintTitle);
            Assert.Equal(321, GlobalProperties.TaskListWidth);
            Assert.Equal(1, GlobalProperties.GroupBy);
            Assert.Equal(2, GlobalProperties.Option_TotalWorkFormat);
            // TaskColumns was cleared in memory, so its value here comes from the registry.
            Assert.EndsWith("Status;Assigned To", GlobalProperties.TaskColumns);

            RegistryKey options = Registry.CurrentUser.OpenSubKey(Gantt.Keys + "\\Options", true);
            // A stored list of two columns reads back with Assigned To appended, marked 0
            // (unselected).
            options.SetValue("TaskColumns", "Subject;Start Date");
            options.SetValue("TaskColumnsSelected", "-1;-1");
            Utilities.GetRegistrySettings();
            Assert.Equal("Subject;Start Date;Assigned To", GlobalProperties.TaskColumns);
            Assert.Equal("-1;-1;0", GlobalProperties.TaskColumnsSelected);
        }
    }
}
