using System.Windows.Forms;

namespace MilaLio.Controls
{
	/// <summary>
	/// Base of the items that a program adds to a grid's context menu: the grid and its form,
	/// and the texts that the item hands on.
	/// </summary>
	public class DataGridMenu
	{
		protected MenuParam mp;
		protected string[] strParams;

		public class MenuParam
		{
			public DataGridView dgv;
			public Form fOwner;
			public string strText1 = string.Empty;
			public string strText2 = string.Empty;
			public string strText3 = string.Empty;

			public MenuParam(DataGridView dgv, Form fOwner)
			{
				this.dgv = dgv;
				this.fOwner = fOwner;
			}
			public void SetString(string strText1, string strText2, string strText3)
			{
				this.strText1 = strText1;
				this.strText2 = strText2;
				this.strText3 = strText3;
			}
		}
	}
}
namespace Cyokodog.DataGridViewHelper
{
	public class DataGridMenu : MilaLio.Controls.DataGridMenu
	{
	}
}
