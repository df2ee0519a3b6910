// Stand-in for the w_dbif web service and its generated client, which are not here.
// It does the service's work on a SQLite database (Mono.Data.Sqlite): the file is the
// client's Url path with the extension .sqlite, and a new file gets MilaLio's schema.
// Errors reach the caller as exceptions, as the service's faults would.
using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using Mono.Data.Sqlite;

namespace MilaLio.w_dbif
{
	public class Service1 : IDisposable
	{
		public string Url { get; set; }

		private SqliteConnection Open()
		{
			string file = Path.ChangeExtension(new Uri(Url).LocalPath, ".sqlite");
			bool bNew = !File.Exists(file);
			SqliteConnection con = new SqliteConnection("Data Source=" + file);
			con.Open();
			if (bNew)
			{
				using (Stream s = typeof(Service1).Assembly.GetManifestResourceStream("MilaLio.sql.schema.sql"))
				using (SqliteCommand cmd = new SqliteCommand(new StreamReader(s).ReadToEnd(), con))
					cmd.ExecuteNonQuery();
			}
			return con;
		}
		public DataSet ExecuteReader(string[] sql)
		{
			DataSet ds = new DataSet();
			using (SqliteConnection con = Open())
				foreach (string s in sql)
					using (SqliteDataAdapter da = new SqliteDataAdapter(s, con))
						da.Fill(ds, "Table" + ds.Tables.Count);
			return ds;
		}
		public int ExecuteNonQuery(string[] sql)
		{
			int n = 0;
			using (SqliteConnection con = Open())
			using (SqliteTransaction tr = con.BeginTransaction())
			{
				foreach (string s in sql)
					using (SqliteCommand cmd = new SqliteCommand(s, con, tr))
						n += cmd.ExecuteNonQuery();
				tr.Commit();
			}
			return n;
		}
		public string SysDate()
		{
			return "datetime('now','localtime')";
		}
		public string ServiceVersion()
		{
			using (SqliteConnection con = Open())
				return "SQLite " + con.ServerVersion;
		}
		public void Dispose()
		{
		}
	}
	public class ExecuteNonQueryblobCompletedEventArgs : AsyncCompletedEventArgs
	{
		public ExecuteNonQueryblobCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
	}
	public class ExecuteReaderBlobCompletedEventArgs : AsyncCompletedEventArgs
	{
		public ExecuteReaderBlobCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { }
	}
}
