/*
 * Exports a grid to a new Excel workbook through late-bound COM. Columns are taken in display
 * order, and each exported column fills one sheet column: its header in row 1 and its values
 * below. The sheet is made visible only at the end. An error in any step is shown in a message box
 * over thisOwner instead of being thrown.
 */
using System;
using System.Windows.Forms;
using Microsoft.VisualBasic;

namespace MilaLio.Controls
{
    public partial class DataGridViewHelper
    {
        /// <summary>
        /// Sends the visible columns other than byte arrays, in display order, a header row then
        /// every row, to Microsoft Excel by late binding. bText sets the cells to text format
        /// before the values go in; otherwise numbers stay numbers.
        /// </summary>
        public void OutputExcel(DataGridView dataGridView, bool bText)
        {
            // An empty grid starts no Excel instance. A grid holding only the new-row placeholder
            // still has RowCount 1, so it is exported as a header row alone.
            if (dataGridView.RowCount < 1)
            {
                return;
            }
            try
            {
                using (new Stdlib.CCursor(thisOwner))
                {
                    DataGridViewColumn[] columns = new DataGridViewColumn[dataGridView.ColumnCount];
                    foreach (DataGridViewColumn column in dataGridView.Columns)
                    {
                        // DisplayIndex runs from 0 to ColumnCount-1 with no gaps, so every slot is
                        // filled. For example, a column moved to the front lands in columns[0]
                        // whatever its Index.
                        columns[column.DisplayIndex] = column;
                    }
                    dynamic xlApp = Interaction.CreateObject("Excel.Application");
                    dynamic xlBook = xlApp.Workbooks.Add();
                    dynamic xlSheet = xlBook.Worksheets[1];
                    if (bText)
                    {
                        // Text format on the whole sheet, set before any value goes in, keeps the
                        // strings written below as text.
                        xlSheet.Cells.NumberFormat = "@";
                    }
                    int col = 0;
                    foreach (DataGridViewColumn column in columns)
                    {
                        if (!column.Visible || column.ValueType == typeof(byte[])) continue;
                        // col counts only exported columns, so hidden and byte-array columns leave
                        // no empty sheet column. row restarts at 1 for each column.
                        col++;
                        xlSheet.Cells[1, col].Value = column.HeaderText;
                        int row = 1;
                        foreach (DataGridViewRow dgvRow in dataGridView.Rows)
                        {
                            if (dgvRow.IsNewRow) continue;
                            row++;
                            // The cell is read by column.Index, its data position, not by the
                            // display position that col follows.
                            object value = dgvRow.Cells[column.Index].Value;
                            // Null and DBNull become empty strings. In text mode each value goes
                            // in as its ToString text; otherwise the raw value keeps numbers and
                            // dates typed.
                            xlSheet.Cells[row, col].Value = (value == null || value is DBNull) ? string.Empty : (bText ? value.ToString() : value);
                        }
                    }
                    xlApp.Visible = true;
                }
            }
            catch (System.Exception ex1)
            {
                Stdlib.errinfo.MsgShow(thisOwner, ex1);
            }
        }
    }
}
