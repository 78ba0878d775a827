using System;
using System.Windows.Forms;

namespace ObroVik.OL
{
	/// <summary>Base of the forms an Outlook add-in shows: holds the Outlook Application and tells when the form is first shown.</summary>
	public class OBDELIXOlForm : Form
	{
		public delegate void BeforeFormShow_EventHandler();
		public delegate void AfterFormShow_EventHandler();

		public event BeforeFormShow_EventHandler OBDELIXBeforeFormShow;
		public event AfterFormShow_EventHandler OBDELIXAfterFormShow;

		private object outlookAppObj;

		public object OutlookAppObj
		{
			get{return outlookAppObj;}
			set{outlookAppObj = value;}
		}

		protected override void OnLoad(EventArgs e)
		{
			if (OBDELIXBeforeFormShow != null)
				OBDELIXBeforeFormShow();
			base.OnLoad(e);
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			if (OBDELIXAfterFormShow != null)
				OBDELIXAfterFormShow();
		}
	}
}
