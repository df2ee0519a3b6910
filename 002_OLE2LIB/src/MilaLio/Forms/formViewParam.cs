using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using MilaLio.Stdlib;

namespace MilaLio.Forms
{
	/// <summary>
	/// Asks for the values of the parameters between PStart and PEnd in sql, each filled with the
	/// value last entered for it (kept in the INI file under idstring), and puts them into sql.
	/// </summary>
	public class formViewParam : formBase
	{
		public string sql = string.Empty;
		public int idx;
		public string idstring = string.Empty;

		private readonly TableLayoutPanel panel = new TableLayoutPanel();
		private readonly Dictionary<string, TextBox> boxes = new Dictionary<string, TextBox>();

		public formViewParam()
		{
			Button buttonOK = new Button { Name = "buttonOK", Text = "OK", Dock = DockStyle.Bottom };
			Button buttonCancel = new Button { Name = "buttonCancel", Text = "キャンセル", Dock = DockStyle.Bottom, DialogResult = DialogResult.Cancel };
			buttonOK.Click += (sender, e) =>
			{
				ReplaceSql(false);
				this.DialogResult = DialogResult.OK;
			};
			panel.Dock = DockStyle.Fill;
			panel.ColumnCount = 2;
			panel.AutoScroll = true;
			this.Controls.Add(panel);
			this.Controls.Add(buttonOK);
			this.Controls.Add(buttonCancel);
			this.AcceptButton = buttonOK;
			this.CancelButton = buttonCancel;
			this.ClientSize = new Size(400, 240);
			this.Load += (sender, e) =>
			{
				foreach (string name in GetParamNames())
				{
					TextBox tb = new TextBox { Name = name, Width = 250, Text = iniFile.GetIniString(idstring, name, "") };
					panel.Controls.Add(new Label { Text = name, AutoSize = true });
					panel.Controls.Add(tb);
					boxes[name] = tb;
				}
			};
		}
		/// <summary>
		/// The distinct parameter names in sql, in their first order.
		/// </summary>
		public List<string> GetParamNames()
		{
			List<string> names = new List<string>();
			int nStart = sql.IndexOf(PStart, StringComparison.Ordinal);
			while (nStart >= 0)
			{
				int nEnd = sql.IndexOf(PEnd, nStart + PStart.Length, StringComparison.Ordinal);
				if (nEnd < 0) break;
				string name = sql.Substring(nStart + PStart.Length, nEnd - nStart - PStart.Length);
				if (name.Length > 0 && !names.Contains(name)) names.Add(name);
				nStart = sql.IndexOf(PStart, nEnd + PEnd.Length, StringComparison.Ordinal);
			}
			return names;
		}
		/// <summary>
		/// Puts the values into sql: with bLast the values kept in the INI file, otherwise the
		/// entered ones, which are then kept.
		/// </summary>
		public void ReplaceSql(bool bLast)
		{
			foreach (string name in GetParamNames())
			{
				string value;
				if (bLast || !boxes.ContainsKey(name))
				{
					value = iniFile.GetIniString(idstring, name, "");
				}
				else
				{
					value = boxes[name].Text;
					iniFile.WriteIniString(idstring, name, value);
				}
				sql = sql.Replace(PStart + name + PEnd, Tool.ToDBString(value));
			}
		}
	}
}
