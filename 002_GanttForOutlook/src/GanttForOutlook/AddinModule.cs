using System;

namespace GanttForOutlook
{
    /// <summary>The add-in Outlook loads: at start-up it reads the settings, checks the licence and opens the Gantt view of the Tasks folder.</summary>
    public class AddinModule
    {
        private object hostApplication;

        /// <summary>The Outlook Application the add-in runs in.</summary>
        public object HostApplication
        {
            get { return hostApplication; }
        }

        /// <summary>Called by Outlook once it has started, with its Application.</summary>
        public void OnStartupComplete(object application)
        {
            hostApplication = application;

            Utilities.GetRegistrySettings();
            Utilities.GetLicenseInformation();

            Microsoft.Office.Interop.Outlook._Application theOutlookAppObj = (Microsoft.Office.Interop.Outlook._Application)application;
            GlobalProperties.currTaskFolder = theOutlookAppObj.GetNamespace("MAPI").GetDefaultFolder(Microsoft.Office.Interop.Outlook.OlDefaultFolders.olFolderTasks);

            if (GlobalProperties.ActivateTaskFolders)
            {
                TaskForm taskForm = new TaskForm();
                taskForm.OutlookAppObj = application;
                taskForm.Show();
            }
        }
    }
}
