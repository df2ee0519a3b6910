/*
 * Tests DataGridViewHelper as a user reaches it, mostly through the grid's context menu. Each test
 * builds a Grid fixture: a formBase with a DataGridView, two status labels and a three-row table.
 * The helper is attached to the fixture's context menu, row handling and selection handling. Click
 * opens the menu over a cell, which sets the current cell and lets the menu's opening logic run,
 * then finds an item by its submenu path and performs it. The tests then check grid properties,
 * the clipboard, status label text and exported files. Several steps call protected grid members
 * through reflection to raise events that a user action would raise.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MilaLio.Controls;
using MilaLio.Forms;
using Xunit;

namespace Tests
{
    /// <summary>A form with a grid joined to DataGridViewHelper as the program joins them.</summary>
    sealed class Grid
    {
        /// <summary>
        /// The form's name, the grid's name and the table's name are fixed so the tests see the
        /// same values each time.
        /// </summary>
        public readonly formBase Form = new formBase { Name = "GridForm", Width = 800, Height = 400 };
        public readonly DataGridView Dgv = new DataGridView { Name = "grid", Dock = DockStyle.Fill };
        public readonly ToolStripStatusLabel Label1 = new ToolStripStatusLabel();
        public readonly ToolStripStatusLabel Label3 = new ToolStripStatusLabel();
        public readonly DataGridViewHelper Helper;
        /// <summary>
        /// The rows hold a comma, embedded quotes, two rows on the same day and a time of day, so
        /// CSV quoting and date display are exercised.
        /// </summary>
        public readonly DataTable Table = new DataTable("t");

        /// <summary>
        /// Builds a 2×2 PNG with one red pixel. Each call encodes the same image, so a test can
        /// compare exported bytes with a fresh call.
        /// </summary>
        public static byte[] Png()
        {
            using (var bmp = new Bitmap(2, 2))
            using (var ms = new MemoryStream())
            {
                bmp.SetPixel(0, 0, Color.Red);
                bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                return ms.ToArray();
            }
        }

        public Grid()
        {
            Table.Columns.Add("名前", typeof(string));
            Table.Columns.Add("数量", typeof(int));
            Table.Columns.Add("日付", typeof(DateTime));
            Table.Columns.Add("画像", typeof(byte[]));
            Table.Rows.Add("a,b", 3, new DateTime(2023, 4, 1), Png());
            Table.Rows.Add("say \"hi\"", 5, new DateTime(2023, 4, 2), Png());
            Table.Rows.Add("c", 1, new DateTime(2023, 4, 2, 13, 5, 0), Png());
            var strip = new StatusStrip();
            strip.Items.AddRange(new ToolStripItem[] { Label1, Label3 });
            Form.Controls.Add(Dgv);
            Form.Controls.Add(strip);
            Form.Show();
            // The helper is created after Form.Show, and it receives Label1 and the form's image
            // list.
            Helper = new DataGridViewHelper(Form, Label1, Form.GetImageList());
            Helper.dataGridView_SetContextMenuStrip(Dgv);
            Helper.dataGridView_RowPost(Dgv);
            Helper.Set_SelectionChanged(Dgv, Label3);
            // The data source is assigned only after every helper hook is attached.
            Dgv.DataSource = Table;
            // Mono's grid makes no column for a byte[] field, so the image column is added as
            // a program would.
            if (!Dgv.Columns.Contains("画像")) Dgv.Columns.Add(new DataGridViewImageColumn { Name = "画像", HeaderText = "画像", DataPropertyName = "画像", ValueType = typeof(byte[]) });
            Application.DoEvents();
        }

        /// <summary>Puts the columns in this display order (Mono's DisplayIndex setter does not reorder).</summary>
        public void DisplayOrder(params string[] names)
        {
            var field = typeof(DataGridViewColumn).GetField("displayIndex", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            for (int i = 0; i < names.Length; i++)
            {
                // If the private field cannot be found, the public DisplayIndex setter is used
                // instead.
                if (field != null) field.SetValue(Dgv.Columns[names[i]], i);
                else Dgv.Columns[names[i]].DisplayIndex = i;
            }
        }

        /// <summary>Raises SelectionChanged, which Mono's grid does not raise for a selection set in code.</summary>
        public void SelectionChanged()
        {
            typeof(DataGridView).GetMethod("OnSelectionChanged", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(Dgv, new object[] { EventArgs.Empty });
        }

        public ToolStripMenuItem Item(params string[] path)
        {
            // The first name is looked up in the top-level menu. Each later name is looked up in
            // the drop-down of the item found before it.
            ToolStripItem item = Dgv.ContextMenuStrip.Items[path[0]];
            foreach (string name in path.Skip(1)) item = ((ToolStripMenuItem)item).DropDownItems[name];
            return (ToolStripMenuItem)item;
        }

        /// <summary>Opens the context menu over the cell, as a right click does, and closes it.</summary>
        public void Open(int col, int row)
        {
            // The current cell is set first, because the menu's opening logic works on the current
            // cell.
            Dgv.CurrentCell = Dgv[col, row];
            // Mono sets the menu's source control from the right click itself, so it is set here.
            typeof(ContextMenuStrip).GetMethod("SetSourceControl", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)?.Invoke(Dgv.ContextMenuStrip, new object[] { Dgv });
            // DoEvents lets the opening handlers run and set each item's Available and Checked
            // state. The menu is then closed, and those states stay in place for Item and
            // PerformClick.
            Dgv.ContextMenuStrip.Show(Dgv, new Point(5, 5));
            Application.DoEvents();
            Dgv.ContextMenuStrip.Close();
        }

        public void Click(int col, int row, params string[] path)
        {
            Open(col, row);
            Item(path).PerformClick();
        }
    }

    public class GridHelperTests
    {
        /// <summary>
        /// Each constant is the name of a submenu and is used as the first name of an item path.
        /// </summary>
        const string Export = "ｴｸｽﾎﾟｰﾄ", Format = "書式設定", Select = "ｾﾙの選択", Rows = "行のｻｲｽﾞ調整", Cols = "列のｻｲｽﾞ調整";

        [Fact]
        public void CopyItems_PutTheCellAndTheColumnNameOnTheClipboard()
        {
            Ui.Run(() =>
            {
                var g = new Grid();
                // Cell (1,1) is the 数量 value of the second row, so the copied text is "5".
                g.Click(1, 1, "項目のｺﾋﾟｰ");
                Assert.Equal("5", Clipboard.GetText());
                g.Click(0, 1, "ｶﾗﾑ名のｺﾋﾟｰ");
                Assert.Equal("名前", Clipboard.GetText());
            });
        }

        [Fact]
        public void Csv_QuotesEveryFieldInDisplayOrderWithoutByteColumns()
        {
            string dir = Ui.TempDir();
            Ui.Run(() =>
            {
                var g = new Grid();
                // A link column is still exported, so converting 名前 shows that the column type
                // does not matter.
                g.Helper.ToLinkColumn(g.Dgv, "名前");
                // The display order is 数量, 名前, 画像, 日付. The expected header keeps this order but
                // leaves out the byte[] image column.
                g.DisplayOrder("数量", "名前", "画像", "日付");
                // The path passed to Ui.Replying is the file the test reads back after Ui.Run
                // returns.
                Ui.Replying(Path.Combine(dir, "h.csv"), () => g.Click(0, 0, Export, "CSVへ出力"));
                Ui.Replying(Path.Combine(dir, "n.csv"), () => g.Click(0, 0, Export, "CSVへ出力(ﾍｯﾀﾞなし)"));
            });
            string[] lines = File.ReadAllLines(Path.Combine(dir, "h.csv"), MilaLio.Stdlib.Tool.sjisEnc);
            // Every field is quoted, including header names.
            Assert.Equal("\"数量\",\"名前\",\"日付\"", lines[0]);
            Assert.StartsWith("\"3\",\"a,b\",\"", lines[1]);
            // The embedded quotes are doubled, so say "hi" is written as "say ""hi""".
            Assert.StartsWith("\"5\",\"say \"\"hi\"\"\",\"", lines[2]);
            // There are 4 lines: one header line and three data lines.
            Assert.Equal(4, lines.Length);
            // The headerless export must equal the headed one without its first line.
            Assert.Equal(lines.Skip(1), File.ReadAllLines(Path.Combine(dir, "n.csv"), MilaLio.Stdlib.Tool.sjisEnc));
        }

        [Fact]
        public void XmlAndJson_WriteTheVisibleColumns()
        {
            string dir = Ui.TempDir();
            Ui.Run(() =>
            {
                var g = new Grid();
                // Column 2's header is renamed and the column is then hidden, so the three exports
                // below must leave it out.
                Ui.Replying("日", () => g.Click(2, 0, Format, "ヘッダー文字列の変更"));
                g.Click(2, 0, Cols, "列の非表示");
                Ui.Replying(Path.Combine(dir, "s.xml"), () => g.Click(0, 0, Export, "XMLへ出力"));
                Ui.Replying(Path.Combine(dir, "n.xml"), () => g.Click(0, 0, Export, "XMLへ出力(Schemaなし)"));
                Ui.Replying(Path.Combine(dir, "j.json"), () => g.Click(0, 0, Export, "JSONへ出力"));
            });
            var withSchema = new DataSet();
            withSchema.ReadXml(Path.Combine(dir, "s.xml"));
            // In the file written with a schema, the column types survive the round trip, and the
            // table is named after the file ("s").
            Assert.Equal(typeof(int), withSchema.Tables["s"].Columns["数量"].DataType);
            Assert.False(withSchema.Tables["s"].Columns.Contains("日付"));
            string plain = File.ReadAllText(Path.Combine(dir, "n.xml"));
            // Without a schema, rows are still written as elements named after the file, "<n>".
            Assert.Contains("<n>", plain);
            Assert.DoesNotContain("xs:schema", plain);
            // Newtonsoft.Json reads the JSON back as a table, which checks the row count and that
            // embedded quotes are preserved.
            var json = Newtonsoft.Json.JsonConvert.DeserializeObject<DataTable>(File.ReadAllText(Path.Combine(dir, "j.json")));
            Assert.Equal(3, json.Rows.Count);
            Assert.Equal("say \"hi\"", json.Rows[1]["名前"]);
            Assert.False(json.Columns.Contains("日付"));
        }

        [Fact]
        public void Excel_NumbersStayNumbersAndTextIsText()
        {
            string file = ExcelStandIn.Application.OutputFile;
            Ui.Run(() =>
            {
                var g = new Grid();
                g.Helper.ToLinkColumn(g.Dgv, "名前");
                // The output file is read as tab-separated lines after each export.
                g.Click(0, 0, Export, "数字形式でExcelへ出力");
                string[] numbers = File.ReadAllLines(file);
                // The header cell at position 1,1 has format General and type String.
                Assert.Contains("1\t1\tGeneral\tString\t名前", numbers);
                // In number mode, 数量's value 3 in the first data row stays an Int32.
                Assert.Contains("2\t2\tGeneral\tInt32\t3", numbers);
                Assert.DoesNotContain(numbers, l => l.Contains("Byte[]") || l.Contains("画像"));
                // 12 lines are 4 rows (header plus three data rows) times 3 columns, because the
                // byte[] image column is not written.
                Assert.Equal(12, numbers.Length);
                g.Click(0, 0, Export, "文字形式でExcelへ出力");
                // In text mode, the same cell gets the "@" format and is written as a String.
                Assert.Contains("2\t2\t@\tString\t3", File.ReadAllLines(file));
            });
        }

        [Fact]
        public void ByteColumnItems_CopyTheImageAndWriteTheBytes()
        {
            string dir = Ui.TempDir();
            Ui.Run(() =>
            {
                var g = new Grid();
                // Opening the menu on the image column (3) makes the image copy item available.
                g.Open(3, 0);
                Assert.True(g.Item(Export, "画像のｺﾋﾟｰ").Available);
                g.Item(Export, "画像のｺﾋﾟｰ").PerformClick();
                Assert.True(Clipboard.ContainsImage());
                Ui.Replying(Path.Combine(dir, "one.png"), () => g.Item(Export, "BinaryDataをﾌｧｲﾙへ出力").PerformClick());
                g.Dgv.ClearSelection();
                // Two image cells are selected, in rows 0 and 2, so the serial export writes two
                // files.
                g.Dgv[3, 0].Selected = g.Dgv[3, 2].Selected = true;
                Ui.Replying(Path.Combine(dir, "pic.jpg"), () => g.Item(Export, "BinaryDataの連続出力").PerformClick());
                g.Open(0, 0);
                // On a text column, the image copy item is hidden.
                Assert.False(g.Item(Export, "画像のｺﾋﾟｰ").Available);
            });
            // The single-cell export writes exactly the stored bytes.
            Assert.Equal(Grid.Png(), File.ReadAllBytes(Path.Combine(dir, "one.png")));
            // Serial output inserts a five-digit counter before the extension, starting at 00001
            // and adding one file per selected cell.
            Assert.True(File.Exists(Path.Combine(dir, "pic00001.jpg")));
            Assert.True(File.Exists(Path.Combine(dir, "pic00002.jpg")));
            Assert.False(File.Exists(Path.Combine(dir, "pic00003.jpg")));
        }

        [Fact]
        public void SqlCommand_CopiesTheLastSqlAndHidesItsColumns()
        {
            Ui.Run(() =>
            {
                var g = new Grid();
                // The names between the HIDE tags are split at commas, and the space before 日付 is
                // ignored. The whole command text is kept for the copy item.
                g.Helper.ColumnsHideSQLCommand(g.Dgv, "select * from t <HIDE>名前, 日付</HIDE>");
                Assert.False(g.Dgv.Columns["名前"].Visible);
                Assert.False(g.Dgv.Columns["日付"].Visible);
                g.Click(1, 0, Export, "SQLｺﾏﾝﾄﾞ取得");
                Assert.Equal("select * from t <HIDE>名前, 日付</HIDE>", Clipboard.GetText());
                g.Helper.ColumnsShow(g.Dgv.Columns["名前"], true);
                Assert.True(g.Dgv.Columns["名前"].Visible);
                g.Helper.ColumnsHide(g.Dgv, "数量");
                Assert.False(g.Dgv.Columns["数量"].Visible);
            });
        }

        [Fact]
        public void ColumnSize_ModesPositionWidthHideAndRestore()
        {
            Ui.Run(() =>
            {
                var g = new Grid();
                // The grid's Tag and the layout name match, and the 150 width is saved under that
                // name.
                g.Dgv.Tag = "GridLayout";
                g.Dgv.Columns[0].Width = 150;
                g.Helper.dataGridView_ColumnsWidth_Save(g.Dgv, "GridLayout");
                string[] modes = { "ｾﾙの内容に合わせる", "ﾍｯﾀﾞｰｾﾙを除くｾﾙの内容に合わせる", "ﾍｯﾀﾞｰｾﾙの内容に合わせる", "表示中ｾﾙの内容に合わせる", "ﾍｯﾀﾞｰｾﾙを除く表示中ｾﾙの内容に合わせる", "幅いっぱいに表示" };
                DataGridViewAutoSizeColumnsMode[] expect = { DataGridViewAutoSizeColumnsMode.AllCells, DataGridViewAutoSizeColumnsMode.AllCellsExceptHeader, DataGridViewAutoSizeColumnsMode.ColumnHeader, DataGridViewAutoSizeColumnsMode.DisplayedCells, DataGridViewAutoSizeColumnsMode.DisplayedCellsExceptHeader, DataGridViewAutoSizeColumnsMode.Fill };
                for (int i = 0; i < modes.Length; i++)
                {
                    // Each item sets its AutoSizeColumnsMode and becomes the checked item.
                    g.Click(0, 0, Cols, modes[i]);
                    Assert.Equal(expect[i], g.Dgv.AutoSizeColumnsMode);
                    Assert.True(g.Item(Cols, modes[i]).Checked);
                }
                g.Click(0, 0, Cols, "自動調整なし");
                Assert.Equal(DataGridViewAutoSizeColumnsMode.None, g.Dgv.AutoSizeColumnsMode);
                // Returning to no auto-size restores the saved width of 150 that the auto modes
                // had changed.
                Assert.Equal(150, g.Dgv.Columns[0].Width);
                Ui.Replying("2", () => g.Click(0, 0, Cols, "列の位置"));
                Assert.NotEqual(0, g.Dgv.Columns[0].DisplayIndex);
                // A reply of 3000 leaves the width at 1500, which is the value the test expects.
                Ui.Replying("3000", () => g.Click(1, 0, Cols, "列の幅"));
                Assert.Equal(1500, g.Dgv.Columns[1].Width);
                g.Click(1, 0, Cols, "列の非表示");
                Assert.False(g.Dgv.Columns[1].Visible);
                // After the restore item, turning auto-size off keeps the width set by hand (99)
                // rather than the saved 150.
                g.Click(0, 0, Format, "列幅の復元");
                g.Dgv.Columns[0].Width = 99;
                g.Click(0, 0, Cols, "自動調整なし");
                Assert.Equal(99, g.Dgv.Columns[0].Width);
            });
        }

        [Fact]
        public void RowSize_EachModeIsSetAndChecked()
        {
            Ui.Run(() =>
            {
                var g = new Grid();
                string[] modes = { "ｾﾙの内容に合わせる", "ﾍｯﾀﾞｰｾﾙを除くｾﾙの内容に合わせる", "ﾍｯﾀﾞｰｾﾙの内容に合わせる", "表示中ｾﾙの内容に合わせる", "ﾍｯﾀﾞｰｾﾙを除く表示中ｾﾙの内容に合わせる", "表示中ﾍｯﾀﾞｰｾﾙの内容に合わせる", "自動調整なし" };
                DataGridViewAutoSizeRowsMode[] expect = { DataGridViewAutoSizeRowsMode.AllCells, DataGridViewAutoSizeRowsMode.AllCellsExceptHeaders, DataGridViewAutoSizeRowsMode.AllHeaders, DataGridViewAutoSizeRowsMode.DisplayedCells, DataGridViewAutoSizeRowsMode.DisplayedCellsExceptHeaders, DataGridViewAutoSizeRowsMode.DisplayedHeaders, DataGridViewAutoSizeRowsMode.None };
                for (int i = 0; i < modes.Length; i++)
                {
                    g.Click(0, 0, Rows, modes[i]);
                    Assert.Equal(expect[i], g.Dgv.AutoSizeRowsMode);
                    // The menu is reopened before Checked is read, so the opening logic has
                    // refreshed the row items.
                    g.Open(0, 0);
                    Assert.True(g.Item(Rows, modes[i]).Checked);
                }
            });
        }

        [Fact]
        public void Freezing_ColumnRowAndBoth_OnThenOff()
        {
            Ui.Run(() =>
            {
                var g = new Grid();
                g.Click(1, 1, Format, "列を固定");
                Assert.True(g.Dgv.Columns[1].Frozen);
                // Freezing marks the column with a divider width of 2.
                Assert.Equal(2, g.Dgv.Columns[1].DividerWidth);
                g.Click(1, 1, Format, "列を固定");
                // Setting Frozen on a column also freezes the columns to its left, so unfreezing
                // must clear column 0 as well.
                Assert.False(g.Dgv.Columns[0].Frozen || g.Dgv.Columns[1].Frozen);
                g.Click(1, 1, Format, "行を固定");
                Assert.True(g.Dgv.Rows[1].Frozen);
                Assert.Equal(2, g.Dgv.Rows[1].DividerHeight);
                g.Click(1, 1, Format, "行を固定");
                Assert.False(g.Dgv.Rows[1].Frozen);
                g.Click(1, 1, Format, "行・列を固定");
                Assert.True(g.Dgv.Rows[1].Frozen && g.Dgv.Columns[1].Frozen);
                g.Open(1, 1);
                Assert.True(g.Item(Format, "行・列を固定").Checked);
                g.Item(Format, "行・列を固定").PerformClick();
                // The combined item removes both freezes and sets the row divider back to 0.
                Assert.False(g.Dgv.Rows[1].Frozen || g.Dgv.Columns[1].Frozen);
                Assert.Equal(0, g.Dgv.Rows[1].DividerHeight);
            });
        }

        [Fact]
        public void Summary_BlanksRepeatedValuesUntilSwitchedOff()
        {
            Ui.Run(() =>
            {
                var g = new Grid();
                // Row 1 now repeats row 0's 名前 value, so summary display has a value to blank.
                g.Table.Rows[1]["名前"] = "a,b";
                g.Click(0, 1, Format, "まとめ表示");
                // The repeated value in row 1 is shown blank, while row 0 keeps its own value.
                Assert.Equal("", g.Dgv[0, 1].FormattedValue);
                Assert.Equal("3", g.Dgv[1, 0].FormattedValue);
                // Header cells are formatted with index -1 (Mono's grid does not raise it itself).
                var headers = new[] { new DataGridViewCellFormattingEventArgs(0, -1, "名前", typeof(string), new DataGridViewCellStyle()), new DataGridViewCellFormattingEventArgs(-1, 1, "", typeof(string), new DataGridViewCellStyle()) };
                foreach (var e in headers) typeof(DataGridView).GetMethod("OnCellFormatting", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(g.Dgv, new object[] { e });
                // Header cells, which use index -1, keep their text while summary display is on.
                Assert.Equal("名前", headers[0].Value);
                g.Open(0, 1);
                Assert.True(g.Item(Format, "まとめ表示").Checked);
                g.Item(Format, "まとめ表示").PerformClick();
                Assert.Equal("a,b", g.Dgv[0, 1].FormattedValue);
                g.Open(0, 1);
                Assert.False(g.Item(Format, "まとめ表示").Checked);
                // Passing a column index turns summary display on for that column. Calling without
                // one turns it off again.
                g.Helper.dataGridView_CellSummary(g.Dgv, 0);
                Assert.Equal("", g.Dgv[0, 1].FormattedValue);
                g.Helper.dataGridView_CellSummary(g.Dgv);
                Assert.Equal("a,b", g.Dgv[0, 1].FormattedValue);
            });
        }

        [Fact]
        public void FormatItems_WrapDateRightHeaderAndFilter()
        {
            Ui.Run(() =>
            {
                var g = new Grid();
                g.Click(0, 0, Format, "折り返し表示");
                Assert.Equal(DataGridViewTriState.True, g.Dgv.DefaultCellStyle.WrapMode);
                // Wrapping also sets rows to size to all cells.
                Assert.Equal(DataGridViewAutoSizeRowsMode.AllCells, g.Dgv.AutoSizeRowsMode);
                g.Click(0, 0, Format, "折り返し表示");
                Assert.Equal(DataGridViewTriState.False, g.Dgv.DefaultCellStyle.WrapMode);
                g.Open(0, 0);
                // The detailed date item is offered only on a DateTime column.
                Assert.False(g.Item(Format, "日時詳細表示").Available);
                g.Click(2, 2, Format, "日時詳細表示");
                // Turning the detailed date item on sets the "G" format, and a second click
                // removes it.
                Assert.Equal("G", g.Dgv.Columns[2].DefaultCellStyle.Format);
                g.Click(2, 2, Format, "日時詳細表示");
                Assert.NotEqual("G", g.Dgv.Columns[2].DefaultCellStyle.Format);
                g.Click(0, 0, Format, "右ぞろえ");
                Assert.Equal(DataGridViewContentAlignment.MiddleRight, g.Dgv.Columns[0].DefaultCellStyle.Alignment);
                g.Click(0, 0, Format, "右ぞろえ");
                Assert.Equal(DataGridViewContentAlignment.NotSet, g.Dgv.Columns[0].DefaultCellStyle.Alignment);
                Ui.Replying("品名", () => g.Click(0, 0, Format, "ヘッダー文字列の変更"));
                Assert.Equal("品名", g.Dgv.Columns[0].HeaderText);
                // Changing the header text also renames the column.
                Assert.Equal("品名", g.Dgv.Columns[0].Name);
                Assert.False(g.Helper.FilterData);
                g.Click(0, 0, Format, "表示ﾃﾞｰﾀのﾌｨﾙﾀ");
                Assert.True(g.Helper.FilterData);
                g.Open(0, 0);
                Assert.True(g.Item(Format, "表示ﾃﾞｰﾀのﾌｨﾙﾀ").Checked);
            });
        }

        [Fact]
        public void Selection_EachModeAndMultiSelect()
        {
            Ui.Run(() =>
            {
                var g = new Grid();
                // Every column is made NotSortable first, because the grid refuses full-column and
                // column-header selection while any column sorts automatically.
                foreach (DataGridViewColumn c in g.Dgv.Columns) c.SortMode = DataGridViewColumnSortMode.NotSortable;
                string[] modes = { "ｾﾙを選択", "行全体を選択", "列全体を選択", "ｾﾙを選択(行)", "ｾﾙを選択(列)" };
                DataGridViewSelectionMode[] expect = { DataGridViewSelectionMode.CellSelect, DataGridViewSelectionMode.FullRowSelect, DataGridViewSelectionMode.FullColumnSelect, DataGridViewSelectionMode.RowHeaderSelect, DataGridViewSelectionMode.ColumnHeaderSelect };
                for (int i = 0; i < modes.Length; i++)
                {
                    g.Click(0, 0, Select, modes[i]);
                    Assert.Equal(expect[i], g.Dgv.SelectionMode);
                }
                bool multi = g.Dgv.MultiSelect;
                g.Click(0, 0, Select, "複数行の選択");
                Assert.Equal(!multi, g.Dgv.MultiSelect);
                g.Click(0, 0, Select, "ｾﾙを選択");
                g.Dgv.Columns[0].SortMode = DataGridViewColumnSortMode.Automatic;
                g.Open(0, 0);
                // Once column 0 sorts automatically again, the full-column selection item is
                // hidden.
                Assert.False(g.Item(Select, "列全体を選択").Available);
            });
        }

        [Fact]
        public void Opening_ShowsTheCurrentColumnAndHidesCopyForNull()
        {
            Ui.Run(() =>
            {
                var g = new Grid();
                g.Open(1, 0);
                // The label shows the column name, a full-width space, and the value's type in
                // parentheses.
                Assert.Equal("数量　(Int32)", g.Label1.Text);
                g.Table.Rows[0]["名前"] = DBNull.Value;
                g.Open(0, 0);
                // The copy item is hidden when the cell holds DBNull.
                Assert.False(g.Item("項目のｺﾋﾟｰ").Available);
                g.Open(1, 0);
                Assert.True(g.Item("項目のｺﾋﾟｰ").Available);
                // Row 3 is one past the three data rows, which is the grid's new-row line.
                Assert.Equal(0, Ui.Dismissing(() => g.Open(0, 3)));
                Assert.Equal("名前　(DBNull)", g.Label1.Text);
                Assert.False(g.Item("項目のｺﾋﾟｰ").Available);
            });
        }

        [Fact]
        public void RowPost_RightClickSelectsTheClickedCell()
        {
            Ui.Run(() =>
            {
                var g = new Grid();
                g.Dgv.ClearSelection();
                g.Dgv[0, 0].Selected = true;
                // The arguments are column 1, row 2, a location inside the cell, and a right
                // button.
                var args = new DataGridViewCellMouseEventArgs(1, 2, 1, 1, new MouseEventArgs(MouseButtons.Right, 1, 1, 1, 0));
                typeof(DataGridView).GetMethod("OnCellMouseClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(g.Dgv, new object[] { args });
                Assert.True(g.Dgv[1, 2].Selected);
                // A right click selects the clicked cell and clears the earlier selection.
                Assert.False(g.Dgv[0, 0].Selected);
            });
        }

        [Fact]
        public void SelectionChanged_ShowsTheStatistics()
        {
            Ui.Run(() =>
            {
                var g = new Grid();
                g.Dgv.SelectionMode = DataGridViewSelectionMode.CellSelect;
                g.Dgv.ClearSelection();
                for (int r = 0; r < 3; r++) g.Dgv[1, r].Selected = true;
                g.SelectionChanged();
                // The 数量 cells hold 3, 5 and 1: 3 values, total 9, largest 5, smallest 1, average
                // 9/3 = 3.
                Assert.Equal("quantity: 3  total: 9  max: 5  min: 1  ave: 3", g.Label3.Text);
                g.Dgv[0, 0].Selected = true;
                g.SelectionChanged();
                // Once a text cell is also selected, no statistics are shown.
                Assert.Equal("", g.Label3.Text);
                g.Dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
                g.Dgv.Rows[0].Selected = g.Dgv.Rows[1].Selected = true;
                g.SelectionChanged();
                // In full-row mode, the label reports the number of selected rows.
                Assert.Equal("lines: 2", g.Label3.Text);
            });
        }

        [Fact]
        public void Layout_SavedComesBackOnANewForm()
        {
            Ui.Run(() =>
            {
                var g = new Grid();
                g.Dgv.Columns[1].Width = 123;
                g.Dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
                g.Helper.dataGridView_ColumnsWidth_Save(g.Dgv, "Layout 1");
                var h = new Grid();
                // The second grid's data source is cleared so that SetDataGridView binds the table
                // itself and applies the layout.
                h.Dgv.DataSource = null;
                // SetDataGridView returns true here. It restores the saved width and selection
                // mode, and it right-aligns the int column.
                Assert.True(h.Helper.SetDataGridView(h.Dgv, h.Table, "Layout"));
                Assert.Equal(123, h.Dgv.Columns[1].Width);
                Assert.Equal(DataGridViewSelectionMode.FullRowSelect, h.Dgv.SelectionMode);
                Assert.Equal(DataGridViewContentAlignment.MiddleRight, h.Dgv.Columns["数量"].DefaultCellStyle.Alignment);
            });
        }

        [Fact]
        public void PublicCalls_ValuesAlignmentColumnTypesAndText()
        {
            string dir = Ui.TempDir();
            Ui.Run(() =>
            {
                var g = new Grid();
                g.Helper.dataGridMiddleAutoRight(g.Dgv);
                // Automatic right alignment covers the date column but not the image column.
                Assert.Equal(DataGridViewContentAlignment.MiddleRight, g.Dgv.Columns["日付"].DefaultCellStyle.Alignment);
                Assert.NotEqual(DataGridViewContentAlignment.MiddleRight, g.Dgv.Columns["画像"].DefaultCellStyle.Alignment);
                g.Dgv.CurrentCell = g.Dgv[0, 1];
                // The value is written into the current row, row 1. A read without a row index
                // also uses the current row, and one with index 2 reads "c".
                g.Helper.dataGridToSetValue(g.Dgv, "名前", "x");
                Assert.Equal("x", g.Helper.dataGridToColumnData(g.Dgv, "名前"));
                Assert.Equal("c", g.Helper.dataGridToColumnData(g.Dgv, "名前", 2));
                g.Helper.dataGridMiddleCenter(g.Dgv, "名前", DataGridViewAutoSizeColumnMode.None);
                Assert.Equal(DataGridViewContentAlignment.MiddleCenter, g.Dgv.Columns["名前"].DefaultCellStyle.Alignment);
                g.Helper.dataGridMiddleRight(g.Dgv, "名前", DataGridViewAutoSizeColumnMode.None);
                Assert.Equal(DataGridViewContentAlignment.MiddleRight, g.Dgv.Columns["名前"].DefaultCellStyle.Alignment);
                g.Helper.ToCalendarColumn(g.Dgv, "日付");
                Assert.IsType<CalendarColumn>(g.Dgv.Columns["日付"]);
                // Converting to a calendar column keeps the column at index 2.
                Assert.Equal(2, g.Dgv.Columns["日付"].Index);
                g.Helper.ToLinkColumn(g.Dgv, "名前");
                Assert.IsType<DataGridViewLinkColumn>(g.Dgv.Columns["名前"]);
                // The comma-separated list "1,3,5" becomes three combo items.
                g.Helper.ToComboBoxColumn(g.Dgv, "数量", "1,3,5");
                Assert.Equal(3, ((DataGridViewComboBoxColumn)g.Dgv.Columns["数量"]).Items.Count);
                g.Helper.ToButtonColumn(g.Dgv, "数量", "押す");
                Assert.Equal("押す", ((DataGridViewButtonColumn)g.Dgv.Columns["数量"]).Text);
                g.Helper.ToCheckBoxColumn(g.Dgv, "数量");
                Assert.Equal(1, ((DataGridViewCheckBoxColumn)g.Dgv.Columns["数量"]).TrueValue);
                g.Helper.dataGridView_ColumnsWidth_Save(g.Dgv, null);
                g.Dgv.Columns["画像"].Visible = false;
                // Only visible columns are written, so the hidden image column is left out. For
                // this call, Ui.Replying returns 1.
                Assert.Equal(1, Ui.Replying(Path.Combine(dir, "c.txt"), () => g.Helper.OutputColumnsTxt(g.Dgv)));
            });
            string[] lines = File.ReadAllLines(Path.Combine(dir, "c.txt"), MilaLio.Stdlib.Tool.sjisEnc);
            Assert.Equal("名前,数量,日付", lines[0]);
            // The column names are joined by commas, with no trailing comma on any line.
            Assert.All(lines, l => Assert.False(l.EndsWith(",")));
        }

        [Fact]
        public void CalendarColumn_CellsFollowTheDateFormatAndTheEditorHandsTheDateBack()
        {
            Ui.Run(() =>
            {
                var g = new Grid();
                // The date format is a static setting that is read when the column is converted,
                // so it is reset to 0 straight after so later code sees the default.
                MilaLio.DBService.Public.ps_nDateFormat = 1;
                g.Helper.ToCalendarColumn(g.Dgv, "日付");
                MilaLio.DBService.Public.ps_nDateFormat = 0;
                Assert.Equal("yyyy/MM/dd\n (ddd)", g.Dgv["日付", 0].Style.Format);
                // A new CalendarCell uses the short date format "d".
                Assert.Equal("d", new CalendarCell().Style.Format);
                Assert.Equal(typeof(CalendarEditingControl), g.Dgv["日付", 0].EditType);
                g.Dgv.CurrentCell = g.Dgv["日付", 0];
                var editor = new CalendarEditingControl { EditingControlDataGridView = g.Dgv };
                // February 29, 2024 is a valid leap day. Setting Value marks the editor as
                // changed.
                editor.Value = new DateTime(2024, 2, 29);
                Assert.True(editor.EditingControlValueChanged);
                Assert.Equal(new DateTime(2024, 2, 29).ToShortDateString(), editor.GetEditingControlFormattedValue(DataGridViewDataErrorContexts.Commit));
                // A formatted string is parsed back into a date, so "2023/04/01" yields April 1,
                // 2023.
                editor.EditingControlFormattedValue = "2023/04/01";
                Assert.Equal(new DateTime(2023, 4, 1), editor.Value.Date);
            });
        }
    }
}
