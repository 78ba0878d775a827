/*
 * Declares the user32, kernel32 and oleacc functions, constants, delegates and structures that the
 * toolbar code uses to find, subclass, hook, reparent and move native windows.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using Accessibility;

namespace ObroVik.ToolbarControls
{
	/// <summary>user32, kernel32 and oleacc declarations used by the toolbar controls.</summary>
	internal class Win32API
	{
		/// <summary>
		/// Index passed to GetWindowLong and SetWindowLong to read or replace a window's window
		/// procedure.
		/// </summary>
		internal const int GWL_WNDPROC = -4;
		/// <summary>
		/// Command for GetWindow that returns the first child window.
		/// </summary>
		internal const uint GW_CHILD = 5;
		/// <summary>
		/// Hook code telling a hook procedure to process the message. For negative codes the
		/// procedure must only pass the call on.
		/// </summary>
		internal const int HC_ACTION = 0;

		/// <summary>
		/// Signature of a replacement window procedure installed through SetWindowLong with
		/// GWL_WNDPROC.
		/// </summary>
		internal delegate int WindowsProc(IntPtr hwnd, uint uMsg, IntPtr wParam, IntPtr lParam);
		internal delegate bool EnumChildWindowsDelegate(IntPtr hwnd, int lParam);
		internal delegate bool EnumThreadWindowsDelegate(IntPtr hwnd, int lParam);
		/// <summary>
		/// A delegate handed to SetWindowsHookEx or SetWindowLong must stay referenced while it is
		/// installed, or the garbage collector can free it while native code still calls it.
		/// </summary>
		internal delegate int HookProc(int code, IntPtr wParam, IntPtr lParam);
		internal delegate void WndHookMessageEvent(object Sender, CWPSTRUCT AMsg);

		internal enum HookType
		{
			WH_CALLWNDPROC = 4
		}

		internal enum WindowsMessages : uint
		{
			WM_DESTROY = 0x0002,
			WM_SIZE = 0x0005,
			WM_ACTIVATE = 0x0006,
			WM_CLOSE = 0x0010,
			WM_WINDOWPOSCHANGED = 0x0047
		}

		[StructLayout(LayoutKind.Sequential)]
		internal struct CWPSTRUCT
		{
			public int lParam;
			public int wParam;
			public int message;
			public int hWnd;
		}

		[StructLayout(LayoutKind.Sequential)]
		internal struct WINDOWPOS
		{
			public IntPtr hwnd;
			public IntPtr hwndInsertAfter;
			public int x;
			public int y;
			public int cx;
			public int cy;
			public uint flags;
		}

		/// <summary>
		/// nMaxCount counts the terminating null. The return value is the number of characters
		/// copied, or 0 on failure.
		/// </summary>
		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		internal static extern int GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		internal static extern int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount);

		[DllImport("user32.dll")]
		internal static extern IntPtr GetWindow(IntPtr hWnd, uint uCmd);

		[DllImport("user32.dll")]
		internal static extern bool EnumChildWindows(IntPtr hWndParent, EnumChildWindowsDelegate lpEnumFunc, int lParam);

		[DllImport("user32.dll")]
		internal static extern bool EnumThreadWindows(uint dwThreadId, EnumThreadWindowsDelegate lpfn, int lParam);

		[DllImport("kernel32.dll")]
		internal static extern uint GetCurrentThreadId();

		/// <summary>
		/// Returns the window's thread id. The process id comes back through the out parameter.
		/// </summary>
		[DllImport("user32.dll")]
		internal static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);

		[DllImport("user32.dll")]
		internal static extern bool IsWindowUnicode(IntPtr hWnd);

		/// <summary>
		/// CharSet.Ansi makes the runtime bind to the A entry point, and the W declarations bind to
		/// the Unicode ones. IsWindowUnicode tells which character set a window uses.
		/// </summary>
		[DllImport("user32.dll", CharSet = CharSet.Ansi)]
		internal static extern int GetWindowLong(IntPtr hWnd, int nIndex);

		[DllImport("user32.dll", CharSet = CharSet.Unicode)]
		internal static extern int GetWindowLongW(IntPtr hWnd, int nIndex);

		/// <summary>
		/// When the window procedure is replaced, the return value is the previous procedure, which
		/// CallWindowProc needs in order to forward messages.
		/// </summary>
		[DllImport("user32.dll", CharSet = CharSet.Ansi)]
		internal static extern int SetWindowLong(IntPtr hWnd, int nIndex, WindowsProc dwNewLong);

		[DllImport("user32.dll", CharSet = CharSet.Ansi)]
		internal static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

		[DllImport("user32.dll", CharSet = CharSet.Unicode)]
		internal static extern int SetWindowLongW(IntPtr hWnd, int nIndex, WindowsProc dwNewLong);

		[DllImport("user32.dll", CharSet = CharSet.Unicode)]
		internal static extern int SetWindowLongW(IntPtr hWnd, int nIndex, int dwNewLong);

		/// <summary>
		/// Passes a message on to the window procedure that was replaced.
		/// </summary>
		[DllImport("user32.dll")]
		internal static extern int CallWindowProc(IntPtr lpPrevWndFunc, IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

		[DllImport("user32.dll")]
		internal static extern IntPtr DefWindowProc(IntPtr hWnd, uint uMsg, IntPtr wParam, IntPtr lParam);

		[DllImport("user32.dll")]
		internal static extern bool PostMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

		/// <summary>
		/// Returns the same message number for the same string in every process, in the range
		/// 0xC000 to 0xFFFF.
		/// </summary>
		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		internal static extern uint RegisterWindowMessage(string lpString);

		[DllImport("user32.dll")]
		internal static extern bool IsWindow(IntPtr hWnd);

		[DllImport("user32.dll")]
		internal static extern bool IsWindowVisible(IntPtr hWnd);

		[DllImport("user32.dll")]
		internal static extern bool IsChild(IntPtr hWndParent, IntPtr hWnd);

		[DllImport("user32.dll")]
		internal static extern IntPtr GetParent(IntPtr hWnd);

		[DllImport("user32.dll")]
		internal static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		internal static extern IntPtr FindWindowEx(IntPtr hwndParent, IntPtr hwndChildAfter, string lpszClass, string lpszWindow);

		[DllImport("user32.dll")]
		internal static extern IntPtr GetForegroundWindow();

		[DllImport("user32.dll")]
		internal static extern IntPtr GetActiveWindow();

		[DllImport("user32.dll")]
		internal static extern IntPtr SetActiveWindow(IntPtr hWnd);

		/// <summary>
		/// System.Drawing.Point holds two ints, the same layout as the native POINT, so it can be
		/// passed by reference.
		/// </summary>
		[DllImport("user32.dll")]
		internal static extern bool ScreenToClient(IntPtr hWnd, ref Point lpPoint);

		[DllImport("user32.dll")]
		internal static extern bool MoveWindow(IntPtr hWnd, int X, int Y, int nWidth, int nHeight, bool bRepaint);

		/// <summary>
		/// With a zero module handle and a thread id, the hook covers only that thread. The
		/// returned handle is what CallNextHookEx and UnhookWindowsHookEx take.
		/// </summary>
		[DllImport("user32.dll")]
		internal static extern IntPtr SetWindowsHookEx(HookType idHook, HookProc lpfn, IntPtr hMod, int dwThreadId);

		[DllImport("user32.dll")]
		internal static extern bool UnhookWindowsHookEx(IntPtr hhk);

		[DllImport("user32.dll")]
		internal static extern int CallNextHookEx(IntPtr hhk, int nCode, IntPtr wParam, IntPtr lParam);

		/// <summary>
		/// Returns an HRESULT, 0 on success, and writes the accessible object's window handle into
		/// phwnd.
		/// </summary>
		[DllImport("oleacc.dll")]
		internal static extern int WindowFromAccessibleObject(IAccessible pacc, ref IntPtr phwnd);
	}
}
