/*
 * Drives mouse and keyboard editing on the schedule through the Gantt harness. Points come from
 * At, at noon of a day on a row, and a drag is a press, two moves and a release. Each change is
 * checked in the store file as saved on disk. Questions the add-in asks are answered by queueing
 * Gantt.Answer before the gesture that raises them.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Dbi.WinControl.Schedule;
using Xunit;

namespace Tests
{
    public class EditTests
    {
        /// <summary>
        /// AddDays(n) lands on day n+1 of the month, so AddDays(14) is the fifteenth.
        /// </summary>
        private static readonly DateTime Dec = new DateTime(2026, 12, 1);

        [Fact]
        public void MovingOrSizingABarSavesTheTaskDatesAndTheSummaryBarFollows()
        {
            using (Gantt gantt = new Gantt())
            {
                // Grabbing the bar inside its span and dragging three days right moves it: start
                // and due both shift by three days, and the Start cell shows the new start in
                // short date form.
                gantt.Drag(gantt.At("Specification", Dec.AddDays(4)), gantt.At("Specification", Dec.AddDays(7)).X);
                Assert.Equal("2026-12-04", (string)gantt.Task("Specification").Attribute("start"));
                Assert.Equal("2026-12-14", (string)gantt.Task("Specification").Attribute("due"));
                Assert.Equal(new DateTime(2026, 12, 4).ToShortDateString(), gantt.Row("Specification").GetCellText(1));
                // The group's summary bar is recomputed from its tasks and does not keep the moved
                // task's old start.
                Assert.Equal(new DateTime(2026, 12, 2), gantt.Row("Anna Berg").TimeBars[0].Start);

                // Grabbing 10 pixels left of a point near the bar's right end and dragging 40
                // pixels right resizes it: the start stays and only the due date moves later.
                Point end = gantt.At("Prototype", new DateTime(2026, 12, 23));
                gantt.Drag(new Point(end.X - 10, end.Y), end.X + 40);
                Assert.Equal("2026-12-07", (string)gantt.Task("Prototype").Attribute("start"));
                Assert.Equal("2026-12-25", (string)gantt.Task("Prototype").Attribute("due"));
            }
        }

        [Fact]
        public void DrawingABarGivesATaskNewDatesOrCreatesATaskOnAGroupRow()
        {
            using (Gantt gantt = new Gantt())
            {
                // Drawing a span on a task row asks a question; Yes gives the task the drawn days,
                // from the day pressed to the day released.
                Gantt.Answer(DialogResult.Yes);
                gantt.Drag(gantt.At("Feedback", Dec.AddDays(14)), gantt.At("Feedback", Dec.AddDays(16)).X);
                Assert.Equal("2026-12-15", (string)gantt.Task("Feedback").Attribute("start"));
                Assert.Equal("2026-12-17", (string)gantt.Task("Feedback").Attribute("due"));

                // No leaves the task and its single bar as they were.
                Gantt.Answer(DialogResult.No);
                gantt.Drag(gantt.At("Feedback", Dec.AddDays(19)), gantt.At("Feedback", Dec.AddDays(20)).X);
                Assert.Single(gantt.Row("Feedback").TimeBars);
                Assert.Equal("2026-12-15", (string)gantt.Task("Feedback").Attribute("start"));

                // On a group row, No creates nothing, so the store still holds its five tasks.
                Gantt.Answer(DialogResult.No);
                gantt.Drag(gantt.At("Ben Carter", Dec.AddDays(2)), gantt.At("Ben Carter", Dec.AddDays(3)).X);
                Assert.Single(gantt.Row("Ben Carter").TimeBars);
                Assert.Equal(5, XDocument.Load(gantt.StorePath).Root.Elements("task").Count());

                // Yes opens a new task in the inspector; saving it stores the group row's text as
                // owner and the drawn days as start and due.
                Gantt.Answer(DialogResult.Yes);
                gantt.Drag(gantt.At("Ben Carter", Dec.AddDays(2)), gantt.At("Ben Carter", Dec.AddDays(3)).X);
                Form inspector = Application.OpenForms.Cast<Form>().Single(f => f.Name == "TaskInspector");
                Gantt.Control<TextBox>(inspector, "txtSubject").Text = "Plan";
                Gantt.Control<Button>(inspector, "btnSave").PerformClick();
                XElement task = gantt.Task("Plan");
                Assert.Equal("Ben Carter", (string)task.Attribute("owner"));
                Assert.Equal("2026-12-03", (string)task.Attribute("start"));
                Assert.Equal("2026-12-04", (string)task.Attribute("due"));
            }
        }

        [Fact]
        public void DeleteKeyDeletesTheSelectedTaskAfterTheQuestion()
        {
            using (Gantt gantt = new Gantt())
            {
                // Pressing and releasing on a bar selects its task and gives the chart focus
                // before the key is sent.
                Point bar = gantt.At("Design review", new DateTime(2026, 12, 13, 12, 0, 0));
                gantt.Mouse("OnMouseDown", bar.X, bar.Y);
                gantt.Mouse("OnMouseUp", bar.X, bar.Y);
                Assert.True(gantt.Chart.Focused);

                // Delete asks first: No keeps the task, and Yes removes it from the store file.
                Gantt.Answer(DialogResult.No);
                gantt.Invoke("OnKeyUp", new KeyEventArgs(Keys.Delete));
                Assert.NotNull(gantt.Task("Design review"));

                Gantt.Answer(DialogResult.Yes);
                gantt.Invoke("OnKeyUp", new KeyEventArgs(Keys.Delete));
                Assert.Null(gantt.Task("Design review"));

                // Delete with a group row selected removes nothing, so the store holds four tasks:
                // the five it started with, less the one deleted.
                gantt.Mouse("OnMouseDown", 10, gantt.Y(gantt.Row("Ben Carter")));
                gantt.Invoke("OnKeyUp", new KeyEventArgs(Keys.Delete));
                Assert.Equal(4, XDocument.Load(gantt.StorePath).Root.Elements("task").Count());
            }
        }

        [Fact]
        public void DeleteAfterClickingAListRowDeletesThatRowsTaskNotTheBarClickedBefore()
        {
            using (Gantt gantt = new Gantt())
            {
                Point bar = gantt.At("Specification", Dec.AddDays(4));
                gantt.Mouse("OnMouseDown", bar.X, bar.Y);
                gantt.Mouse("OnMouseUp", bar.X, bar.Y);
                // x = 10 falls in the task list, so this press selects the list row in place of
                // the bar selected before.
                gantt.Mouse("OnMouseDown", 10, gantt.Y(gantt.Row("Design review")));

                Gantt.Answer(DialogResult.Yes);
                gantt.Invoke("OnKeyUp", new KeyEventArgs(Keys.Delete));
                Assert.Null(gantt.Task("Design review"));
                Assert.NotNull(gantt.Task("Specification"));
            }
        }

        [Fact]
        public void DoubleClickOpensTheTask()
        {
            using (Gantt gantt = new Gantt())
            {
                Point bar = gantt.At("Prototype", new DateTime(2026, 12, 10));
                // A double click (clicks = 2), on a bar or on a list row, opens that row's task in
                // the inspector.
                gantt.Mouse("OnMouseDoubleClick", bar.X, bar.Y, 2);
                Form inspector = Application.OpenForms.Cast<Form>().Single(f => f.Name == "TaskInspector");
                Assert.Equal("Prototype", Gantt.Control<TextBox>(inspector, "txtSubject").Text);
                inspector.Close();

                gantt.Mouse("OnMouseDoubleClick", 10, gantt.Y(gantt.Row("Feedback")), 2);
                inspector = Application.OpenForms.Cast<Form>().Single(f => f.Name == "TaskInspector");
                Assert.Equal("Feedback", Gantt.Control<TextBox>(inspector, "txtSubject").Text);
            }
        }
    }
}
