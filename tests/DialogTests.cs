/*
 * Drives each dialog reached from the add-in's toolbar and menu through the Gantt harness. A
 * handler is registered with Gantt.When or Gantt.Answer before the click that opens the modal
 * form, and it runs on a timer inside that form's own message loop. It fills the form's controls
 * and presses its buttons. The test then checks what the dialog changed in the registry, the
 * global properties, the chart or the store file. Every test starts from a wiped registry and a
 * new copy of the store, and disposing the harness closes any form left open.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using GanttForOutlook;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    public class DialogTests
    {
        [Fact]
        public void PrintWritesTheScheduleToThePrinterAndPreviewShowsIt()
        {
            using (Gantt gantt = new Gantt())
            {
                // PDF_DIR names the folder where the printed job is expected to appear as a file;
                // the count taken before printing is the baseline, or 0 while the folder does not
                // exist.
                string title = "Team plan", folder = Environment.GetEnvironmentVariable("PDF_DIR");
                int printed = Directory.Exists(folder) ? Directory.GetFiles(folder).Length : 0;
                bool previewed = false;
                // Registered before the toolbar click, since the options dialog is modal and only
                // its own message loop runs the timer that fires this handler.
                Gantt.When<PrintOptionsForm>(f =>
                {
                    Assert.Equal("Print Schedule", Gantt.Control<TextBox>(f, "txtTitle").Text);
                    Gantt.Control<TextBox>(f, "txtTitle").Text = title;
                    // Must be set before btnPreview opens the preview modally; it records whether
                    // the document carries the new title, then closes the preview so that btnPrint
                    // can be pressed next.
                    Gantt.When<PrintPreviewDialog>(p => { previewed = p.Document.DocumentName == title; p.Close(); });
                    Gantt.Control<Button>(f, "btnPreview").PerformClick();
                    Gantt.Control<Button>(f, "btnPrint").PerformClick();
                });
                gantt.Get<ToolStripSplitButton>("btnPrint").PerformButtonClick();
                Assert.True(previewed);
                Assert.Equal(title, gantt.Chart.PrintTitle);

                // Printing finishes outside this call, so the loop polls every half second, at
                // most 60 times (about 30 seconds), until a file beyond the baseline shows up.
                for (int wait = 0; wait < 60 && (!Directory.Exists(folder) || Directory.GetFiles(folder).Length == printed); wait++) Thread.Sleep(500);
                Assert.Equal(printed + 1, Directory.GetFiles(folder).Length);
            }
        }

        [Fact]
        public void CreateImageSavesAPictureOfTheScheduleAndRefusesAnEmptyFileName()
        {
            using (Gantt gantt = new Gantt())
            {
                string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png");
                List<string> said = new List<string>();
                // The first Create has no file name and raises a message box, which the Answer
                // queued just before dismisses with OK while keeping its text; the second Create
                // writes the PNG.
                Gantt.When<CreateImageForm>(f =>
                {
                    Gantt.Answer(DialogResult.OK, said);
                    Gantt.Control<Button>(f, "btnCreate").PerformClick();
                    Gantt.Control<TextBox>(f, "txtFileName").Text = file;
                    Gantt.Control<Button>(f, "btnCreate").PerformClick();
                });
                gantt.Get<ToolStripMenuItem>("createImageToolStripMenuItem").PerformClick();

                Assert.Equal("Please enter a file name.", said.Single());
                using (Bitmap image = new Bitmap(file))
                {
                    Assert.Equal(ImageFormat.Png, image.RawFormat);
                    Assert.Equal(gantt.Chart.Size, image.Size);
                    Color bar = ColorTranslator.FromHtml("#4F81BD");
                    // Looks for any pixel near the bar colour: the red, green and blue differences
                    // must sum below 12, so a pixel off by 3 in each channel (sum 9) counts and
                    // one off by 5 in each (sum 15) does not.
                    Assert.Contains(Enumerable.Range(0, image.Width).SelectMany(x => Enumerable.Range(0, image.Height).Select(y => image.GetPixel(x, y))),
                        c => Math.Abs(c.R - bar.R) + Math.Abs(c.G - bar.G) + Math.Abs(c.B - bar.B) < 12);
                }
                File.Delete(file);
            }
        }

        [Fact]
        public void OptionsAreSavedAndTheViewRebuiltOnOkOnly()
        {
            using (Gantt gantt = new Gantt())
            {
                // Index 7 of the column list is Status, so the saved selection turns that entry to
                // -1 while the three default columns stay -1.
                Gantt.When<OptionsForm>(f =>
                {
                    Gantt.Control<CheckBox>(f, "chkShowCompletedTasks").Checked = true;
                    Gantt.Control<CheckBox>(f, "chkShowDateRangeSelector").Checked = true;
                    Gantt.Control<CheckedListBox>(f, "lstColumns").SetItemChecked(7, true);
                    Gantt.Control<Button>(f, "btnOK").PerformClick();
                });
                gantt.Click("btnOptions");
                RegistryKey options = Registry.CurrentUser.OpenSubKey(Gantt.Keys + "\\Options");
                Assert.Equal("1", options.GetValue("ShowCompletedTasks"));
                Assert.Equal("-1;-1;-1;0;0;0;0;-1;0", options.GetValue("TaskColumnsSelected"));
                // Showing completed tasks brings in a task that the default view leaves out; its
                // Status is the fourth cell, after Subject, Start and End.
                Assert.Contains("  Test machines", gantt.Rows());
                Assert.Equal("Status", gantt.Chart.Columns.Last().Text);
                Assert.Equal("Completed", gantt.Row("Test machines").GetCellText(3));
                Assert.True(gantt.Get<ToolStripComboBox>("cboDateRange").Visible);

                // Cancel must leave both the registry value and the global property exactly as OK
                // stored them.
                Gantt.When<OptionsForm>(f =>
                {
                    Gantt.Control<CheckBox>(f, "chkShowCompletedTasks").Checked = false;
                    Gantt.Control<Button>(f, "btnCancel").PerformClick();
                });
                gantt.Click("btnOptions");
                Assert.Equal("1", Registry.CurrentUser.OpenSubKey(Gantt.Keys + "\\Options").GetValue("ShowCompletedTasks"));
                Assert.True(GlobalProperties.ShowCompletedTasks);
            }
        }

        [Fact]
        public void AboutShowsTheTrialDaysLeft()
        {
            using (Gantt gantt = new Gantt())
            {
                string licence = null;
                // A wiped registry starts a new trial, so the licence label reports the full 30
                // days.
                Gantt.When<AboutForm>(f => { licence = Gantt.Control<Label>(f, "lblLicense").Text; f.Close(); });
                gantt.Click("btnAbout");
                Assert.Equal("Trial version: 30 days left", licence);
            }
        }

        [Fact]
        public void RegisterRefusesAnEmptyKeyAndStaysInTrialWithAKeyThatDoesNotMatch()
        {
            using (Gantt gantt = new Gantt())
            {
                List<string> said = new List<string>();
                string clientKey = null;
                // The client key is read before any button is pressed; the first Activate has an
                // empty activation key, and the second reuses the client key itself, which does
                // not match.
                Gantt.When<ActivationForm>(f =>
                {
                    clientKey = Gantt.Control<TextBox>(f, "txtClientKey").Text;
                    Gantt.Answer(DialogResult.OK, said);
                    Gantt.Control<Button>(f, "btnActivate").PerformClick();
                    Gantt.Control<TextBox>(f, "txtActivationKey").Text = clientKey;
                    Gantt.Answer(DialogResult.OK, said);
                    Gantt.Control<Button>(f, "btnActivate").PerformClick();
                    f.Close();
                });
                gantt.Click("btnTrial");

                Assert.Equal(5, clientKey.Split('-').Length);
                Assert.Equal(new[] { "Please enter the activation key.", "The activation key is not valid for this client key." }, said);
                // The displayed client key is kept under Key 3 even though activation failed.
                Assert.Equal(clientKey, Registry.CurrentUser.OpenSubKey(Gantt.Keys + "\\Keys").GetValue("Key 3"));
                Assert.False(GlobalProperties.IsLicensed);
                Assert.True(gantt.Get<ToolStripButton>("btnTrial").Visible);
            }
        }

        [Fact]
        public void FeedbackBecomesAMailThatTheUserAddressesAndSends()
        {
            using (Gantt gantt = new Gantt())
            {
                Gantt.When<Feedback>(f =>
                {
                    Gantt.Control<TextBox>(f, "txtFeedback").Text = "The chart helps.";
                    Gantt.Control<Button>(f, "btnSend").PerformClick();
                });
                gantt.Click("btnFeedback");

                // Sending feedback leaves an open mail form for the user to address; pressing its
                // Send writes a mail element into the store file, which the test reads back from
                // disk.
                Form mail = Application.OpenForms.Cast<Form>().Single(f => f.Name == "MailInspector");
                Assert.Equal("Gantt for Outlook - Feedback", Gantt.Control<TextBox>(mail, "txtSubject").Text);
                Gantt.Control<TextBox>(mail, "txtTo").Text = "support@example.com";
                Gantt.Control<Button>(mail, "btnSend").PerformClick();

                XElement sent = XDocument.Load(gantt.StorePath).Root.Element("mail");
                Assert.Equal("support@example.com", (string)sent.Attribute("to"));
                Assert.Equal("The chart helps.", (string)sent.Attribute("body"));
            }
        }
    }
}
