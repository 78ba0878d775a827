/*
 * Declares late-bound COM interfaces and enums for a command-bar object model, so managed code can
 * read a bar, walk and add its controls, and change each control's caption, tag, action and
 * visibility. A bar's Controls returns the collection interface. That collection's indexer, Add
 * and enumerator yield control interfaces, and each control's Parent leads back to its bar. The
 * IDispatch interfaces are called by DispId, so those numbers, not member names or order, must
 * match the server. IOleWindow is IUnknown-based and called by vtable slot, so its method order is
 * what must match.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
namespace ObroVik.ToolbarControls
{
	/// <summary>
	/// Casting a COM object to this interface queries for this GUID; if the object does not answer
	/// to it, the cast throws InvalidCastException.
	/// </summary>
	[Guid("000C0304-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[ComImport]
	internal interface ICommandBar
	{
		[DispId(0x60040003)]
		ICommandBarControls Controls { [DispId(0x60040003)] [return: MarshalAs(UnmanagedType.Interface)] get; }
		[DispId(0x6004000E)]
		string Name {
            [return: MarshalAs(UnmanagedType.BStr)]
            [DispId(0x6004000E)] get; }
		[DispId(0x60040012)]
		object Parent { [DispId(0x60040012)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
		[DispId(0x60040013)]
		msoBarPosition Position { [DispId(0x60040013)] get; }
		[DispId(0x60040017)]
		msoBarProtection Protection { [DispId(0x60040017)] get; [param: In] [DispId(0x60040017)] set; }
		[DispId(0x6004001E)]
		bool Visible { [DispId(0x6004001E)] get; }
		/// <summary>
		/// Every argument is optional and travels as a VARIANT. C# passes Type.Missing for any that
		/// are left out, so a caller can name just Id or Tag and leave the rest to the server.
		/// </summary>
		[return: MarshalAs(UnmanagedType.Interface)]
		[DispId(0x60040007)]
		ICommandBarControl FindControl([Optional, MarshalAs(UnmanagedType.Struct)] object Type, [MarshalAs(UnmanagedType.Struct), Optional] object Id, [MarshalAs(UnmanagedType.Struct), Optional] object Tag, [MarshalAs(UnmanagedType.Struct), Optional] object Visible, [MarshalAs(UnmanagedType.Struct), Optional] object Recursive);
	}

	[Guid("000C0306-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[ComImport]
	internal interface ICommandBarControls
	{
		[DispId(0x60020000)]
		object Application { [return: MarshalAs(UnmanagedType.IDispatch)] [DispId(0x60020000)] get; }
		[DispId(0x60020001)]
		int Creator { [DispId(0x60020001)] get; }
		[DispId(0x60030001)]
		int Count { [DispId(0x60030001)] get; }
		/// <summary>
		/// DispId 0 is the default member, which is how this indexer reaches the collection's item.
		/// Index is a VARIANT, so what kinds of index it takes is up to the server.
		/// </summary>
		[DispId(0)]
		ICommandBarControl this[object Index] { [DispId(0)] [return: MarshalAs(UnmanagedType.Interface)] get; }
		/// <summary>
		/// DispId -4 is the standard new-enum member. The custom marshaler wraps the returned
		/// IEnumVARIANT as an IEnumerator, which lets foreach work on this interface through the
		/// GetEnumerator pattern even though it does not implement IEnumerable.
		/// </summary>
		[DispId(-4)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler))]
		IEnumerator GetEnumerator();
		[DispId(0x60030004)]
		ICommandBar Parent { [return: MarshalAs(UnmanagedType.Interface)] [DispId(0x60030004)] get; }
		/// <summary>
		/// As with FindControl, omitted arguments go over as missing VARIANTs. The return value is
		/// the interface for the control just created.
		/// </summary>
		[return: MarshalAs(UnmanagedType.Interface)]
		[DispId(0x60030000)]
		ICommandBarControl Add([Optional, MarshalAs(UnmanagedType.Struct)] object Type, [MarshalAs(UnmanagedType.Struct), Optional] object Id, [MarshalAs(UnmanagedType.Struct), Optional] object Parameter, [MarshalAs(UnmanagedType.Struct), Optional] object Before, [MarshalAs(UnmanagedType.Struct), Optional] object Temporary);
	}

	[Guid("000C0308-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[ComImport]
	internal interface ICommandBarControl
	{
		/// <summary>
		/// DispIds -5000 to -5018 are the standard accessibility members. Their varChild argument
		/// picks either the control itself or one of its child elements.
		/// </summary>
		[DispId(-5000)]
		object accParent { [DispId(-5000)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
		[DispId(-5001)]
		int accChildCount { [DispId(-5001)] get; }
		[return: MarshalAs(UnmanagedType.IDispatch)]
		[DispId(-5002)]
		object get_accChild([In, MarshalAs(UnmanagedType.Struct)] object varChild);
		/// <summary>
		/// Get and set for the name share DispId -5003 but are declared as a pair of methods,
		/// because they take varChild and C# cannot declare a property with a parameter.
		/// </summary>
		[DispId(-5003)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string get_accName([In, MarshalAs(UnmanagedType.Struct)] object varChild);
		[DispId(-5003)]
		void set_accName([In, MarshalAs(UnmanagedType.Struct)] object varChild, [MarshalAs(UnmanagedType.BStr)] string value);
		[DispId(-5004)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string get_accValue([In, MarshalAs(UnmanagedType.Struct)] object varChild);
		[DispId(-5004)]
		void set_accValue([In, MarshalAs(UnmanagedType.Struct)] object varChild, [MarshalAs(UnmanagedType.BStr)] string value);
		[return: MarshalAs(UnmanagedType.BStr)]
		[DispId(-5005)]
		string get_accDescription([In, MarshalAs(UnmanagedType.Struct)] object varChild);
		[DispId(-5006)]
		[return: MarshalAs(UnmanagedType.Struct)]
		object get_accRole([In, MarshalAs(UnmanagedType.Struct)] object varChild);
		[return: MarshalAs(UnmanagedType.Struct)]
		[DispId(-5007)]
		object get_accState([In, MarshalAs(UnmanagedType.Struct)] object varChild);
		[return: MarshalAs(UnmanagedType.BStr)]
		[DispId(-5008)]
		string get_accHelp([In, MarshalAs(UnmanagedType.Struct)] object varChild);
		/// <summary>
		/// Gives the help topic as the return value and writes the help file path into the ref
		/// string.
		/// </summary>
		[DispId(-5009)]
		int get_accHelpTopic([MarshalAs(UnmanagedType.BStr)] ref string pszHelpFile, [MarshalAs(UnmanagedType.Struct), In] object varChild);
		[return: MarshalAs(UnmanagedType.BStr)]
		[DispId(-5010)]
		string get_accKeyboardShortcut([In, MarshalAs(UnmanagedType.Struct)] object varChild);
		[DispId(-5011)]
		object accFocus { [return: MarshalAs(UnmanagedType.Struct)] [DispId(-5011)] get; }
		[DispId(-5012)]
		object accSelection { [return: MarshalAs(UnmanagedType.Struct)] [DispId(-5012)] get; }
		[return: MarshalAs(UnmanagedType.BStr)]
		[DispId(-5013)]
		string accDefaultAction([In, MarshalAs(UnmanagedType.Struct)] object varChild);
		[DispId(-5014)]
		void accSelect([In] int flagsSelect, [Optional, MarshalAs(UnmanagedType.Struct), In] object varChild);
		/// <summary>
		/// The four out values come back as left, top, width and height, for the element chosen by
		/// varChild.
		/// </summary>
		[DispId(-5015)]
		void accLocation([Out] out int pxLeft, [Out] out int pyTop, [Out] out int pcxWidth, [Out] out int pcyHeight, [Optional, MarshalAs(UnmanagedType.Struct), In] object varChild);
		[DispId(-5016)]
		[return: MarshalAs(UnmanagedType.Struct)]
		object accNavigate([In] int navDir, [Optional, MarshalAs(UnmanagedType.Struct), In] object varStart);
		[return: MarshalAs(UnmanagedType.Struct)]
		[DispId(-5017)]
		object accHitTest([In] int xLeft, [In] int yTop);
		[DispId(-5018)]
		void accDoDefaultAction([Optional, MarshalAs(UnmanagedType.Struct), In] object varChild);
		/// <summary>
		/// The control's own members start here. Their DispIds sit in the 0x6003 and 0x6004 ranges,
		/// apart from the accessibility block above.
		/// </summary>
		[DispId(0x60030000)]
		object Application { [return: MarshalAs(UnmanagedType.IDispatch)] [DispId(0x60030000)] get; }
		[DispId(0x60030001)]
		int Creator { [DispId(0x60030001)] get; }
		[DispId(0x60040000)]
		bool BeginGroup { [DispId(0x60040000)] get; [param: In] [DispId(0x60040000)] set; }
		[DispId(0x60040002)]
		bool BuiltIn { [DispId(0x60040002)] get; }
		[DispId(0x60040003)]
		string Caption {
            [return: MarshalAs(UnmanagedType.BStr)]
            [DispId(0x60040003)] get;
            [DispId(0x60040003)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
		[DispId(0x60040005)]
		object Control { [DispId(0x60040005)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
		[DispId(0x60040008)]
		string DescriptionText {
            [return: MarshalAs(UnmanagedType.BStr)]
            [DispId(0x60040008)] get;
            [DispId(0x60040008)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
		[DispId(0x6004000A)]
		bool Enabled { [DispId(0x6004000A)] get; [param: In] [DispId(0x6004000A)] set; }
		[DispId(0x6004000D)]
		int Height { [DispId(0x6004000D)] get; [param: In] [DispId(0x6004000D)] set; }
		[DispId(0x6004000F)]
		int HelpContextId { [DispId(0x6004000F)] get; [param: In] [DispId(0x6004000F)] set; }
		[DispId(0x60040011)]
		string HelpFile {
            [return: MarshalAs(UnmanagedType.BStr)]
            [DispId(0x60040011)] get;
            [DispId(0x60040011)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
		/// <summary>
		/// Id, Index, InstanceId, Left and Top have only getters, so assigning them from managed
		/// code does not compile.
		/// </summary>
		[DispId(0x60040013)]
		int Id { [DispId(0x60040013)] get; }
		[DispId(0x60040014)]
		int Index { [DispId(0x60040014)] get; }
		[DispId(0x60040015)]
		int InstanceId { [DispId(0x60040015)] get; }
		[DispId(0x60040017)]
		int Left { [DispId(0x60040017)] get; }
		[DispId(0x60040018)]
		MsoControlOLEUsage OLEUsage { [DispId(0x60040018)] get; [param: In] [DispId(0x60040018)] set; }
		/// <summary>
		/// A string property. Getting or setting it goes to the server by DispId 0x6004001A.
		/// </summary>
		[DispId(0x6004001A)]
		string OnAction {
            [return: MarshalAs(UnmanagedType.BStr)]
            [DispId(0x6004001A)] get;
            [DispId(0x6004001A)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
		[DispId(0x6004001C)]
		ICommandBar Parent { [DispId(0x6004001C)] [return: MarshalAs(UnmanagedType.Interface)] get; }
		[DispId(0x6004001D)]
		string Parameter {
            [return: MarshalAs(UnmanagedType.BStr)]
            [DispId(0x6004001D)] get;
            [DispId(0x6004001D)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
		[DispId(0x6004001F)]
		int Priority { [DispId(0x6004001F)] get; [param: In] [DispId(0x6004001F)] set; }
		[DispId(0x60040025)]
		string TooltipText {
            [return: MarshalAs(UnmanagedType.BStr)]
            [DispId(0x60040025)] get;
            [DispId(0x60040025)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
		[DispId(0x60040027)]
		int Top { [DispId(0x60040027)] get; }
		/// <summary>
		/// The server's integer is mapped onto MsoControlType. A value past 26 still converts
		/// without error but matches no named member.
		/// </summary>
		[DispId(0x60040028)]
		MsoControlType Type { [DispId(0x60040028)] get; }
		[DispId(0x60040029)]
		bool Visible { [DispId(0x60040029)] get; [param: In] [DispId(0x60040029)] set; }
		[DispId(0x6004002B)]
		int Width { [DispId(0x6004002B)] get; [param: In] [DispId(0x6004002B)] set; }
		/// <summary>
		/// Tag is declared after Width even though its DispId is lower. Member order makes no
		/// difference here because each call is dispatched by its DispId.
		/// </summary>
		[DispId(0x60040023)]
		string Tag {
            [return: MarshalAs(UnmanagedType.BStr)]
            [DispId(0x60040023)] get;
            [DispId(0x60040023)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
		[DispId(0x6004002D)]
		bool IsPriorityDropped { [DispId(0x6004002D)] get; }
		/// <summary>
		/// Bar and Before are optional VARIANTs. The result is the interface for the control at its
		/// destination.
		/// </summary>
		[return: MarshalAs(UnmanagedType.Interface)]
		[DispId(0x60040006)]
		ICommandBarControl Copy([Optional, MarshalAs(UnmanagedType.Struct)] object Bar, [MarshalAs(UnmanagedType.Struct), Optional] object Before);
		/// <summary>
		/// Temporary is optional and is sent as a missing VARIANT when left out.
		/// </summary>
		[DispId(0x60040007)]
		void Delete([Optional, MarshalAs(UnmanagedType.Struct)] object Temporary);
		[DispId(0x6004000C)]
		void Execute();
		[DispId(0x6004002E)]
		void Reserved1();
		[DispId(0x6004002F)]
		void Reserved2();
		[DispId(0x60040030)]
		void Reserved3();
		[DispId(0x60040031)]
		void Reserved4();
		[DispId(0x60040032)]
		void Reserved5();
		[DispId(0x60040033)]
		void Reserved6();
		[DispId(0x60040034)]
		void Reserved7();
		[return: MarshalAs(UnmanagedType.Interface)]
		[DispId(0x60040016)]
		ICommandBarControl Move([Optional, MarshalAs(UnmanagedType.Struct)] object Bar, [MarshalAs(UnmanagedType.Struct), Optional] object Before);
		[DispId(0x60040022)]
		void SetFocus();
		[DispId(0x60040021)]
		void Reset();
	}
	/// <summary>
	/// The values are implicit, counting from 0: Normal is 0, MenuBar 1 and Popup 2. Reordering or
	/// inserting members would change the numbers sent to and read from the server.
	/// </summary>
	internal enum msoBarType
	{
		msoBarTypeNormal,
		msoBarTypeMenuBar,
		msoBarTypePopup
	}
	/// <summary>
	/// Each member is one bit, so they combine. For example msoBarNoResize | msoBarNoMove is 6, and
	/// 0 means no bit is set. Protection reads and writes this combined value.
	/// </summary>
	[Flags]
	internal enum msoBarProtection
	{
		msoBarNoProtection = 0,
		msoBarNoCustomize = 1,
		msoBarNoResize = 2,
		msoBarNoMove = 4,
		msoBarNoChangeVisible = 8,
		msoBarNoChangeDock = 0x10,
		msoBarNoVerticalDock = 0x20,
		msoBarNoHorizontalDock = 0x40
	}
	/// <summary>
	/// Numbered from 0 in order, so msoBarFloating is 4 and msoBarMenuBar is 6. Position is
	/// read-only, so these values only come back from the server.
	/// </summary>
	internal enum msoBarPosition
	{
		msoBarLeft,
		msoBarTop,
		msoBarRight,
		msoBarBottom,
		msoBarFloating,
		msoBarPopup,
		msoBarMenuBar
	}
	/// <summary>
	/// Numbered 0 to 3 in declared order, which is the integer OLEUsage reads and writes.
	/// </summary>
	internal enum MsoControlOLEUsage
	{
		msoControlOLEUsageNeither,
		msoControlOLEUsageServer,
		msoControlOLEUsageClient,
		msoControlOLEUsageBoth
	}
	/// <summary>
	/// Implicit numbering makes msoControlButton 1, msoControlPopup 10, msoControlActiveX 22 and
	/// msoControlAutoCompleteCombo 26. Each value depends on its position in this list.
	/// </summary>
	internal enum MsoControlType
	{
		msoControlCustom,
		msoControlButton,
		msoControlEdit,
		msoControlDropdown,
		msoControlComboBox,
		msoControlButtonDropdown,
		msoControlSplitDropdown,
		msoControlOCXDropdown,
		msoControlGenericDropdown,
		msoControlGraphicDropdown,
		msoControlPopup,
		msoControlGraphicPopup,
		msoControlButtonPopup,
		msoControlSplitButtonPopup,
		msoControlSplitButtonMRUPopup,
		msoControlLabel,
		msoControlExpandingGrid,
		msoControlSplitExpandingGrid,
		msoControlGrid,
		msoControlGauge,
		msoControlGraphicCombo,
		msoControlPane,
		msoControlActiveX,
		msoControlSpinner,
		msoControlLabelEx,
		msoControlWorkPane,
		msoControlAutoCompleteCombo,
	}

	/// <summary>
	/// An IDispatch interface whose single member is reached by DispId 1. Any implementation of it
	/// is called back through that number.
	/// </summary>
	[Guid("000C0352-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[ComImport]
	internal interface ICommandBarsEvents
	{
		[DispId(1)]
		void OnUpdate();
	}

	/// <summary>
	/// Unlike the interfaces above, this one derives from IUnknown. Calls go through vtable slots
	/// in declared order after the IUnknown methods, so the two methods must stay in this order.
	/// </summary>
	[Guid("00000114-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[ComImport]
	internal interface IOleWindow
	{
		/// <summary>
		/// The window handle comes back through the out IntPtr. A failing HRESULT is thrown as an
		/// exception, because PreserveSig is not set.
		/// </summary>
		void GetWindow(out IntPtr hwnd);
		/// <summary>
		/// The bool is marshaled as a 4-byte Win32 BOOL to match the native signature.
		/// </summary>
		void ContextSensitiveHelp([In, MarshalAs(UnmanagedType.Bool)] bool fEnterMode);
	}
}
