using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using Dbi.WinControl.Schedule;
using GanttForOutlook;
using Microsoft.Win32;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>The add-in as Outlook starts it, on a temporary copy of the test store; the Gantt view as the user drives it.</summary>
    public sealed class Gantt : IDisposable
    {
        public const string Keys = "Software\\TorteVio\\GanttForOutlook";
        public readonly string StorePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
        public readonly Microsoft.Office.Interop.Outlook.Application Outlook;

        /// <summary>Starts the add-in; on a fresh install unless fresh is false.</summary>
        public Gantt(bool fresh = true)
        {
            // Passing false lets this go ahead when the key is missing. Without it the first run
            // on a clean machine would throw.
            if (fresh) Registry.CurrentUser.DeleteSubKeyTree("Software\\TorteVio", false);
            // GlobalProperties is static and outlives each test. Clearing it here keeps a filter,
            // a date selection or a form left by an earlier test from leaking into this one.
            GlobalProperties.aryCategoryFilter.Clear();
            GlobalProperties.TaskDateStartSelected = GlobalProperties.TaskDateEndSelected = DateTime.Today;
            GlobalProperties.TaskForm = null;
            // The add-in works on a throw-away copy, so edits never reach Data/store.xml. Dispose
            // deletes the copy.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "store.xml"), StorePath);
            Outlook = new Microsoft.Office.Interop.Outlook.Application(StorePath);
            new AddinModule().OnStartupComplete(Outlook);
            // A fixed size keeps the pixel positions from At and Y the same on every run. Form
            // stays null if start-up opened no window.
            if (Form != null) Form.ClientSize = new System.Drawing.Size(1380, 500);
            Application.DoEvents();
        }

        public TaskForm Form { get { return GlobalProperties.TaskForm; } }
        public dbiSchedule Chart { get { return Form.schView; } }

        public void Dispose()
        {
            // ToList takes a snapshot first, because disposing a form removes it from OpenForms
            // while the loop runs.
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList()) form.Dispose();
            File.Delete(StorePath);
        }

        /// <summary>A private member of TaskForm, such as one of its toolbar controls.</summary>
        public T Get<T>(string name)
        {
            return (T)typeof(TaskForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);
        }

        public void Click(string button)
        {
            Get<ToolStripItem>(button).PerformClick();
            Application.DoEvents();
        }

        /// <summary>The chart's rows as the list shows them: group rows by their text, task rows indented, by subject.</summary>
        public List<string> Rows()
        {
            List<string> rows = new List<string>();
            foreach (dbiScheduleItem group in Chart.Items)
            {
                rows.Add(group.Text);
                rows.AddRange(group.Items.Cast<dbiScheduleItem>().Select(i => "  " + i.GetCellText(0)));
            }
            return rows;
        }

        public dbiScheduleItem Row(string text)
        {
            return Chart.Items.Cast<dbiScheduleItem>().SelectMany(g => new[] { g }.Concat(g.Items)).First(i => i.GetCellText(0) == text);
        }

        /// <summary>The task as the store file holds it now.</summary>
        public XElement Task(string subject)
        {
            return XDocument.Load(StorePath).Root.Elements("task").FirstOrDefault(t => (string)t.Attribute("subject") == subject);
        }

        // ---- the mouse on the chart, at a date of a row

        /// <summary>Where the user points at noon of the date on the row of that text, the chart scrolled to show December 2026.</summary>
        public System.Drawing.Point At(string text, DateTime date)
        {
            // Scrolling to the same date every time makes the returned x depend only on the date.
            Chart.ScrollToDateTime(new DateTime(2026, 11, 28), 0);
            // X gives back a boxed float. It must be unboxed as float before the cast to int, or
            // the cast throws InvalidCastException.
            return new System.Drawing.Point((int)(float)Invoke("X", date.AddHours(12)), Y(Row(text)));
        }

        public int Y(dbiScheduleItem row)
        {
            // Steps 2 px down from the top and returns the first y that maps to the row. It throws
            // once 2000 px are passed.
            for (int y = 0; y < 2000; y += 2)
            {
                object[] args = { y, 0 };
                if (typeof(dbiSchedule).GetMethod("RowAt", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Chart, args) == row) return y;
            }
            throw new InvalidOperationException("row not shown: " + row.Text);
        }

        public void Mouse(string what, int x, int y, int clicks = 1)
        {
            Invoke(what, new MouseEventArgs(MouseButtons.Left, clicks, x, y, 0));
            Application.DoEvents();
        }

        public void Drag(System.Drawing.Point from, int toX)
        {
            Mouse("OnMouseDown", from.X, from.Y);
            Mouse("OnMouseMove", (from.X + toX) / 2, from.Y);
            Mouse("OnMouseMove", toX, from.Y);
            Mouse("OnMouseUp", toX, from.Y);
        }

        public object Invoke(string method, params object[] args)
        {
            // The overload is picked by the runtime types of args. They must therefore match the
            // parameter types exactly, and none may be null, since GetType on null throws.
            return typeof(dbiSchedule).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance, null, args.Select(a => a.GetType()).ToArray(), null).Invoke(Chart, args);
        }

        // ---- answering the dialogs that the program waits on

        /// <summary>Acts on the next form of type T once it is shown (a dialog's own message loop runs the timer).</summary>
        public static void When<T>(Action<T> act) where T : Form
        {
            // The timer only ticks while a message loop runs. Call this before the action that
            // shows T, so the dialog's own loop finds the form.
            When(f => f is T, f => act((T)f));
        }

        /// <summary>Answers the next message box with the button of that result; its text goes to said.</summary>
        public static void Answer(DialogResult result, List<string> said = null)
        {
            When(f => f.GetType().Name == "MessageBoxForm", f =>
            {
                if (said != null) said.Add((string)f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f));
                // OK maps to OkClick rather than OKClick. Other results give, say, YesClick or
                // NoClick. These handler names and msgbox_text are private members of the
                // runtime's message box form.
                string click = result == DialogResult.OK ? "OkClick" : result + "Click";
                f.GetType().GetMethod(click, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(f, new object[] { null, EventArgs.Empty });
            });
        }

        private static void When(Func<Form, bool> match, Action<Form> act)
        {
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                // The form opened last wins among those that match and are visible.
                Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => match(f) && f.Visible);
                if (form == null) return;
                // Disposing on the first match makes each call act once only. A second dialog
                // needs a second call.
                timer.Dispose();
                act(form);
            };
            timer.Start();
        }

        public static T Control<T>(Form form, string name) where T : Control
        {
            // Searches nested controls too. First throws when nothing has that name.
            return (T)form.Controls.Find(name, true).First();
        }
    }
}
