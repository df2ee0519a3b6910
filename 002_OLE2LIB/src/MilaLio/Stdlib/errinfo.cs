/*
 * Keeps the program's last error text in one static field, shows messages in a warning box titled
 * with the product name, and appends warnings to a daily log file. MsgShow both records and shows
 * the text, while MsgSet only records an exception's message. Every WarningLog overload ends in
 * the string version, which writes one time-stamped line.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace MilaLio.Stdlib
{
	/// <summary>
	/// The last error message of the program, its message box and its log file.
	/// </summary>
	public static class errinfo
	{
		private static string strLogFolder = string.Empty;
		private static string strMessage = string.Empty;

		public static string Message
		{
			get { return strMessage; }
		}
		public static string LogFile
		{
			// The date in the name gives one file a day. When no folder has been set, the file
			// goes in the temp folder.
			get { return Path.Combine(Tool.IsString(strLogFolder, Path.GetTempPath()), DateTime.Now.ToString("yyyyMMdd") + ".log"); }
		}
		public static void Clear()
		{
			strMessage = string.Empty;
		}
		public static void MsgSet(Exception ex)
		{
			strMessage = ex.Message;
		}
		public static void SetLogFolder(string strFolder)
		{
			strLogFolder = strFolder;
		}
		public static void MsgShow(Form owner, string strMsg)
		{
			strMessage = strMsg;
			MessageBox.Show(owner, strMsg, Tool.IsString(Tool.ProductName, Application.ProductName), MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}
		public static void MsgShow(Form owner, Exception ex)
		{
			MsgShow(owner, ex.Message);
		}
		public static void WarningLog(object sender, string strMsg, string strMethod = "")
		{
			string strSender = sender == null ? string.Empty : sender.GetType().Name;
			try
			{
				File.AppendAllText(LogFile, string.Format("{0:yyyy/MM/dd HH:mm:ss} [{1}] {2} : {3}{4}", DateTime.Now, strSender, strMethod, strMsg, Environment.NewLine));
			}
			catch (Exception ex)
			{
				// A log that cannot be written is reported only on the console, so a failed write
				// does not reach the caller.
				Console.WriteLine(ex.ToString());
			}
		}
		public static void WarningLog(object sender, Exception ex, string strMethod)
		{
			WarningLog(sender, ex.ToString(), strMethod);
		}
		public static void WarningLog(object sender, DBConnect.webservice wSrv, string strMethod)
		{
			WarningLog(sender, wSrv == null ? "webservice is null" : wSrv.ErrorMessage, strMethod);
		}
	}
}
