/*
 * Keeps the .NET controls shown on one Office command bar inside one host window, each wrapped in
 * an EXControlItem held in this collection. Adding an item re-runs Show, which turns each
 * placeholder button's screen position into the command bar window's client coordinates and shows
 * the item's container there. Hide and HideBeforeDispose hide the containers, and the latter also
 * detaches them. SizeChanged shows them again unless the hook is marked hidden. Dispose removes
 * the hook, then every item, then this object from its adapter manager.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Text;

namespace ObroVik.ToolbarControls
{
	/// <summary>The controls that one command bar holds in one host window.</summary>
	internal class EXCommandBarItem : CollectionBase, IDisposable
	{
		private bool disposed;
		private OBDELIXAdapterManager owner;
		private object commandBar;
		private string commandBarName;
		private IntPtr hostWindowHWND;
		private IntPtr commandBarHWND;
		private EXCommandBarHook hook;
		private bool isWordMail;

		internal EXCommandBarItem(OBDELIXAdapterManager manager, object commandBar, IntPtr hostWindowHWND, IntPtr commandBarHWND)
		{
			this.disposed = false;
			this.owner = manager;
			this.commandBar = commandBar;
			this.hostWindowHWND = hostWindowHWND;
			this.commandBarHWND = commandBarHWND;
			// The command bar is a late-bound COM object, so its name is read through reflection.
			this.commandBarName = (string) commandBar.GetType().InvokeMember("CommandBarName", BindingFlags.GetProperty, null, commandBar, null);

			// Outlook with Word as its e-mail editor shows mail inspectors in Word's own window class
			StringBuilder className = new StringBuilder(260);
			// The buffer holds 260 characters, so a longer class name comes back cut off. ToUpper
			// makes the comparison ignore case.
			Win32API.GetClassName(hostWindowHWND, className, 260);
			this.isWordMail = (manager.HostApp == OBDELIXOfficeHostApp.ohaOutlook && className.ToString().ToUpper() == "OPUSAPP");

			this.hook = new EXCommandBarHook(this, commandBarHWND);
		}

		~EXCommandBarItem()
		{
			Dispose();
		}

		public void Dispose()
		{
			if (!disposed)
			{
				// Set before the cleanup below, so a second call, from the finalizer or from code
				// reached during cleanup, does nothing.
				disposed = true;
				if (hook != null)
					hook.Dispose();
				// Relies on each item's Dispose taking it out of this list, so the loop keeps
				// working on index 0 until none is left.
				while (List.Count > 0)
					this[0].Dispose();
				if (owner != null)
					owner.Remove(this);
			}
			GC.SuppressFinalize(this);
		}

		internal EXControlItem this[int index]
		{
			get{return (EXControlItem) List[index];}
		}

		internal EXControlItem AddControlItem(object control)
		{
			EXControlItem item = new EXControlItem(this, control);
			List.Add(item);
			// Show repositions every item, not only the new one.
			Show();
			return item;
		}

		internal EXControlItem IndexOf(object control)
		{
			// Returns the first match, or null when no item holds the control.
			foreach (EXControlItem item in this)
				if (item.OBDELIXControl == control)
					return item;
			return null;
		}

		internal EXControlItem IndexOf(IntPtr windowHandle)
		{
			foreach (EXControlItem item in this)
				if (item.Container != null && item.Container.WindowHandle == windowHandle)
					return item;
			return null;
		}

		internal void Remove(EXControlItem item)
		{
			// CollectionBase throws ArgumentException when asked to remove a value it does not
			// hold, so this check makes removing an absent item do nothing.
			if (List.IndexOf(item) != -1)
				List.Remove(item);
		}

		/// <summary>Places each control over its placeholder button and shows it.</summary>
		internal void Show()
		{
			if (commandBarHWND == IntPtr.Zero)
				return;
			foreach (EXControlItem item in this)
			{
				ICommandBarControl placeholder = item.ControlObj;
				// Items whose placeholder or container is missing are skipped and stay as they
				// were.
				if (placeholder == null || item.Container == null)
					continue;
				// Placeholder Left and Top are taken as screen coordinates. A button at screen
				// (500, 120) on a bar whose client origin is at screen (300, 100) gives an offset
				// of (200, 20).
				Point offset = new Point(placeholder.Left, placeholder.Top);
				Win32API.ScreenToClient(commandBarHWND, ref offset);
				item.OffsetOfCommandBar = offset;
				item.Size = new Size(placeholder.Width, placeholder.Height);
				item.Container.Show();
			}
		}

		internal void Hide(bool commandBarHidden)
		{
			foreach (EXControlItem item in this)
				if (item.Container != null)
					item.Container.Hide(false);
			// Marking the hook hidden stops SizeChanged from showing the controls again while
			// Hidden stays true.
			if (commandBarHidden && hook != null)
				hook.Hidden = true;
		}

		/// <summary>Takes the controls off the host window before that window is destroyed.</summary>
		internal void HideBeforeDispose()
		{
			// Hide(true) also unparents each control window, because Windows destroys child
			// windows together with their parent.
			foreach (EXControlItem item in this)
				if (item.Container != null)
					item.Container.Hide(true);
		}

		internal void SizeChanged()
		{
			if (hook != null && !hook.Hidden)
				Show();
		}

		internal OBDELIXAdapterManager Owner
		{
			get{return owner;}
		}

		internal object CommandBar
		{
			get{return commandBar;}
		}

		internal string CommandBarName
		{
			get{return commandBarName;}
		}

		internal IntPtr HostWindowHWND
		{
			get{return hostWindowHWND;}
		}

		/// <summary>
		/// Show reads this value, so a new command bar window takes effect at the next Show.
		/// </summary>
		internal IntPtr CommandBarHWND
		{
			get{return commandBarHWND;}
			set{commandBarHWND = value;}
		}

		internal EXCommandBarHook Hook
		{
			get{return hook;}
		}

		internal WndProcHook callWndProcHook
		{
			get{return owner.wndProcHook;}
		}

		internal bool IsWordMail
		{
			get{return isWordMail;}
		}

		internal bool NeedSetFocus
		{
			get
			{
				// True when the focus is inside any of this bar's control instances.
				foreach (EXControlItem item in this)
					if (item.Container != null && item.Container.Instance != null && item.Container.Instance.ContainsFocus)
						return true;
				return false;
			}
		}
	}
}
