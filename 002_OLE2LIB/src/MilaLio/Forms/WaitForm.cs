using System.Drawing;
using System.Windows.Forms;

namespace MilaLio.Forms
{
	/// <summary>
	/// The window that Tool.WaitFormShow shows over a form while it works.
	/// </summary>
	public class WaitForm : formBase
	{
		public WaitForm()
		{
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.ControlBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.Manual;
			this.ClientSize = new Size(300, 40);
		}
		public void SetOwner(formBase f)
		{
			this.Owner = f;
			this.Location = new Point(f.Left + (f.Width - this.Width) / 2, f.Top + (f.Height - this.Height) / 2);
		}
	}
}
