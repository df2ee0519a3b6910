using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace MilaLio
{
	#region NativeProperties.cs
	[System.Flags]
	[System.CLSCompliant(false)]
	public enum PRINTER_ATTRIBUTE : uint
	{
		OFFLINE = 0x00000400,
		DEFAULT = 0x00000004,
		DIRECT = 0x00000002,
		DO_COMPLETE_FIRST = 0x00000200,
		ENABLE_BIDI = 0x00000800,
		ENABLE_DEVQ = 0x00000080,
		KEEPPRINTEDJOBS = 0x00000100,
		LOCAL = 0x00000040,
		NETWORK = 0x00000010,
		QUEUED = 0x00000001,
		SHARED = 0x00000008,
		HIDDEN = 0x00000020,
		RAW_ONLY = 0x00001000,
		PUBLISHED = 0x00002000,
	}
	[System.Flags]
	[System.CLSCompliant(false)]
	public enum PRINTER_STATUS : uint
	{
		BUSY = 0x00000200,
		DOOR_OPEN = 0x00400000,
		ERROR = 0x00000002,
		INITIALIZING = 0x00008000,
		IO_ACTIVE = 0x00000100,
		MANUAL_FEED = 0x00000020,
		NO_TONER = 0x00040000,
		NOT_AVAILABLE = 0x00001000,
		OFFLINE = 0x00000080,
		OUT_OF_MEMORY = 0x00200000,
		OUTPUT_BIN_FULL = 0x00000800,
		PAGE_PUNT = 0x00080000,
		PAPER_JAM = 0x00000008,
		PAPER_OUT = 0x00000010,
		PAPER_PROBLEM = 0x00000040,
		PAUSED = 0x00000001,
		PENDING_DELETION = 0x00000004,
		PRINTING = 0x00000400,
		PROCESSING = 0x00004000,
		TONER_LOW = 0x00020000,
		USER_INTERVENTION = 0x00100000,
		WAITING = 0x00002000,
		WARMING_UP = 0x00010000,
	}
	[System.Runtime.InteropServices.StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct RECT
	{
		public int left;
		public int top;
		public int right;
		public int buttom;
	}
	#endregion
}
namespace MilaLio.Controls
{
	#region ISupportBeginUpdate.cs
	public interface ISupportBeginUpdate
	{
		void BeginUpdate();
		void EndUpdate();
		int UpdateDepth { get; }
	}
	#endregion
}
namespace MilaLio.w_dbif
{
	#region w_dbif.Designer.cs
	[System.CodeDom.Compiler.GeneratedCodeAttribute(
		"System.Web.Services",
		"4.8.9037.0")]
	public delegate void ExecuteNonQueryblobCompletedEventHandler(
		object sender,
		ExecuteNonQueryblobCompletedEventArgs e);
	[System.CodeDom.Compiler.GeneratedCodeAttribute(
		"System.Web.Services",
		"4.8.9037.0")]
	public delegate void ExecuteReaderBlobCompletedEventHandler(
		object sender,
		ExecuteReaderBlobCompletedEventArgs e);
	#endregion
}
