namespace GanttForOutlook
{
    /// <summary>Strongly typed access to the add-in's images (AppResources.resx).</summary>
    internal class AppResources
    {
        private static System.Resources.ResourceManager resourceMan;

        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new System.Resources.ResourceManager("GanttForOutlook.AppResources", typeof(AppResources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static System.Drawing.Bitmap comment_edit16
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("comment_edit16");
            }
        }
    }
}
