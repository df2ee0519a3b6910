using System;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using MilaLio.DBConnect;
using MilaLio.Stdlib;

namespace MilaLio.Forms
{
	/// <summary>
	/// Base of the library's forms: the form's INI file, its images, the clients of the w_dbif
	/// web service and the SQL parameter markers.
	/// </summary>
	public class formBase : Form
	{
		/// <summary>
		/// A SQL parameter is written between these markers, e.g. {{顧客ID}}.
		/// </summary>
		public const string PStart = "{{";
		public const string PEnd = "}}";

		public IniFileHandler iniFile = new IniFileHandler();
		public w_dbif.Service1 dbds = new w_dbif.Service1 { Url = Tool.GetAppSettings("DBServiceUrl") };
		public w_dbif.Service1 elds = new w_dbif.Service1 { Url = Tool.GetAppSettings("LogServiceUrl") };

		public void form_Init(string iniFileName)
		{
			form_Init(iniFileName, false);
		}
		/// <summary>
		/// An empty name keeps IniFileHandler's default file.
		/// </summary>
		public void form_Init(string iniFileName, bool bDialog)
		{
			iniFile = new IniFileHandler(iniFileName);
			if (bDialog) this.StartPosition = FormStartPosition.CenterParent;
		}
		/// <summary>
		/// The images of the grid's context menu; the art is missing, so each is blank.
		/// </summary>
		public ImageList GetImageList()
		{
			ImageList imageList = new ImageList();
			for (int i = 0; i < 24; i++)
			{
				imageList.Images.Add(new Bitmap(16, 16));
			}
			imageList.Images.Add("column", new Bitmap(16, 16));
			imageList.Images.Add("column2", new Bitmap(16, 16));
			return imageList;
		}
		/// <summary>
		/// The combo shows where the input is: its back colour changes while it has the focus.
		/// </summary>
		protected void Control_Event_Init_bk(ComboBox cb)
		{
			cb.Enter += (sender, e) => ((Control)sender).BackColor = Color.LightYellow;
			cb.Leave += (sender, e) => ((Control)sender).BackColor = SystemColors.Window;
		}
		/// <summary>
		/// A child form takes over the owner's service clients.
		/// </summary>
		protected void ThisToForm(formBase f)
		{
			f.dbds = dbds;
			f.elds = elds;
			f.Icon = Icon;
		}
		/// <summary>
		/// The child form hands its service clients back.
		/// </summary>
		protected void FormToThis(formBase f)
		{
			dbds = f.dbds;
			elds = f.elds;
		}
		/// <summary>
		/// True, after showing and logging the error over the form, when the service is missing
		/// or its last call failed.
		/// </summary>
		public bool IsDBError(Form f, webservice wSrv, string strText)
		{
			if (!dbsvex.IsServiceError(wSrv)) return false;
			errinfo.WarningLog(f, wSrv, MethodBase.GetCurrentMethod().Name);
			errinfo.MsgShow(f, Tool.IsString(strText + Environment.NewLine + (wSrv == null ? "DBServiceUrl, LogServiceUrl に使えるアドレスが設定されていません。" : wSrv.ErrorMessage)).Trim());
			return true;
		}
		/// <summary>
		/// True when sql holds a parameter between the markers.
		/// </summary>
		public static bool ChekString(string sql, string pStart, string pEnd)
		{
			if (string.IsNullOrEmpty(sql)) return false;
			int nStart = sql.IndexOf(pStart, StringComparison.Ordinal);
			return nStart >= 0 && sql.IndexOf(pEnd, nStart + pStart.Length, StringComparison.Ordinal) > nStart + pStart.Length;
		}
		/// <summary>
		/// The file version of the named file, of the program when the name is empty.
		/// </summary>
		public string GetFileVersion(string strFile)
		{
			string file = Tool.IsString(strFile, Assembly.GetEntryAssembly().Location);
			return FileVersionInfo.GetVersionInfo(file).FileVersion;
		}
	}
}
