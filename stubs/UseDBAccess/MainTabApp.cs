// Stand-in for UseDBAccess.MainTabApp, the swap view of another program of this product that is
// not here: it shows a grid's visible data with rows and columns swapped.
using System.Data;
using System.Windows.Forms;
using MilaLio.Controls;

namespace UseDBAccess
{
	public class MainTabApp
	{
		/// <summary>
		/// Each visible grid column becomes a row headed by its header text, each grid row a column;
		/// the window is titled with the text that SetString gave.
		/// </summary>
		public void Swap_Rows_and_Columns(DataGridMenu.MenuParam mp)
		{
			DataTable dt = new DataTable();
			dt.Columns.Add(string.Empty);
			foreach (DataGridViewRow row in mp.dgv.Rows)
			{
				if (!row.IsNewRow) dt.Columns.Add((row.Index + 1).ToString());
			}
			foreach (DataGridViewColumn column in mp.dgv.Columns)
			{
				if (!column.Visible) continue;
				DataRow dr = dt.NewRow();
				dr[0] = column.HeaderText;
				foreach (DataGridViewRow row in mp.dgv.Rows)
				{
					if (!row.IsNewRow) dr[row.Index + 1] = row.Cells[column.Index].FormattedValue;
				}
				dt.Rows.Add(dr);
			}
			DataGridView dgv = new DataGridView { Dock = DockStyle.Fill, DataSource = dt, ReadOnly = true, AllowUserToAddRows = false };
			Form view = new Form { Text = mp.strText1, Owner = mp.fOwner };
			view.Controls.Add(dgv);
			view.Show();
		}
	}
}
