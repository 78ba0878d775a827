/*
 * Places hosted .NET controls on the command bars of an Office host and keeps an EXCommandBarItem
 * for each bar, keyed by host window handle, command-bar window handle and bar name. One shared
 * manager is built by Initialize and reference-counted. CreateInstance adds or reuses a
 * placeholder button through CreateMSOControl, then CreateNETControl finds the bar's window and
 * registers the control under a bar item. The Outlook explorer and inspector handlers record the
 * active window handles, open the allowCreation gate, and dispose items and window hooks when
 * windows close. PowerPoint controls whose bar window is not found yet are queued and replayed by
 * AddPPTControls.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Text;
using System.Reflection;
using System.Collections;
using Accessibility;
namespace ObroVik.ToolbarControls
{
	internal class OBDELIXAdapterManager : CollectionBase, IDisposable
    {
		/// <summary>
		/// Lets Dispose run its cleanup only once, whether the finalizer or a caller gets there
		/// first.
		/// </summary>
		private bool disposed = false;
		/// <summary>
		/// Shared instance returned by Manager. Initialize creates it and Dispose clears it, so an
		/// Initialize call after disposal builds a fresh manager.
		/// </summary>
		private static OBDELIXAdapterManager manager = null;
		/// <summary>
		/// Result slot for the window-enumeration callbacks. CreateNETControl zeroes it, a callback
		/// stores the matching bar window and stops the enumeration, and the caller reads it
		/// afterwards.
		/// </summary>
		private IntPtr hwndCommandBar = IntPtr.Zero;
		private static string WM_DELETE_PROC_IN_HOOKS_CHAIN = "WM_DELETE_PROC_IN_HOOKS_CHAIN";
		/// <summary>
		/// Filled by each constructor through RegisterWindowMessage, which gives the same id for
		/// the same string within a session, so rebuilding the manager keeps the value stable.
		/// </summary>
		internal static uint msgDeletedProcInHooksChain = 0;
		private static string WM_WIN_PROC_IS_OBDELIX_WIN_PROC = "WM_WIN_PROC_IS_OBDELIX_WIN_PROC";
		internal static uint msgWinProcIsOBDELIXWinProc = 0;
		internal static int IsOBDELIXWinProc = 146; //0x92
		/// <summary>
		/// Passed to GetWindow to fetch a window's first child, which decides whether
		/// EnumThreadWindowsCallback also searches that window's children.
		/// </summary>
		private const uint GW_CHILD = 5;
		/// <summary>
		/// Compared with the Class of a command bar's parent in CreateInstance for hosts whose
		/// version starts with "12.".
		/// </summary>
		private const int olExplorerClass = 34;
		//---------------------------------------
		private string _commandBarName = string.Empty;
		private IntPtr activeWindow = IntPtr.Zero;
		/// <summary>
		/// Last explorer and inspector windows reported by the event handlers. They decide which
		/// bar item GetActiveInstance returns and which window subtree CreateNETControl searches.
		/// </summary>
		private IntPtr activeExplorer = IntPtr.Zero, activeInspector = IntPtr.Zero;
		/// <summary>
		/// Cached host Version. An empty value means not read yet; CreateMSOControl or the
		/// HostVersion getter fills it.
		/// </summary>
		private string hostVersion = string.Empty;
		private OBDELIXOfficeHostApp hostApp;
		private object addinModule;
		/// <summary>
		/// Reference count. Initialize increments it on every call, including the first, and
		/// DisposeControlAdapter decrements it, disposing the manager when it reaches zero.
		/// </summary>
		private int counter = 0;
		/// <summary>
		/// Set by NewInspector. InspectorActivate re-shows hidden bars only after this is true.
		/// </summary>
		private bool firstInspectorCreated = false;
		/// <summary>
		/// Queue of PowerPoint controls whose bar window could not be found when they were created.
		/// </summary>
		internal PPTControls pptControls = null;
		private CommandBarsEvents pptEvents = null;
		//---------------------------------------
		private Hooks hooks;
		internal WndProcHook wndProcHook;
		//---------------------------------------
		private bool allowCreation;
		/// <summary>
		/// Reentrancy flag. CreateNETControl returns false at once while another call is still
		/// running.
		/// </summary>
		internal bool adding = false;
        //---------------------------------------
		private OBDELIXAdapterManager(OBDELIXOfficeHostApp hostApp, object addinModule)
		{
			this.hostApp = hostApp;
			this.addinModule = addinModule;
			// Example: a Word host starts with creation allowed, while an Outlook host waits until
			// an explorer or inspector exists.
			this.allowCreation = (hostApp != OBDELIXOfficeHostApp.ohaOutlook);
			msgDeletedProcInHooksChain = Win32API.RegisterWindowMessage(WM_DELETE_PROC_IN_HOOKS_CHAIN);
			msgWinProcIsOBDELIXWinProc = Win32API.RegisterWindowMessage(WM_WIN_PROC_IS_OBDELIX_WIN_PROC);
			this.hooks = new Hooks(this);
			this.wndProcHook = new WndProcHook();
		}

		~OBDELIXAdapterManager()
		{
			// Runs the same cleanup as an explicit Dispose call. The disposed flag keeps a second
			// pass from repeating it.
			Dispose();
		}

		public void Dispose()
		{
			if(!this.disposed)
            {
				this.disposed = true;
				this.hooks.Dispose();
				Clear();
				// Dropping the static reference makes Manager return null until Initialize runs
				// again.
				OBDELIXAdapterManager.manager = null;
				if(this.wndProcHook != null)
					this.wndProcHook.Dispose();
            }
			GC.SuppressFinalize(this);
		}

		internal static void Initialize(OBDELIXOfficeHostApp hostApp, object addinModule)
		{
			// Only the first call constructs the manager. Later calls keep the original hostApp
			// and addinModule and just raise the count; three calls give counter 3.
			if(OBDELIXAdapterManager.manager == null)
				OBDELIXAdapterManager.manager = new OBDELIXAdapterManager(hostApp, addinModule);
			OBDELIXAdapterManager.manager.counter++;
		}

		internal static OBDELIXAdapterManager Manager
		{
			get{return OBDELIXAdapterManager.manager;}
		}

		/// <summary>
		/// Disposes every control item that wraps adapter.Owner in the bar items of
		/// adapter.Manager. If the owner's Control property holds a Control, it also releases one
		/// reference from the shared count.
		/// </summary>
		internal void DisposeControlAdapter(OBDELIXControlAdapter adapter)
		{
			if(adapter.Owner != null)
            {
				EXControlItem exControlItem = null;
				foreach(EXCommandBarItem item in adapter.Manager)
                {
					exControlItem = null;
					foreach(object obj in item)
                    {
						// The lookup runs inside the element loop and breaks on the first hit, so
						// an item with no elements is never searched and leaves exControlItem
						// null.
						if((exControlItem = item.IndexOf(adapter.Owner)) != null)
							break;
						obj.ToString();
                    }
					if(exControlItem != null)
						exControlItem.Dispose();
                }
				object instance = adapter.Owner.GetType().InvokeMember("Control", BindingFlags.GetProperty, null, adapter.Owner, null);
				if(instance is Control)
                {
					// The manager is disposed when the last counted adapter goes. With counter 2,
					// the second such call reaches 0 and runs Dispose.
					if(--this.counter == 0)
						Dispose();
                }
            }
		}

		internal EXCommandBarItem this[int index]
		{
			get{return (EXCommandBarItem) this.List[index];}
		}

		internal EXCommandBarItem Items(int index)
		{
			return this[index];
		}

        internal void Remove(object control)
        {
            // Checking membership first makes removing an absent or already removed item a no-op.
            if (this.List.IndexOf(control) != -1)
            {
                this.List.Remove(control);
            }
        }

		private void Clear()
		{
			// Always disposes the first element. The loop ends only if each item's Dispose takes
			// that item out of List, for example through Remove.
			while(this.List.Count > 0)
				this[0].Dispose();
		}

		/// <summary>
		/// The IndexOf overloads search linearly and return the first matching bar item, or null
		/// when none match. This one compares bar objects by reference.
		/// </summary>
		internal EXCommandBarItem IndexOf(object obdelixCommandBar)
		{
			foreach(EXCommandBarItem item in this)
				if(item.CommandBar == obdelixCommandBar)
					return item;
			return null;
		}

		/// <summary>
		/// Matches both the host window and the bar window. An item registered with a zero bar
		/// handle matches only a zero commandBarHWND.
		/// </summary>
		internal EXCommandBarItem IndexOf(IntPtr hostWindowHWND, IntPtr commandBarHWND)
		{
			foreach(EXCommandBarItem item in this)
				if(item.HostWindowHWND == hostWindowHWND && item.CommandBarHWND == commandBarHWND)
					return item;
			return null;
		}

		internal EXCommandBarItem IndexOf(string obdelixCommandBarName)
		{
			foreach(EXCommandBarItem item in this)
				if(item.CommandBarName == obdelixCommandBarName)
					return item;
			return null;
		}

		internal EXCommandBarItem IndexOf(IntPtr hostWindowHWND, string obdelixCommandBarName)
		{
			foreach(EXCommandBarItem item in this)
				if(item.HostWindowHWND == hostWindowHWND && item.CommandBarName == obdelixCommandBarName)
					return item;
			return null;
		}

		internal EXCommandBarItem IndexOf(IntPtr commandBarHWND)
		{
			foreach(EXCommandBarItem item in this)
				if(item.CommandBarHWND == commandBarHWND)
					return item;
			return null;
		}

		/// <summary>
		/// Returns the Control instance hosted for this control in the bar currently in use.
		/// Outlook picks the inspector or explorer handle by the bar's type name and matches it
		/// with the bar name. Word matches by the bar window found through accessibility. Other
		/// hosts match by the bar object. Any exception yields null.
		/// </summary>
		internal Control GetActiveInstance(object control)
		{
			try
			{
				if(this.hostApp == OBDELIXOfficeHostApp.ohaOutlook)
				{
					object cmdBar = GetCommandBar(control);
					string cmdBarName = cmdBar.GetType().InvokeMember("CommandBarName", BindingFlags.GetProperty, null, cmdBar, null) as string;
					EXCommandBarItem exItem = IndexOf((cmdBar.GetType().Name == "OBDELIXOlInspectorCommandBar" ? this.activeInspector : this.activeExplorer), cmdBarName);
					if(exItem != null)
					{
						EXControlItem controlItem = exItem.IndexOf(control);
						if(controlItem != null)
							return controlItem.Container.Instance;
					}
				}
				else
                {
					EXCommandBarItem exItem = null;
					// Word looks up by bar window handle. A zero handle leaves exItem null, so the
					// method returns null.
					if(this.hostApp == OBDELIXOfficeHostApp.ohaWord)
                    {
						IntPtr cbHandle = GetCommandBarHandle(control);
						if(cbHandle != IntPtr.Zero)
							exItem = IndexOf(cbHandle);
                    }
					else
						exItem = IndexOf(GetCommandBar(control));
					if(exItem != null)
                    {
						EXControlItem controlItem = exItem.IndexOf(control);
						if(controlItem != null)
							return controlItem.Container.Instance;
                    }
                }
				return null;
			}
			catch(Exception){}
			return null;
		}

		/// <summary>
		/// Creates or reuses the placeholder button for a control and attaches the .NET control to
		/// it. If the host version starts with "12.", only an Outlook bar whose parent Class equals
		/// olExplorerClass goes on; every other such case, and any failure reading the version,
		/// returns null.
		/// </summary>
		internal object CreateInstance(object control, OBDELIXControlAdapter adapter)
		{
			try
			{
				try
				{
					object host = this.addinModule.GetType().InvokeMember("HostApplication",BindingFlags.GetProperty, null, this.addinModule, null);
					if(host != null)
                    {
						string ver = (string) host.GetType().InvokeMember("Version", BindingFlags.GetProperty, null, host, null);
						// Example: "12.0.4518" goes through the Outlook explorer check, while
						// "11.0" or an empty version goes straight to creation.
						if(ver != null && ver != string.Empty && ver.StartsWith("12."))
						{
							if(this.HostApp == OBDELIXOfficeHostApp.ohaOutlook)
							{
								object cmdBar = GetCommandBar(control);
								ICommandBar commandBarObj = (ICommandBar) cmdBar.GetType().InvokeMember("CommandBarObj", BindingFlags.GetProperty, null, cmdBar, null);
								if(commandBarObj != null)
								{
									int parentClass = (int) commandBarObj.Parent.GetType().InvokeMember("Class", BindingFlags.GetProperty, null, commandBarObj.Parent, null);
									if(parentClass != olExplorerClass)
										return null;
								}
								else
									return null;
							}
							else
								return null;
						}
                    }
				}
				catch
				{
					return null;
				}
				
				ICommandBarControl controlInstance = CreateMSOControl(control);
				if(controlInstance != null)
				{
					// While the Outlook gate is closed, the current Explorers and Inspectors
					// counts decide whether creation may go ahead.
					if (this.HostApp == OBDELIXOfficeHostApp.ohaOutlook && !this.allowCreation)
					{
						object explorers = null;
						object inspectors = null;
						try
						{
							object application = this.addinModule.GetType().InvokeMember("HostApplication",BindingFlags.GetProperty, null, this.addinModule, null);
							explorers = application.GetType().InvokeMember("Explorers", BindingFlags.GetProperty, null, application, null);
							inspectors = application.GetType().InvokeMember("Inspectors", BindingFlags.GetProperty, null, application, null);
						}
						catch(Exception){}
						if(explorers != null)
						{
							try
							{
								int	count = Convert.ToInt32(explorers.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, explorers, null));
								// The explorer count sets the gate either way, and a non-empty
								// Inspectors collection then forces it open. Example: 0 explorers
								// and 1 inspector leave it open.
								this.allowCreation = count > 0;
							}
							finally
							{
								Marshal.ReleaseComObject(explorers);
							}						
						}
						if(inspectors != null && Convert.ToInt32(inspectors.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, inspectors, null)) > 0)
							this.allowCreation = true;
					}
					// The bool result is ignored. The button is returned even when no control item
					// was registered.
					CreateNETControl(control, controlInstance);
				}
				return controlInstance;
			}
			catch(Exception)
			{
				return null;
			}
		}

        internal void NewExplorer(object dispObj, object control)
        {
            // Only opens the creation gate; the window is recorded later by ExplorerActivate.
            this.allowCreation = true;
        }

        /// <summary>
        /// Records the explorer's window through IOleWindow as activeExplorer, opens the gate, and
        /// hooks that window. Objects that don't expose IOleWindow are ignored.
        /// </summary>
        internal void ExplorerActivate(object dispObj, object control)
        {
            if (dispObj == null)
            {
                return;
            }
            if (dispObj is IOleWindow)
            {
                IOleWindow Window = dispObj as IOleWindow;
                Window.GetWindow(out this.activeExplorer);
				if (this.activeExplorer != IntPtr.Zero)
				{
					this.allowCreation = true;
					// The hooks lookup keeps a window that already has a hook from getting a
					// second one when it is activated again.
					if (this.hooks.IndexOf(this.activeExplorer) == null)
						new HostWindowHook(this.activeExplorer, this.hooks);
				}
            }
        }

        /// <summary>
        /// When an explorer closes, hides and disposes every bar item on its window, then disposes
        /// that window's hook.
        /// </summary>
        internal void ExplorerClose(object dispObj, object control)
        {
            if (dispObj == null)
            {
                return;
            }
            if (this.Count == 0)
            {
                return;
            }
            if (dispObj is IOleWindow)
            {
                IOleWindow Window = dispObj as IOleWindow;
                IntPtr windowHwnd = new IntPtr();
                Window.GetWindow(out windowHwnd);
                if (windowHwnd != IntPtr.Zero)
                {
                    // Walks from the end, so an item's Dispose that shrinks the list does not
                    // shift the indexes still to be visited.
                    int count = this.Count - 1;
                    while (count >= 0)
                    {
                        if (this[count].HostWindowHWND == windowHwnd)
                        {
                            this[count].HideBeforeDispose();
                            this[count].Dispose();
                        }
                        count--;
                    }
					HostWindowHook prevExHook = (HostWindowHook) this.hooks.IndexOf(windowHwnd);
					if(prevExHook != null)
						prevExHook.Dispose();
                }
            }
        }

        /// <summary>
        /// Opens the gate and marks that an inspector has existed. An inspector exposing IOleWindow
        /// becomes activeInspector. For any other object, every WordMail item is hidden instead.
        /// </summary>
        internal void NewInspector(object dispObj, object control)
        {
            this.allowCreation = true;
            this.firstInspectorCreated = true;
            if (dispObj == null)
            {
                return;
            }
            if (dispObj is IOleWindow)
            {
                IOleWindow Window = dispObj as IOleWindow;
                Window.GetWindow(out this.activeInspector);
                return;
            }
            if (this.Count == 0)
            {
                return;
            }
            foreach (EXCommandBarItem item in this)
            {
                if (item.IsWordMail)
                {
                    item.Hide(false);
                }
            }
        }

        /// <summary>
        /// With IOleWindow, re-shows hidden items on the activated inspector window, but only after
        /// NewInspector has run. Otherwise the foreground window decides which WordMail items are
        /// shown and which are hidden.
        /// </summary>
        internal void InspectorActivate(object dispObj, object control)
        {
            if (dispObj == null)
            {
                return;
            }
            if (dispObj is IOleWindow)
            {
                IOleWindow Window = dispObj as IOleWindow;
                Window.GetWindow(out this.activeInspector);
                if (this.activeInspector != IntPtr.Zero)
                {
                    foreach (EXCommandBarItem item in this)
                    {
                        if (item.HostWindowHWND == this.activeInspector)
                        {
							if(item.Hook.Hidden && this.firstInspectorCreated)
							{
								item.Hook.Hidden = false;
								item.Show();
							}							
                        }
                    }
                }
            }
			else
			{
				IntPtr foregroundWindow = Win32API.GetForegroundWindow();
				foreach(EXCommandBarItem item in this)
				{
					if(item.IsWordMail)
					{
						// An item counts as active if the foreground window is its host, a child
						// of its host, or is found by the item's own lookup. That window then
						// becomes activeInspector.
						if(item.HostWindowHWND == foregroundWindow ||
							Win32API.IsChild(item.HostWindowHWND, foregroundWindow) ||
							item.IndexOf(foregroundWindow) != null)
						{
							this.activeInspector = foregroundWindow;
							item.Show();
						}
						else
						{
							item.Hide(false);
						}
					}
				}
            }
        }

        /// <summary>
        /// Closes the bar items of an inspector like ExplorerClose does. It also remembers whether
        /// any closed item asked for focus, and if so, when no window is active, activates the
        /// application's ActiveWindow.
        /// </summary>
        internal void InspectorClose(object dispObj, object control)
        {
            if (dispObj == null)
            {
                return;
            }
            if (this.Count == 0)
            {
                return;
            }
            if (dispObj is IOleWindow)
            {
                IOleWindow Window = dispObj as IOleWindow;
                IntPtr windowHwnd = new IntPtr();
                Window.GetWindow(out windowHwnd);
                if (windowHwnd != IntPtr.Zero)
                {
					bool needSetFocus = false;
                    int count = this.Count - 1;
                    while (count >= 0)
                    {
                        if (this[count].HostWindowHWND == windowHwnd)
                        {
							// One item needing focus is enough; later items cannot clear the flag.
							if(!needSetFocus) needSetFocus = this[count].NeedSetFocus;
                            this[count].HideBeforeDispose();
                            this[count].Dispose();
                        }
                        count--;
                    }
					HostWindowHook editHook = (HostWindowHook) this.hooks.IndexOf(windowHwnd);
					if(editHook != null)
						editHook.Dispose();
					if(needSetFocus)
                    {
						IntPtr activeWindow = Win32API.GetActiveWindow();
						if(activeWindow == IntPtr.Zero)
                        {
							IntPtr outlookWinHandle = GetOutlookActiveWindow(dispObj);
							if(outlookWinHandle != IntPtr.Zero)
                            {
								Win32API.SetActiveWindow(outlookWinHandle);
							}
                        }
                    }
                }
            }
            else
            {
                // Without a window handle, WordMail items whose host window is no longer visible
                // are treated as closed.
                for (int count = this.Count - 1; count >= 0; count--)
                {
                    if (!Win32API.IsWindowVisible(this[count].HostWindowHWND) && this[count].IsWordMail)
                    {
                        // The host handle is read before Dispose so that the window's hook can
                        // still be looked up afterwards.
                        IntPtr hostWindowHWND = this[count].HostWindowHWND;
                        this[count].Hide(false);
                        this[count].Dispose();
						HostWindowHook editHook = (HostWindowHook) this.hooks.IndexOf(hostWindowHWND);
						if(editHook != null)
							editHook.Dispose();
                    }
                }
            }
        }

		/// <summary>
		/// Returns the command-bar button for a control. An existing button with the control's tag
		/// is reused. Otherwise a disabled button is added and sized to fit the .NET control, and
		/// the bar is protected. Any failure while adding returns null.
		/// </summary>
		private ICommandBarControl CreateMSOControl(object control)
		{
			bool visible = true;
			try
			{
				visible = (bool) control.GetType().InvokeMember("Visible",
					BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty,
					null, control, null);
			}
			catch
			{
				// A control without a readable Visible property is treated as visible.
				visible = true;
			}
			ICommandBarControl controlInstance = null;
			object cmdBar = GetCommandBar(control);
			ICommandBar commandBarObj = (ICommandBar) cmdBar.GetType().InvokeMember("CommandBarObj", BindingFlags.GetProperty, null, cmdBar, null);
			string tag = (string) control.GetType().InvokeMember("ControlTag", BindingFlags.GetProperty, null, control, null);
			object temporary = control.GetType().InvokeMember("Temporary", BindingFlags.GetProperty, null, control, null);
			object parameter = control.GetType().InvokeMember("Parameter", BindingFlags.GetProperty, null, control, null);
			bool beginGroup = (bool) control.GetType().InvokeMember("BeginGroup", BindingFlags.GetProperty, null, control, null);
			Control cntl = (Control)control.GetType().InvokeMember("Control", BindingFlags.GetProperty, null, control, null);
			// The recursive FindControl by tag makes repeated calls for the same control reuse one
			// button instead of adding duplicates.
			controlInstance = commandBarObj.FindControl(MsoControlType.msoControlButton, null, tag, Type.Missing, true);
			if(controlInstance == null)
			{
				try
				{
					controlInstance = commandBarObj.Controls.Add(MsoControlType.msoControlButton, Type.Missing, parameter, Type.Missing, temporary);
					controlInstance.Tag = tag;
					controlInstance.BeginGroup = beginGroup;
					controlInstance.Visible = visible;
					controlInstance.Enabled = false;
					// On side-docked bars the control is shown rotated, so its width drives the
					// button height. Example: a 120x22 control raises the height to at least 120
					// and the width to at least 22.
					if (commandBarObj.Position == msoBarPosition.msoBarLeft || commandBarObj.Position == msoBarPosition.msoBarRight)
                    {
						int height = controlInstance.Height;
						int width = controlInstance.Width;
						if (height < cntl.Width)
                        {
							controlInstance.Height = cntl.Width;
                        }
						if (width < cntl.Height)
                        {
							controlInstance.Width = cntl.Height;
                        }
                    }
                    else
                    {
						if (controlInstance.Height < cntl.Height)
                        {
							controlInstance.Height = cntl.Height;
                        }
						if (controlInstance.Width < cntl.Width)
                        {
							controlInstance.Width = cntl.Width;
                        }
                    }
					bool needCommandBarRestore = false;
                    if(this.hostApp == OBDELIXOfficeHostApp.ohaOutlook)
                    {
						string appName = 
							(string) controlInstance.Application.GetType().InvokeMember("Name", BindingFlags.GetProperty, null, controlInstance.Application, null);
						// needCommandBarRestore is true only when the Application name does not
						// contain "OUTLOOK", case-insensitively.
						needCommandBarRestore = appName.ToUpper().IndexOf("OUTLOOK") == -1;
                    }
					// When needCommandBarRestore is true, msoBarNoChangeVisible is added;
					// otherwise the OR repeats msoBarNoCustomize and adds no flag.
					msoBarProtection protection = msoBarProtection.msoBarNoChangeDock |
						msoBarProtection.msoBarNoResize | msoBarProtection.msoBarNoCustomize |
						(needCommandBarRestore ? msoBarProtection.msoBarNoChangeVisible : msoBarProtection.msoBarNoCustomize);
					if(commandBarObj.Protection != protection)
						commandBarObj.Protection = protection;
				}
				catch
				{
					return null;
				}
			}
			// Caches the host version once from the button's Application, except under PowerPoint.
			if(controlInstance != null && this.hostVersion == string.Empty && this.hostApp != OBDELIXOfficeHostApp.ohaPowerPoint)
            {
				try
				{
					this.hostVersion = (string) controlInstance.Application.GetType().InvokeMember("Version", BindingFlags.GetProperty, null, controlInstance.Application, null);
				}
				catch{}
			}
			return controlInstance;
		}

		/// <summary>
		/// Enumeration callback that finds a bar window whose class is MSOCOMMANDBAR,
		/// case-insensitively, and whose title equals _commandBarName. With lParam 1 it accepts
		/// only an invisible bar not already registered. Windows that don't match but have children
		/// are searched with EnumChildWindows. Returning false stops the enumeration once
		/// hwndCommandBar is set.
		/// </summary>
		private bool EnumThreadWindowsCallback(IntPtr hwnd, int lParam)
		{
			StringBuilder sbClassName = new StringBuilder(260);
			StringBuilder sbWndTitle = new StringBuilder(260);
			Win32API.GetClassName(hwnd, sbClassName, 260);
			Win32API.GetWindowText(hwnd, sbWndTitle, 260);
			if(sbClassName.ToString().ToUpper() == "MSOCOMMANDBAR" && sbWndTitle.ToString() == this._commandBarName)
			{
				if(lParam == 1)
                {
					if(!Win32API.IsWindowVisible(hwnd) && this.IndexOf(hwnd) == null)
                    {
						this.hwndCommandBar = hwnd;
						// Returning false ends EnumThreadWindows right after the first accepted
						// bar.
						return false;
					}
				}
				else
				{
					this.hwndCommandBar = hwnd;
					return false;
				}
			}
			else
			{
				IntPtr childHandle = Win32API.GetWindow(hwnd, GW_CHILD);
				if(childHandle != IntPtr.Zero)
				{
					Win32API.EnumChildWindowsDelegate childWindowsDelegate = new Win32API.EnumChildWindowsDelegate(EnumChildWindowsCallback);
					Win32API.EnumChildWindows(hwnd, childWindowsDelegate, lParam);
					if(this.hwndCommandBar != IntPtr.Zero)
						return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Same matching as EnumThreadWindowsCallback without further recursion; EnumChildWindows
		/// already visits every descendant.
		/// </summary>
		private bool EnumChildWindowsCallback(IntPtr hwnd, int lParam)
		{
			StringBuilder sbClassName = new StringBuilder(260);
			StringBuilder sbWndTitle = new StringBuilder(260);
			Win32API.GetClassName(hwnd, sbClassName, 260);
			Win32API.GetWindowText(hwnd, sbWndTitle, 260);
			if(sbClassName.ToString().ToUpper() == "MSOCOMMANDBAR" && sbWndTitle.ToString() == this._commandBarName)
			{
				if(lParam == 1)
				{
					if(!Win32API.IsWindowVisible(hwnd) && this.IndexOf(hwnd) == null)
					{
						this.hwndCommandBar = hwnd;
						return false;
					}
				}
				else
				{
					this.hwndCommandBar = hwnd;
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Replays CreateNETControl for each queued PowerPoint control, then disposes and nulls the
		/// queue and the event connection. Both must be non-null when it is called.
		/// </summary>
		internal void AddPPTControls()
		{
			for(int i = 0, count = this.pptControls.Count; i < count; i++)
				CreateNETControl(this.pptControls[i].control, this.pptControls[i].msoControl);
			this.pptControls.Dispose();
			this.pptControls = null;
			this.pptEvents.Dispose();
			this.pptEvents = null;
		}

		/// <summary>
		/// Finds the window of the control's command bar and registers the control under a bar
		/// item. It returns true only when a new control item was added; exceptions give false, and
		/// the adding flag is always reset.
		/// </summary>
		private bool CreateNETControl(object control, ICommandBarControl msoControl)
		{
			if(this.adding)
				return false;
			try
			{
				this.adding = true;
				IntPtr cmdBarHandle = new IntPtr();
				// The parent bar is asked for its window through accessibility first. The
				// window-enumeration fallbacks below run only when this yields zero.
				Win32API.WindowFromAccessibleObject((IAccessible) msoControl.Parent, ref cmdBarHandle);
				if(cmdBarHandle == IntPtr.Zero)
				{
					if(!msoControl.Parent.Visible)
					{
						this.hwndCommandBar = IntPtr.Zero;
						this._commandBarName = msoControl.Parent.Name;
						uint threadId = Win32API.GetCurrentThreadId();
						Win32API.EnumThreadWindowsDelegate windowsDelegate = new Win32API.EnumThreadWindowsDelegate(EnumThreadWindowsCallback);
						Win32API.EnumThreadWindows(threadId, windowsDelegate, 0);
						cmdBarHandle = this.hwndCommandBar;
					}
					else
					{
						object cmdBar = GetCommandBar(control);
						if(this.hostApp == OBDELIXOfficeHostApp.ohaPowerPoint)
						{
							this.hwndCommandBar = IntPtr.Zero;
							this._commandBarName = msoControl.Parent.Name;
							uint threadId = Win32API.GetCurrentThreadId();
							Win32API.EnumThreadWindowsDelegate windowsDelegate = new Win32API.EnumThreadWindowsDelegate(EnumThreadWindowsCallback);
							Win32API.EnumThreadWindows(threadId, windowsDelegate, 0);
							if (this.hwndCommandBar == IntPtr.Zero)
							{
								// The bar window doesn't exist yet, so the control is queued and
								// the application's CommandBars are connected once for
								// AddPPTControls to retry later.
								if (this.pptControls == null)
									this.pptControls = new PPTControls();
								this.pptControls.Add(this._commandBarName, control, msoControl);
								
								if(this.pptEvents == null)
								{
									object applicationObject = this.addinModule.GetType().InvokeMember("HostApplication",BindingFlags.GetProperty, null, this.addinModule, null);
									object commandBars = applicationObject.GetType().InvokeMember("CommandBars", BindingFlags.GetProperty, null, applicationObject, null);
									if(commandBars != null)
									{
										try
										{
											this.pptEvents = new CommandBarsEvents(this);
											this.pptEvents.ConnectTo(commandBars);
										}
										finally
										{
											Marshal.ReleaseComObject(commandBars);
										}

									}
								}
							}
							else
								cmdBarHandle = this.hwndCommandBar;
						}
						else
						{
							if(cmdBar.GetType().Name != "OBDELIXOlInspectorCommandBar")
							{
								this.hwndCommandBar = IntPtr.Zero;
								this._commandBarName = msoControl.Parent.Name;
								Win32API.EnumChildWindowsDelegate childWindowsDelegate = new Win32API.EnumChildWindowsDelegate(EnumChildWindowsCallback);
								// Explorer bars are searched with lParam 1, so only an invisible
								// bar not yet registered is accepted.
								Win32API.EnumChildWindows(this.activeExplorer, childWindowsDelegate, 1);
								cmdBarHandle = this.hwndCommandBar;
								// If no window is found, the control is still registered under an
								// item keyed by activeExplorer with a zero bar handle.
								if(this.hwndCommandBar == IntPtr.Zero)
								{
									EXCommandBarItem cbItem = IndexOf(this.activeExplorer, msoControl.Parent.Name);
									if(cbItem == null)
										cbItem = AddCommandBarItem(cmdBar, this.activeExplorer, IntPtr.Zero);
											
									if(this.allowCreation && cbItem.IndexOf(control) == null)
									{
										cbItem.AddControlItem(control);
										return true;
									}
								}
							}
							else if(cmdBar.GetType().Name == "OBDELIXOlInspectorCommandBar")
							{
								this.hwndCommandBar = IntPtr.Zero;
								this._commandBarName = msoControl.Parent.Name;
								Win32API.EnumChildWindowsDelegate childWindowsDelegate = new Win32API.EnumChildWindowsDelegate(EnumChildWindowsCallback);
								Win32API.EnumChildWindows(this.activeInspector, childWindowsDelegate, 0);
								cmdBarHandle = this.hwndCommandBar;
							}
							else
								return false;
						}
					}					
				}
				// Registration needs both the bar window and its top-level window. The gate must
				// be open, and a control already present in the item is not added twice.
				IntPtr appHandle = GetAppHandle(cmdBarHandle);
				if(cmdBarHandle != IntPtr.Zero && appHandle != IntPtr.Zero)
				{
					object cmdBar = GetCommandBar(control);
					if(cmdBar != null && this.allowCreation)
					{
						EXCommandBarItem cbItem = GetCommandBarItem(msoControl.Parent.Name, appHandle, cmdBarHandle);
						if(cbItem == null)
							cbItem = AddCommandBarItem(cmdBar, appHandle, cmdBarHandle);
						if(cbItem.IndexOf(control) == null)
						{
							cbItem.AddControlItem(control);
							return true;
						}
					}
				}
			}
			catch(Exception){}
			finally
			{
				this.adding = false;
			}
			return false;
		}

		/// <summary>
		/// Returns the window of dispObj.Application.ActiveWindow through IOleWindow, or zero on
		/// null input, a non-IOleWindow window or any failure. The finally blocks release the COM
		/// objects even on the early return.
		/// </summary>
		private IntPtr GetOutlookActiveWindow(object dispObj)
        {
			try
            {
				if(dispObj == null)
					return IntPtr.Zero;
				object applicationObject = 
					dispObj.GetType().InvokeMember("Application", BindingFlags.GetProperty, null, dispObj, null);
				if(applicationObject != null)
                {
					try
                    {
						object dispActiveWindow = 
							applicationObject.GetType().InvokeMember("ActiveWindow", BindingFlags.GetProperty, null, applicationObject, null);
						if(dispActiveWindow != null)
                        {
							try
                            {
								if(dispActiveWindow is IOleWindow)
                                {
									IOleWindow inspParentWindow = dispActiveWindow as IOleWindow;
									IntPtr windowHwnd = new IntPtr();
									inspParentWindow.GetWindow(out windowHwnd);
									return windowHwnd;
								}
                            }
                            finally
                            {
								Marshal.ReleaseComObject(dispActiveWindow);
                            }
						}
                    }
                    finally
                    {
						Marshal.ReleaseComObject(applicationObject);
                    }
				}
				return IntPtr.Zero;
            }
			catch
            {
				return IntPtr.Zero;
            }
        }

		/// <summary>
		/// A control's command bar is the Owner of the collection holding the control, both read by
		/// reflection.
		/// </summary>
		private object GetCommandBar(object control)
		{
			object collection = control.GetType().InvokeMember("Collection", BindingFlags.GetProperty, null, control, null);
			return collection.GetType().InvokeMember("Owner", BindingFlags.GetProperty, null, collection, null);
		}

		private IntPtr GetCommandBarHandle(object control)
        {
			IntPtr cmdBarHandle = new IntPtr();
			object cmdBar = GetCommandBar(control);
			object commandBarObj = cmdBar.GetType().InvokeMember("CommandBarObj", BindingFlags.GetProperty, null, cmdBar, null);
			// Asks accessibility for the window behind the bar object. If none is found, the
			// handle stays zero.
			Win32API.WindowFromAccessibleObject((IAccessible) commandBarObj, ref cmdBarHandle);
			return cmdBarHandle;
		}

		/// <summary>
		/// Climbs the parent chain to the top-level window. Example: bar → dock → frame, where the
		/// frame has no parent, returns the frame. A bar with no parent returns zero.
		/// </summary>
		private IntPtr GetAppHandle(IntPtr cmdBarHandle)
		{
			if(cmdBarHandle == IntPtr.Zero)
				return IntPtr.Zero;
			IntPtr hwnd = Win32API.GetParent(cmdBarHandle);
			while(hwnd != IntPtr.Zero)
			{
				IntPtr ownerHandle = Win32API.GetParent(hwnd);
				if(ownerHandle == IntPtr.Zero)
					return hwnd;
				hwnd = Win32API.GetParent(hwnd);
			}
			return IntPtr.Zero;
		}

		private EXCommandBarItem GetCommandBarItem(string commandBarName, IntPtr hostWindowHWND, IntPtr commandBarHWND)
		{
			foreach(EXCommandBarItem item in this)
				if(item.CommandBarName == commandBarName && 
					item.HostWindowHWND == hostWindowHWND &&
					item.CommandBarHWND == commandBarHWND)
					return item;
			return null;
		}

		/// <summary>
		/// Creates a bar item, appends it, and hooks its host window unless that window already has
		/// a hook.
		/// </summary>
		private EXCommandBarItem AddCommandBarItem(object cmdBar, IntPtr hostWindowHWND, IntPtr commandBarHWND)
		{
			EXCommandBarItem cbItem = new EXCommandBarItem(this, cmdBar, hostWindowHWND, commandBarHWND);
			int itemPosition = List.Add(cbItem);
			if(itemPosition >= 0)
			{
				if(this.hooks.IndexOf(hostWindowHWND) == null)
					new HostWindowHook(hostWindowHWND, this.hooks);
				return cbItem;
			}
			return null;
		}

		/// <summary>
		/// Reads the host version lazily from HostApplication. It stays empty while reading fails
		/// and is retried on the next access.
		/// </summary>
		internal string HostVersion
		{
			get
			{
				if(this.hostVersion == string.Empty && this.addinModule != null)
				{
					object host = addinModule.GetType().InvokeMember("HostApplication",BindingFlags.GetProperty, null, this.addinModule, null);
					if(host != null)
                    {
                        try
                        {
							this.hostVersion = (string) host.GetType().InvokeMember("Version", BindingFlags.GetProperty, null, host, null);
						}
						catch{}
					}
				}
				return this.hostVersion;
			}
		}

		internal OBDELIXOfficeHostApp HostApp
		{
			get{return this.hostApp;}
		}

		internal object AddInModule
		{
			get{return this.addinModule;}
		}
        //-----------------------------------------------------------------
        internal class PPTControls : CollectionBase, IDisposable
        {
            /// <summary>
            /// Lets Dispose clean up once, whether the finalizer or a caller gets there first.
            /// </summary>
            private bool disposed = false;

            internal PPTControls()
            {
            }

            ~PPTControls()
            {
                Dispose();
            }

            /// <summary>
            /// Disposes the queued entries from last to first, then empties the list.
            /// </summary>
            public void Dispose()
            {
                if(!this.disposed)
				{
                    this.disposed = true;
                    for(int i = this.Count - 1; i >= 0; i--)
                        this[i].Dispose();
					this.Clear();
				}
                GC.SuppressFinalize(this);
            }

            internal PPTControl this[int index]
            {
                get{return (PPTControl) this.List[index];}
            }

            /// <summary>
            /// Appends an entry without checking for duplicates, so the same control queued twice
            /// is replayed twice.
            /// </summary>
            internal void Add(string commandBarName, object control, ICommandBarControl msoControl)
            {
                this.List.Add(new PPTControl(commandBarName, control, msoControl));
            }

            /// <summary>
            /// Holds one queued control, its button and its bar name until AddPPTControls retries
            /// it.
            /// </summary>
            internal class PPTControl : IDisposable
            {
                internal string commandBarName;
                internal object control;
                internal ICommandBarControl msoControl;

                internal PPTControl(string commandBarName, object control, ICommandBarControl msoControl)
                {
                    this.commandBarName = commandBarName;
                    this.control = control;
                    this.msoControl = msoControl;
                }

                /// <summary>
                /// Only drops the references; the button object is not released here.
                /// </summary>
                public void Dispose()
                {
                    this.commandBarName = string.Empty;
                    this.control = null;
                    this.msoControl = null;
                }
            }
        }
	}
}
