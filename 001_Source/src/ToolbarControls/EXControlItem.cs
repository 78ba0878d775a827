/*
 * Wraps one control object together with the command bar control it stands for and a shadow
 * container built for it. The constructor reads the object's ControlTag by late binding and uses
 * it to find the matching control on the owner's CommandBarObj; if that lookup throws, ControlObj
 * stays null. Dispose removes the item from its owner, disposes the container and releases the COM
 * control.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;

namespace ObroVik.ToolbarControls
{
	internal class EXControlItem : IDisposable
	{
		private bool disposed;
		private object control;
		private EXCommandBarItem owner;
		private MsoCommandBarShadow3 container;
		private Point offsetOfCommandBar;
		private Size size;
		private ICommandBarControl controlObj;

		internal object OBDELIXControl
		{
			get{return control;}
		}

		internal ICommandBarControl ControlObj
		{
			get{return controlObj;}
		}

		internal EXCommandBarItem Owner
		{
			get{return owner;}
		}

		internal MsoCommandBarShadow3 Container
		{
			get{return container;}
		}

		internal Point OffsetOfCommandBar
		{
			get{return offsetOfCommandBar;}
			set{offsetOfCommandBar = value;}
		}

		internal Size Size
		{
			get{return size;}
			set{size = value;}
		}
		internal bool Visible
		{
			get
			{
				// Read by reflection from the wrapped object; if the property is missing, is not a
				// bool or throws, the item counts as visible.
				bool bRetVal = true;
				try
				{
					bRetVal = (bool)control.GetType().InvokeMember("Visible", BindingFlags.Public | BindingFlags.Instance | BindingFlags.GetProperty, null, control, null);
				}
				catch
				{ 
					bRetVal = true;
				}
				return bRetVal;
			}
		}

		internal EXControlItem(EXCommandBarItem owner, object control)
		{
			this.disposed = false;

			this.owner = owner;
			this.control = control;

			// This read is outside the try, so an object without a readable ControlTag makes the
			// constructor throw.
			object controlTag = control.GetType().InvokeMember("ControlTag", BindingFlags.GetProperty , null, control, null);

			try 
			{
				ICommandBar commandBar = (ICommandBar) owner.CommandBar.GetType().InvokeMember("CommandBarObj", BindingFlags.GetProperty , null, Owner.CommandBar, null);
				// Only the tag and the final true argument narrow the search; the other criteria
				// are passed as Type.Missing.
				controlObj = commandBar.FindControl(Type.Missing, Type.Missing, controlTag, Type.Missing, true);
			}
			catch (Exception)
			{
			}
			
			offsetOfCommandBar = Point.Empty;
			size = Size.Empty;

			// Created last and given this item, after ControlObj, offset and size have been set.
			container = new MsoCommandBarShadow3(this);
		}

		~EXControlItem()
		{
			Dispose();
		}

		public void Dispose()
		{
			if (!disposed)
			{
				disposed = true;

				owner.Remove(this);
			
				if(container != null) container.Dispose();
				if(controlObj != null) Marshal.ReleaseComObject(controlObj);
				controlObj = null;

				owner = null;
				control = null;
			}
			GC.SuppressFinalize(this);
		}
	}
}
