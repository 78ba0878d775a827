// Plays Outlook's part for the add-in (a stand-in, not Outlook): opens the stand-in Outlook on a store
// file, loads Gantt for Outlook, calls its start-up, and runs until the Gantt window closes.
//   mono OutlookHost.exe STORE-FILE
using System;
using System.Windows.Forms;

namespace OutlookHost
{
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: OutlookHost.exe STORE-FILE");
                return 2;
            }
            Application.EnableVisualStyles();
            Microsoft.Office.Interop.Outlook.Application outlook = new Microsoft.Office.Interop.Outlook.Application(args[0]);
            GanttForOutlook.AddinModule addin = new GanttForOutlook.AddinModule();
            addin.OnStartupComplete(outlook);
            if (GanttForOutlook.GlobalProperties.TaskForm != null && !GanttForOutlook.GlobalProperties.TaskForm.IsDisposed)
                Application.Run(GanttForOutlook.GlobalProperties.TaskForm);
            return 0;
        }
    }
}
