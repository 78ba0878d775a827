/*
 * Subclasses a native command bar window so that its owning item follows that bar through resizes,
 * hides, shows and destruction. The hook swaps in its own window procedure and restores the saved
 * one on disconnect. When the bar handle is lost, it searches for a window of class MSOCOMMANDBAR
 * whose text equals the owner's CommandBarName, and a WinForms timer retries that search every 50
 * ms until it succeeds. Show and hide requests go through a hidden ReceiverWindow as posted
 * messages, so they run later from the message queue and not inside the window procedure that
 * raised them. A handler on the owner's callWndProcHook finds the bar again when it reappears
 * under another handle.
 */
namespace ObroVik.ToolbarControls
{
    #region using
    using System;
    using System.Runtime.CompilerServices;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Windows.Forms;
    #endregion

    /// <summary>
    /// Owned by one EXCommandBarItem, it hooks one bar handle at a time, and ConnectTo can move it
    /// to a new handle.
    /// </summary>
    internal class EXCommandBarHook : IDisposable
    {
        #region private vars
        bool disposed = false;
        /// <summary>
        /// Tracks whether the bar is currently hidden, as seen from visibility at connect time and
        /// from later position-change messages.
        /// </summary>
        bool hidden = false;
        /// <summary>
        /// Chooses whether the wide or the ANSI GetWindowLong and SetWindowLong variants are used,
        /// so that the procedure is replaced and restored through the same variant.
        /// </summary>
        bool isWindowUnicode = false;

        private EXCommandBarItem owner = null;
        private IntPtr _windowHWND = IntPtr.Zero;
        /// <summary>
        /// The bar's previous window procedure, which every message is forwarded to. Disconnect
        /// does not clear it.
        /// </summary>
        private IntPtr _windowDefProc = IntPtr.Zero;
        /// <summary>
        /// Held in a field so that the delegate passed to native code stays reachable and is not
        /// collected while the window can still call it.
        /// </summary>
        private Win32API.WindowsProc _windowWndProc;

        /// <summary>
        /// Output of EnumChildWindowsCallback: callers set it to zero, enumerate, and then test it
        /// for a match.
        /// </summary>
        private IntPtr hwndCommandBar = IntPtr.Zero;
        /// <summary>
        /// Search key read by EnumChildWindowsCallback, copied from the owner's CommandBarName
        /// before each enumeration.
        /// </summary>
        private string commandBarName = String.Empty;
        private System.Windows.Forms.Timer timer;
        /// <summary>
        /// Set true only after a procedure has been replaced, and set false by Disconnect. The
        /// external hook handler acts only while it is true.
        /// </summary>
        private bool connected = false;
        private ReceiverWindow receiverWindow;
        #endregion

        #region Init
        /// <summary>
        /// Connects before the timer is built, because the timer exists only if ConnectTo obtained
        /// a previous procedure. Any exception is swallowed, which leaves whatever fields were set
        /// before it.
        /// </summary>
        internal EXCommandBarHook(EXCommandBarItem AOwner, IntPtr commandBarHWND)
        {
            try
            {
                disposed = false;
                hidden = false;
                isWindowUnicode = false;
                this.owner = AOwner;
                ConnectTo(commandBarHWND);
                receiverWindow = new ReceiverWindow();
                receiverWindow.OnMessageHandler += new AsyncCommandHandler(this.receiverWindow_OnPosMessageHandler);
                if (this._windowDefProc != IntPtr.Zero)
                {
                    this.timer = new System.Windows.Forms.Timer();
                    this.timer.Enabled = false;
                    this.timer.Interval = 50;
                    this.timer.Tick += new System.EventHandler(this.timerElapsed);
                }
                if (this.owner != null)
                    this.owner.callWndProcHook.OnHookMessage += new Win32API.WndHookMessageEvent(callWndProcHook_OnHookMessage);
            }
            catch {}
        }

        /// <summary>
        /// Runs when a posted command is pulled from the queue. For ControlHide, a non-zero param
        /// becomes the true argument of Hide.
        /// </summary>
        private void receiverWindow_OnPosMessageHandler(AsyncCommand cmd, IntPtr param)
        {
            switch (cmd)
            {
                case AsyncCommand.ControlHide:
                    this.owner.Hide(param != IntPtr.Zero);
                    break;
                case AsyncCommand.ControlShow:
                    this.owner.Show();
                    break;
            }
        }

        /// <summary>
        /// Reacts to position changes that the owner's hook reports for any window, and only acts
        /// on a show (flag 0x40) of an MSOCOMMANDBAR window whose text matches the owner's bar
        /// name.
        /// </summary>
        private void callWndProcHook_OnHookMessage(object Sender, Win32API.CWPSTRUCT AMsg)
        {
            if (AMsg.message == (int)Win32API.WindowsMessages.WM_WINDOWPOSCHANGED)
            {
                // For this message the hook's lParam points to a WINDOWPOS, which is copied out to
                // read its flags.
                Win32API.WINDOWPOS pos = (Win32API.WINDOWPOS)Marshal.PtrToStructure(new IntPtr(AMsg.lParam), typeof(Win32API.WINDOWPOS));
                if (this.connected && ((pos.flags & 0x40) == 0x40))
                {
                    System.Text.StringBuilder className = new System.Text.StringBuilder(255);
                    Win32API.GetClassName(new IntPtr(AMsg.hWnd), className, 255);
                    if (className.ToString().ToUpper() == "MSOCOMMANDBAR")
                    {
                        System.Text.StringBuilder windowText = new System.Text.StringBuilder(255);
                        Win32API.GetWindowText(new IntPtr(AMsg.hWnd), windowText, 255);
                        if (this.owner.CommandBarName == windowText.ToString())
                        {
                            // Resets the result and the key before searching the host's child
                            // windows for the bar by name.
                            this.hwndCommandBar = IntPtr.Zero;
                            this.commandBarName = this.owner.CommandBarName;
                            Win32API.EnumChildWindows(this.owner.HostWindowHWND, new Win32API.EnumChildWindowsDelegate(this.EnumChildWindowsCallback), 0);
                            if (this.hwndCommandBar != IntPtr.Zero)
                            {
                                ConnectTo(this.hwndCommandBar);
                                this.owner.CommandBarHWND = this.hwndCommandBar;
                                try
                                {
                                    // Posts a hide and then a show, each with a zero param, so the
                                    // owner later runs Hide(false) followed by Show.
                                    this.receiverWindow.ExecuteCommand(AsyncCommand.ControlHide, IntPtr.Zero);
                                    this.receiverWindow.ExecuteCommand(AsyncCommand.ControlShow, IntPtr.Zero);
                                }
                                catch {}
                            }
                            else
                            {
                                // No matching child was found, so the old subclass is undone and
                                // the timer starts polling for the bar.
                                Disconnect();
                                this.timer.Enabled = true;
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region Destructor
        /// <summary>
        /// Finalizer path. Dispose's own guard keeps a second run from repeating the cleanup.
        /// </summary>
        ~EXCommandBarHook()
        {
            try
            {
                Dispose();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// After the first call, disposed makes later calls only suppress finalization. The timer
        /// is released and the owner is unhooked before owner is cleared, because the unhook needs
        /// the owner. The original window procedure is restored last.
        /// </summary>
        public virtual void Dispose()
        {
            try
            {
                if (!disposed)
                {
                    disposed = true;
                    if (this.timer != null)
                        this.timer.Dispose();
                    if (this.owner != null)
                        this.owner.callWndProcHook.OnHookMessage -= new Win32API.WndHookMessageEvent(this.callWndProcHook_OnHookMessage);
                    this.owner = null;
                    if (this.receiverWindow != null)
                        this.receiverWindow.DestroyHandle();
                    Disconnect();
                }
                GC.SuppressFinalize(this);
            }
            catch (Exception) { }
        }
        #endregion

        #region Timer

        /// <summary>
        /// Polling step, stopped while it works. It first searches the host's children with no
        /// parent filter. If that fails, it enumerates with a null parent and accepts only a match
        /// whose parent is the host. On success it reconnects and shows the owner, and otherwise it
        /// re-arms the timer for another 50 ms wait.
        /// </summary>
        private void timerElapsed(object sender, System.EventArgs e)
        {
            timer.Enabled = false;
            this.hwndCommandBar = IntPtr.Zero;
            this.commandBarName = this.owner.CommandBarName;
            Win32API.EnumChildWindows(this.owner.HostWindowHWND, new Win32API.EnumChildWindowsDelegate(this.EnumChildWindowsCallback), 0);
            if (this.hwndCommandBar == IntPtr.Zero)
                Win32API.EnumChildWindows(IntPtr.Zero, new Win32API.EnumChildWindowsDelegate(this.EnumChildWindowsCallback), this.owner.HostWindowHWND.ToInt32());
            if (this.hwndCommandBar != IntPtr.Zero)
            {
                timer.Enabled = false;
                ConnectTo(this.hwndCommandBar);
                this.owner.CommandBarHWND = this.hwndCommandBar;
                this.owner.Show();
            }
            else
                timer.Enabled = true;
        }
        #endregion

        /// <summary>
        /// Undoes any earlier subclass first, so a hook never chains onto its own procedure. If
        /// GetWindowLong returns zero, the procedure is left unchanged and connected stays false.
        /// </summary>
        internal void ConnectTo(IntPtr commandBarHWND)
        {
            try
            {
                Disconnect();
                _windowWndProc = new Win32API.WindowsProc(CommandBarWindowWndProc);
                _windowHWND = commandBarHWND;
                isWindowUnicode = Win32API.IsWindowUnicode(_windowHWND);
                if (isWindowUnicode)
                {
                    _windowDefProc = (IntPtr)Win32API.GetWindowLongW(_windowHWND, Win32API.GWL_WNDPROC);
                    if (_windowDefProc != IntPtr.Zero)
                    {
                        Win32API.SetWindowLongW(_windowHWND, Win32API.GWL_WNDPROC, _windowWndProc);
                        // The starting hidden state is read from the window as it is at connect
                        // time.
                        this.hidden = !Win32API.IsWindowVisible(_windowHWND);
                        this.connected = true;
                    }
                }
                else
                {
                    _windowDefProc = (IntPtr)Win32API.GetWindowLong(_windowHWND, Win32API.GWL_WNDPROC);
                    if (_windowDefProc != IntPtr.Zero)
                    {
                        Win32API.SetWindowLong(_windowHWND, Win32API.GWL_WNDPROC, _windowWndProc);
                        this.hidden = !Win32API.IsWindowVisible(_windowHWND);
                        this.connected = true;
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Only acts when both a handle and a saved procedure exist, so repeated calls are
        /// harmless. It puts the saved procedure back with the same wide or ANSI variant that
        /// ConnectTo used.
        /// </summary>
        internal void Disconnect()
        {
            try
            {
                if ((_windowHWND != IntPtr.Zero) && (_windowDefProc != IntPtr.Zero))
                {
                    if (isWindowUnicode)
                    {
                        Win32API.SetWindowLongW(_windowHWND, Win32API.GWL_WNDPROC, (int)_windowDefProc);
                    }
                    else
                    {
                        Win32API.SetWindowLong(_windowHWND, Win32API.GWL_WNDPROC, (int)_windowDefProc);
                    }
                    // Only the handle is cleared. _windowDefProc stays set, so messages that
                    // arrive after this can still be forwarded.
                    _windowHWND = IntPtr.Zero;
                    this.connected = false;
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Enumeration callback. Returning false stops at the first match, and returning true
        /// continues. An lParam of 0 accepts any window with class MSOCOMMANDBAR (compared in upper
        /// case) and text equal to commandBarName. A non-zero lParam also requires the window's
        /// parent to equal it, so a same-named bar under another parent is skipped.
        /// </summary>
        private bool EnumChildWindowsCallback(IntPtr hwnd, int lParam)
        {
            StringBuilder className = new StringBuilder(260);
            StringBuilder windowText = new StringBuilder(260);
            Win32API.GetClassName(hwnd, className, 260);
            Win32API.GetWindowText(hwnd, windowText, 260);
            if ((className.ToString().ToUpper() == "MSOCOMMANDBAR") && (windowText.ToString() == this.commandBarName))
                if (lParam != 0)
                {
                    if (Win32API.GetParent(hwnd).ToInt32() == lParam)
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
            return true;
        }

        /// <summary>
        /// Replacement window procedure. Every path, including the exception path, ends by calling
        /// the saved procedure, so the bar keeps its own handling of each message.
        /// </summary>
        private int CommandBarWindowWndProc(IntPtr hwnd, uint uMsg, IntPtr wParam, IntPtr lParam)
        {
            try
            {
                StringBuilder windowText = null;
                switch ((Win32API.WindowsMessages)uMsg)
                {
                    case Win32API.WindowsMessages.WM_SIZE:
                        // Size changes are passed on only when the owner's Owner is not adding and
                        // the window text still matches the bar name.
                        if (!this.owner.Owner.adding)
                        {
                            windowText = new StringBuilder(255);
                            Win32API.GetWindowText(hwnd, windowText, 255);
                            if (this.owner.CommandBarName == windowText.ToString())
                                this.owner.SizeChanged();
                        }
                        return Win32API.CallWindowProc(_windowDefProc, hwnd, uMsg, wParam, lParam);
                    case Win32API.WindowsMessages.WM_WINDOWPOSCHANGED:
                        Win32API.WINDOWPOS pos = (Win32API.WINDOWPOS)Marshal.PtrToStructure(lParam, typeof(Win32API.WINDOWPOS));
                        // A position change with flag 0x80 marks the bar hidden when its
                        // late-bound IsConnected property is true.
                        if ((pos.flags & 0x80) == 0x80)
                        {
                            bool isConnected = (bool)owner.CommandBar.GetType().InvokeMember("IsConnected", System.Reflection.BindingFlags.GetProperty, null, owner.CommandBar, null);
                            if (isConnected)
                            {
                                this.hidden = true;
                                this.owner.Hide(true);
                                int cbPosition = (int)owner.CommandBar.GetType().InvokeMember("Position", System.Reflection.BindingFlags.GetProperty, null, owner.CommandBar, null);
                                // The timer starts searching for the bar unless the late-bound
                                // Position property equals 4.
                                if (cbPosition != 4)
                                    this.timer.Enabled = true;
                            }
                        }
                        // A position change with flag 0x40 clears hidden. If the window text no
                        // longer matches the owner's bar name, the hook finds and reconnects to
                        // the bar that does match.
                        if ((pos.flags & 0x40) == 0x40)
                        {
                            this.hidden = false;
                            windowText = new StringBuilder(255);
                            Win32API.GetWindowText(hwnd, windowText, 255);
                            if (this.owner.CommandBarName != windowText.ToString())
                            {
                                this.hwndCommandBar = IntPtr.Zero;
                                this.commandBarName = this.owner.CommandBarName;
                                Win32API.EnumChildWindows(this.owner.HostWindowHWND, new Win32API.EnumChildWindowsDelegate(this.EnumChildWindowsCallback), 0);
                                if (this.hwndCommandBar != IntPtr.Zero)
                                {
                                    ConnectTo(this.hwndCommandBar);
                                    this.owner.CommandBarHWND = this.hwndCommandBar;
                                    try
                                    {
                                        // After such a reconnect, the hide and show pair runs only
                                        // when HostApp is ohaOutlook and HostVersion starts with
                                        // "9.".
                                        if ((this.owner.Owner.HostApp == OBDELIXOfficeHostApp.ohaOutlook) && (this.owner.Owner.HostVersion.StartsWith("9.")))
                                        {
                                            this.owner.Hide(false);
                                            this.owner.Show();
                                        }
                                    }
                                    catch {}
                                }
                                else
                                {
                                    // No matching bar was found, so the hook detaches and polls,
                                    // and it returns at once without the visibility check below.
                                    Disconnect();
                                    this.timer.Enabled = true;
                                    return Win32API.CallWindowProc(_windowDefProc, hwnd, uMsg, wParam, lParam);
                                }
                            }
                            // Reads IsConnected again. When it is true, a show is posted. When it
                            // is false, the bar stays marked hidden.
                            bool isVisible = (bool)owner.CommandBar.GetType().InvokeMember("IsConnected", System.Reflection.BindingFlags.GetProperty, null, owner.CommandBar, null);
                            if (isVisible)
                                this.receiverWindow.ExecuteCommand(AsyncCommand.ControlShow, IntPtr.Zero);
                            else
                                this.hidden = true;
                        }
                        return Win32API.CallWindowProc(_windowDefProc, hwnd, uMsg, wParam, lParam);
                    case Win32API.WindowsMessages.WM_DESTROY:
                        // Restores the saved procedure before disposing the owner, and then lets
                        // the saved procedure handle the destroy itself.
                        Disconnect();
                        owner.Dispose();
                        return Win32API.CallWindowProc(_windowDefProc, hwnd, uMsg, wParam, lParam);
                    default:
                        return Win32API.CallWindowProc(_windowDefProc, hwnd, uMsg, wParam, lParam);
                }
            }
            catch
            {
                return Win32API.CallWindowProc(_windowDefProc, hwnd, uMsg, wParam, lParam);
            }
        }

        internal bool Hidden
        {
            get { return this.hidden; }
            set { this.hidden = value; }
        }
    }

    /// <summary>
    /// Message-only helper window whose sole job is to receive its registered message and pass it
    /// to the subscribed handler.
    /// </summary>
    internal class ReceiverWindow : NativeWindow
    {
        private AsyncCommandHandler d;
        private uint messageID;

        [DllImport("user32.dll", EntryPoint = "RegisterWindowMessage", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern uint RegisterWindowMessage(string lpString);

        [DllImport("user32.dll", EntryPoint = "GetDesktopWindow")]
        internal static extern IntPtr GetDesktopWindow();

        /// <summary>
        /// The handle is created in the constructor, as a child of the desktop window with a fixed
        /// caption, so that PostMessage has a target right away.
        /// </summary>
        internal ReceiverWindow()
        {
            CreateParams cp = new System.Windows.Forms.CreateParams();
            cp.Style = 1073741824;
            cp.Parent = GetDesktopWindow();
            cp.Caption = "obdelix_rcw";
            this.CreateHandle(cp);
        }

        /// <summary>
        /// The synchronized accessors lock the instance, so concurrent subscribe and unsubscribe
        /// calls do not lose each other's delegates.
        /// </summary>
        internal event AsyncCommandHandler OnMessageHandler
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.d = (AsyncCommandHandler)Delegate.Combine(this.d, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.d = (AsyncCommandHandler)Delegate.Remove(this.d, value);
            }
        }

        /// <summary>
        /// The ID is registered on first use and then cached. The same string returns the same ID
        /// across the system, and a zero result is retried on the next access.
        /// </summary>
        internal uint MessageID
        {
            get
            {
                if (messageID == 0)
                    messageID = ReceiverWindow.RegisterWindowMessage("WM_EX_COMMAND");
                return messageID;
            }
        }

        /// <summary>
        /// Posts the command in wParam and the argument in lParam, then returns without waiting for
        /// the handler to run.
        /// </summary>
        internal void ExecuteCommand(AsyncCommand cmd, IntPtr param)
        {
            Win32API.PostMessage(this.Handle, MessageID, (IntPtr)(int)cmd, param);
        }

        /// <summary>
        /// Only the registered message is handled, and only when a handler is subscribed. Its
        /// result is set to zero, and every other message goes to the default handling.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == this.MessageID && this.d != null)
            {
                this.d((AsyncCommand)(int)m.WParam, m.LParam);
                m.Result = IntPtr.Zero;
            }
            else
                base.WndProc(ref m);
        }
    }
}
