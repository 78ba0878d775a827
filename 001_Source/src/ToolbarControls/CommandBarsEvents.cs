/*
 * Subscribes this object to the command-bars event source through a COM connection point, then
 * waits for an update that shows the named command bar window exists. ConnectTo asks the container
 * for the connection point matching the interface ID and calls Advise with this object, keeping
 * the returned cookie. RemoveConnection calls Unadvise with that cookie and clears the cookie and
 * the connection point. OnUpdate takes the bar name from the manager's first control and walks the
 * current thread's top-level windows and their children. It looks for a window of class
 * MSOCOMMANDBAR with that caption, and only when one is found does it unsubscribe and call
 * AddPPTControls.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace ObroVik.ToolbarControls
{
	/// <summary>Represents ICommandBarsEvents Class.</summary>
	[ClassInterface(ClassInterfaceType.None)]
	internal class CommandBarsEvents : ICommandBarsEvents, IDisposable
	{
		/// <summary>
		/// Interface ID handed to FindConnectionPoint; the connection point found for it is the one
		/// this object advises.
		/// </summary>
		private const string CommandBarsEventsID = "000C0352-0000-0000-C000-000000000046";
		private bool disposed;

		private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_oConnectionPoint = null;
		/// <summary>
		/// Advise cookie; zero means not connected, and ConnectTo refuses to run again while it is
		/// nonzero.
		/// </summary>
		private int m_Cookie = 0;

		/// <summary>
		/// Result of the window search in OnUpdate; reset to zero before each search so a handle
		/// from an earlier search cannot count as found.
		/// </summary>
		private IntPtr hwndCommandBar;
		private string commandBarName;

		private OBDELIXAdapterManager manager;

		internal CommandBarsEvents(OBDELIXAdapterManager manager)
		{
			m_oConnectionPoint = null;
			m_Cookie = 0;
			
			this.manager = manager;
		}

		~CommandBarsEvents()
		{	
			Dispose();
		}

		public void Dispose()
		{
			// The disposed flag makes repeated calls, including the finalizer's, unadvise at most
			// once.
			if (!disposed)
			{
				disposed = true;
				RemoveConnection();
			}
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Returns true only if Advise produced a positive cookie; a null argument, an object
		/// without IConnectionPointContainer, a missing connection point or any exception gives
		/// false.
		/// </summary>
		internal bool ConnectTo(object commandBars)
		{
			if (m_Cookie != 0)
				return false;
			
			lock(this)
			{ 
				try
				{
					if (commandBars != null)
					{ 
						Guid riid = new Guid(CommandBarsEventsID);
						System.Runtime.InteropServices.ComTypes.IConnectionPointContainer iConnPointContainer = commandBars as System.Runtime.InteropServices.ComTypes.IConnectionPointContainer;
						if (iConnPointContainer != null)
						{
							iConnPointContainer.FindConnectionPoint(ref riid, out m_oConnectionPoint);
							if (m_oConnectionPoint != null)
							{
								m_oConnectionPoint.Advise(this, out m_Cookie);
							}
 
							iConnPointContainer = null; 
						} 
					} 
				} 
				catch 
				{ 
					return false; 
				} 
			}
			
			return (m_Cookie > 0);
		}

		internal void RemoveConnection()
		{
			lock(this)
			{ 
				try 
				{ 
					if (m_Cookie != 0 && m_oConnectionPoint != null)
					{
						m_oConnectionPoint.Unadvise(m_Cookie);
						Marshal.ReleaseComObject(m_oConnectionPoint);						
					} 
				} 
				catch 
				{ 
				} 
				finally 
				{ 
					// Runs even when Unadvise or the release throws, so the object always ends up
					// disconnected and a later ConnectTo can run again.
					m_Cookie = 0; 
					m_oConnectionPoint = null;
				} 
			}
		}

		/// <summary>
		/// Returning false stops the enumeration. A non-matching window that has children is
		/// searched with the child callback, and the top-level walk stops once that search has set
		/// hwndCommandBar.
		/// </summary>
		private bool EnumThreadWindowsCallback(IntPtr hwnd, int lParam)
		{
			StringBuilder stringClassBuilder = new StringBuilder(260);
			StringBuilder stringTextBuilder = new StringBuilder(260);

			Win32API.GetClassName(hwnd, stringClassBuilder, 260);
			Win32API.GetWindowText(hwnd, stringTextBuilder, 260);

			// foundwindow here
			if (stringClassBuilder.ToString().ToUpper() == "MSOCOMMANDBAR" && stringTextBuilder.ToString() == commandBarName)
			{
				hwndCommandBar = hwnd;
				// stop search (return false)
				return false;
			}
		
			if (Win32API.GetWindow(hwnd, Win32API.GW_CHILD) != IntPtr.Zero)
			{
				Win32API.EnumChildWindows(hwnd, new Win32API.EnumChildWindowsDelegate(EnumChildWindowsCallback), lParam);
				if (hwndCommandBar != IntPtr.Zero)
					// stop search (return false)
					return false;
			}
			return true;
		}

		private bool EnumChildWindowsCallback(IntPtr hwnd, int lParam)
		{
			StringBuilder stringClassBuilder = new StringBuilder(260);
			StringBuilder stringTextBuilder = new StringBuilder(260);

			Win32API.GetClassName(hwnd, stringClassBuilder, 260);
			Win32API.GetWindowText(hwnd, stringTextBuilder, 260);

			// foundwindow here
			if (stringClassBuilder.ToString().ToUpper() == "MSOCOMMANDBAR" && 
				stringTextBuilder.ToString() == commandBarName)
			{
				hwndCommandBar = hwnd;
				// stop search (return false)
				return false;
			}
			return true;
		}

		void ICommandBarsEvents.OnUpdate()
		{
			if (manager == null ||
				manager.pptControls.Count == 0) return;

			hwndCommandBar = IntPtr.Zero;

			commandBarName = manager.pptControls[0].commandBarName;
			Win32API.EnumThreadWindows(Win32API.GetCurrentThreadId(), new Win32API.EnumThreadWindowsDelegate(EnumThreadWindowsCallback), 0);

			if (hwndCommandBar != IntPtr.Zero)
			{
				// Unsubscribes before AddPPTControls, so later updates no longer repeat the search
				// and the controls are added once per connection.
				RemoveConnection();
				manager.AddPPTControls();
			}
		}
	}
}
