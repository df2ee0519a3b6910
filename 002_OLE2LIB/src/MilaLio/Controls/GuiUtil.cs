using System.Windows.Forms;

namespace MilaLio.Controls
{
	/// <summary>
	/// Holds a control's layout and painting during bulk changes.
	/// </summary>
	public static class GuiUtil
	{
		public static void BeginUpdate(Control control)
		{
			control.SuspendLayout();
		}
		public static void EndUpdate(Control control)
		{
			control.ResumeLayout(true);
			control.Invalidate(true);
		}
	}
}
