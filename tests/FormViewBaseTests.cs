/*
 * ViewForm builds a grid-view form on formViewBase from a four-row table with a text, an int and a
 * DateTime column. It calls the base setup in a fixed order: filter controls are created and their
 * events wired, the form is shown, the grid gets its data, and the view helper and selection
 * handler are set before SetComboBox fills the filter labels and lists. Its one-line members open
 * protected base methods to the tests. FormViewBaseTests checks these against that table: filter
 * syntax, layout toggles, grid mode tags, jump buttons, link cells, SQL parameter prompts and
 * event handler counts.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MilaLio.Forms;
using Xunit;

namespace Tests
{
    /// <summary>A grid-view form of the program's kind: filter panel, grid, tool strip and status.</summary>
    class ViewForm : formViewBase
    {
        public readonly FlowLayoutPanel Panel = new FlowLayoutPanel { Dock = DockStyle.Fill };
        public readonly SplitContainer Split = new SplitContainer { Dock = DockStyle.Fill };
        public readonly DataGridView Grid = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false };
        public readonly ToolStrip Strip = new ToolStrip();
        public readonly ToolStripStatusLabel Label2 = new ToolStripStatusLabel(), Label3 = new ToolStripStatusLabel();
        public readonly ToolStripComboBox Sql = new ToolStripComboBox(), History = new ToolStripComboBox();
        public readonly DataTable Table = new DataTable("t");

        public ViewForm()
        {
            Table.Columns.Add("名前", typeof(string));
            Table.Columns.Add("数量", typeof(int));
            Table.Columns.Add("日付", typeof(DateTime));
            Table.Rows.Add("りんご", 3, new DateTime(2023, 4, 1));
            Table.Rows.Add("みかん", 5, new DateTime(2023, 4, 2));
            Table.Rows.Add("ﾊﾞﾅﾅ", 10, new DateTime(2023, 5, 1));
            // The fourth row has no name and a noon time, which the null and date filter cases
            // below depend on.
            Table.Rows.Add(null, 7, new DateTime(2023, 4, 15, 12, 0, 0));
            Width = 900; Height = 600;
            Split.Panel1.Controls.Add(Panel);
            Split.Panel2.Controls.Add(Grid);
            var status = new StatusStrip();
            status.Items.AddRange(new ToolStripItem[] { Label2, Label3 });
            Strip.Items.AddRange(new ToolStripItem[] { Sql, History });
            Controls.AddRange(new Control[] { Split, Strip, status });
            // CreateControl fills Panel. FlowBreak1 gets bc[0], the control that Hide(true) later
            // gives a flow break.
            CreateControl(Panel);
            FlowBreak1 = new[] { bc[0] };
            Control_Event_Init_bk(bc);
            SetJumpButton(Strip);
            // Show comes before the grid gets its DataSource and before SetComboBox, whose labels
            // follow the grid's visible columns.
            Show();
            Grid.DataSource = Table;
            CreateViewHelper(Grid, Split, null, Label2, Label3);
            Set_SelectionChanged(Grid, Label3);
            SetComboBox(Grid, Table, bc, lb, Panel);
        }

        public ComboBox[] Combos => bc;
        public void Combo() => SetComboBox(Grid, Table, bc, lb, Panel);
        public Label[] Labels => lb;
        /// <summary>
        /// Sets the text of the first texts.Length entries of bc and returns the filter expression
        /// built from them. Count applies that expression through SelectTables.
        /// </summary>
        public string Where(params string[] texts)
        {
            for (int i = 0; i < texts.Length; i++) bc[i].Text = texts[i];
            return SelectConditions(bc, lb, Table);
        }
        /// <summary>
        /// Every count below is worked out against the four rows: りんご 3, みかん 5, half-width ﾊﾞﾅﾅ 10
        /// and a nameless 7.
        /// </summary>
        public int Count(params string[] texts) => SelectTables(Table, Where(texts)).Rows.Count;
        public DataTable Select0(string select) => SelectTables0(Table, select);
        public string[] Split3(string p1, string p2, string text) => GetSplitText(p1, p2, text);
        public void Motion(string text) => SetDataGridViewMotion(Grid, text);
        public void Empty() { TextEmpty(lb); TextEmpty(bc); }
        public void Hide(bool bHide) => HideSizeControl(Panel, bc, lb, bHide);
        public void Turn() => VerticalORHorizontal(Split, Panel);
        public void Half(bool bHalf) => FilterHalfView(bHalf);
        public string[] ComboText() => GetComboText();
        public bool ComboText(string[] sel) => SetComboText(sel);
        public int ComboIndex(object sender) => IsComboBoxIndex(sender, bc);
        public string Replace(string sql) => ReplaceSqlParam(sql);
        public string Ask(string sql) => ChekString2(sql, 0, Sql, History);
        public void Links() => SetCellContentClick(Grid);
        public int Handlers(object c, string name) => GetEventMethods(c, name);
        public string Version() => GetObjVersion();
        public string Login => LoginID + "/" + LoginPass;
        /// <summary>
        /// Every log entry uses these fixed values, which DatabaseTests reads back from
        /// dbb_accesslog.
        /// </summary>
        public void Log(MilaLio.DBConnect.webservice wSrv, string sql) => AccessLog(wSrv, "fav", "g1", "g1,g2", sql, "受注一覧", "u1");
        public string Versions(MilaLio.DBConnect.webservice wSrv) => GetStatusLabeVersion(wSrv);
        public MilaLio.DBConnect.webservice Data() => SetSqlServer();
    }

    public class FormViewBaseTests
    {
        [Fact]
        public void FilterPanel_LabelsFollowTheVisibleColumnsAndTheFirstComboGetsDistinctValues()
        {
            Ui.Run(() =>
            {
                var f = new ViewForm();
                // 60 combos exist for only 3 columns. The labels follow the columns in order and
                // end with an empty one. Only the first combo gets a DataSource, holding the
                // distinct names in the order DBNull, ﾊﾞﾅﾅ, みかん, りんご.
                Assert.Equal(60, f.Panel.Controls.OfType<ComboBox>().Count());
                Assert.Equal(new[] { "名前", "数量", "日付", "" }, f.Labels.Take(4).Select(l => l.Text));
                var distinct = (DataTable)f.Combos[0].DataSource;
                Assert.Equal("名前", distinct.TableName);
                Assert.Equal(new object[] { DBNull.Value, "ﾊﾞﾅﾅ", "みかん", "りんご" }, distinct.Rows.Cast<DataRow>().Select(r => r[0]));
                Assert.Null(f.Combos[1].DataSource);
                Assert.False(f.Combos[3].Visible);
                // Turning 名前 into a link column keeps its label. Hiding 数量 and rebuilding drops
                // that label, so 日付 moves to second place.
                f.ViewHelper.ToLinkColumn(f.Grid, "名前");
                f.Grid.Columns["数量"].Visible = false;
                Assert.Equal(0, Ui.Dismissing(f.Combo));
                Assert.Equal(new[] { "名前", "日付", "" }, f.Labels.Take(3).Select(l => l.Text));
                // Empty clears every label's text.
                f.Empty();
                Assert.All(f.Labels, l => Assert.Equal("", l.Text));
            });
        }

        [Fact]
        public void SelectConditions_TextColumn()
        {
            Ui.Run(() =>
            {
                var f = new ViewForm();
                // Plain text matches as a prefix, = matches exactly, ! negates, a leading %
                // matches anywhere in the value, null finds the nameless row, | means or, and &
                // terms must all hold. Full-width バナナ finds half-width ﾊﾞﾅﾅ, and a full-width ｜
                // works like |.
                Assert.Equal(1, f.Count("りん"));
                Assert.Equal(1, f.Count("=みかん"));
                Assert.Equal(0, f.Count("=みか"));
                Assert.Equal(2, f.Count("!りんご"));
                Assert.Equal(1, f.Count("%かん"));
                Assert.Equal(1, f.Count("null"));
                Assert.Equal(3, f.Count("!null"));
                Assert.Equal(2, f.Count("りん|みか"));
                Assert.Equal(1, f.Count("&%り&%ご"));
                Assert.Equal(0, f.Count("&%り&%か"));
                Assert.Equal(1, f.Count("バナナ"));
                Assert.Equal(2, f.Count("りん｜みか"));
                // For りん the clause ORs two like terms, both 'りん%' here.
                Assert.Equal(" (  [名前] like 'りん%' or  [名前] like 'りん%' ) ", f.Where("りん"));
            });
        }

        [Fact]
        public void SelectConditions_NumberColumn()
        {
            Ui.Run(() =>
            {
                var f = new ViewForm();
                // Worked on 3, 5, 10 and 7: >4 gives 5, 10, 7; 3~7 is inclusive, giving 3, 5, 7;
                // !3~7 leaves 10; 10|3~5 gives 10, 3, 5; 5|!3~7 gives 5 and 10; full-width ＞9
                // gives 10. With り on the name, >2 leaves only りんご.
                Assert.Equal(1, f.Count("", "5"));
                Assert.Equal(3, f.Count("", ">4"));
                Assert.Equal(1, f.Count("", "<5"));
                Assert.Equal(3, f.Count("", "!5"));
                Assert.Equal(3, f.Count("", "3~7"));
                Assert.Equal(1, f.Count("", "!3~7"));
                Assert.Equal(2, f.Count("", "3|10"));
                Assert.Equal(3, f.Count("", "10|3~5"));
                Assert.Equal(2, f.Count("", "5|!3~7"));
                Assert.Equal(4, f.Count("", "!null"));
                Assert.Equal(1, f.Count("", "＞9"));
                Assert.Equal(1, f.Count("り", ">2"));
            });
        }

        [Fact]
        public void SelectConditions_DateColumn()
        {
            Ui.Run(() =>
            {
                var f = new ViewForm();
                // A plain date covers the whole day, so 2023/04/15 finds the noon row. The range
                // 04/01~04/15 includes that last day's noon, giving 3 rows; its negation leaves
                // only 05-01.
                Assert.Equal(1, f.Count("", "", "2023/04/01"));
                Assert.Equal(1, f.Count("", "", "2023/04/15"));
                Assert.Equal(3, f.Count("", "", "2023/04/01~2023/04/15"));
                Assert.Equal(1, f.Count("", "", "!2023/04/01~2023/04/15"));
                Assert.Equal(3, f.Count("", "", "!2023/04/02"));
            });
        }

        [Fact]
        public void SelectTables0_TriesTheNarrowFormWhenNothingMatches()
        {
            Ui.Run(() =>
            {
                var f = new ViewForm();
                // Full-width バナナ matches nothing as given, and the narrow form finds ﾊﾞﾅﾅ. A name
                // with no match in either form yields an empty table, and an empty select yields
                // null.
                Assert.Equal(1, f.Select0("[名前] = 'バナナ'").Rows.Count);
                Assert.Equal(1, f.Select0("[名前] = 'りんご'").Rows.Count);
                int shown = Ui.Dismissing(() => Assert.Equal(0, f.Select0("[名前] = 'ぶどう'").Rows.Count));
                Assert.Equal(0, shown);
                Assert.Null(f.Select0(""));
                // The start tag is found regardless of case (<X> matches <x>). The text up to the
                // end tag is split at commas with spaces kept, and null is returned when the tag
                // is absent.
                Assert.Equal(new[] { "a", " b" }, f.Split3("<X>", "</X>", "pre<x>a, b</X>"));
                Assert.Null(f.Split3("<X>", "</X>", "none"));
            });
        }

        [Fact]
        public void PanelLayout_ComboTextsWidthsAndOrientation()
        {
            Ui.Run(() =>
            {
                var f = new ViewForm();
                var texts = new string[60];
                texts[2] = "x";
                // Setting one non-null text returns true. An all-null array returns false.
                // ComboIndex gives a combo's position in bc, or -1 for a combo outside it.
                Assert.True(f.ComboText(texts));
                Assert.Equal("x", f.ComboText()[2]);
                Assert.False(f.ComboText(new string[60]));
                Assert.Equal(2, f.ComboIndex(f.Combos[2]));
                Assert.Equal(-1, f.ComboIndex(new ComboBox()));
                // Half view narrows the combos from 200 to 100, and turning it off restores 200.
                f.Half(true);
                Assert.Equal(100, f.Combos[5].Width);
                f.Half(false);
                Assert.Equal(200, f.Combos[5].Width);
                // Hide(true) puts a flow break after the first combo. Hide(false) shows the combos
                // again. Each Turn switches the split orientation, so two Turns restore it.
                f.Hide(true);
                Assert.True(f.Panel.GetFlowBreak(f.Combos[0]));
                f.Hide(false);
                Assert.True(f.Combos[2].Visible);
                Orientation before = f.Split.Orientation;
                f.Turn();
                Assert.NotEqual(before, f.Split.Orientation);
                f.Turn();
                Assert.Equal(before, f.Split.Orientation);
            });
        }

        [Fact]
        public void Motion_TagsSwitchTheGridModes()
        {
            Ui.Run(() =>
            {
                var f = new ViewForm();
                // Tag names match regardless of case and values are trimmed, as with ' AllCells '.
                // An unknown value sets SelectionMode back to RowHeaderSelect.
                f.Motion("<AutoSizeColumnsMode>Fill</AutoSizeColumnsMode><AutoSizeRowsMode> AllCells </AutoSizeRowsMode><SelectionMode>FullRowSelect</SelectionMode><WrapMode>True</WrapMode>");
                Assert.Equal(DataGridViewAutoSizeColumnsMode.Fill, f.Grid.AutoSizeColumnsMode);
                Assert.Equal(DataGridViewAutoSizeRowsMode.AllCells, f.Grid.AutoSizeRowsMode);
                Assert.Equal(DataGridViewSelectionMode.FullRowSelect, f.Grid.SelectionMode);
                Assert.Equal(DataGridViewTriState.True, f.Grid.DefaultCellStyle.WrapMode);
                f.Motion("<selectionmode>Nonsense</selectionmode>");
                Assert.Equal(DataGridViewSelectionMode.RowHeaderSelect, f.Grid.SelectionMode);
            });
        }

        [Fact]
        public void JumpButtons_ScrollToTheFirstAndLastRow()
        {
            Ui.Run(() =>
            {
                var f = new ViewForm();
                // 200 extra rows give the grid something to scroll. DoEvents lets it lay them out
                // before the jump buttons act.
                for (int i = 0; i < 200; i++) f.Table.Rows.Add("r" + i, i, DateTime.Today);
                Application.DoEvents();
                f.Strip.Items["toolStripButtonLast"].PerformClick();
                Application.DoEvents();
                Assert.True(f.Grid.FirstDisplayedScrollingRowIndex > 100);
                f.Strip.Items["toolStripButtonTop"].PerformClick();
                Assert.Equal(0, f.Grid.FirstDisplayedScrollingRowIndex);
                Assert.Equal("先頭行", f.Strip.Items["toolStripButtonTop"].Text);
            });
        }

        [Fact]
        public void LinkCell_ClickStartsItsLocalTarget()
        {
            string dir = Ui.TempDir();
            string script = Path.Combine(dir, "open.sh");
            string marker = Path.Combine(dir, "started");
            // The link target is a script that creates a marker file, so the test can see that the
            // target was started.
            File.WriteAllText(script, "#!/bin/sh\ntouch '" + marker + "'\n");
            System.Diagnostics.Process.Start("chmod", "+x " + script).WaitForExit();
            Ui.Run(() =>
            {
                var f = new ViewForm();
                var table = new DataTable();
                table.Columns.Add("URL");
                table.Rows.Add(script);
                f.Grid.DataSource = null;
                f.ViewHelper.SetDataGridView(f.Grid, table, "Links");
                // SetCellContentClick is called twice, yet the grid ends with one CellContentClick
                // handler.
                f.Links();
                f.Links();
                Assert.Equal(1, f.Handlers(f.Grid, "CellContentClick"));
                Assert.IsType<DataGridViewLinkColumn>(f.Grid.Columns["URL"]);
                // OnCellContentClick is protected, so it is invoked by reflection for the cell at
                // column 0, row 0.
                typeof(DataGridView).GetMethod("OnCellContentClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(f.Grid, new object[] { new DataGridViewCellEventArgs(0, 0) });
            });
            // The script runs as a separate process, so the marker is polled 50 times at 100 ms,
            // about 5 seconds in all.
            for (int i = 0; i < 50 && !File.Exists(marker); i++) System.Threading.Thread.Sleep(100);
            Assert.True(File.Exists(marker));
        }

        [Fact]
        public void SqlParameters_AskedFilledAndOfferedAgain()
        {
            Ui.Run(() =>
            {
                var f = new ViewForm();
                f.sqlParam[0] = "t_order";
                // @SQLPARAM1@ is replaced by sqlParam[0].
                Assert.Equal("select * from t_order", f.Replace("select * from @SQLPARAM1@"));
                f.Sql.Items.Add("受注");
                f.Sql.Text = "受注";
                f.History.Items.AddRange(new object[] { "new", "last" });
                f.History.SelectedIndex = 0;
                string sql = "select * from @SQLPARAM1@ where id = '{{ID}}' and cd = '{{ID}}'";
                // Both {{ID}} places are filled from one reply, with its ASCII quote turned
                // full-width. The next ask for the same SQL offers the last reply in the control
                // named ID. With History at index 1 the earlier answer is reused. SQL without
                // placeholders comes back unchanged, and an empty Sql text gives an empty result.
                Assert.Equal(1, Ui.Replying("o'k", () => Assert.Equal("select * from t_order where id = 'o’k' and cd = 'o’k'", f.Ask(sql))));
                string offered = null;
                using (Ui.Answer(d => { offered = d.Controls.Find("ID", true)[0].Text; d.Close(); }))
                {
                    f.Ask(sql);
                }
                Assert.Equal("o'k", offered);
                f.History.SelectedIndex = 1;
                Assert.Equal(0, Ui.Dismissing(() => Assert.Equal("select * from t_order where id = 'o’k' and cd = 'o’k'", f.Ask(sql))));
                Assert.Equal("select 1", f.Ask("select 1"));
                f.Sql.Text = "";
                Assert.Equal("", f.Ask(sql));
            });
        }

        [Fact]
        public void ReplaceParamsVersionAndEventHandlers()
        {
            Ui.Run(() =>
            {
                var f = new ViewForm();
                // Login reads back the id and password given to SetReplaceParams. Version starts
                // with the running process's assembly name. Handlers counts the handlers attached
                // to the named event, 0 for an event with none.
                f.SetReplaceParams("u1", "pw", 3);
                Assert.Equal("u1/pw", f.Login);
                Assert.StartsWith("xunit.console ", f.Version());
                var button = new Button();
                button.Click += (s, e) => { };
                button.Click += (s, e) => { };
                Assert.Equal(2, f.Handlers(button, "Click"));
                Assert.Equal(0, f.Handlers(button, "DoubleClick"));
            });
        }
    }
}
