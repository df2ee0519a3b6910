using System;
using System.Data;
using System.Windows.Forms;
using MilaLio.Stdlib;

namespace MilaLio.DBConnect
{
	/// <summary>
	/// The program's calls to the w_dbif web service through the first client (formViewBase hands
	/// the log client in first for the log). Each call keeps the error it ended with.
	/// </summary>
	public class webservice : IDisposable
	{
		public const string DataFile = "w_dbif.asmx";
		public const string LogFile = "w_elif.asmx";

		private readonly w_dbif.Service1 dbds;
		private string strError = string.Empty;

		public webservice(Form owner, w_dbif.Service1 dbds, w_dbif.Service1 elds)
		{
			this.dbds = dbds;
		}
		public void Dispose()
		{
		}
		public string ErrorMessage
		{
			get { return strError; }
		}
		public bool IsError
		{
			get { return strError.Length > 0; }
		}
		/// <summary>
		/// The address completed with the service's file: n=1 the data service, n=0 the log.
		/// </summary>
		public static string SetDefaultUrlFile(string url, int n)
		{
			if (url.EndsWith(".asmx", StringComparison.OrdinalIgnoreCase)) return url;
			return url.TrimEnd('/') + "/" + (n == 1 ? DataFile : LogFile);
		}
		private T Call<T>(Func<T> f)
		{
			strError = string.Empty;
			try
			{
				return f();
			}
			catch (Exception ex)
			{
				strError = ex.Message;
				errinfo.MsgSet(ex);
				return default(T);
			}
		}
		public string sysdate1()
		{
			return Call(() => dbds.SysDate());
		}
		public DataSet fill(string[] sql)
		{
			return Call(() => dbds.ExecuteReader(sql));
		}
		public int ExecuteNonQuery(string[] sql)
		{
			return Call(() => dbds.ExecuteNonQuery(sql));
		}
		public string ServiceVersion()
		{
			return Call(() => dbds.ServiceVersion());
		}
		public string IPAddress
		{
			get { return Tool.GetHostAddresses(); }
		}
	}
	public static class dbsvex
	{
		/// <summary>
		/// Below 0 when an address is missing or unusable, above 0 when an address lacks the
		/// service's file, 0 when both are ready.
		/// </summary>
		public static int IsWebService(w_dbif.Service1 dbds, w_dbif.Service1 elds)
		{
			if (dbds == null || elds == null) return -1;
			if (!Uri.IsWellFormedUriString(dbds.Url, UriKind.Absolute) || !Uri.IsWellFormedUriString(elds.Url, UriKind.Absolute)) return -1;
			if (!dbds.Url.EndsWith(".asmx", StringComparison.OrdinalIgnoreCase) || !elds.Url.EndsWith(".asmx", StringComparison.OrdinalIgnoreCase)) return 1;
			return 0;
		}
		public static bool IsServiceError(webservice wSrv)
		{
			return wSrv == null || wSrv.IsError;
		}
	}
}
