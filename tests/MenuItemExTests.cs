/*
 * Tests the context-menu item that shows a DataGridView with its rows and columns swapped, and how
 * Tool.LoadClass reports failures. Grid binds a two-row table with the requested number of
 * columns. Joined shows the form and then attaches a MenuItemEx to the grid. Shows opens and
 * closes the context menu before reading the item's Available state. All UI work runs through
 * Ui.Run, and the error dialogs are closed by Ui.Dismissing.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MilaLio.Controls;
using MilaLio.Forms;
using MilaLio.Stdlib;
using Xunit;

namespace Tests
{
    public class MenuItemExTests
    {
        /// <summary>
        /// The swap item's text is used both as its key in the context menu's Items and as the
        /// title of the form it opens.
        /// </summary>
        const string Swap = "行と列の入れ替え表示";

        static DataGridView Grid(formBase form, int columns)
        {
            var table = new DataTable();
            for (int c = 0; c < columns; c++) table.Columns.Add("c" + c);
            // Cells are named r<row>c<column>, so the transposed test can tell which source cell
            // landed where.
            table.Rows.Add(Enumerable.Range(0, columns).Select(c => (object)("r0c" + c)).ToArray());
            table.Rows.Add(Enumerable.Range(0, columns).Select(c => (object)("r1c" + c)).ToArray());
            // AllowUserToAddRows is off so the grid holds exactly the two data rows.
            var dgv = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false };
            form.Controls.Add(dgv);
            dgv.DataSource = table;
            return dgv;
        }

        static bool Shows(DataGridView dgv)
        {
            // The menu is opened and events are pumped so that any visibility logic run on opening
            // has taken effect before Available is read.
            dgv.ContextMenuStrip.Show(dgv, new Point(5, 5));
            Application.DoEvents();
            dgv.ContextMenuStrip.Close();
            return dgv.ContextMenuStrip.Items[Swap].Available;
        }

        static DataGridView Joined(formBase form, int columns)
        {
            var dgv = Grid(form, columns);
            form.Show();
            new MenuItemEx(new DataGridMenu.MenuParam(dgv, form), "id", 1).SetSwapRowsAndColumns(dgv);
            return dgv;
        }

        [Fact]
        public void SwapItem_ShowsOnlyForMoreColumnsThanTheSetting()
        {
            Ui.Run(() =>
            {
                // With no setting, 11 columns show the item and 10 do not. With SwapRowsandColumns
                // set to 3, 4 columns show it and 3 do not. The item therefore appears only when
                // the column count exceeds the threshold.
                Assert.True(Shows(Joined(new formBase(), 11)));
                Assert.False(Shows(Joined(new formBase(), 10)));
                Ui.WithAppSettings(() =>
                {
                    Assert.True(Shows(Joined(new formBase(), 4)));
                    Assert.False(Shows(Joined(new formBase(), 3)));
                }, "SwapRowsandColumns", "3");
            });
        }

        [Fact]
        public void SwapItem_ClickShowsTheGridTransposedInUseDBAccess()
        {
            Ui.Run(() =>
            {
                var form = new formBase();
                form.Show();
                var dgv = Joined(form, 11);
                dgv.Columns["c1"].HeaderText = "見出し";
                dgv.Columns["c2"].Visible = false;
                dgv.ContextMenuStrip.Items[Swap].PerformClick();
                Form view = Application.OpenForms.Cast<Form>().Single(f => f.Text == Swap);
                var swapped = (DataGridView)view.Controls[0];
                Application.DoEvents();
                // The 11 source columns minus the hidden c2 give 10 rows. The 3 columns are the
                // header plus the two source rows. Row 1 is c1, holding its header text in column
                // 0 and r1c1 in column 2. Row 2 is c3 because c2 is skipped, so it holds r0c3 in
                // column 1.
                Assert.Equal(10, swapped.RowCount);
                Assert.Equal(3, swapped.ColumnCount);
                Assert.Equal("見出し", swapped[0, 1].Value);
                Assert.Equal("r1c1", swapped[2, 1].Value);
                Assert.Equal("r0c3", swapped[1, 2].Value);
                Assert.Same(form, view.Owner);
            });
        }

        [Fact]
        public void LoadClass_MissingFileOrClassIsReportedOverTheForm()
        {
            Ui.Run(() =>
            {
                var form = new formBase();
                form.Show();
                // Each failing load shows exactly one modal message, which Dismissing closes, and
                // returns null; the message is then read from errinfo.Message. The first call
                // names a missing assembly file, the second a present assembly without the class.
                // The last call, with both present, gives a non-null result.
                Assert.Equal(1, Ui.Dismissing(() => Assert.Null(Tool.LoadClass(form, "NoSuchApp.dll", "UseDBAccess.MainTabApp"))));
                Assert.StartsWith("ｱﾌﾟﾘｹｰｼｮﾝﾌｧｲﾙが見つかりません。", errinfo.Message);
                Assert.Equal(1, Ui.Dismissing(() => Assert.Null(Tool.LoadClass(form, MenuItemEx.UseDBAccess, "UseDBAccess.NoSuchClass"))));
                Assert.StartsWith("Classの読み込みに失敗しました。", errinfo.Message);
                Assert.NotNull(Tool.LoadClass(form, MenuItemEx.UseDBAccess, "UseDBAccess.MainTabApp"));
            });
        }
    }
}
