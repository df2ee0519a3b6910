/*
 * Checks the database side of the grid-view form through ViewForm: the favorites lookup, access
 * logging, the check of whether both service addresses are usable, and how service failures are
 * reported. Each test gets its own temporary directory, and Form points the dbds and elds clients
 * at file URIs inside it. Service1 opens a SQLite file named after the Url path with the extension
 * .sqlite, and writes the schema when that file is absent, so all data lives in the directory.
 * Failures are produced by a missing directory, an empty database file or an empty Url.
 */
using System;
using System.Data;
using System.IO;
using MilaLio.DBConnect;
using MilaLio.Stdlib;
using Xunit;

namespace Tests
{
    public class DatabaseTests
    {
        /// <summary>
        /// Both URLs end in .asmx names inside dir, so the two clients work on w_dbif.sqlite and
        /// w_elif.sqlite there.
        /// </summary>
        static ViewForm Form(string dir)
        {
            var f = new ViewForm();
            f.dbds.Url = new Uri(Path.Combine(dir, "w_dbif.asmx")).AbsoluteUri;
            f.elds.Url = new Uri(Path.Combine(dir, "w_elif.asmx")).AbsoluteUri;
            return f;
        }

        /// <summary>
        /// Runs one select through a webservice built with the given client in both places and
        /// returns the first table of the result.
        /// </summary>
        static DataTable Query(ViewForm f, MilaLio.w_dbif.Service1 client, string sql)
        {
            using (var w = new webservice(f, client, client))
                return w.fill(new[] { sql }).Tables[0];
        }

        [Fact]
        public void IsFavorite_MatchesTheLoginUserAndTheSid()
        {
            string dir = Ui.TempDir();
            Ui.Run(() =>
            {
                var f = Form(dir);
                using (var w = f.Data())
                {
                    Assert.Equal(1, w.ExecuteNonQuery(new[] { "insert into dbb_favorite (user_id, sid) values ('u1', 7)" }));
                }
                // IsFavorite returns 2 for a favorite and 1 otherwise. u1 owns sid 7, so "7" gives
                // 2 and "8" gives 1. With no argument, u1 gives 2 and u2 gives 1.
                f.SetReplaceParams("u1", "pw");
                Assert.Equal(2, f.IsFavorite());
                Assert.Equal(2, f.IsFavorite("7"));
                Assert.Equal(1, f.IsFavorite("8"));
                f.SetReplaceParams("u2", "pw");
                Assert.Equal(1, f.IsFavorite());
            });
        }

        [Fact]
        public void AccessLog_WritesOneRowWithTheSqlCutToLogLength()
        {
            string dir = Ui.TempDir();
            Ui.Run(() =>
            {
                var f = Form(dir);
                // LogLength is read from the section named after the form. The stored text 'selec
                // ’あ' comes to 10 when 'selec ' counts 6 and the full-width ’ and あ count 2 each,
                // so the limit is not a character count. The ASCII quote is stored full-width.
                f.iniFile.WriteIniString(f.Name, "LogLength", "10");
                f.Log(null, "selec 'あいうえお' from t");
                DataTable log = Query(f, f.elds, "select * from dbb_accesslog");
                Assert.Equal(1, log.Rows.Count);
                DataRow r = log.Rows[0];
                Assert.Equal("selec ’あ", r["access_sql"]);
                Assert.Equal("u1", r["access_user"]);
                Assert.Equal(System.Net.Dns.GetHostName(), r["access_term"]);
                Assert.Equal("fav", r["access_favoriite"]);
                // The groups passed as g1,g2 are stored with a full-width comma.
                Assert.Equal("g1，g2", r["access_groups"]);
                Assert.Equal("受注一覧", r["access_sqlname"]);
                Assert.StartsWith("xunit.console ", (string)r["access_version"]);
                Assert.Equal(Tool.GetHostAddresses(), r["access_ip"]);
                Assert.True(Math.Abs((DateTime.Now - Convert.ToDateTime(r["access_date"])).TotalMinutes) < 5);
                // With AccessLogOut false, the second call adds no row and the count stays at 1.
                f.AccessLogOut = false;
                f.Log(null, "select 2");
                Assert.Equal(1, Query(f, f.elds, "select * from dbb_accesslog").Rows.Count);
                // Versions includes the assembly line and the SQLite version that the service
                // takes from ServerVersion.
                Assert.Contains("AssemblyVerion : ", f.Versions(f.Data()));
                Assert.Contains("SQLite 3.", f.Versions(f.Data()));
            });
        }

        [Fact]
        public void IsWebService_MissingUnfinishedAndReadyAddresses()
        {
            string dir = Ui.TempDir();
            Ui.Run(() =>
            {
                var f = Form(dir);
                // Returns 0 when both addresses work. It returns 1 when the database address ends
                // in a slash; Data still works afterwards, and the Url has been rewritten to
                // w_dbif.asmx in dir. It returns -1 when the log address is empty, and Data then
                // returns null.
                Assert.Equal(0, dbsvex.IsWebService(f.dbds, f.elds));
                f.dbds.Url = new Uri(dir).AbsoluteUri + "/";
                Assert.Equal(1, dbsvex.IsWebService(f.dbds, f.elds));
                Assert.NotNull(f.Data());
                Assert.Equal(new Uri(Path.Combine(dir, "w_dbif.asmx")).AbsoluteUri, f.dbds.Url);
                f.elds.Url = "";
                Assert.Equal(-1, dbsvex.IsWebService(f.dbds, f.elds));
                Assert.Null(f.Data());
                Assert.True(dbsvex.IsServiceError(null));
                // With the log address empty, IsFavorite returns -1 and the error message names
                // both DBServiceUrl and LogServiceUrl.
                Assert.Equal(1, Ui.Dismissing(() => Assert.Equal(-1, f.IsFavorite())));
                Assert.Contains("DBServiceUrl, LogServiceUrl", errinfo.Message);
            });
        }

        [Fact]
        public void IsFavorite_ServiceErrorsAreShownAndLogged()
        {
            string dir = Ui.TempDir();
            Ui.Run(() =>
            {
                // The database file can't be created in a missing directory, so IsFavorite returns
                // -1 and the error log records IsDBError.
                var f = Form(Path.Combine(dir, "missing"));
                int shown = Ui.Dismissing(() => Assert.Equal(-1, f.IsFavorite()));
                Assert.Equal(1, shown);
                Assert.Contains("IsDBError", File.ReadAllText(errinfo.LogFile));
                // The empty file already exists, so Open writes no schema and the query on
                // dbb_favorite fails; the log names that table.
                File.WriteAllBytes(Path.Combine(dir, "w_dbif.sqlite"), new byte[0]);
                f = Form(dir);
                Assert.Equal(1, Ui.Dismissing(() => Assert.Equal(-1, f.IsFavorite())));
                Assert.Contains("dbb_favorite", File.ReadAllText(errinfo.LogFile));
                f.elds.Url = new Uri(Path.Combine(dir, "missing", "w_elif.asmx")).AbsoluteUri;
                // A failing access log also reaches errinfo.LogFile.
                Assert.Equal(0, Ui.Dismissing(() => f.Log(null, "x")));
                Assert.Contains("AccessLog", File.ReadAllText(errinfo.LogFile));
                var w = new webservice(f, f.dbds, f.elds);
                // The failed insert doesn't throw here. The failure stays on w, where
                // IsServiceError sees it and ErrorMessage names the table.
                w.ExecuteNonQuery(new[] { "insert into nowhere values (1)" });
                Assert.True(dbsvex.IsServiceError(w));
                Assert.Contains("nowhere", w.ErrorMessage);
            });
        }
    }
}
