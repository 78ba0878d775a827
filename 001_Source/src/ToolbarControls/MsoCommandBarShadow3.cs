/*
 * Puts one EXControlItem's .NET control into the command bar window. The constructor picks or
 * creates the control instance, Show reparents it there and moves it to the item's offset and
 * size, and Hide makes it invisible and, when asked, unparents it.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

namespace ObroVik.ToolbarControls
{
	/// <summary>Holds one control's .NET instance over its placeholder button on the command bar window.</summary>
	internal class MsoCommandBarShadow3 : IDisposable
	{
		private bool disposed;
		private EXControlItem owner;
		private Control instance;
		private bool ownsInstance;

		internal MsoCommandBarShadow3(EXControlItem owner)
		{
			this.disposed = false;
			this.owner = owner;
			Control control = (Control) owner.OBDELIXControl.GetType().InvokeMember("Control", BindingFlags.GetProperty, null, owner.OBDELIXControl, null);
			// the first window gets the control itself, each further window a new instance of its type
			this.ownsInstance = control.IsHandleCreated;
			// Activator.CreateInstance needs a public parameterless constructor on the control's
			// type.
			this.instance = ownsInstance ? (Control) Activator.CreateInstance(control.GetType()) : control;
			this.instance.Visible = false;
		}

		~MsoCommandBarShadow3()
		{
			Dispose();
		}

		public void Dispose()
		{
			if (!disposed)
			{
				disposed = true;
				if (instance != null)
				{
					Hide(true);
					// Only an instance this object created is disposed. The control it took from
					// the item stays alive.
					if (ownsInstance)
						instance.Dispose();
				}
				instance = null;
				owner = null;
			}
			GC.SuppressFinalize(this);
		}

		internal void Show()
		{
			Win32API.SetParent(instance.Handle, owner.Owner.CommandBarHWND);
			Win32API.MoveWindow(instance.Handle, owner.OffsetOfCommandBar.X, owner.OffsetOfCommandBar.Y, owner.Size.Width, owner.Size.Height, true);
			// Visibility follows the item, so a hidden item stays invisible even though it has
			// been placed.
			instance.Visible = owner.Visible;
		}

		internal void Hide(bool detach)
		{
			instance.Visible = false;
			if (detach && instance.IsHandleCreated)
				Win32API.SetParent(instance.Handle, IntPtr.Zero);
		}

		internal IntPtr WindowHandle
		{
			// IsHandleCreated is checked first because reading Handle would create a window.
			get{return (instance != null && instance.IsHandleCreated) ? instance.Handle : IntPtr.Zero;}
		}

		internal Control Instance
		{
			get{return instance;}
		}

		internal bool Enabled
		{
			get{return instance.Enabled;}
			set{instance.Enabled = value;}
		}
	}
}
