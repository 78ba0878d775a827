/*
 * Subclasses native windows by replacing their window procedure, and keeps the live hooks in a
 * collection tied to the adapter manager. On ConnectTo, each CustomHook saves the previous
 * procedure and installs its own WndProc, which handles messages and passes them on through
 * CallOldWindowProc. Disconnect puts the previous procedure back. If another procedure has since
 * been installed over this one, Disconnect instead sends that procedure a private message asking
 * the chain to unlink this hook. HostWindowHook reacts to host activation, close and destroy, and
 * CustomizeDialogHook disables the container windows while a command bar dialog is open.
 * WndProcHook installs a thread-wide WH_CALLWNDPROC hook and raises an event for each message.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace ObroVik.ToolbarControls
{
	internal class Hooks  : CollectionBase, IDisposable
	{
		private bool disposed;
		private OBDELIXAdapterManager manager;

		internal Hooks(OBDELIXAdapterManager manager)
		{
			disposed = false;
			this.manager = manager;
		}

		~Hooks()
		{	
			Dispose();
		}

		public void Dispose()
		{
			if (!disposed)
			{
				disposed = true;
				Clear();
			}
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Adding a hook already in the list is ignored, so the CustomHook constructor's
		/// self-registration stays single.
		/// </summary>
		internal void Add(CustomHook item)
		{
			if (List.IndexOf(item) == -1)
				List.Add(item);
		}

		/// <summary>
		/// Returns the first hook for the handle that is still connected; a hook whose saved
		/// procedure is zero is skipped.
		/// </summary>
		internal CustomHook IndexOf(IntPtr WindowHandle)
		{
			foreach (CustomHook item in this)
			{
				if (item.WindowHandle == WindowHandle && item.windowDefProc != IntPtr.Zero)
					return item;
			}
			return null;
		}

		internal CustomHook this[int index]
		{
			get
			{
				return (CustomHook) List[index];
			}
		}
		
		internal CustomHook Items(int index)
		{
			return this[index];
		}
		
		internal void Remove(CustomHook hook)
		{
			if (List.IndexOf(hook) != -1)
				List.Remove(hook);
		}

		/// <summary>
		/// Disposes the hook, and the hook's Dispose takes it out of this list.
		/// </summary>
		internal void Remove(IntPtr WindowHandle)
		{
			CustomHook hook = IndexOf(WindowHandle);
			if (hook != null)
				hook.Dispose();
		}

		/// <summary>
		/// Each Dispose removes the hook from the list, so the loop keeps disposing element zero
		/// until the list is empty; this restores every window procedure, which a plain list clear
		/// would not do.
		/// </summary>
		internal new void Clear()
		{
			while (this.List.Count > 0)
				this[0].Dispose();
		}

		internal OBDELIXAdapterManager Owner
		{
			get{return manager;}
		}
	}

	internal abstract class CustomHook : IDisposable
	{
		private Hooks owner;
		/// <summary>
		/// Chooses the W or ANSI variant of Get/SetWindowLong for every read and write of the
		/// procedure; it is fixed at ConnectTo.
		/// </summary>
		private bool isWindowUnicode;

		private IntPtr windowHWND;
		private IntPtr newWindowProc;
		/// <summary>
		/// Procedure this hook forwards to; zero means not connected. MakeAccordanceOldWinProc can
		/// replace it when a hook below this one leaves the chain.
		/// </summary>
		internal IntPtr windowDefProc;
		/// <summary>
		/// Held in a field so the garbage collector cannot collect the delegate while native code
		/// still calls it.
		/// </summary>
		private Win32API.WindowsProc newWindowWndProc;

		/// <summary>
		/// Procedures already confirmed by the identification message to be hooks of this kind, so
		/// each one is asked only once.
		/// </summary>
		private ArrayList procList;
		/// <summary>
		/// Set while this hook is asking another procedure, so the question coming back down
		/// through this hook is answered with zero.
		/// </summary>
		private bool isAsked;

		internal CustomHook(IntPtr windowHandle, Hooks owner)
		{
			this.owner = owner;

			procList = new ArrayList();
			isWindowUnicode = false;

			windowHWND = IntPtr.Zero;
			newWindowProc = IntPtr.Zero;
			windowDefProc = IntPtr.Zero;
			newWindowWndProc = null;

			ConnectTo(windowHandle);
			Owner.Add(this);
		}

		~CustomHook()
		{	
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Only the explicit path unhooks the window and leaves the owner list; the finalizer
		/// passes false, so it does nothing here.
		/// </summary>
		internal virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				Disconnect();
				procList.Clear();
				if (Owner != null)
					Owner.Remove(this);
				owner = null;
			}
		}


		/// <summary>
		/// Calls Disconnect first, so reconnecting to another window restores the old one before
		/// the new one is subclassed. The procedure read back after SetWindowLong is kept as
		/// newWindowProc, the value later compared to see whether this hook is still on top; if the
		/// first read gives zero, nothing is installed.
		/// </summary>
		internal virtual void ConnectTo(IntPtr windowHandle)
		{
			Disconnect();
			windowHWND = windowHandle;
			isWindowUnicode = Win32API.IsWindowUnicode(windowHWND);

			if (isWindowUnicode)
			{
				windowDefProc = (IntPtr) Win32API.GetWindowLongW(WindowHandle, Win32API.GWL_WNDPROC); 
				if (windowDefProc != IntPtr.Zero)
				{
					newWindowWndProc = new Win32API.WindowsProc(WndProc);
					Win32API.SetWindowLongW(WindowHandle, Win32API.GWL_WNDPROC, newWindowWndProc); 
					newWindowProc = (IntPtr) Win32API.GetWindowLongW(WindowHandle, Win32API.GWL_WNDPROC);
				}
			}
			else
			{
				windowDefProc = (IntPtr) Win32API.GetWindowLong(WindowHandle, Win32API.GWL_WNDPROC); 
				if (windowDefProc != IntPtr.Zero)
				{
					newWindowWndProc = new Win32API.WindowsProc(WndProc);
					Win32API.SetWindowLong(WindowHandle, Win32API.GWL_WNDPROC, newWindowWndProc); 
					newWindowProc = (IntPtr) Win32API.GetWindowLong(WindowHandle, Win32API.GWL_WNDPROC);
				}
			}
		}

		protected virtual void Disconnect()
		{
			if (windowDefProc != IntPtr.Zero && newWindowWndProc != null)
			{
				int hook = 0;
				if (isWindowUnicode)
				{
					hook = Win32API.GetWindowLongW(WindowHandle, Win32API.GWL_WNDPROC); 
				}
				else
				{
					hook = Win32API.GetWindowLong(WindowHandle, Win32API.GWL_WNDPROC); 
				}

				// This hook is still the window's current procedure, so the saved one can simply
				// be written back.
				if (hook == (int) newWindowProc)
				{
					if (isWindowUnicode)
					{
						Win32API.SetWindowLongW(WindowHandle, Win32API.GWL_WNDPROC, (int)windowDefProc); 
					}
					else
					{
						Win32API.SetWindowLong(WindowHandle, Win32API.GWL_WNDPROC, (int)windowDefProc); 
					}
				}
				else
				{
					// Another procedure sits above this hook. It is sent
					// msgDeletedProcInHooksChain with this hook's procedure and its saved
					// predecessor, and the message travels down the chain; if the call returns
					// zero, no hook relinked, and the saved procedure is set directly.
					if (Win32API.CallWindowProc(
						(IntPtr) hook, 
						WindowHandle,
						OBDELIXAdapterManager.msgDeletedProcInHooksChain,
						newWindowProc, windowDefProc) == 0)
					{
						if (isWindowUnicode)
						{
							Win32API.SetWindowLongW(WindowHandle, Win32API.GWL_WNDPROC, (int)windowDefProc); 
						}
						else
						{
							Win32API.SetWindowLong(WindowHandle, Win32API.GWL_WNDPROC, (int)windowDefProc); 
						}
					}
				}
				
				newWindowWndProc = null;
				windowDefProc = IntPtr.Zero;
				newWindowProc = IntPtr.Zero;
			}
		}


		/// <summary>
		/// Example: with hooks A over B over the original procedure, B's Disconnect reaches A with
		/// wParam=B and lParam=original. A's saved procedure equals B, so A now forwards to the
		/// original procedure, returns 1, and B drops out of the chain.
		/// </summary>
		private bool MakeAccordanceOldWinProc(IntPtr wParam, IntPtr lParam)
		{
			if (windowDefProc != IntPtr.Zero && windowDefProc == wParam)
			{
				windowDefProc = lParam;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Every subclass WndProc ends here. The two private messages are answered by this hook
		/// when it recognises itself; otherwise they, like all other messages, go on to the saved
		/// procedure, or to DefWindowProc when none is saved or the window no longer exists.
		/// </summary>
		protected int CallOldWindowProc(IntPtr hwnd, uint uMsg, IntPtr wParam, IntPtr lParam)
		{
			if (uMsg == OBDELIXAdapterManager.msgDeletedProcInHooksChain)
			{
				if (MakeAccordanceOldWinProc(wParam, lParam))
					return 1;
			}
			else if (uMsg == OBDELIXAdapterManager.msgWinProcIsOBDELIXWinProc) 
			{
				if (isAsked)
					return 0;
			
				// wParam is the procedure being asked about; a match means the question has
				// reached this hook.
				if (wParam == newWindowProc)
					return OBDELIXAdapterManager.IsOBDELIXWinProc;
			}
			else 
			{
				IntPtr currentOldWindowProc;

				if (isWindowUnicode)
				{
					currentOldWindowProc = (IntPtr) Win32API.GetWindowLongW(WindowHandle, Win32API.GWL_WNDPROC); 
				}
				else
				{
					currentOldWindowProc = (IntPtr) Win32API.GetWindowLong(WindowHandle, Win32API.GWL_WNDPROC); 
				}

				// For ordinary messages, a top procedure that is neither this hook nor already
				// known is asked once whether it is a hook of this kind, and recorded if it
				// answers IsOBDELIXWinProc.
				if (currentOldWindowProc != newWindowProc
					&& procList.IndexOf(currentOldWindowProc) == -1)
				{
					isAsked = true;
					try
					{
						int result = Win32API.CallWindowProc(currentOldWindowProc, WindowHandle, OBDELIXAdapterManager.msgWinProcIsOBDELIXWinProc, currentOldWindowProc, lParam);
						if (result == OBDELIXAdapterManager.IsOBDELIXWinProc)
							procList.Add(currentOldWindowProc);
					}
					finally
					{
						isAsked = false;
					}
				}
			}
		 
			if (windowDefProc == IntPtr.Zero)
				return (int)Win32API.DefWindowProc(hwnd, uMsg, wParam, lParam);

			if (!Win32API.IsWindow(hwnd))
				return (int)Win32API.DefWindowProc(hwnd, uMsg, wParam, lParam);

			return Win32API.CallWindowProc(windowDefProc, hwnd, uMsg, wParam, lParam);
		}

		internal IntPtr WindowHandle
		{
			get{return windowHWND;}
		}

		internal Hooks Owner
		{
			get{return owner;}
		}

		protected abstract int WndProc(IntPtr hwnd, uint uMsg, IntPtr wParam, IntPtr lParam);
	}

	internal class HostWindowHook : CustomHook
	{
		/// <summary>
		/// Created on the first qualifying dialog activation and reconnected for later dialogs, so
		/// one host hook keeps at most one.
		/// </summary>
		CustomizeDialogHook customizeHook;
		private System.IntPtr activeWindow;

		internal HostWindowHook(IntPtr windowHandle, Hooks owner) : base(windowHandle, owner)
		{
			activeWindow = IntPtr.Zero;
			customizeHook = null;
		}

		internal override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (customizeHook != null)
					customizeHook.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// True when the handle belongs to the container of any control item under the manager.
		/// </summary>
		private bool CheckHandle(IntPtr windowHandle)
		{
			if (Owner != null)
			{
				foreach (EXCommandBarItem cmdItem in Owner.Owner)
				{
					foreach (EXControlItem control in cmdItem)
						if (control.Container.WindowHandle == windowHandle)
							return true;
				}
			}
			return false;
		}

		private string WindowsMessageToText(uint msg) 
		{
			try 
			{
				return ((Win32API.WindowsMessages)msg).ToString();
			} 
			catch  
			{
				return "+++ unknown";
			}
		}

		protected override int WndProc(IntPtr hwnd, uint uMsg, IntPtr wParam, IntPtr lParam)
		{
			try
			{
				switch (uMsg)
				{
					case (uint)Win32API.WindowsMessages.WM_ACTIVATE :
					{
						// wParam zero is deactivation, and lParam is then the window being
						// activated.
						if ((int)wParam == 0)
						{
							if (Owner != null && lParam != IntPtr.Zero)
							{
								bool needCustomizeHook = false;
								IntPtr windowHWND = Win32API.GetParent(lParam);
								foreach (EXCommandBarItem cmdItem in Owner.Owner)
								{
									if (cmdItem.HostWindowHWND == windowHWND)
									{
										StringBuilder stringBuilder = new StringBuilder(260);
										Win32API.GetClassName(lParam, stringBuilder, 260);
									
										// The scan stops at the first item whose host window is
										// the dialog's parent. Only a dialog whose class starts
										// with BOSA_SDM_ and that has an MSOCOMMANDBAR child gets
										// the customize hook.
										if (stringBuilder.ToString().ToUpper().StartsWith("BOSA_SDM_"))
										{
											if (Win32API.FindWindowEx(lParam, IntPtr.Zero, "MSOCOMMANDBAR", null) != IntPtr.Zero)
											{
												needCustomizeHook = true;
												break;
											}
											break;
										}
										break;
									}
								}
								if (needCustomizeHook)
								{
									if (customizeHook == null)
									{
										customizeHook = new CustomizeDialogHook(lParam,Owner);
									}
									else
									{
										customizeHook.ConnectTo(lParam);
									}
								}
							}

							// For ohaPowerPoint, losing activation to one of the container windows
							// is swallowed and returns zero without reaching the previous
							// procedure.
							if (lParam != IntPtr.Zero && CheckHandle(lParam) &&
								Owner.Owner.HostApp == OBDELIXOfficeHostApp.ohaPowerPoint)
							{
								return 0;
							}
							else
								return CallOldWindowProc(hwnd, uMsg, wParam, lParam);
						}
						else if ((int)wParam == 1)
						{
							CheckHandle(lParam);
						}
						if (lParam != IntPtr.Zero)
							CheckHandle(lParam);
						return CallOldWindowProc(hwnd, uMsg, wParam, lParam);
					}
					case (uint)Win32API.WindowsMessages.WM_CLOSE :
					{
						// For ohaWord and ohaExcel the hook removes itself and reposts WM_CLOSE,
						// so the close is handled with the previous procedure back in place; zero
						// is returned here.
						if (Owner != null && (Owner.Owner.HostApp == OBDELIXOfficeHostApp.ohaWord || Owner.Owner.HostApp == OBDELIXOfficeHostApp.ohaExcel))
						{
							Disconnect();
							Win32API.PostMessage(hwnd, uMsg, wParam, lParam);
							return 0;
						}
				
						int result = CallOldWindowProc(hwnd, uMsg, wParam, lParam);

						if (Owner != null && !Win32API.IsWindowVisible(hwnd) && Owner.Owner.HostApp == OBDELIXOfficeHostApp.ohaWord)
						{
							for (int i = Owner.Owner.Count - 1; i >= 0; i--)
								if (Owner.Owner[i].HostWindowHWND == hwnd)
									Owner.Owner[i].Dispose();
						
							this.Dispose();
						}
						return result;
					}
					case (uint)Win32API.WindowsMessages.WM_DESTROY :
					{
						// The message is passed on first, and the window is restored afterwards.
						int result = CallOldWindowProc(hwnd, uMsg, wParam, lParam);
						this.Disconnect();
						return result;
					}
					case 1095 :
					{
						// Handled like the close case: unhook, repost the same message, return
						// zero.
						Disconnect();
						Win32API.PostMessage(hwnd, uMsg, wParam, lParam);
						return 0;
					}
					default :
					{
						return CallOldWindowProc(hwnd, uMsg, wParam, lParam);
					}
				}
			}
			catch
			{
				// An exception during handling still passes the message on.
				return CallOldWindowProc(hwnd, uMsg, wParam, lParam);
			}
		}
	}

	internal class CustomizeDialogHook : CustomHook
	{
		/// <summary>
		/// The dialog's parent, matched against HostWindowHWND to pick the items whose containers
		/// are toggled.
		/// </summary>
		private IntPtr hostWindowHandle;

		internal CustomizeDialogHook(IntPtr windowHandle, Hooks owner) : base(windowHandle, owner)
		{
		}

		private void SetEnabled(bool enabled)
		{
			foreach (EXCommandBarItem cmdItem in Owner.Owner)
			{
				if (cmdItem.HostWindowHWND == hostWindowHandle)
				{
					foreach (EXControlItem control in cmdItem)
					{
						if (control.Container.WindowHandle != IntPtr.Zero)
							control.Container.Enabled = enabled;
					}
				}
			}
		}

		internal override void ConnectTo(IntPtr windowHandle)
		{
			base.ConnectTo(windowHandle);
			hostWindowHandle = Win32API.GetParent(windowHandle);
			// The containers are disabled as soon as the dialog is hooked; WndProc enables them
			// again on WM_CLOSE or WM_DESTROY.
			SetEnabled(false);
		}

		protected override int WndProc(IntPtr hwnd, uint uMsg, IntPtr wParam, IntPtr lParam)
		{
			try 
			{
				switch ((Win32API.WindowsMessages)uMsg) 
				{
					case Win32API.WindowsMessages.WM_CLOSE :
					case Win32API.WindowsMessages.WM_DESTROY :
					{
						// The dialog's own handling runs first; then the containers are re-enabled
						// and the dialog unhooked.
						int result = CallOldWindowProc(hwnd, uMsg, wParam, lParam);
						SetEnabled(true);
						Disconnect();
						return result;
					}
					default :
					{
						return CallOldWindowProc(hwnd, uMsg, wParam, lParam);
					}
				}
			}
			catch
			{
				return CallOldWindowProc(hwnd, uMsg, wParam, lParam);
			}
		}
	}

	/// <summary>
	/// Thread-level hook installed on construction and removed by Dispose; it is separate from the
	/// Hooks collection.
	/// </summary>
	internal class WndProcHook
	{
		/// <summary>
		/// The delegate field keeps the callback alive for as long as the native hook can call it.
		/// </summary>
		protected Win32API.HookProc CallbackDelegate;
		protected IntPtr HookHandle = IntPtr.Zero;
		private Win32API.CWPSTRUCT msg = new Win32API.CWPSTRUCT();

		public WndProcHook()
		{
			CallbackDelegate = new Win32API.HookProc(CallbackFunction);

			HookHandle = Win32API.SetWindowsHookEx(
				Win32API.HookType.WH_CALLWNDPROC,
				CallbackDelegate, 
				IntPtr.Zero, 
				(int) Win32API.GetCurrentThreadId()
				);
		}

		/// <summary>
		/// Hooks the thread that owns the given window instead of the current thread.
		/// </summary>
		public WndProcHook(IntPtr HandleWindowOfThread)
		{
			uint processId;
			int thId = (int) Win32API.GetWindowThreadProcessId(
				HandleWindowOfThread,
				out processId
				);
			
			CallbackDelegate = new Win32API.HookProc(CallbackFunction);

			HookHandle = Win32API.SetWindowsHookEx(Win32API.HookType.WH_CALLWNDPROC, CallbackDelegate, IntPtr.Zero, thId);
		}

		public event Win32API.WndHookMessageEvent OnHookMessage;

		private void DoHookMessage(object Sender, Win32API.CWPSTRUCT AMsg)
		{
			if (OnHookMessage != null)
				OnHookMessage(Sender, AMsg);
		}

		public void Dispose()
		{
			if ( HookHandle != IntPtr.Zero )
				Win32API.UnhookWindowsHookEx(HookHandle);
		}

		/// <summary>
		/// Only HC_ACTION calls carry a message: lParam is copied into a CWPSTRUCT and raised
		/// through OnHookMessage. Every call goes on to CallNextHookEx, so other hooks still see
		/// it.
		/// </summary>
		protected virtual int CallbackFunction(int code, IntPtr wParam, IntPtr lParam)
		{
			if (code == Win32API.HC_ACTION)
			{
				msg = (Win32API.CWPSTRUCT) Marshal.PtrToStructure(lParam, typeof(Win32API.CWPSTRUCT));
				DoHookMessage(this, msg);
			}
			return Win32API.CallNextHookEx(HookHandle, code, wParam, lParam);
		}
	}
}
