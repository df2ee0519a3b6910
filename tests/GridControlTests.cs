/*
 * Tests the DataGridViewEx and DataGridViewCp grids on a shown form inside Ui.Run. The
 * DataGridViewEx tests check how rows are marked when they differ from the data first loaded,
 * Return moving like Tab, and combo columns that accept typed values. The DataGridViewCp test
 * checks that copied content is plain text only. Shown and Table give each test a fresh grid with
 * two text columns and two rows. ObjectCollections lets a non-generic item list be searched by
 * Assert.Contains.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace Tests
{
    public class GridControlTests
    {
        class ExGrid : DataGridViewEx
        {
            /// <summary>
            /// ProcessDialogKey is protected, so this wrapper lets a test send a key and read
            /// whether the grid handled it.
            /// </summary>
            public bool Key(Keys k) => ProcessDialogKey(k);
        }

        /// <summary>
        /// The form is shown before SetDataSource, and DoEvents runs afterwards so the grid has
        /// built its rows before the test asserts on them.
        /// </summary>
        static ExGrid Shown(DataTable table)
        {
            var form = new Form { Width = 600, Height = 300 };
            var grid = new ExGrid { Dock = DockStyle.Fill };
            form.Controls.Add(grid);
            form.Show();
            grid.SetDataSource(table);
            Application.DoEvents();
            return grid;
        }

        static DataTable Table()
        {
            var t = new DataTable();
            t.Columns.Add("a");
            t.Columns.Add("b");
            t.Rows.Add("1", "x");
            t.Rows.Add("2", "y");
            return t;
        }

        [Fact]
        public void DataGridViewEx_MarksChangedRowsAgainstTheLoadedData()
        {
            Ui.Run(() =>
            {
                var grid = Shown(Table());
                // Called with no row, CheckEditRow reports whether any row differs from the loaded
                // data: false here, true after the edit below.
                Assert.False(grid.CheckEditRow());
                grid[1, 1].Value = "z";
                grid.CheckEditRow(1);
                Assert.Equal("#", grid.Rows[1].HeaderCell.Value);
                Assert.Equal(Color.Pink, grid[1, 1].Style.BackColor);
                Assert.NotEqual(Color.Pink, grid[0, 1].Style.BackColor);
                Assert.True(grid.CheckEditRow());
                // Putting the loaded value "y" back clears the mark: the header becomes empty and
                // the cell returns to the alternating style, because row 1 is an odd row.
                grid[1, 1].Value = "y";
                grid.CheckEditRow(1);
                Assert.Equal("", grid.Rows[1].HeaderCell.Value);
                Assert.Equal(grid.AlternatingRowsDefaultCellStyle.BackColor, grid[1, 1].Style.BackColor);
                // After a removal through RemoveAtEx, the rows shift up, so the edited row is
                // checked with index 0.
                grid.RemoveAtEx(0);
                grid[1, 1].Value = "x";
                grid.CheckEditRow(0);
                Assert.Equal("#", grid.Rows[0].HeaderCell.Value);
            });
        }

        [Fact]
        public void DataGridViewEx_EnterMovesLikeTab()
        {
            Ui.Run(() =>
            {
                var grid = Shown(Table());
                grid.CurrentCell = grid[0, 0];
                Assert.True(grid.Key(Keys.Return));
                Assert.Equal(1, grid.CurrentCell.ColumnIndex);
                // With bTab cleared, Return leaves the current column at 1.
                grid.bTab = false;
                grid.Key(Keys.Return);
                Assert.Equal(1, grid.CurrentCell.ColumnIndex);
            });
        }

        [Fact]
        public void DataGridViewEx_ComboColumnTakesANewValue()
        {
            Ui.Run(() =>
            {
                var grid = Shown(Table());
                // The combo column is bound to field "b" and replaces the generated "b" column.
                var combo = new DataGridViewComboBoxColumn { Name = "c", DataPropertyName = "b" };
                combo.Items.AddRange("x", "y");
                grid.Columns.Remove("b");
                grid.Columns.Add(combo);
                // Listing the column in ComboBoxColumnName gives its editor the DropDown style, so
                // text that is not in Items can be typed.
                grid.ComboBoxColumnName = new[] { "c" };
                grid.CurrentCell = grid["c", 0];
                Assert.True(grid.BeginEdit(true));
                var editor = (ComboBox)grid.EditingControl;
                Assert.Equal(ComboBoxStyle.DropDown, editor.DropDownStyle);
                editor.Text = "w";
                // Ending the edit adds the typed "w" to the column's Items and commits it as the
                // cell value.
                grid.EndEdit();
                // Cast comes from ObjectCollections and turns the non-generic Items list into
                // IEnumerable<object>.
                Assert.Contains("w", combo.Items.Cast());
                Assert.Equal("w", grid["c", 0].Value);
            });
        }

        [Fact]
        public void DataGridViewCp_CopiesPlainTextOnly()
        {
            Ui.Run(() =>
            {
                var form = new Form();
                var grid = new DataGridViewCp { Dock = DockStyle.Fill };
                form.Controls.Add(grid);
                form.Show();
                grid.DataSource = Table();
                Application.DoEvents();
                grid.SelectAll();
                DataObject data = grid.GetClipboardContent();
                Assert.DoesNotContain(DataFormats.Html, data.GetFormats());
                Assert.DoesNotContain(DataFormats.CommaSeparatedValue, data.GetFormats());
                // Cells are joined by tabs, so the first data row reads "1\tx".
                Assert.Contains("1\tx", data.GetText());
                grid.ClearSelection();
                // With nothing selected, the grid offers no clipboard object at all.
                Assert.Null(grid.GetClipboardContent());
            });
        }
    }

    static class ObjectCollections
    {
        /// <summary>
        /// Lazily yields each element as an object. Nothing is copied, so the list must not change
        /// while it is being enumerated.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<object> Cast(this System.Collections.IList list)
        {
            foreach (object o in list) yield return o;
        }
    }
}
