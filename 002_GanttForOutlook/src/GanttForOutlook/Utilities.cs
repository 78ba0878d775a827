/*
 * Keeps the add-in's per-user settings in a registry key under HKEY_CURRENT_USER and copies them
 * to and from static fields of GlobalProperties. It also reads licence and trial state from the
 * same key's "Keys" subkey, and builds one semicolon-joined text row per Outlook task for the
 * columns the settings mark as shown. On first use, GetRegistrySettings is the only method here
 * that creates the key with its "Keys" and "Options" subkeys. The other registry methods open
 * these without a null check, so until the key exists they end in their catch blocks. Failures are
 * reported in message boxes and not rethrown.
 */
using System;
using Microsoft.Win32;
using dbiScheduleE;
using System.Windows.Forms;

namespace GanttForOutlook
{
    /// <summary>
    /// Only static members, with no instance state; all values pass through GlobalProperties, so
    /// callers share one copy of every setting.
    /// </summary>
    public class Utilities
    {
        /// <summary>
        /// Creates the key with defaults if it is absent, then reopens it read-only and loads every
        /// option into GlobalProperties, supplying a fallback for any missing value.
        /// </summary>
        public static void GetRegistrySettings() {

            // Get registry data
            try
            {
                // Retrieving or creating new HKEY_CURRENT_USER\Software\TorteVio\GanttForOutlook\
                RegistryKey subkey, subkey2;
                string Key;
                subkey = Registry.CurrentUser.OpenSubKey("Software\\TorteVio\\GanttForOutlook");
                // Passed to EncDec as the key that protects the install date in "Key 1";
                // GetLicenseInformation must use the same string to decrypt it.
                Key = "00000000-0000-0000-0000-000000000000";
                if (subkey == null)
                {
                    subkey = Registry.CurrentUser.CreateSubKey("Software\\TorteVio\\GanttForOutlook");
                    subkey2 = subkey.CreateSubKey("Keys");
                    // Stores the install date encrypted, as day-month-year joined by '-' with no
                    // zero padding; GetLicenseInformation splits the decrypted text on '-' and
                    // reads the parts in reverse order.
                    subkey2.SetValue("Key 1", EncDec.Encrypt(System.DateTime.Today.Day + "-" + System.DateTime.Today.Month+"-"+System.DateTime.Today.Year, Key));
                    // Empty licence values split into a single part, so GetLicenseInformation
                    // treats the user as unlicensed until SetRegistryClientLicense fills them.
                    subkey2.SetValue("Key 2", "");
                    subkey2.SetValue("Key 3", "");
                    subkey2.Close();

                    subkey2 = subkey.CreateSubKey("Options");
                    subkey2.SetValue("MoveWithCalendarDateChange", "0");
                    subkey2.SetValue("DisplayWeekTimeline", "1");
                    subkey2.SetValue("DisplayWeekendColor", "1");
                    subkey2.SetValue("PrintTitle", "Print Schedule");
                    subkey2.SetValue("PrintSubTitle", "- Gantt for Outlook -");
                    subkey2.SetValue("BoldTaskOwner", "0");
                    subkey2.SetValue("ActivateTaskFolders", "1");
                    subkey2.SetValue("ActivateCalendarFolders", "1");
                    subkey2.SetValue("ShowCompletedTasks", "0");
                    // These three lists are matched by position, so each must keep the same number
                    // of ';'-separated entries. A "-1" in TaskColumnsSelected marks a shown
                    // column.
                    subkey2.SetValue("TaskColumns", "Subject;Start Date;Due Date;Mileage;Billing Information;Actual Work;Total Work;Status;Assigned To");
                    subkey2.SetValue("TaskColumnsSelected", "-1;-1;-1;0;0;0;0;0;0");
                    subkey2.SetValue("TaskColumnsWidth", "0;0;0;0;0;0;0;0;0");
                    subkey2.SetValue("TaskListWidth", "250");
                    subkey2.SetValue("HideSplashScreen", "0");
                    subkey2.SetValue("ActualWorkFormat", "0");
                    subkey2.SetValue("TotalWorkFormat", "0");
                    subkey2.SetValue("ShowDateRangeSelector", "0");
                    subkey2.SetValue("GroupBy", "0");
                    subkey2.SetValue("SortBy", "0");
                    subkey2.SetValue("SortByAscDesc", "0");
                    subkey2.Close();
                    // The key made by CreateSubKey is writable. It is closed here so that the same
                    // read-only reopen below serves both the first run and later runs.
                    subkey.Close();
                }

                subkey = Registry.CurrentUser.OpenSubKey("Software\\TorteVio\\GanttForOutlook");
                subkey2 = subkey.OpenSubKey("Options");
                // Booleans are kept as strings: any stored value other than "0" counts as on. When
                // the value is missing, the fallback decides, which is why the two Activate
                // options fall back to "1".
                GlobalProperties.Option_MoveWithCalendarDateChange = !subkey2.GetValue("MoveWithCalendarDateChange", "0").Equals("0");
                GlobalProperties.Option_DisplayWeekTimeline = !subkey2.GetValue("DisplayWeekTimeline", "0").Equals("0");
                GlobalProperties.Option_DisplayWeekendColor = !subkey2.GetValue("DisplayWeekendColor", "0").Equals("0");
                GlobalProperties.Option_PrintTitle = subkey2.GetValue("PrintTitle", "Print Schedule").ToString();
                GlobalProperties.Option_PrintSubTitle = subkey2.GetValue("PrintSubTitle", "- Gantt for Outlook -").ToString();
                GlobalProperties.Option_BoldTaskOwner = !subkey2.GetValue("BoldTaskOwner", "0").Equals("0");
                // SummaryLines is not among the first-run defaults, so the "0" fallback applies
                // until SetRegistrySettings writes it.
                GlobalProperties.Option_SummaryLines = !subkey2.GetValue("SummaryLines", "0").Equals("0");
                GlobalProperties.ActivateTaskFolders = !subkey2.GetValue("ActivateTaskFolders", "1").Equals("0");
                GlobalProperties.ActivateCalendarFolders = !subkey2.GetValue("ActivateCalendarFolders", "1").Equals("0");
                GlobalProperties.ShowCompletedTasks = !subkey2.GetValue("ShowCompletedTasks", "0").Equals("0");
                GlobalProperties.TaskColumns = subkey2.GetValue("TaskColumns", "Subject;Start Date;Due Date;Mileage;Billing Information;Actual Work;Total Work;Status;Assigned To").ToString();
                GlobalProperties.TaskColumnsSelected = subkey2.GetValue("TaskColumnsSelected", "-1;-1;-1;0;0;0;0;0;0").ToString();
                GlobalProperties.TaskColumnsWidth = subkey2.GetValue("TaskColumnsWidth", "0;0;0;0;0;0;0;0;0").ToString();
                // Convert.ToInt16 accepts either a numeric string or a number, so this reads the
                // value however SetRegistrySettings stored it. Text that is not numeric, or a
                // value outside -32768..32767, throws and ends up in the catch below.
                GlobalProperties.TaskListWidth = Convert.ToInt16(subkey2.GetValue("TaskListWidth", "250"));
                GlobalProperties.HideSplashScreen = !subkey2.GetValue("HideSplashScreen", "0").Equals("0");
                GlobalProperties.Option_ActualWorkFormat = Convert.ToInt16(subkey2.GetValue("ActualWorkFormat", "0"));
                GlobalProperties.Option_TotalWorkFormat = Convert.ToInt16(subkey2.GetValue("TotalWorkFormat", "0"));
                GlobalProperties.Option_ShowDateRangeSelector = !subkey2.GetValue("ShowDateRangeSelector", "0").Equals("0");
                GlobalProperties.GroupBy = Convert.ToInt16(subkey2.GetValue("GroupBy", "0"));
                GlobalProperties.SortBy = Convert.ToInt16(subkey2.GetValue("SortBy", "0"));
                GlobalProperties.SortByAscDesc = Convert.ToInt16(subkey2.GetValue("SortByAscDesc", "0"));
                // Upgrades a column list saved without "Assigned To" by appending it as hidden
                // with width 0. This keeps all three lists the same length; for example, 8 entries
                // each become 9.
                if (!GlobalProperties.TaskColumns.Contains("Assigned To"))
                {
                    GlobalProperties.TaskColumns += ";Assigned To";
                    GlobalProperties.TaskColumnsSelected += ";0";
                    GlobalProperties.TaskColumnsWidth += ";0";
                }
                subkey2.Close();
                subkey.Close();

            }
            catch (System.Exception ex)
            {
                // Fields assigned before the failing line keep their new values; the rest keep
                // whatever GlobalProperties held before.
                MessageBox.Show(ex.Message, "Get registry entries");
            }

        }

        /// <summary>
        /// Writes every option back to the "Options" subkey in the form GetRegistrySettings reads.
        /// Only that subkey is opened writable, which is enough for SetValue; the parent is only
        /// used to reach it.
        /// </summary>
        public static void SetRegistrySettings()
        {
            // Set registry data
            try
            {
                RegistryKey subkey, subkey2;
                subkey = Registry.CurrentUser.OpenSubKey("Software\\TorteVio\\GanttForOutlook", false);
                subkey2 = subkey.OpenSubKey("Options", true);

                // Convert.ToInt32 turns true into 1 and false into 0, giving "1" or "0", which
                // matches the comparison against "0" when reading.
                subkey2.SetValue("MoveWithCalendarDateChange", Convert.ToInt32(GlobalProperties.Option_MoveWithCalendarDateChange).ToString());
                subkey2.SetValue("DisplayWeekTimeline", Convert.ToInt32(GlobalProperties.Option_DisplayWeekTimeline).ToString());
                subkey2.SetValue("DisplayWeekendColor", Convert.ToInt32(GlobalProperties.Option_DisplayWeekendColor).ToString());
                subkey2.SetValue("PrintTitle", GlobalProperties.Option_PrintTitle);
                subkey2.SetValue("PrintSubTitle", GlobalProperties.Option_PrintSubTitle);
                subkey2.SetValue("BoldTaskOwner", Convert.ToInt32(GlobalProperties.Option_BoldTaskOwner).ToString());
                subkey2.SetValue("SummaryLines", Convert.ToInt32(GlobalProperties.Option_SummaryLines).ToString());
                subkey2.SetValue("ActivateTaskFolders", Convert.ToInt32(GlobalProperties.ActivateTaskFolders).ToString());
                subkey2.SetValue("ActivateCalendarFolders", Convert.ToInt32(GlobalProperties.ActivateCalendarFolders).ToString());
                subkey2.SetValue("ShowCompletedTasks", Convert.ToInt32(GlobalProperties.ShowCompletedTasks).ToString());
                subkey2.SetValue("TaskColumns", GlobalProperties.TaskColumns);
                subkey2.SetValue("TaskColumnsSelected", GlobalProperties.TaskColumnsSelected);
                subkey2.SetValue("TaskColumnsWidth", GlobalProperties.TaskColumnsWidth);
                // Passed without conversion, so SetValue chooses the registry value kind from the
                // runtime type. The Convert.ToInt16 calls on the read side accept either kind.
                subkey2.SetValue("TaskListWidth", GlobalProperties.TaskListWidth);
                subkey2.SetValue("HideSplashScreen", Convert.ToInt32(GlobalProperties.HideSplashScreen).ToString());
                subkey2.SetValue("ActualWorkFormat", Convert.ToInt32(GlobalProperties.Option_ActualWorkFormat).ToString());
                subkey2.SetValue("TotalWorkFormat", Convert.ToInt32(GlobalProperties.Option_TotalWorkFormat).ToString());
                subkey2.SetValue("ShowDateRangeSelector", Convert.ToInt32(GlobalProperties.Option_ShowDateRangeSelector).ToString());
                subkey2.SetValue("GroupBy", GlobalProperties.GroupBy);
                subkey2.SetValue("SortBy", GlobalProperties.SortBy);
                subkey2.SetValue("SortByAscDesc", GlobalProperties.SortByAscDesc);
                subkey2.Close();
                subkey.Close();

            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, "Set registry entries");
            }
        }
        /// <summary>
        /// Stores the activation and client keys exactly as given, with no checks. Their validity
        /// is judged only by GetLicenseInformation.
        /// </summary>
        public static void SetRegistryClientLicense(string ActivationKey, string ClientKey)
        {
            // Set registry data
            try
            {
                RegistryKey subkey, subkey2;
                subkey = Registry.CurrentUser.OpenSubKey("Software\\TorteVio\\GanttForOutlook", false);
                subkey2 = subkey.OpenSubKey("Keys", true);

                subkey2.SetValue("Key 2", ActivationKey);
                subkey2.SetValue("Key 3", ClientKey);

            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, "Set registry entry");
            }
        }

        /// <summary>
        /// Sets IsLicensed and TrialDaysLeft from the "Keys" subkey and shows TrialReminderForm
        /// modally when the trial has run out without a licence.
        /// </summary>
        public static void GetLicenseInformation()
        {
            // Reset first, so any failure below leaves the user unlicensed.
            GlobalProperties.IsLicensed = false;
            GlobalProperties.TrialDaysLeft = 0;

            try
            {
                string Key = "00000000-0000-0000-0000-000000000000";
                RegistryKey subkey = Registry.CurrentUser.OpenSubKey("Software\\TorteVio\\GanttForOutlook");
                RegistryKey subkey2 = subkey.OpenSubKey("Keys");

                DateTime DateInstalled;
                try
                {
                    // Decrypts "Key 1" three times and takes the '-' parts at index 2, 1 and 0 as
                    // year, month and day, with the time fixed at 4:00. A missing value, bad text
                    // or an impossible date throws and uses the fallback below.
                    DateInstalled = new DateTime(Convert.ToInt16(EncDec.Decrypt(subkey2.GetValue("Key 1").ToString(), Key).ToString().Split('-').GetValue(2).ToString()), Convert.ToInt16(EncDec.Decrypt(subkey2.GetValue("Key 1").ToString(), Key).ToString().Split('-').GetValue(1).ToString()), Convert.ToInt16(EncDec.Decrypt(subkey2.GetValue("Key 1").ToString(), Key).ToString().Split('-').GetValue(0).ToString()), 4, 0, 0);
                }
                catch (Exception)
                {
                    // A date 31 days back makes the calculation below give 30 - 31 = -1, so an
                    // unreadable install date counts as an expired trial.
                    DateInstalled = System.DateTime.Now.AddDays(-31);
                }

                // A licence needs both keys to have exactly five '-' separated groups, to differ
                // from the encryption key string and to differ from each other. A missing value
                // makes ToString throw and goes to the outer catch.
                if (subkey2.GetValue("Key 2").ToString().Split('-').Length == 5)
                {
                    if (subkey2.GetValue("Key 3").ToString().Split('-').Length == 5)
                    {
                        if (!subkey2.GetValue("Key 2").Equals(Key) && !subkey2.GetValue("Key 3").Equals(Key) && !subkey2.GetValue("Key 2").Equals(subkey2.GetValue("Key 3")))
                        {
                            GlobalProperties.IsLicensed = true;
                            GlobalProperties.TrialDaysLeft = -1;
                        }
                    }
                }

                // determine trial days
                TimeSpan diff = System.DateTime.Now - DateInstalled;
                // TimeSpan.Days counts whole days only. Installed 10 days ago at 4:00 and checked
                // later that day, diff.Days is 10 and 20 days remain.
                GlobalProperties.TrialDaysLeft = 30 - diff.Days;

                // Reached with zero or fewer days left; ShowDialog blocks the caller until the
                // form closes.
                if (!GlobalProperties.IsLicensed && GlobalProperties.TrialDaysLeft < 1)
                {
                    Form TrialForm = new TrialReminderForm();
                    TrialForm.ShowDialog();
                }
            }
            catch (System.Exception)
            {
                // Reached when the key, the "Keys" subkey or a licence value is missing.
                // IsLicensed is still false from the reset above.
                GlobalProperties.TrialDaysLeft = 0;
                MessageBox.Show("Invalid license information. The trial period has ended.", "Gantt Add-in Product");
                Form TrialForm = new TrialReminderForm();
                TrialForm.ShowDialog();
            }
        }

        /// <summary>
        /// Builds the text row for one task: the value of each column whose TaskColumnsSelected
        /// entry contains "1", in TaskColumns order, joined by ';'. It relies on both lists having
        /// been loaded by GetRegistrySettings.
        /// </summary>
        public static string SetColumnsValues(Microsoft.Office.Interop.Outlook.TaskItem objItem)
        {
            System.Array FieldsArr = GetTaskFields();
            System.Array FieldsStatusArr = GetTaskFieldStatus();

            string Sep = "";
            string Fields = "";

            // Outlook reports a missing task date as 1 January 4501. Because day and month are
            // both 01, the parse gives the same date whether the culture reads day-first or
            // month-first.
            DateTime TempDate = System.DateTime.Parse("01-01-4501");

            DateTime StartDateValue = objItem.StartDate;
            DateTime DueDateValue = objItem.DueDate;
            // A task with no start date uses its creation day, without the time, as the start.
            if (StartDateValue == TempDate)
            {
                DateTime CreatedDate = objItem.CreationTime;
                StartDateValue = CreatedDate.Date;
            }
            else
            {
                StartDateValue = objItem.StartDate;
            }
            // A task with no due date ends on its start value, which may itself be the creation
            // day from above.
            if (DueDateValue == TempDate)
            {
                DueDateValue = StartDateValue;
            }
            else
            {
                DueDateValue = objItem.DueDate;
            }

            for (int i = 0; i < FieldsArr.Length; i++)
            {
                // "-1" contains "1" and "0" does not. FieldsStatusArr must have at least as many
                // entries as FieldsArr, or GetValue throws.
                if (FieldsStatusArr.GetValue(i).ToString().Contains("1"))
                {
                    // Unknown column names add nothing and leave Sep unchanged, so they leave no
                    // empty slot in the row.
                    switch (FieldsArr.GetValue(i).ToString())
                    {
                        case "Subject":
                            Fields += Sep + objItem.Subject;
                            // Sep stays empty until the first value is written, so the row never
                            // begins with ';'.
                            Sep = ";";
                            break;
                        case "Start Date":
                            Fields += Sep + StartDateValue.ToString("yyyy-MM-dd");
                            Sep = ";";
                            break;
                        case "Due Date":
                            Fields += Sep + DueDateValue.ToString("yyyy-MM-dd");
                            Sep = ";";
                            break;
                        case "Mileage":
                            // A null value still adds a separator, keeping later values at their
                            // column positions.
                            if (objItem.Mileage != null)
                            {
                                Fields += Sep + objItem.Mileage;
                            }
                            else
                            {
                                Fields += Sep;
                            }
                            Sep = ";";
                            break;
                        case "Billing Information":
                            if (objItem.BillingInformation != null)
                            {
                                Fields += Sep + objItem.BillingInformation;
                            }
                            else
                            {
                                Fields += Sep;
                            }
                            Sep = ";";
                            break;
                        case "Actual Work":
                            // Work values from Outlook are in minutes; the chosen format option
                            // decides whether they are shown as hours, days or weeks.
                            Fields += Sep + GetTimeFormatValue(objItem.ActualWork, GlobalProperties.Option_ActualWorkFormat);
                            Sep = ";";
                            break;
                        case "Total Work":
                            Fields += Sep + GetTimeFormatValue(objItem.TotalWork, GlobalProperties.Option_TotalWorkFormat);
                            Sep = ";";
                            break;
                        case "Status":
                            switch (objItem.Status)
                            {
                                case Microsoft.Office.Interop.Outlook.OlTaskStatus.olTaskNotStarted:
                                    Fields = Fields + Sep + "Not started";
                                    break;
                                case Microsoft.Office.Interop.Outlook.OlTaskStatus.olTaskInProgress:
                                    Fields = Fields + Sep + "In progress";
                                    break;
                                case Microsoft.Office.Interop.Outlook.OlTaskStatus.olTaskComplete:
                                    Fields = Fields + Sep + "Completed";
                                    break;
                                case Microsoft.Office.Interop.Outlook.OlTaskStatus.olTaskWaiting:
                                    Fields = Fields + Sep + "Waiting";
                                    break;
                                case Microsoft.Office.Interop.Outlook.OlTaskStatus.olTaskDeferred:
                                    Fields = Fields + Sep + "Deferred";
                                    break;
                                default:
                                    Fields = Fields + Sep + "not set";
                                    break;
                            }
                            Sep = ";";
                            break;
                        case "Assigned To":
                            Fields = Fields + Sep + objItem.Owner;
                            Sep = ";";
                            break;
                    }
                }
            }
            return Fields;

        }

        /// <summary>
        /// Converts a number of minutes to text, counting 8-hour days and 40-hour weeks. timeFormat
        /// 0 gives hours (or minutes under one hour), 1 gives days and 2 gives weeks; zero,
        /// negative minutes or any other format give "".
        /// </summary>
        private static string GetTimeFormatValue(int minutesValue, int timeFormat)
        {
            if (minutesValue > 0)
            {
                int minutes = minutesValue;
                double hours = minutesValue / 60.0;
                double days = minutesValue / 60.0;
                if (days > 0)
                {
                    days = days / 8;
                }
                // Rounded to two decimals before display. For example, 1200 minutes is 20 hours
                // and 0.5 weeks, shown as "0.5 week".
                double weeks = System.Math.Round(hours / 40, 2, MidpointRounding.AwayFromZero);

                string timeValue = "";

                switch (timeFormat)
                {
                    case 0:
                        // For example, 90 minutes gives hours 1.5 and "1.5 hours", and 60 gives "1
                        // hour". Below 60 the minutes branch applies, so 45 gives "45 minutes".
                        if (hours >= 1)
                        {
                            timeValue = hours.ToString("0.#");
                            if (hours > 1)
                            {
                                timeValue += " hours";
                            }
                            else if ((int)hours == 1)
                            {
                                timeValue += " hour";
                            }
                            else { timeValue = ""; }
                        }
                        else
                        {
                            timeValue = minutes > 0 ? minutes.ToString() : "";
                            if (minutes > 1)
                            {
                                timeValue += " minutes";
                            }
                            else if (minutes == 1)
                            {
                                timeValue += " minute";
                            }
                            else { timeValue = ""; }
                        }
                        return timeValue.Trim();
                    case 1:
                        // "0.#" keeps one decimal. 480 minutes is 1 day and gives "1 day", 240
                        // gives "0.5 day", and 30 gives 0.0625, shown as "0.1 day".
                        timeValue = days.ToString("0.#");
                        if (days > 1)
                        {
                            timeValue += " days";
                        }
                        else if ((int)days == 1)
                        {
                            timeValue += " day";
                        }
                        else if (days > 0)
                        {
                            timeValue += " day";
                        }
                        else { timeValue = ""; }
                        return timeValue;
                    case 2:
                        timeValue = weeks.ToString("0.#");
                        if (weeks > 1)
                        {
                            timeValue += " weeks";
                        }
                        else if ((int)weeks == 1)
                        {
                            timeValue += " week";
                        }
                        else if (weeks > 0)
                        {
                            timeValue += " week";
                        }
                        else { timeValue = ""; }
                        return timeValue;
                    default:
                        return "";
                }
            }
            else { return ""; }
        }

        /// <summary>
        /// The split order is the column order that SetColumnsValues walks; index i here matches
        /// index i of GetTaskFieldStatus.
        /// </summary>
        public static System.Array GetTaskFields()
        {
            return GlobalProperties.TaskColumns.Split(';');
        }

        /// <summary>
        /// Entries are "-1" for shown and "0" for hidden, one per entry of GetTaskFields.
        /// </summary>
        public static System.Array GetTaskFieldStatus()
        {
            return GlobalProperties.TaskColumnsSelected.Split(';');
        }

        /// <summary>
        /// Reads the open command registered for the htmlfile class under HKEY_CLASSES_ROOT and
        /// returns only the program path from it.
        /// </summary>
        public static string GetDefaultBrowserPath()
        {
            string urlAssociation = @"htmlfile\shell\open\command";
            RegistryKey browserKey = Registry.ClassesRoot.OpenSubKey(urlAssociation, false);

            // Get the path to the browser, empty when none is registered
            string browserPath = browserKey == null ? "" : (string)browserKey.GetValue(null, "");
            // For a command such as "C:\Dir\app.exe" -url "%1", splitting on quotes gives
            // C:\Dir\app.exe at index 1. An unquoted command such as C:\app.exe %1 gives the part
            // before the first space.
            if (browserKey != null) browserKey.Close();

            // Returns path of the program: the quoted part, else the part before the first space
            return browserPath.StartsWith("\"") ? browserPath.Split(new char[] { '\"' })[1] : browserPath.Split(' ')[0];
        }
    }
}
