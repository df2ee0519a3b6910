/*
 * Adds shared behaviour to Windows Forms DataGridView controls owned by one form: numbered row
 * headers, a right-click menu for copying, exporting, sizing, freezing and selection modes, a
 * status-bar summary of selected cells, and per-screen column layouts kept in an ini file.
 * SetDataGridView binds a DataTable, turns URL-like columns into link columns, right-aligns some
 * numeric columns and then restores the saved layout through dataGridView_ColumnsWidth_Load, while
 * dataGridView_ColumnsWidth_Save writes the same ini section back.
 * dataGridView_SetContextMenuStrip builds the menu; its items carry the grid in Tag and are named
 * by their title strings, so ContextMenu_Opening can find them by name and refresh check marks and
 * visibility just before each display. All grids attached to one helper share its two status
 * labels, LastExecSql, the restore and filter flags, and the merge column used by the cell-summary
 * painting handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using MilaLio.Stdlib;

namespace MilaLio.Controls
{
    public partial class DataGridViewHelper
    {
        /// <summary>
        /// Icons for the context menu, read by index (0, 1, 3, 4, 6, 7, 22, 23) and by the keys
        /// "column" and "column2". The two-argument constructor leaves this null, so
        /// dataGridView_SetContextMenuStrip needs a helper built with the three-argument
        /// constructor.
        /// </summary>
        private ImageList imageList0;
        /// <summary>
        /// Owner form. Its iniFile supplies the ini path, and it is passed as parent to save
        /// dialogs, CCursor scopes and errinfo.MsgShow error messages.
        /// </summary>
        private Forms.formBase thisOwner;
        /// <summary>
        /// Rightmost column index that cell-summary merging applies to; the default 0 makes every
        /// column eligible. Only the two-argument dataGridView_CellSummary overload sets it, and
        /// IsTheSameCellValue reads it.
        /// </summary>
        private int SummaryColumn;

        /// <summary>
        /// Toggled by the filter menu item and exposed read-only through FilterData; inside this
        /// class it only drives that item's check mark.
        /// </summary>
        private bool bFilterData;
        /// <summary>
        /// Label that ContextMenu_Opening fills with the current column's header text and value
        /// type name; a null label is skipped.
        /// </summary>
        private ToolStripStatusLabel gTssl1;
        /// <summary>
        /// Label for selected-row and selected-cell statistics. It stays null until
        /// Set_SelectionChanged runs, and while it is null the SelectionChanged handler returns at
        /// once. Every grid wired through this helper writes to the same label.
        /// </summary>
        private ToolStripStatusLabel gTssl3;
        /// <summary>
        /// Optional split container whose Panel1Collapsed state is saved and restored with the
        /// column layout under the key "Panel0Collapsed".
        /// </summary>
        public SplitContainer split_Container { get; set; }
        /// <summary>
        /// Optional menu item whose Checked state is set to the collapsed state restored from the
        /// ini file.
        /// </summary>
        public ToolStripMenuItem toolStrip_MenuItem { get; set; }

        /// <summary>
        /// Hooks the selection-statistics handler to a grid and chooses the label it writes to;
        /// because the label field is shared, the last call decides the label for every hooked
        /// grid.
        /// </summary>
        public void Set_SelectionChanged(
            DataGridView indgv
            , ToolStripStatusLabel sl
        )
        {
            // Removing before adding keeps a single subscription when this is called repeatedly
            // for the same grid, so the handler never runs twice per selection change.
            indgv.SelectionChanged -= new System.EventHandler(dataGridView_SelectionChanged);
            indgv.SelectionChanged += new System.EventHandler(dataGridView_SelectionChanged);
            gTssl3 = sl;
        }
        /// <summary>
        /// Writes a summary of the current selection to gTssl3. Selected whole rows give the row
        /// count; otherwise two or more selected cells give count, total, max, min and average of
        /// their numeric values; anything else clears the label.
        /// </summary>
        protected void dataGridView_SelectionChanged(
              object sender,
              System.EventArgs e
        )
        {
            if (gTssl3 == null)
            {
                return;
            }
            DataGridView dataGridView = (DataGridView)sender;
            // Counts only rows in the Selected state. In cell-select modes this is usually 0,
            // which sends control to the per-cell statistics branch.
            int iRowCount = dataGridView.Rows.GetRowCount(DataGridViewElementStates.Selected);
            try
            {
                if (iRowCount > 0)
                {
                    // Example: three selected rows give "lines: 3".
                    this.gTssl3.Text = string.Format(strSelectedRowsMsg1, iRowCount);
                }
                else
                {
                    // A single selected cell is treated like no selection and clears the label,
                    // since one value has no useful aggregate.
                    int iCellCount = dataGridView.GetCellCount(DataGridViewElementStates.Selected);
                    if (iCellCount > 1)
                    {
                        int iCount = 0;
                        double dTotal = 0, dMax = 0, dMin = 0, dVal = 0;
                        foreach (DataGridViewCell cell in dataGridView.SelectedCells)
                        {
                            // Null and empty cells are skipped without being counted, so they
                            // change neither the count nor the average.
                            if (cell.Value == null || cell.Value.ToString() == String.Empty)
                            {
                                continue;
                            }
                            // One cell that Tool.IsNumeric rejects clears the label and stops, so
                            // a mixed selection shows nothing rather than a partial sum.
                            if (!Tool.IsNumeric(cell.Value.ToString()))
                            {
                                this.gTssl3.Text = string.Empty;
                                return;
                            }
                            dVal = Tool.atof(cell.Value.ToString());
                            // The first counted value seeds both min and max. Starting them at 0
                            // instead would give a max of 0 for a selection of -5 and -2.
                            if (iCount < 1)
                            {
                                dMin = dVal;
                                dMax = dVal;
                            }
                            dTotal += dVal; ;
                            dMax = Tool.Max<double>(dMax, dVal);
                            dMin = Tool.Min<double>(dMin, dVal);
                            iCount++;
                        }
                        // Example, if Tool.atof reads the cells "2", "4", "" and "9" as 2, 4 and
                        // 9: the empty cell is skipped, count 3, total 15, max 9, min 2, average
                        // 5.
                        double dAve = dTotal / iCount;
                        // The arguments are passed as (ave, count, total, max, min), matching the
                        // placeholder numbers in strSelectedRowsMsg3, which prints them in a
                        // different order.
                        this.gTssl3.Text = string.Format(strSelectedRowsMsg3, dAve, iCount, dTotal, dMax, dMin);
                    }
                    else
                    {
                        this.gTssl3.Text = string.Empty;
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Errors are only written to the console, so a failed calculation leaves the label
                // as it was.
                Console.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// When true, choosing the no-auto-size column mode reloads the saved column widths; the
        /// "column restore" menu item toggles it and shows it as a check mark.
        /// </summary>
        private bool bRestoration = true;
        /// <summary>
        /// SQL text recorded by ColumnsHideSQLCommand. The SQL export item copies it to the
        /// clipboard and is shown only when this is non-empty and Tool.KeyIsShiftCtrl(true) returns
        /// true.
        /// </summary>
        public string LastExecSql = string.Empty;

        /// <summary>
        /// Ini store for layouts, opened in the constructors on the owner form's ini file when
        /// there is an owner.
        /// </summary>
        Stdlib.IniFileHandler iniFile;
        /// <summary>
        /// Selected-row message; {0} is the number of selected rows.
        /// </summary>
        private const string strSelectedRowsMsg1 = "lines: {0}";
        private const string strSelectedRowsMsg2 = "ave: {0}  quantity: {1}  total: {2}";
        /// <summary>
        /// Placeholder numbers follow the string.Format argument order: {0} average, {1} count, {2}
        /// total, {3} max, {4} min.
        /// </summary>
        private const string strSelectedRowsMsg3 = "quantity: {1}  total: {2}  max: {3}  min: {4}  ave: {0}";
        private const string strSelectedRowsMsg4 = "cellcount: {5}  total: {2}  max: {3}  min: {4}  ave: {0}  quantity: {1}";
        /// <summary>
        /// Ini key pattern "cw_{mode}_{index}". Save and Load both use the mode name "None", so the
        /// key for display position 3 is "cw_None_3".
        /// </summary>
        private const string strIniString = "cw_{0}_{1}";
        /// <summary>
        /// Runtime type name that toolStripMenuItemChecked uses to stop at the first separator when
        /// clearing radio-style check marks.
        /// </summary>
        private const string MenuItemName = "ToolStripMenuItem";

        /// <summary>
        /// Top-level menu titles, also used as item Names so ContextMenu_Opening can look items up
        /// with Items[title]. By handler: 0 copies the current item, 1 is the export submenu, 2
        /// copies the column name, 3 is the format submenu, 4 the selection submenu, 5 row sizing,
        /// 6 column sizing. Titles in one menu level must stay distinct, because lookup by name
        /// returns the first match.
        /// </summary>
        readonly string[] strMenuTitle = new string[] { "項目のｺﾋﾟｰ", "ｴｸｽﾎﾟｰﾄ", "ｶﾗﾑ名のｺﾋﾟｰ", "書式設定", "ｾﾙの選択", "行のｻｲｽﾞ調整", "列のｻｲｽﾞ調整" };
        /// <summary>
        /// Column-sizing titles: 0 to 6 map to AutoSizeColumnsMode None, AllCells,
        /// AllCellsExceptHeader, ColumnHeader, DisplayedCells, DisplayedCellsExceptHeader and Fill;
        /// 7 sets a width, 8 sets a display position, 9 hides columns.
        /// </summary>
        readonly string[] strSubMenuTitle1 = new string[] { "自動調整なし", "ｾﾙの内容に合わせる", "ﾍｯﾀﾞｰｾﾙを除くｾﾙの内容に合わせる", "ﾍｯﾀﾞｰｾﾙの内容に合わせる", "表示中ｾﾙの内容に合わせる", "ﾍｯﾀﾞｰｾﾙを除く表示中ｾﾙの内容に合わせる", "幅いっぱいに表示", "列の幅", "列の位置", "列の非表示" };
        /// <summary>
        /// Row-sizing titles: 0 to 6 map to AutoSizeRowsMode None, AllCells, AllCellsExceptHeaders,
        /// AllHeaders, DisplayedCells, DisplayedCellsExceptHeaders and DisplayedHeaders.
        /// </summary>
        readonly string[] strSubMenuTitle2 = new string[] { "自動調整なし", "ｾﾙの内容に合わせる", "ﾍｯﾀﾞｰｾﾙを除くｾﾙの内容に合わせる", "ﾍｯﾀﾞｰｾﾙの内容に合わせる", "表示中ｾﾙの内容に合わせる", "ﾍｯﾀﾞｰｾﾙを除く表示中ｾﾙの内容に合わせる", "表示中ﾍｯﾀﾞｰｾﾙの内容に合わせる" };
        /// <summary>
        /// Selection titles: 0 CellSelect, 1 FullRowSelect, 2 FullColumnSelect, 3 RowHeaderSelect,
        /// 4 ColumnHeaderSelect, 5 toggles MultiSelect.
        /// </summary>
        readonly string[] strSubMenuTitle3 = new string[] { "ｾﾙを選択", "行全体を選択", "列全体を選択", "ｾﾙを選択(行)", "ｾﾙを選択(列)", "複数行の選択" };
        /// <summary>
        /// Export titles: 0 and 1 call OutputExcel, 2 and 3 write CSV with and without a header
        /// row, 4 copies an image, 5 saves one cell's bytes, 6 saves selected cells as numbered
        /// JPEG files, 7 and 8 write XML with and without schema, 9 writes JSON, 10 copies
        /// LastExecSql.
        /// </summary>
        readonly string[] strSubMenuTitle4 = new string[] { "数字形式でExcelへ出力", "文字形式でExcelへ出力", "CSVへ出力", "CSVへ出力(ﾍｯﾀﾞなし)", "画像のｺﾋﾟｰ", "BinaryDataをﾌｧｲﾙへ出力", "BinaryDataの連続出力", "XMLへ出力", "XMLへ出力(Schemaなし)", "JSONへ出力", "SQLｺﾏﾝﾄﾞ取得" };
        /// <summary>
        /// Format titles: 0 wrap, 1 merged summary display, 2 freeze column, 3 freeze row, 4 freeze
        /// both, 5 right alignment, 6 the "G" date format, 7 the bRestoration flag, 8 header text
        /// edit, 9 the bFilterData flag.
        /// </summary>
        readonly string[] strSubMenuTitle5 = new string[] { "折り返し表示", "まとめ表示", "列を固定", "行を固定", "行・列を固定", "右ぞろえ", "日時詳細表示", "列幅の復元", "ヘッダー文字列の変更", "表示ﾃﾞｰﾀのﾌｨﾙﾀ" };
        /// <summary>
        /// Default comma-separated list of header names shown as link columns. SetDataGridView
        /// reads the "WebColumnName" app setting with this as fallback and tests each upper-cased
        /// header as a substring of the whole list.
        /// </summary>
        public readonly string urlcolumnName = "WEBサイト,URL,アドレス,ドメイン,ＵＲＬ,LINK,PDFファイル";

        /// <summary>
        /// Builds a helper without menu icons, so it suits the layout, statistics and export
        /// methods but not dataGridView_SetContextMenuStrip.
        /// </summary>
        public DataGridViewHelper(Forms.formBase sender, ToolStripStatusLabel tssl)
        {
            this.thisOwner = sender;
            this.gTssl1 = tssl;
            this.imageList0 = null;
            this.split_Container = null;
            this.toolStrip_MenuItem = null;
            if (this.thisOwner != null)
            {
                // The owner form's ini file name is reused, so layouts land in the same file the
                // form already uses.
                this.iniFile = new Stdlib.IniFileHandler(this.thisOwner.iniFile.iniFileName);
            }
            else
            {
                // Without an owner, the IniFileHandler's parameterless constructor decides which
                // file is used.
                this.iniFile = new Stdlib.IniFileHandler();
            }
        }
        /// <summary>
        /// Same setup as the other constructor, plus the icon list that
        /// dataGridView_SetContextMenuStrip indexes into.
        /// </summary>
        public DataGridViewHelper(Forms.formBase sender, ToolStripStatusLabel tssl, ImageList imageList)
        {
            this.thisOwner = sender;
            this.gTssl1 = tssl;
            this.imageList0 = imageList;
            this.split_Container = null;
            this.toolStrip_MenuItem = null;
            if (this.thisOwner != null)
            {
                this.iniFile = new Stdlib.IniFileHandler(this.thisOwner.iniFile.iniFileName);
            }
            else
            {
                this.iniFile = new Stdlib.IniFileHandler();
            }
        }

        /// <summary>
        /// Read-only view of the flag toggled by the filter menu item, for callers that filter the
        /// data they show.
        /// </summary>
        public bool FilterData { get => bFilterData; }

        /// <summary>
        /// Turns on double buffering for any control, which reduces flicker when a large grid
        /// repaints during scrolling or resizing.
        /// </summary>
        public void EnableDoubleBuffering(Control control)
        {
            // DoubleBuffered is a protected property of Control, so it is set through reflection
            // with NonPublic | Instance | SetProperty instead of a direct assignment.
            control.GetType().InvokeMember(
                "DoubleBuffered",
                System.Reflection.BindingFlags.NonPublic |
                System.Reflection.BindingFlags.Instance |
                System.Reflection.BindingFlags.SetProperty,
                null,
                control,
                new object[] { true });
        }
        /// <summary>
        /// Saves the grid's modes and, when columns are not auto-sized, each column's name, width,
        /// display position and visibility under an ini section named after the first word of
        /// AppName. Null grids and empty names do nothing.
        /// </summary>
        public void dataGridView_ColumnsWidth_Save(DataGridView dataGridView, string AppName)
        {
            string sKey;
            string sTemp;
            if (string.IsNullOrEmpty(AppName) || dataGridView == null)
            {
                return;
            }
            // Only the text before the first space names the section, so "Orders list" and "Orders
            // detail" share the section "Orders".
            string[] strTask = AppName.Split(' ');
            AppName = strTask[0];

            // Modes are saved in every case, even when widths are skipped below, so a later Load
            // can reapply an auto-size mode.
            dataGridView_SaveAutoModes(AppName, dataGridView);

            // Auto-sized widths come from the content, so they are written only in None and
            // DisplayedCellsExceptHeader modes.
            if (dataGridView.AutoSizeColumnsMode != System.Windows.Forms.DataGridViewAutoSizeColumnsMode.DisplayedCellsExceptHeader &&
                dataGridView.AutoSizeColumnsMode != System.Windows.Forms.DataGridViewAutoSizeColumnsMode.None)
            {
                return;
            }

            if (dataGridView.ColumnCount > 0)
            {
                // Count tells Load how many numbered keys to read.
                iniFile.WriteIniString(AppName, "Count", dataGridView.ColumnCount.ToString());
                int ii;
                for (ii = 0; ii < dataGridView.ColumnCount; ii++)
                {
                    // Record format "Name,Width,DisplayIndex,Visible", for example
                    // "Price,120,2,True".
                    sTemp = dataGridView.Columns[ii].Name + "," +
                         dataGridView.Columns[ii].Width.ToString() + "," +
                         dataGridView.Columns[ii].DisplayIndex.ToString() + "," +
                         dataGridView.Columns[ii].Visible.ToString()
                         ;
                    // The key uses the display position, not the column index, so Load reading
                    // keys 0 to Count-1 meets the columns in on-screen order. The mode part is
                    // fixed to "None" to match the key Load builds.
                    sKey = string.Format(strIniString,
                        System.Windows.Forms.DataGridViewAutoSizeColumnsMode.None.ToString(),
                        dataGridView.Columns[ii].DisplayIndex.ToString());
                    iniFile.WriteIniString(AppName, sKey, sTemp);
                }
            }

            if (split_Container != null)
            {
                // The collapsed state is written even when the widths were skipped above.
                iniFile.WriteIniString(AppName, "Panel0Collapsed", split_Container.Panel1Collapsed.ToString());
            }
        }

        /// <summary>
        /// Restores the layout written by dataGridView_ColumnsWidth_Save and returns true when any
        /// mode, width or display position was changed. bModeLoad false restores only widths and
        /// positions, as the no-auto-size menu item does.
        /// </summary>
        public bool dataGridView_ColumnsWidth_Load(DataGridView dataGridView, string AppName, bool bModeLoad = true)
        {
            bool ret = false;
            string sKey;
            string[] sList;

            if (string.IsNullOrEmpty(AppName) || dataGridView == null)
            {
                return ret;
            }

            // Same first-word section rule as Save, so both ends use the same ini section.
            string[] strTask = AppName.Split(' ');
            AppName = strTask[0];

            try
            {
                if (split_Container != null)
                {
                    // The current state is the default, so a section without the key leaves the
                    // panel unchanged.
                    split_Container.Panel1Collapsed = iniFile.GetIniBool(AppName, "Panel0Collapsed", this.split_Container.Panel1Collapsed);
                    if (toolStrip_MenuItem != null)
                    {
                        toolStrip_MenuItem.Checked = split_Container.Panel1Collapsed;
                    }
                }

                if (bModeLoad)
                {
                    // Loading modes first matters: a saved None mode makes the width branch below
                    // apply, while a saved auto-size mode makes it skip.
                    ret = dataGridView_LoadAutoModes(AppName, dataGridView);
                }

                // Widths are applied only in None mode. A layout saved under
                // DisplayedCellsExceptHeader is therefore stored but not reapplied once that mode
                // is restored.
                if (dataGridView.AutoSizeColumnsMode == System.Windows.Forms.DataGridViewAutoSizeColumnsMode.None)
                {
                    int iCount = iniFile.GetIniInt(AppName, "Count", 0);
                    for (int ii = 0; ii < iCount; ii++)
                    {
                        // The mode is None here because of the check above, so the key is
                        // "cw_None_{ii}", the same form Save writes.
                        sKey = string.Format(strIniString,
                            dataGridView.AutoSizeColumnsMode.ToString(),
                            ii.ToString()
                        );
                        // A missing key reads as "", which splits to a single empty name that
                        // matches no column, so gaps in the numbering are skipped.
                        sList = iniFile.GetIniString(AppName, sKey, "").Split(',');
                        // Columns are matched by Name, so columns that were renamed or are no
                        // longer present are skipped.
                        if (dataGridView.Columns.Contains(sList[0]))
                        {
                            if (sList.Length > 1)
                            {
                                dataGridView.Columns[sList[0]].Width = MilaLio.Stdlib.Tool.atoi(sList[1]);
                                ret = true;
                            }

                            if (sList.Length > 2)
                            {
                                // Positions are assigned in ascending saved order, and each
                                // assignment shifts the other columns, so the saved arrangement
                                // builds up left to right. Example: "Price,120,2,True" sets width
                                // 120 and moves Price to position 2.
                                dataGridView.Columns[sList[0]].DisplayIndex = MilaLio.Stdlib.Tool.atoi(sList[2]);
                                ret = true;
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            finally
            {
                // Focus goes back to the grid whether or not the restore succeeded.
                dataGridView.Focus();
            }

            return ret;
        }
        /// <summary>
        /// Public entry point that attaches the row-number painting, error, click and context-menu
        /// handlers to a grid.
        /// </summary>
        public void dataGridView_RowPost(DataGridView dataGridView)
        {
            dataGridView_RowPostMenuStrip(dataGridView);
        }

        /// <summary>
        /// Draws the 1-based row number in the row header after the row is painted; grids without
        /// visible row headers are left alone.
        /// </summary>
        private void dataGridView_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {
            DataGridView dataGridView = sender as DataGridView;
            if (dataGridView.RowHeadersVisible == false)
            {
                return;
            }
            Rectangle rectangle = e.RowBounds;
            var p = rectangle.Location;
            // The text box starts at the row's left edge and is 4 pixels narrower than the header,
            // so right-aligned numbers keep a small gap from the first cell.
            Rectangle rectangle2 = new System.Drawing.Rectangle(p.X, e.RowBounds.Location.Y, dataGridView.RowHeadersWidth - 4, e.RowBounds.Height);
            System.Windows.Forms.TextRenderer.DrawText(
                 e.Graphics,
                 (e.RowIndex + 1).ToString(),
                 dataGridView.RowHeadersDefaultCellStyle.Font,
                 rectangle2,
                 dataGridView.RowHeadersDefaultCellStyle.ForeColor,
                 TextFormatFlags.Right | TextFormatFlags.VerticalCenter
             );
        }

        /// <summary>
        /// Having any DataError handler attached keeps DataGridView from showing its default error
        /// dialog for bad values, for example a combo box cell whose value is not in its items.
        /// </summary>
        private void DataGridView_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            e.Cancel = false;
        }

        /// <summary>
        /// On a right click over a data cell, moves the selection to that cell when at most one
        /// cell was selected, so a multi-cell selection survives the right click that opens the
        /// menu.
        /// </summary>
        private void dataGridView_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {

            DataGridView dataGridView = sender as DataGridView;
            // Header clicks give negative indexes and are excluded, as are selections of two or
            // more cells.
            if (e.Button == MouseButtons.Right && 
                e.ColumnIndex >= 0 && e.RowIndex >= 0 &&
                dataGridView.GetCellCount(DataGridViewElementStates.Selected) <= 1)
            {
                dataGridView.ClearSelection();
                DataGridViewCell cell = dataGridView[e.ColumnIndex, e.RowIndex];
                // Only the selection moves here; the current cell is set by the
                // ContextMenuStripNeeded handlers.
                cell.Selected = true;
                Console.WriteLine("CellMouseClick " + dataGridView.CurrentCell.Value);
            }
        }

        /// <summary>
        /// Makes the cell under the mouse the current cell before a row's menu opens, because
        /// ContextMenu_Opening and the click handlers work on CurrentCell.
        /// </summary>
        private void dataGridView_RowContextMenuStripNeeded(object sender, DataGridViewRowContextMenuStripNeededEventArgs e)
        {
            DataGridView dataGridView = sender as DataGridView;
            try
            {
                if (e.RowIndex >= 0)
                {
                    // The event gives only the row, so the column comes from a hit test at the
                    // cursor position converted to grid coordinates.
                    System.Drawing.Point p = dataGridView.PointToClient(Cursor.Position);
                    DataGridView.HitTestInfo info = dataGridView.HitTest(p.X, p.Y);
                    int iCount = dataGridView.GetCellCount(DataGridViewElementStates.Selected);
                    // A hit test outside any cell returns -1 indexes; the indexer then throws and
                    // the catch below only logs it, leaving CurrentCell unchanged.
                    dataGridView.CurrentCell = dataGridView[info.ColumnIndex, info.RowIndex];
                    Console.WriteLine($"RowContextMenuStripNeeded {iCount} {iCount}");
                }
            }
            catch (System.Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Reshapes the selection before a cell's menu opens: the clicked row is reselected when
        /// whole rows had been selected, and the clicked cell is always selected.
        /// </summary>
        private void dataGridView_CellContextMenuStripNeeded(object sender, DataGridViewCellContextMenuStripNeededEventArgs e)
        {
            DataGridView dataGridView = sender as DataGridView;
            if (e.ColumnIndex >= 0 && e.RowIndex >= 0)
            {
                // Both counts are read before ClearSelection, since clearing would reset them to
                // 0.
                int iCellCount = dataGridView.GetCellCount(DataGridViewElementStates.Selected);
                int iRowCount = dataGridView.SelectedRows.Count;

                dataGridView.ClearSelection();
                if (iRowCount > 0)
                {
                    // Keeping the row selected lets row-based actions, such as the selected-row
                    // count, still see one row after the right click.
                    dataGridView.Rows[e.RowIndex].Selected = true;
                }
                DataGridViewCell cell = dataGridView[e.ColumnIndex, e.RowIndex];
                cell.Selected = true;
                Console.WriteLine($"★CellContextMenuStripNeeded {iRowCount} {iCellCount} {e.ColumnIndex} {e.RowIndex}");
            }
        }
        /// <summary>
        /// Subscribes the five handlers without removing them first, so each grid should pass
        /// through here only once; a second call would run every handler twice.
        /// </summary>
        public void dataGridView_RowPostMenuStrip(DataGridView dataGridView)
        {
            dataGridView.RowPostPaint += new DataGridViewRowPostPaintEventHandler(dataGridView_RowPostPaint);
            dataGridView.DataError += new DataGridViewDataErrorEventHandler(DataGridView_DataError);
            dataGridView.CellMouseClick += new DataGridViewCellMouseEventHandler(dataGridView_CellMouseClick);
            dataGridView.RowContextMenuStripNeeded += new DataGridViewRowContextMenuStripNeededEventHandler(dataGridView_RowContextMenuStripNeeded);
            dataGridView.CellContextMenuStripNeeded += new DataGridViewCellContextMenuStripNeededEventHandler(dataGridView_CellContextMenuStripNeeded);
        }
        /// <summary>
        /// Builds the copy, export, column-sizing, row-sizing, format and selection menus for a
        /// grid, creating a new context menu or appending to the grid's existing one. Needs the
        /// icon list from the three-argument constructor.
        /// </summary>
        public void dataGridView_SetContextMenuStrip(DataGridView dataGridView)
        {
            // Double buffering is switched on here, so every grid that gets this menu also
            // repaints with less flicker.
            this.EnableDoubleBuffering(dataGridView);

            ToolStripMenuItem tsmi_ClipboardCopy1 = new ToolStripMenuItem(strMenuTitle[0]);
            // Click handlers read the target grid from Tag, which is how one helper serves several
            // grids.
            tsmi_ClipboardCopy1.Tag = dataGridView;
            tsmi_ClipboardCopy1.Image = this.imageList0.Images[0];
            tsmi_ClipboardCopy1.Name = strMenuTitle[0];
            tsmi_ClipboardCopy1.Click += new System.EventHandler(this.dataGridView_ClipboardCopy1_Click);

            ToolStripMenuItem tsmi_ClipboardCopy2 = new ToolStripMenuItem(strMenuTitle[2]);
            tsmi_ClipboardCopy2.Tag = dataGridView;
            // Icons are looked up both by position and by key; a missing key gives no image rather
            // than an error.
            tsmi_ClipboardCopy2.Image = this.imageList0.Images["column2"];
            tsmi_ClipboardCopy2.Name = strMenuTitle[2];
            tsmi_ClipboardCopy2.Click += new System.EventHandler(this.dataGridView_ClipboardCopy2_Click);

            ToolStripMenuItem tsmi_ExcelExp = new ToolStripMenuItem(strMenuTitle[1]);
            tsmi_ExcelExp.Name = strMenuTitle[1];
            tsmi_ExcelExp.Image = this.imageList0.Images[1];

            // The parent carries the grid too, for child items that look upward through their
            // owner.
            tsmi_ExcelExp.Tag = dataGridView;

            ToolStripMenuItem tsmi_ExcelExp1 = new ToolStripMenuItem(strSubMenuTitle4[0]);
            tsmi_ExcelExp1.Tag = dataGridView;
            tsmi_ExcelExp1.Image = this.imageList0.Images[1];
            tsmi_ExcelExp1.Name = strSubMenuTitle4[0];
            tsmi_ExcelExp1.Click += new System.EventHandler(this.dataGridView_ExcelExp1_Click);

            ToolStripMenuItem tsmi_ExcelExp2 = new ToolStripMenuItem(strSubMenuTitle4[1]);
            tsmi_ExcelExp2.Tag = dataGridView;
            tsmi_ExcelExp2.Image = this.imageList0.Images[1];
            tsmi_ExcelExp2.Name = strSubMenuTitle4[1];
            tsmi_ExcelExp2.Click += new System.EventHandler(this.dataGridView_ExcelExp2_Click);

            ToolStripMenuItem tsmi_ExcelExp3 = new ToolStripMenuItem(strSubMenuTitle4[2]);
            tsmi_ExcelExp3.Tag = dataGridView;
            tsmi_ExcelExp3.Image = this.imageList0.Images[1];
            tsmi_ExcelExp3.Name = strSubMenuTitle4[2];
            tsmi_ExcelExp3.Click += new System.EventHandler(this.dataGridView_CSVExp_Click);

            ToolStripMenuItem tsmi_ExcelExp4 = new ToolStripMenuItem(strSubMenuTitle4[3]);
            tsmi_ExcelExp4.Tag = dataGridView;
            tsmi_ExcelExp4.Image = this.imageList0.Images[1];
            tsmi_ExcelExp4.Name = strSubMenuTitle4[3];
            tsmi_ExcelExp4.Click += new System.EventHandler(this.dataGridView_CSVNoExp_Click);

            ToolStripMenuItem tsmi_ExcelExp5 = new ToolStripMenuItem(strSubMenuTitle4[7]);
            tsmi_ExcelExp5.Tag = dataGridView;
            tsmi_ExcelExp5.Image = this.imageList0.Images[1];
            tsmi_ExcelExp5.Name = strSubMenuTitle4[7];
            tsmi_ExcelExp5.Click += new System.EventHandler(this.dataGridView_XMLExp_Click);

            ToolStripMenuItem tsmi_ExcelExp6 = new ToolStripMenuItem(strSubMenuTitle4[8]);
            tsmi_ExcelExp6.Tag = dataGridView;
            tsmi_ExcelExp6.Image = this.imageList0.Images[1];
            tsmi_ExcelExp6.Name = strSubMenuTitle4[8];
            tsmi_ExcelExp6.Click += new System.EventHandler(this.dataGridView_XMLNoExp_Click);

            ToolStripMenuItem tsmi_ExcelExp7 = new ToolStripMenuItem(strSubMenuTitle4[9]);
            tsmi_ExcelExp7.Tag = dataGridView;
            tsmi_ExcelExp7.Image = this.imageList0.Images[1];
            tsmi_ExcelExp7.Name = strSubMenuTitle4[9];
            tsmi_ExcelExp7.Click += new System.EventHandler(this.dataGridView_JSONExp_Click);

            ToolStripMenuItem tsmi_ExcelExp8 = new ToolStripMenuItem(strSubMenuTitle4[10]);
            tsmi_ExcelExp8.Tag = dataGridView;
            tsmi_ExcelExp8.Image = this.imageList0.Images[1];
            tsmi_ExcelExp8.Name = strSubMenuTitle4[10];
            tsmi_ExcelExp8.Click += new System.EventHandler(this.dataGridView_SQLExp_Click);

            ToolStripMenuItem tsmi_ExcelExp9 = new ToolStripMenuItem(strSubMenuTitle4[4]);
            tsmi_ExcelExp9.Tag = dataGridView;
            tsmi_ExcelExp9.Image = this.imageList0.Images[3];
            tsmi_ExcelExp9.Name = strSubMenuTitle4[4];
            tsmi_ExcelExp9.Click += new System.EventHandler(this.dataGridView_ImageCopy_Click);

            ToolStripMenuItem tsmi_ExcelExp10 = new ToolStripMenuItem(strSubMenuTitle4[5]);
            tsmi_ExcelExp10.Tag = dataGridView;
            tsmi_ExcelExp10.Image = this.imageList0.Images[3];
            tsmi_ExcelExp10.Name = strSubMenuTitle4[5];
            tsmi_ExcelExp10.Click += new System.EventHandler(this.dataGridView_FileExp_Click);

            ToolStripMenuItem tsmi_ExcelExp11 = new ToolStripMenuItem(strSubMenuTitle4[6]);
            tsmi_ExcelExp11.Tag = dataGridView;
            tsmi_ExcelExp11.Image = this.imageList0.Images[3];
            tsmi_ExcelExp11.Name = strSubMenuTitle4[6];
            tsmi_ExcelExp11.Click += new System.EventHandler(this.dataGridView_FileExp2_Click);

            // Its sub-items are found by Name in ContextMenu_Opening.
            tsmi_ExcelExp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                tsmi_ExcelExp1,
                tsmi_ExcelExp2,
                tsmi_ExcelExp3,
                tsmi_ExcelExp4,
                tsmi_ExcelExp5,
                tsmi_ExcelExp6,
                tsmi_ExcelExp7,
                tsmi_ExcelExp8,
                tsmi_ExcelExp9,
                tsmi_ExcelExp10,
                tsmi_ExcelExp11
            });

            // Format submenu; its Name lets ContextMenu_Opening find it to update the check marks
            // of its children.
            ToolStripMenuItem tsmi_CellFormat = new ToolStripMenuItem(strMenuTitle[3]);
            tsmi_CellFormat.Name = strMenuTitle[3];
            tsmi_CellFormat.Image = this.imageList0.Images[23];
            tsmi_CellFormat.Tag = dataGridView;

            ToolStripMenuItem tsmi_CellWrapMode = new ToolStripMenuItem(strSubMenuTitle5[0]);
            tsmi_CellWrapMode.Tag = dataGridView;
            tsmi_CellWrapMode.Name = strSubMenuTitle5[0];
            tsmi_CellWrapMode.Click += new System.EventHandler(dataGridView_CellWrapMode_Click);

            ToolStripMenuItem tsmi_CellSummary = new ToolStripMenuItem(strSubMenuTitle5[1]);
            tsmi_CellSummary.Tag = dataGridView;
            tsmi_CellSummary.Name = strSubMenuTitle5[1];
            tsmi_CellSummary.Click += new System.EventHandler(dataGridView_CellSummary_Click);

            ToolStripMenuItem tsmi_CellFrozen1 = new ToolStripMenuItem(strSubMenuTitle5[2]);
            tsmi_CellFrozen1.Tag = dataGridView;
            tsmi_CellFrozen1.Name = strSubMenuTitle5[2];
            tsmi_CellFrozen1.Click += new System.EventHandler(dataGridView_CellColumnsFrozen_Click);

            ToolStripMenuItem tsmi_CellFrozen2 = new ToolStripMenuItem(strSubMenuTitle5[3]);
            tsmi_CellFrozen2.Tag = dataGridView;
            tsmi_CellFrozen2.Name = strSubMenuTitle5[3];
            tsmi_CellFrozen2.Click += new System.EventHandler(dataGridView_CellRowFrozen_Click);

            ToolStripMenuItem tsmi_CellFrozen5 = new ToolStripMenuItem(strSubMenuTitle5[4]);
            tsmi_CellFrozen5.Tag = dataGridView;
            tsmi_CellFrozen5.Name = strSubMenuTitle5[4];
            tsmi_CellFrozen5.Click += new System.EventHandler(dataGridView_CellRowColumnsFrozen_Click);

            ToolStripMenuItem tsmi_DateFmt = new ToolStripMenuItem(strSubMenuTitle5[6]);
            tsmi_DateFmt.Tag = dataGridView;
            tsmi_DateFmt.Name = strSubMenuTitle5[6];
            tsmi_DateFmt.Click += new System.EventHandler(dataGridView_DateFmt_Click);

            ToolStripMenuItem tsmi_ColumnRight = new ToolStripMenuItem(strSubMenuTitle5[5]);
            tsmi_ColumnRight.Tag = dataGridView;
            tsmi_ColumnRight.Name = strSubMenuTitle5[5];
            tsmi_ColumnRight.Click += new System.EventHandler(dataGridView_ColumnRight_Click);

            ToolStripMenuItem tsmi_ColumnFix = new ToolStripMenuItem(strSubMenuTitle5[7]);
            tsmi_ColumnFix.Tag = dataGridView;
            tsmi_ColumnFix.Name = strSubMenuTitle5[7];
            tsmi_ColumnFix.Click += new System.EventHandler(dataGridView_ColumnFix_Click);

            ToolStripMenuItem tsmi_ColumnHeaderText = new ToolStripMenuItem(strSubMenuTitle5[8]);
            tsmi_ColumnHeaderText.Tag = dataGridView;
            tsmi_ColumnHeaderText.Name = strSubMenuTitle5[8];
            tsmi_ColumnHeaderText.Click += new System.EventHandler(dataGridView_ColumnHeaderText_Click);

            ToolStripMenuItem tsmi_FilterData = new ToolStripMenuItem(strSubMenuTitle5[9]);
            tsmi_FilterData.Tag = dataGridView;
            tsmi_FilterData.Name = strSubMenuTitle5[9];
            tsmi_FilterData.Click += new System.EventHandler(dataGridView_FilterData_Click);

            // The three freeze items stand before the first separator. toolStripMenuItemChecked
            // clears check marks only up to that separator, which affects the wrap item because
            // its handler routes through that method.
            tsmi_CellFormat.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                tsmi_CellFrozen1,
                tsmi_CellFrozen2,
                tsmi_CellFrozen5,
                new System.Windows.Forms.ToolStripSeparator(),
                tsmi_CellWrapMode,
                tsmi_CellSummary,
                tsmi_DateFmt,
                tsmi_ColumnRight,
                tsmi_ColumnHeaderText,
                new System.Windows.Forms.ToolStripSeparator(),
                tsmi_FilterData,
                tsmi_ColumnFix,
            });

            ToolStripMenuItem tsmi_SelectionMode = new ToolStripMenuItem(strMenuTitle[4]);
            tsmi_SelectionMode.Name = strMenuTitle[4];
            tsmi_SelectionMode.Image = this.imageList0.Images["column"];
            tsmi_SelectionMode.Tag = dataGridView;

            // Selection items carry no Tag; their handlers get the grid from the parent's Tag
            // through toolStripMenuItemChecked.
            ToolStripMenuItem tsmi_SelectionMode1 = new ToolStripMenuItem(strSubMenuTitle3[0]);
            tsmi_SelectionMode1.Name = strSubMenuTitle3[0];
            tsmi_SelectionMode1.Click += new System.EventHandler(dataGridView_CellSelect_Click);

            ToolStripMenuItem tsmi_SelectionMode2 = new ToolStripMenuItem(strSubMenuTitle3[1]);
            tsmi_SelectionMode2.Name = strSubMenuTitle3[1];
            tsmi_SelectionMode2.Click += new System.EventHandler(dataGridView_FullRowSelect_Click);

            ToolStripMenuItem tsmi_SelectionMode3 = new ToolStripMenuItem(strSubMenuTitle3[2]);
            tsmi_SelectionMode3.Name = strSubMenuTitle3[2];
            tsmi_SelectionMode3.Click += new System.EventHandler(dataGridView_FullColumnSelect_Click);

            ToolStripMenuItem tsmi_SelectionMode4 = new ToolStripMenuItem(strSubMenuTitle3[3]);
            tsmi_SelectionMode4.Name = strSubMenuTitle3[3];
            tsmi_SelectionMode4.Click += new System.EventHandler(dataGridView_RowHeaderSelect_Click);

            ToolStripMenuItem tsmi_SelectionMode5 = new ToolStripMenuItem(strSubMenuTitle3[4]);
            tsmi_SelectionMode5.Name = strSubMenuTitle3[4];
            tsmi_SelectionMode5.Click += new System.EventHandler(dataGridView_ColumnHeaderSelect_Click);

            ToolStripMenuItem tsmi_SelectionMode6 = new ToolStripMenuItem(strSubMenuTitle3[5]);
            // The MultiSelect item does carry a Tag, because its handler reads Tag directly and is
            // a plain toggle, not a radio item.
            tsmi_SelectionMode6.Tag = dataGridView;
            tsmi_SelectionMode6.Name = strSubMenuTitle3[5];
            tsmi_SelectionMode6.Click += new System.EventHandler(dataGridView_MultiSelect_Click);

            // The five mode items come before the separator so radio-style clearing covers exactly
            // them and not the MultiSelect toggle.
            tsmi_SelectionMode.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                tsmi_SelectionMode1,
                tsmi_SelectionMode2,
                tsmi_SelectionMode3,
                tsmi_SelectionMode4,
                tsmi_SelectionMode5,
                new System.Windows.Forms.ToolStripSeparator(),
                tsmi_SelectionMode6,
            });

            ToolStripMenuItem tsmi_ColumnsMode = new ToolStripMenuItem(strMenuTitle[6]);
            tsmi_ColumnsMode.Name = strMenuTitle[6];
            tsmi_ColumnsMode.Image = this.imageList0.Images[6];
            tsmi_ColumnsMode.Tag = dataGridView;

            ToolStripMenuItem tsmi_ColumnsMode1 = new ToolStripMenuItem(strSubMenuTitle1[0]);
            tsmi_ColumnsMode1.Name = strSubMenuTitle1[0];
            tsmi_ColumnsMode1.Click += new System.EventHandler(dataGridView_ColumnsMode_None_Click);

            ToolStripMenuItem tsmi_ColumnsMode2 = new ToolStripMenuItem(strSubMenuTitle1[1]);
            tsmi_ColumnsMode2.Name = strSubMenuTitle1[1];
            tsmi_ColumnsMode2.Click += new System.EventHandler(dataGridView_ColumnsMode_AllCells_Click);

            ToolStripMenuItem tsmi_ColumnsMode3 = new ToolStripMenuItem(strSubMenuTitle1[2]);
            tsmi_ColumnsMode3.Click += new System.EventHandler(dataGridView_ColumnsMode_AllCellsExceptHeader_Click);
            tsmi_ColumnsMode3.Name = strSubMenuTitle1[2];

            ToolStripMenuItem tsmi_ColumnsMode4 = new ToolStripMenuItem(strSubMenuTitle1[3]);
            tsmi_ColumnsMode4.Click += new System.EventHandler(dataGridView_ColumnsMode_ColumnHeader_Click);
            tsmi_ColumnsMode4.Name = strSubMenuTitle1[3];

            ToolStripMenuItem tsmi_ColumnsMode5 = new ToolStripMenuItem(strSubMenuTitle1[4]);
            tsmi_ColumnsMode5.Click += new System.EventHandler(dataGridView_ColumnsMode_DisplayedCells_Click);
            tsmi_ColumnsMode5.Name = strSubMenuTitle1[4];

            ToolStripMenuItem tsmi_ColumnsMode6 = new ToolStripMenuItem(strSubMenuTitle1[5]);
            tsmi_ColumnsMode6.Click += new System.EventHandler(dataGridView_ColumnsMode_DisplayedCellsExceptHeader_Click);
            tsmi_ColumnsMode6.Name = strSubMenuTitle1[5];

            ToolStripMenuItem tsmi_ColumnsMode7 = new ToolStripMenuItem(strSubMenuTitle1[6]);
            tsmi_ColumnsMode7.Click += new System.EventHandler(dataGridView_ColumnsMode_Fill_Click);
            tsmi_ColumnsMode7.Name = strSubMenuTitle1[6];

            ToolStripMenuItem tsmi_ColumnsMode8 = new ToolStripMenuItem(strSubMenuTitle1[7]);
            tsmi_ColumnsMode8.Click += new System.EventHandler(dataGridView_ColumnsMode_Width_Click);
            tsmi_ColumnsMode8.Name = strSubMenuTitle1[7];
            tsmi_ColumnsMode8.Image = this.imageList0.Images[6];

            // Variable numbers and title indexes differ here: ColumnsMode9 uses title 9 (hide) and
            // ColumnsMode10 uses title 8 (position).
            ToolStripMenuItem tsmi_ColumnsMode9 = new ToolStripMenuItem(strSubMenuTitle1[9]);
            tsmi_ColumnsMode9.Tag = dataGridView;
            // Hiding reads menuitem.Tag directly, so this item needs its own Tag.
            tsmi_ColumnsMode9.Image = this.imageList0.Images[4];
            tsmi_ColumnsMode9.Name = strSubMenuTitle1[9];
            tsmi_ColumnsMode9.Click += new System.EventHandler(dataGridView_ColumnHide_Click);

            ToolStripMenuItem tsmi_ColumnsMode10 = new ToolStripMenuItem(strSubMenuTitle1[8]);
            tsmi_ColumnsMode10.Click += new System.EventHandler(dataGridView_ColumnsMode_DisplayIndex_Click);
            tsmi_ColumnsMode10.Name = strSubMenuTitle1[8];
            tsmi_ColumnsMode10.Image = this.imageList0.Images[22];

            // Seven mode items, then a separator, so radio clearing stops before the position,
            // width and hide items.
            tsmi_ColumnsMode.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                tsmi_ColumnsMode1,
                tsmi_ColumnsMode2,
                tsmi_ColumnsMode3,
                tsmi_ColumnsMode4,
                tsmi_ColumnsMode5,
                tsmi_ColumnsMode6,
                tsmi_ColumnsMode7,
                new System.Windows.Forms.ToolStripSeparator(),
                tsmi_ColumnsMode10,
                tsmi_ColumnsMode8,
                tsmi_ColumnsMode9,
            });

            ToolStripMenuItem tsmi_RowsMode = new ToolStripMenuItem(strMenuTitle[5]);
            tsmi_RowsMode.Name = strMenuTitle[5];
            tsmi_RowsMode.Image = this.imageList0.Images[7];
            tsmi_RowsMode.Tag = dataGridView;

            ToolStripMenuItem tsmi_RowsMode1 = new ToolStripMenuItem(strSubMenuTitle2[0]);
            tsmi_RowsMode1.Name = strSubMenuTitle2[0];
            tsmi_RowsMode1.Click += new System.EventHandler(dataGridView_RowsMode_None_Click);

            ToolStripMenuItem tsmi_RowsMode2 = new ToolStripMenuItem(strSubMenuTitle2[1]);
            tsmi_RowsMode2.Name = strSubMenuTitle2[1];
            tsmi_RowsMode2.Click += new System.EventHandler(dataGridView_RowsMode_AllCells_Click);

            ToolStripMenuItem tsmi_RowsMode3 = new ToolStripMenuItem(strSubMenuTitle2[2]);
            tsmi_RowsMode3.Name = strSubMenuTitle2[2];
            tsmi_RowsMode3.Click += new System.EventHandler(dataGridView_RowsMode_AllCellsExceptHeaders_Click);

            ToolStripMenuItem tsmi_RowsMode4 = new ToolStripMenuItem(strSubMenuTitle2[3]);
            tsmi_RowsMode4.Name = strSubMenuTitle2[3];
            tsmi_RowsMode4.Click += new System.EventHandler(dataGridView_RowsMode_AllHeaders_Click);

            ToolStripMenuItem tsmi_RowsMode5 = new ToolStripMenuItem(strSubMenuTitle2[4]);
            tsmi_RowsMode5.Name = strSubMenuTitle2[4];
            tsmi_RowsMode5.Click += new System.EventHandler(dataGridView_RowsMode_DisplayedCells_Click);

            ToolStripMenuItem tsmi_RowsMode6 = new ToolStripMenuItem(strSubMenuTitle2[5]);
            tsmi_RowsMode6.Name = strSubMenuTitle2[5];
            tsmi_RowsMode6.Click += new System.EventHandler(dataGridView_RowsMode_DisplayedCellsExceptHeaders_Click);

            ToolStripMenuItem tsmi_RowsMode7 = new ToolStripMenuItem(strSubMenuTitle2[6]);
            tsmi_RowsMode7.Name = strSubMenuTitle2[6];
            tsmi_RowsMode7.Click += new System.EventHandler(dataGridView_RowsMode_DisplayedHeaders_Click);

            // No separator here, so every row-sizing item takes part in the radio-style checks.
            tsmi_RowsMode.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                tsmi_RowsMode1,
                tsmi_RowsMode2,
                tsmi_RowsMode3,
                tsmi_RowsMode4,
                tsmi_RowsMode5,
                tsmi_RowsMode6,
                tsmi_RowsMode7
            });

            // A grid without a menu gets a fresh one holding only this helper's items.
            if (dataGridView.ContextMenuStrip == null)
            {
                ContextMenuStrip contextMenuStrip = new ContextMenuStrip();
                // A fixed Name identifies the menu this helper created.
                contextMenuStrip.Name = "MilaliodataGridViewHelperMenuStrip";
                contextMenuStrip.AutoSize = true;
                // The Opening handler refreshes every check mark and visibility from the grid's
                // current state just before each display, so the items need no other updates.
                contextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.ContextMenu_Opening);
                contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                    tsmi_ClipboardCopy1,
                    tsmi_ClipboardCopy2,
                    tsmi_ExcelExp,
                    new System.Windows.Forms.ToolStripSeparator(),
                    tsmi_ColumnsMode,
                    tsmi_RowsMode,
                    new System.Windows.Forms.ToolStripSeparator(),
                    tsmi_CellFormat,
                    tsmi_SelectionMode
                });
                dataGridView.ContextMenuStrip = contextMenuStrip;
            }
            else
            {
                // An existing menu keeps its items; this helper's items are appended after a
                // separator. Its Opening handler also cancels that whole menu when the grid has no
                // rows or no current cell.
                ContextMenuStrip contextMenuStrip = dataGridView.ContextMenuStrip;
                contextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.ContextMenu_Opening);
                contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                    new System.Windows.Forms.ToolStripSeparator(),
                    tsmi_ClipboardCopy1,
                    tsmi_ClipboardCopy2,
                    tsmi_ExcelExp,
                    new System.Windows.Forms.ToolStripSeparator(),
                    tsmi_ColumnsMode,
                    tsmi_RowsMode,
                    new System.Windows.Forms.ToolStripSeparator(),
                    tsmi_CellFormat,
                    tsmi_SelectionMode
                });
            }
        }
        /// <summary>
        /// Applies the saved column sizing, row sizing, selection mode and wrap mode, returning
        /// true when any of them differed from the grid's current value.
        /// </summary>
        public bool dataGridView_LoadAutoModes(string AppName, DataGridView dataGridView)
        {
            bool ret = false;
            if (string.IsNullOrEmpty(AppName) || dataGridView == null)
            {
                return ret;
            }
            // Modes are stored as integers and cast back to the enum. A missing key falls back to
            // None, RowHeaderSelect or False, so a new section resets the grid to those values.
            DataGridViewAutoSizeColumnsMode autoSizeColumnsMode =
                (DataGridViewAutoSizeColumnsMode)iniFile.GetIniInt(AppName, "AutoSizeColumnsMode", (int)DataGridViewAutoSizeColumnsMode.None);
            // Each mode is assigned only when it differs, which keeps the return value meaningful
            // and avoids re-sizing work for unchanged modes.
            if (dataGridView.AutoSizeColumnsMode != autoSizeColumnsMode)
            {
                dataGridView.AutoSizeColumnsMode = autoSizeColumnsMode;
                ret = true;
            }

            DataGridViewAutoSizeRowsMode autoSizeRowsMode =
                (DataGridViewAutoSizeRowsMode)iniFile.GetIniInt(AppName, "AutoSizeRowsMode", (int)DataGridViewAutoSizeRowsMode.None);
            if (dataGridView.AutoSizeRowsMode != autoSizeRowsMode)
            {
                dataGridView.AutoSizeRowsMode = autoSizeRowsMode;
                ret = true;
            }
            DataGridViewSelectionMode seleMode =
                (DataGridViewSelectionMode)iniFile.GetIniInt(AppName, "SelectionMode", (int)DataGridViewSelectionMode.RowHeaderSelect);
            if (dataGridView.SelectionMode != seleMode)
            {
                dataGridView.SelectionMode = seleMode;
                ret = true;
            }
            DataGridViewTriState seleWrapMode =
                (DataGridViewTriState)iniFile.GetIniInt(AppName, "WrapMode", (int)DataGridViewTriState.False);
            if (dataGridView.DefaultCellStyle.WrapMode != seleWrapMode)
            {
                dataGridView.DefaultCellStyle.WrapMode = seleWrapMode;
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// Writes the four modes as their integer values so dataGridView_LoadAutoModes can cast
        /// them back.
        /// </summary>
        public void dataGridView_SaveAutoModes(string AppName, DataGridView dataGridView)
        {
            if (string.IsNullOrEmpty(AppName) || dataGridView == null)
            {
                return;
            }

            iniFile.WriteIniString(AppName, "AutoSizeColumnsMode", ((int)dataGridView.AutoSizeColumnsMode).ToString());
            iniFile.WriteIniString(AppName, "AutoSizeRowsMode", ((int)dataGridView.AutoSizeRowsMode).ToString());
            iniFile.WriteIniString(AppName, "SelectionMode", ((int)dataGridView.SelectionMode).ToString());
            iniFile.WriteIniString(AppName, "WrapMode", ((int)dataGridView.DefaultCellStyle.WrapMode).ToString());
        }

        /// <summary>
        /// Prepares the menu just before it opens: cancels it when there is nothing to act on,
        /// shows the current column and value type in gTssl1, and sets each item's visibility and
        /// check mark from the current cell, its column and the grid's modes.
        /// </summary>
        private void ContextMenu_Opening(object sender, CancelEventArgs e)
        {
            var cms = sender as ContextMenuStrip;
            if (cms == null)
            {
                e.Cancel = true;
                return;
            }
            DataGridView dataGridView = cms.SourceControl as DataGridView;
            // Cancelling here means the menu never opens on an empty grid or one without a current
            // cell, so the click handlers can count on CurrentCell.
            if (dataGridView == null || dataGridView.RowCount < 1 || dataGridView.CurrentCell == null)
            {
                e.Cancel = true;
                return;
            }
            // errinfo is cleared before the work that may report an error through errinfo.MsgShow
            // in the catch below.
            Stdlib.errinfo.Clear();
            try
            {
                int colIndex = dataGridView.CurrentCell.ColumnIndex;
                int rowIndex = dataGridView.CurrentCell.RowIndex;
                Console.WriteLine(string.Format("SelectionChanged {0}, {1}", colIndex, rowIndex));
                // A null value is treated as DBNull, so the type name tested below is "DBNull" for
                // both empty forms.
                Type tt = (dataGridView[colIndex, rowIndex].Value ?? DBNull.Value).GetType();
                Console.WriteLine(tt.Name);
                if (gTssl1 != null)
                {
                    // Example: a Decimal column headed "Price" shows "Price", a full-width space
                    // and "(Decimal)".
                    gTssl1.Text = dataGridView.Columns[colIndex].HeaderText + "　(" + tt.Name + ")";
                }
                var topMenu = cms.Items[strMenuTitle[0]] as ToolStripMenuItem;
                if (topMenu != null)
                {
                    // The copy item is hidden for empty values, shown for byte arrays only when
                    // decoding yields text, and shown for every other type.
                    if (tt.Name == "DBNull")
                    {
                        topMenu.Visible = false;
                    }
                    else if (tt.Name == "Byte[]")
                    {
                        byte[] data = (byte[])dataGridView[colIndex, rowIndex].Value;
                        // The bytes are decoded as Shift_JIS only to test whether they yield any
                        // text. An empty array hides the copy item.
                        string text = Tool.sjisEnc.GetString(data);
                        if (text.Length > 0)
                        {
                            topMenu.Visible = true;
                        }
                        else
                        {
                            topMenu.Visible = false;
                        }
                    }
                    else
                    {
                        topMenu.Visible = true;
                    }
                }
                var topMenu2 = cms.Items[strMenuTitle[1]] as ToolStripMenuItem;
                if (topMenu2 != null)
                {
                    // The image copy and the two byte-saving items appear only when the current
                    // value is a byte array.
                    topMenu2.DropDownItems[strSubMenuTitle4[4]].Visible = (tt.Name == "Byte[]");
                    topMenu2.DropDownItems[strSubMenuTitle4[5]].Visible = (tt.Name == "Byte[]");
                    topMenu2.DropDownItems[strSubMenuTitle4[6]].Visible = (tt.Name == "Byte[]");
                    // The SQL item appears only when Tool.KeyIsShiftCtrl(true) is true at opening
                    // time and some SQL has been recorded.
                    topMenu2.DropDownItems[strSubMenuTitle4[10]].Visible = (Tool.KeyIsShiftCtrl(true) && Tool.IsNoEmpty(LastExecSql));
                }
                var topMenu3 = cms.Items[strMenuTitle[3]] as ToolStripMenuItem;
                if (topMenu3 != null)
                {
                    // Each format check mark reflects the grid's live state, so a mode changed by
                    // code also shows correctly here.
                    toolStripMenuItemChecked(topMenu3.DropDownItems[strSubMenuTitle5[0]],
                        (dataGridView.DefaultCellStyle.WrapMode == DataGridViewTriState.True));
                    // The merge item's check comes from DBService.EventDatum.IsGetEventID for the
                    // cell-painting event, the same test the toggle uses to decide between
                    // detaching and attaching.
                    toolStripMenuItemChecked(topMenu3.DropDownItems[strSubMenuTitle5[1]],
                        (DBService.EventDatum.IsGetEventID(dataGridView, "EVENT_DATAGRIDVIEWCELLPAINTING")));
                    toolStripMenuItemChecked(topMenu3.DropDownItems[strSubMenuTitle5[2]],
                        (dataGridView.Columns[colIndex].Frozen));
                    toolStripMenuItemChecked(topMenu3.DropDownItems[strSubMenuTitle5[3]],
                        (dataGridView.Rows[rowIndex].Frozen));
                    // The freeze-both item is checked only when both the current row and the
                    // current column are frozen.
                    toolStripMenuItemChecked(topMenu3.DropDownItems[strSubMenuTitle5[4]],
                        (dataGridView.Rows[rowIndex].Frozen && dataGridView.Columns[colIndex].Frozen));
                    var tsmi_DateFmt = topMenu3.DropDownItems[strSubMenuTitle5[6]] as ToolStripMenuItem;
                    if (tsmi_DateFmt != null)
                    {
                        if (tt.Name == "DateTime")
                        {
                            tsmi_DateFmt.Visible = true;
                            // The date item appears only for DateTime values and is checked when
                            // the column already uses the "G" format.
                            tsmi_DateFmt.Checked = (dataGridView.Columns[colIndex].DefaultCellStyle.Format == "G");
                        }
                        else
                        {
                            tsmi_DateFmt.Visible = false;
                        }
                    }
                    var tsmi_ColumnRight = topMenu3.DropDownItems[strSubMenuTitle5[5]] as ToolStripMenuItem;
                    if (tsmi_ColumnRight != null)
                    {
                        // The right-align item is checked only for MiddleRight; any other
                        // alignment leaves it unchecked.
                        if (dataGridView.Columns[colIndex].DefaultCellStyle.Alignment == DataGridViewContentAlignment.MiddleRight)
                        {
                            tsmi_ColumnRight.Checked = true;
                        }
                        else
                        {
                            tsmi_ColumnRight.Checked = false;
                        }
                    }
                    var tsmi_ColumnsFix = topMenu3.DropDownItems[strSubMenuTitle5[7]] as ToolStripMenuItem;
                    if (tsmi_ColumnsFix != null)
                    {
                        tsmi_ColumnsFix.Checked = bRestoration;
                    }
                    var tsmi_ColumnsFilter = topMenu3.DropDownItems[strSubMenuTitle5[9]] as ToolStripMenuItem;
                    if (tsmi_ColumnsFilter != null)
                    {
                        tsmi_ColumnsFilter.Checked = bFilterData;
                    }
                }
                var topMenu4 = cms.Items[strMenuTitle[6]] as ToolStripMenuItem;
                if (topMenu4 != null)
                {
                    // Exactly one sizing item ends up checked: the radio helper clears the seven
                    // mode items and checks the matching one. NotSet and None both fall to the
                    // default item.
                    switch (dataGridView.AutoSizeColumnsMode)
                    {
                        case System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells:
                            toolStripMenuItemChecked(topMenu4.DropDownItems[strSubMenuTitle1[1]]);
                            break;
                        case System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCellsExceptHeader:
                            toolStripMenuItemChecked(topMenu4.DropDownItems[strSubMenuTitle1[2]]);
                            break;
                        case System.Windows.Forms.DataGridViewAutoSizeColumnsMode.ColumnHeader:
                            toolStripMenuItemChecked(topMenu4.DropDownItems[strSubMenuTitle1[3]]);
                            break;
                        case System.Windows.Forms.DataGridViewAutoSizeColumnsMode.DisplayedCells:
                            toolStripMenuItemChecked(topMenu4.DropDownItems[strSubMenuTitle1[4]]);
                            break;
                        case System.Windows.Forms.DataGridViewAutoSizeColumnsMode.DisplayedCellsExceptHeader:
                            toolStripMenuItemChecked(topMenu4.DropDownItems[strSubMenuTitle1[5]]);
                            break;
                        case System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill:
                            toolStripMenuItemChecked(topMenu4.DropDownItems[strSubMenuTitle1[6]]);
                            break;
                        default:
                            toolStripMenuItemChecked(topMenu4.DropDownItems[strSubMenuTitle1[0]]);
                            break;
                    }
                    // With the current cell beyond column 1, Fill is hidden while column 1 is
                    // frozen; at columns 0 and 1 the Fill item keeps whatever visibility it had.
                    if (dataGridView.CurrentCell.ColumnIndex > 1)
                    {
                        if (dataGridView.Columns[1].Frozen)
                        {
                            topMenu4.DropDownItems[strSubMenuTitle1[6]].Visible = false;
                        }
                        else
                        {
                            topMenu4.DropDownItems[strSubMenuTitle1[6]].Visible = true;
                        }
                    }
                }
                var tsMode5 = cms.Items[strMenuTitle[5]] as ToolStripMenuItem;
                if (tsMode5 != null)
                {
                    // The same radio pattern for row sizing, covering all seven row items.
                    switch (dataGridView.AutoSizeRowsMode)
                    {
                        case System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells:
                            toolStripMenuItemChecked(tsMode5.DropDownItems[strSubMenuTitle2[1]]);
                            break;
                        case System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCellsExceptHeaders:
                            toolStripMenuItemChecked(tsMode5.DropDownItems[strSubMenuTitle2[2]]);
                            break;
                        case System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllHeaders:
                            toolStripMenuItemChecked(tsMode5.DropDownItems[strSubMenuTitle2[3]]);
                            break;
                        case System.Windows.Forms.DataGridViewAutoSizeRowsMode.DisplayedCells:
                            toolStripMenuItemChecked(tsMode5.DropDownItems[strSubMenuTitle2[4]]);
                            break;
                        case System.Windows.Forms.DataGridViewAutoSizeRowsMode.DisplayedCellsExceptHeaders:
                            toolStripMenuItemChecked(tsMode5.DropDownItems[strSubMenuTitle2[5]]);
                            break;
                        case System.Windows.Forms.DataGridViewAutoSizeRowsMode.DisplayedHeaders:
                            toolStripMenuItemChecked(tsMode5.DropDownItems[strSubMenuTitle2[6]]);
                            break;
                        default:
                            toolStripMenuItemChecked(tsMode5.DropDownItems[strSubMenuTitle2[0]]);
                            break;
                    };
                }
                var tsMode4 = cms.Items[strMenuTitle[4]] as ToolStripMenuItem;
                if (tsMode4 != null)
                {
                    switch (dataGridView.SelectionMode)
                    {
                        case System.Windows.Forms.DataGridViewSelectionMode.CellSelect:
                            toolStripMenuItemChecked(tsMode4.DropDownItems[strSubMenuTitle3[0]]);
                            break;
                        case System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect:
                            toolStripMenuItemChecked(tsMode4.DropDownItems[strSubMenuTitle3[1]]);
                            break;
                        case System.Windows.Forms.DataGridViewSelectionMode.FullColumnSelect:
                            toolStripMenuItemChecked(tsMode4.DropDownItems[strSubMenuTitle3[2]]);
                            break;
                        case System.Windows.Forms.DataGridViewSelectionMode.ColumnHeaderSelect:
                            toolStripMenuItemChecked(tsMode4.DropDownItems[strSubMenuTitle3[4]]);
                            break;
                        // RowHeaderSelect and any other value fall to the default branch, which
                        // checks title 3.
                        default:
                            toolStripMenuItemChecked(tsMode4.DropDownItems[strSubMenuTitle3[3]]);
                            break;
                    };
                    // DataGridView refuses full-column and column-header selection while a column
                    // sorts automatically, so those two items are hidden when the current column
                    // does.
                    if (dataGridView.Columns[colIndex].SortMode == DataGridViewColumnSortMode.Automatic)
                    {
                        tsMode4.DropDownItems[strSubMenuTitle3[2]].Visible = false;
                        tsMode4.DropDownItems[strSubMenuTitle3[4]].Visible = false;
                    }
                    else
                    {
                        tsMode4.DropDownItems[strSubMenuTitle3[2]].Visible = true;
                        tsMode4.DropDownItems[strSubMenuTitle3[4]].Visible = true;
                    }
                    var tsSelMode5 = tsMode4.DropDownItems[strSubMenuTitle3[5]] as ToolStripMenuItem;
                    if (tsSelMode5 != null)
                    {
                        // MultiSelect is a separate toggle after the separator, so it is checked
                        // directly and not through the radio helper.
                        tsSelMode5.Checked = dataGridView.MultiSelect;
                    }
                }
            }
            catch (System.Exception x)
            {
                Console.WriteLine(x.ToString());
                // Any failure while preparing the menu is reported to the user, but the menu still
                // opens because e.Cancel is left unset.
                MilaLio.Stdlib.errinfo.MsgShow(thisOwner, x);
            }
        }
        /// <summary>
        /// Sets one item's check mark; used for on/off items whose state comes straight from the
        /// grid.
        /// </summary>
        private void toolStripMenuItemChecked(Object sender, bool Checked)  //2014.08.13
        {
            ToolStripMenuItem tsmi = sender as ToolStripMenuItem;
            tsmi.Checked = Checked;
        }
        /// <summary>
        /// Radio-style check: clears every item in the sender's dropdown from the top down to the
        /// first item that is not a ToolStripMenuItem, checks the sender, and returns the grid
        /// stored in the parent item's Tag.
        /// </summary>
        private System.Windows.Forms.Control toolStripMenuItemChecked(Object sender)
        {
            System.Windows.Forms.ToolStripMenuItem myMenu = sender as System.Windows.Forms.ToolStripMenuItem;
            System.Windows.Forms.ToolStripDropDownMenu menu = myMenu.Owner as System.Windows.Forms.ToolStripDropDownMenu;
            for (int ii = 0; ii < menu.Items.Count; ii++)
            {
                // The loop stops at the first separator, so items below it keep their own check
                // marks. Example: in column sizing, the seven mode items are cleared but position,
                // width and hide are not.
                if (menu.Items[ii].GetType().Name != MenuItemName)
                {
                    break;
                }
                ToolStripMenuItem fci = (ToolStripMenuItem)menu.Items[ii];
                fci.Checked = false;
            }
            myMenu.Checked = true;
            // The parent item's Tag holds the grid, set in dataGridView_SetContextMenuStrip, which
            // is how Tag-less child items reach it.
            return (System.Windows.Forms.Control)menu.OwnerItem.Tag;
        }

        /// <summary>
        /// Every export and copy click handler below follows one pattern: read the grid from the
        /// clicked item's Tag and pass it to the matching public method.
        /// </summary>
        private void dataGridView_ClipboardCopy1_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem menuitem = sender as ToolStripMenuItem;
            DataGridView dataGridView = (DataGridView)menuitem.Tag;
            if (dataGridView != null)
            {
                dataGridToClipboard(dataGridView);
            }
        }
        private void dataGridView_ClipboardCopy2_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem menuitem = sender as ToolStripMenuItem;
            DataGridView dataGridView = (DataGridView)menuitem.Tag;
            if (dataGridView != null)
            {
                dataGridColumnNameToClipboard(dataGridView);
            }
        }
        private void dataGridView_ExcelExp1_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem menuitem = sender as ToolStripMenuItem;
            DataGridView dataGridView = (DataGridView)menuitem.Tag;
            if (dataGridView != null)
            {
                OutputExcel(dataGridView, false);
            }
        }
        private void dataGridView_ExcelExp2_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem menuitem = sender as ToolStripMenuItem;
            DataGridView dataGridView = (DataGridView)menuitem.Tag;
            if (dataGridView != null)
            {
                // The second argument is false when Shift is held during the click, so Shift
                // selects the other OutputExcel variant.
                OutputExcel(dataGridView, !((Control.ModifierKeys & Keys.Shift) == Keys.Shift));
            }
        }
        private void dataGridView_CSVExp_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem menuitem = sender as ToolStripMenuItem;
            DataGridView dataGridView = (DataGridView)menuitem.Tag;
            if (dataGridView != null)
            {
                OutputCSV(dataGridView, true);
            }
        }
        private void dataGridView_XMLExp_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem menuitem = sender as ToolStripMenuItem;
            DataGridView dataGridView = (DataGridView)menuitem.Tag;
            if (dataGridView != null)
            {
                OutputXML(dataGridView, true);
            }
        }
        private void dataGridView_JSONExp_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem menuitem = sender as ToolStripMenuItem;
            DataGridView dataGridView = (DataGridView)menuitem.Tag;
            if (dataGridView != null)
            {
                OutputJSON(dataGridView, true);
            }
        }

        /// <summary>
        /// Copies the recorded SQL text as plain text; nothing is copied when none has been
        /// recorded.
        /// </summary>
        private void dataGridView_SQLExp_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem menuitem = sender as ToolStripMenuItem;
            DataGridView dataGridView = (DataGridView)menuitem.Tag;
            if (dataGridView != null)
            {
                if (Tool.IsNoEmpty(LastExecSql))
                {
                    Clipboard.Clear();
                    Clipboard.SetText(LastExecSql);
                }
            }
        }
        private void dataGridView_XMLNoExp_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem menuitem = sender as ToolStripMenuItem;
            DataGridView dataGridView = (DataGridView)menuitem.Tag;
            if (dataGridView != null)
            {
                OutputXML(dataGridView, false);
            }
        }

        private void dataGridView_CSVNoExp_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem menuitem = sender as ToolStripMenuItem;
            DataGridView dataGridView = (DataGridView)menuitem.Tag;
            if (dataGridView != null)
            {
                OutputCSV(dataGridView, false);
            }
        }

        private void dataGridView_ImageCopy_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem menuitem = sender as ToolStripMenuItem;
            DataGridView dataGridView = (DataGridView)menuitem.Tag;
            if (dataGridView != null)
            {
                dataGridToImageCopy(dataGridView);
            }
        }

        private void dataGridView_FileExp_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem menuitem = sender as ToolStripMenuItem;
            DataGridView dataGridView = (DataGridView)menuitem.Tag;
            if (dataGridView != null)
            {
                dataGridToFiles(dataGridView);
            }
        }

        private void dataGridView_FileExp2_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem menuitem = sender as ToolStripMenuItem;
            DataGridView dataGridView = (DataGridView)menuitem.Tag;
            if (dataGridView != null)
            {
                dataGridToFilesAll(dataGridView);
            }
        }

        /// <summary>
        /// Returns the text between the first case-insensitive occurrences of p1 and p2, or "" when
        /// either marker is missing. Example: "x&lt;HIDE&gt;A,B&lt;/HIDE&gt;" gives "A,B", since p1
        /// is at 1, the text starts at 7 and p2 is at 10.
        /// </summary>
        protected string GetParamText(string p1, string p2, string strText)
        {
            string ret = String.Empty;
            if (!String.IsNullOrEmpty(strText))
            {
                int ii = strText.IndexOf(p1, StringComparison.OrdinalIgnoreCase);
                int jj = strText.IndexOf(p2, StringComparison.OrdinalIgnoreCase);
                // Both positions must be greater than 0, so a marker at the very start of the text
                // counts as not found and the result is "".
                if (ii > 0 && jj > 0)
                {
                    ret = strText.Substring(ii + p1.Length, jj - (ii + p1.Length));
                }
            }
            return ret;
        }

        /// <summary>
        /// Records sql as LastExecSql and hides the comma-separated column names written between
        /// &lt;HIDE&gt; and &lt;/HIDE&gt; markers in it.
        /// </summary>
        public void ColumnsHideSQLCommand(DataGridView dataGridView, string sql)
        {
            try
            {
                // The SQL is recorded before parsing, so the SQL menu item can copy it even when
                // no hide markers are present.
                LastExecSql = sql;

                string L1 = "<HIDE>";
                string L2 = "</HIDE>";
                string strColumns = GetParamText(L1, L2, sql);
                if (strColumns != null)
                {
                    ColumnsHide(dataGridView, strColumns);
                }
            }
            catch (System.Exception x)
            {
                Console.WriteLine(x.ToString());
                MilaLio.Stdlib.errinfo.MsgShow(thisOwner, x);
            }
        }

        /// <summary>
        /// Hides each comma-separated column name after trimming, so "A, B" hides A and B.
        /// </summary>
        public void ColumnsHide(DataGridView dataGridView, string Columns)
        {
            try
            {
                string[] sTemp = Columns.Split(',');
                for (int ii = 0; ii < sTemp.Length; ii++)
                {
                    // A name that matches no column gives null, which the single-column overload
                    // returns on at once, so unknown names are skipped.
                    ColumnsHide(dataGridView.Columns[sTemp[ii].Trim()]);
                }
            }
            catch (System.Exception x)
            {
                Console.WriteLine(x.ToString());
                MilaLio.Stdlib.errinfo.MsgShow(thisOwner, x);
            }
        }

        /// <summary>
        /// Hides one column and moves it to the last display position, so hidden columns gather at
        /// the end of the order that Save records.
        /// </summary>
        public void ColumnsHide(DataGridViewColumn dgvcc)
        {
            try
            {
                if (dgvcc == null)
                {
                    return;
                }
                dgvcc.Visible = false;
                // Example: in a grid of 6 columns, the hidden column gets DisplayIndex 5.
                dgvcc.DisplayIndex = dgvcc.DataGridView.ColumnCount - 1;
            }
            catch (System.Exception ex)
            {
                Console.WriteLine(ex.ToString());
                MilaLio.Stdlib.errinfo.MsgShow(thisOwner, ex);
            }

        }
        /// <summary>
        /// Sets visibility; hiding also moves the column to the last display position, while
        /// showing leaves its position unchanged.
        /// </summary>
        public void ColumnsShow(DataGridViewColumn dgvcc, bool bVisible)
        {
            try
            {
                dgvcc.Visible = bVisible;
                if (!bVisible)
                {
                    dgvcc.DisplayIndex = dgvcc.DataGridView.ColumnCount - 1;
                }
            }
            catch (System.Exception ex)
            {
                Console.WriteLine(ex.ToString());
                MilaLio.Stdlib.errinfo.MsgShow(thisOwner, ex);
            }
        }

        /// <summary>
        /// The selection-mode handlers each mark their item through the radio helper, which also
        /// returns the grid, and then set the mode.
        /// </summary>
        private void dataGridView_CellSelect_Click(object sender, EventArgs e)
        {
            try
            {
                DataGridView dataGridView = (DataGridView)toolStripMenuItemChecked(sender);
                if (dataGridView != null)
                {
                    dataGridView.SelectionMode = DataGridViewSelectionMode.CellSelect;
                }
            }
            catch (System.Exception x)
            {
                Stdlib.errinfo.MsgShow(thisOwner, x);
            }
        }
        private void dataGridView_FullRowSelect_Click(object sender, EventArgs e)
        {
            try
            {
                DataGridView dataGridView = (DataGridView)toolStripMenuItemChecked(sender);
                if (dataGridView != null)
                {
                    dataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
                }
            }
            catch (System.Exception x)
            {
                Stdlib.errinfo.MsgShow(thisOwner, x);
            }
        }
        private void dataGridView_FullColumnSelect_Click(object sender, EventArgs e)
        {
            try
            {
                DataGridView dataGridView = (DataGridView)toolStripMenuItemChecked(sender);
                if (dataGridView != null)
                {
                    // DataGridView throws when a column sorts automatically; the catch reports
                    // that, although ContextMenu_Opening normally hides this item in that case.
                    dataGridView.SelectionMode = DataGridViewSelectionMode.FullColumnSelect;
                }
            }
            catch (System.Exception x)
            {
                Stdlib.errinfo.MsgShow(thisOwner, x);
            }
        }
        private void dataGridView_RowHeaderSelect_Click(object sender, EventArgs e)
        {
            try
            {
                DataGridView dataGridView = (DataGridView)toolStripMenuItemChecked(sender);
                if (dataGridView != null)
                {
                    dataGridView.SelectionMode = DataGridViewSelectionMode.RowHeaderSelect;
                }
            }
            catch (System.Exception x)
            {
                Stdlib.errinfo.MsgShow(thisOwner, x);
            }
        }
        private void dataGridView_ColumnHeaderSelect_Click(object sender, EventArgs e)
        {
            try
            {
                DataGridView dataGridView = (DataGridView)toolStripMenuItemChecked(sender);
                if (dataGridView != null)
                {
                    dataGridView.SelectionMode = DataGridViewSelectionMode.ColumnHeaderSelect;
                }
            }
            catch (System.Exception x)
            {
                Stdlib.errinfo.MsgShow(thisOwner, x);
            }
        }
        /// <summary>
        /// Hides the columns of all selected cells when more than one cell is selected, otherwise
        /// the current cell's column.
        /// </summary>
        private void dataGridView_ColumnHide_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem menuitem = sender as ToolStripMenuItem;
            DataGridView dataGridView = (DataGridView)menuitem.Tag;
            if (dataGridView != null)
            {
                Stdlib.errinfo.Clear();
                int colIndex = dataGridView.CurrentCell.ColumnIndex;
                try
                {
                    if (dataGridView.GetCellCount(DataGridViewElementStates.Selected) > 1)
                    {
                        foreach (DataGridViewCell cell in dataGridView.SelectedCells)
                        {
                            // A column holding several selected cells is hidden once per cell,
                            // which leaves it hidden and at the last position.
                            ColumnsHide(dataGridView.Columns[cell.ColumnIndex]);
                        }
                    }
                    else
                    {
                        ColumnsHide(dataGridView.Columns[colIndex]);
                    }
                }
                catch (System.Exception x)
                {
                    Console.WriteLine(x.ToString());
                    MilaLio.Stdlib.errinfo.MsgShow(thisOwner, x);
                }
            }
        }
        /// <summary>
        /// Prompts for new header text for the current column and applies it only when the reply is
        /// non-empty.
        /// </summary>
        private void dataGridView_ColumnHeaderText_Click(object sender, EventArgs e)
        {
            try
            {
                var menuitem = sender as ToolStripMenuItem;
                DataGridView dataGridView = (DataGridView)menuitem.Tag;
                if (dataGridView == null)
                {
                    return;
                }
                if (dataGridView.RowCount < 1 || dataGridView.CurrentCell == null)
                {
                    return;
                }
                int colIndex = dataGridView.CurrentCell.ColumnIndex;
                int rowIndex = dataGridView.CurrentCell.RowIndex;
                Console.WriteLine(string.Format("SelectionChanged {0}, {1}", colIndex, rowIndex));

                string strText;
                // The prompt starts with the current header, and Cancel returns "", which the
                // check below treats as no change.
                strText = Interaction.InputBox("ヘッダー文字列", "ヘッダー文字列", dataGridView.Columns[colIndex].HeaderText,
                          -1, -1);
                if (Tool.IsNoEmpty(strText))
                {
                    dataGridView.Columns[colIndex].HeaderText = strText;
                    // Name changes along with HeaderText, so later lookups by name, the saved
                    // layout and column-name copies use the new text.
                    dataGridView.Columns[colIndex].Name = strText;
                }
            }
            catch (System.Exception x)
            {
                Console.WriteLine(x.ToString());
                MilaLio.Stdlib.errinfo.MsgShow(thisOwner, x);
            }
        }
        private void dataGridView_FilterData_Click(object sender, EventArgs e)
        {
            var menuitem = sender as ToolStripMenuItem;
            DataGridView dataGridView = (DataGridView)menuitem.Tag;
            if (dataGridView != null)
            {
                // Only the flag flips; this class filters no data itself, and the grid check only
                // guards against a missing Tag.
                bFilterData = !bFilterData;
            }
        }

        private void dataGridView_ColumnFix_Click(object sender, EventArgs e)
        {
            var menuitem = sender as ToolStripMenuItem;
            DataGridView dataGridView = (DataGridView)menuitem.Tag;
            if (dataGridView != null)
            {
                // Toggles whether choosing no auto-size reloads saved widths; ContextMenu_Opening
                // shows the new state next time.
                bRestoration = !bRestoration;
            }
        }

        private void dataGridView_ColumnRight_Click(object sender, EventArgs e)
        {
            var menuitem = sender as ToolStripMenuItem;
            DataGridView dataGridView = (DataGridView)menuitem.Tag;
            if (dataGridView != null)
            {
                Stdlib.errinfo.Clear();
                int colIndex = dataGridView.CurrentCell.ColumnIndex;
                try
                {
                    // Checked was set from the column's alignment when the menu opened, so the
                    // click flips it: a right-aligned column goes back to NotSet, which lets it
                    // inherit alignment again, and any other column becomes MiddleRight.
                    if (menuitem.Checked)
                    {
                        dataGridView.Columns[colIndex].DefaultCellStyle.Alignment = DataGridViewContentAlignment.NotSet;
                    }
                    else
                    {
                        dataGridView.Columns[colIndex].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                    }
                }
                catch (System.Exception x)
                {
                    Console.WriteLine(x.ToString());
                    MilaLio.Stdlib.errinfo.MsgShow(thisOwner, x);
                }
            }
        }
        private void dataGridView_DateFmt_Click(object sender, EventArgs e)
        {
            var menuitem = sender as ToolStripMenuItem;
            DataGridView dataGridView = (DataGridView)menuitem.Tag;
            if (dataGridView != null)
            {
                Stdlib.errinfo.Clear();
                int colIndex = dataGridView.CurrentCell.ColumnIndex;
                try
                {
                    // Same toggle for dates: a checked item clears the format back to inherited,
                    // otherwise "G" shows the general date with long time, such as seconds.
                    if (menuitem.Checked)
                    {
                        dataGridView.Columns[colIndex].DefaultCellStyle.Format = null;
                    }
                    else
                    {
                        dataGridView.Columns[colIndex].DefaultCellStyle.Format = "G";
                    }
                }
                catch (System.Exception x)
                {
                    Console.WriteLine(x.ToString());
                    MilaLio.Stdlib.errinfo.MsgShow(thisOwner, x);
                }
            }
        }
        /// <summary>
        /// Toggles the merged display: when DBService.EventDatum.IsGetEventID reports the painting
        /// event is set, both handlers are detached, otherwise attached, and Refresh repaints with
        /// the change.
        /// </summary>
        public void dataGridView_CellSummary(DataGridView dgv)
        {
            if (DBService.EventDatum.IsGetEventID(dgv, "EVENT_DATAGRIDVIEWCELLPAINTING"))
            {
                dgv.CellFormatting -= new DataGridViewCellFormattingEventHandler(this.dgv_CellFormatting);
                dgv.CellPainting -= new DataGridViewCellPaintingEventHandler(this.dgv_CellPainting);
                dgv.Refresh();
            }
            else
            {
                dgv.CellFormatting += new DataGridViewCellFormattingEventHandler(this.dgv_CellFormatting);
                dgv.CellPainting += new DataGridViewCellPaintingEventHandler(this.dgv_CellPainting);
                dgv.Refresh();
            }
        }
        /// <summary>
        /// Same toggle, but first limits merging to columns up to the given index; 0 lets every
        /// column merge.
        /// </summary>
        public void dataGridView_CellSummary(DataGridView dgv, int column)
        {
            SummaryColumn = column;
            if (DBService.EventDatum.IsGetEventID(dgv, "EVENT_DATAGRIDVIEWCELLPAINTING"))
            {
                dgv.CellFormatting -= new DataGridViewCellFormattingEventHandler(this.dgv_CellFormatting);
                dgv.CellPainting -= new DataGridViewCellPaintingEventHandler(this.dgv_CellPainting);
                dgv.Refresh();
            }
            else
            {
                dgv.CellFormatting += new DataGridViewCellFormattingEventHandler(this.dgv_CellFormatting);
                dgv.CellPainting += new DataGridViewCellPaintingEventHandler(this.dgv_CellPainting);
                dgv.Refresh();
            }
        }
        /// <summary>
        /// Toggles column freezing at the current column: when checked, every column is unfrozen
        /// and its divider removed; otherwise the current column is frozen and marked with a
        /// 2-pixel divider.
        /// </summary>
        private void dataGridView_CellColumnsFrozen_Click(object sender, EventArgs e)
        {
            var menuitem = sender as ToolStripMenuItem;
            DataGridView dataGridView = (DataGridView)menuitem.Tag;
            if (dataGridView != null)
            {
                Stdlib.errinfo.Clear();
                int colIndex = dataGridView.CurrentCell.ColumnIndex;
                try
                {
                    if (menuitem.Checked)
                    {
                        for (int ii = 0; ii < dataGridView.ColumnCount; ii++)
                        {
                            dataGridView.Columns[ii].Frozen = false;
                            dataGridView.Columns[ii].DividerWidth = 0;
                        }
                    }
                    else
                    {
                        // Column auto-sizing is switched off before freezing, so frozen columns
                        // keep fixed widths.
                        dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
                        // DataGridView also freezes every column to the left of a frozen column,
                        // so this freezes the whole block from column 0 to colIndex.
                        dataGridView.Columns[colIndex].Frozen = true;
                        for (int ii = 0; ii < dataGridView.ColumnCount; ii++)
                        {
                            dataGridView.Columns[ii].DividerWidth = 0;
                        }
                        // Dividers are cleared first so only the new boundary column shows the
                        // thicker line.
                        dataGridView.Columns[colIndex].DividerWidth = 2;
                    }
                }
                catch (System.Exception x)
                {
                    Console.WriteLine(x.ToString());
                    MilaLio.Stdlib.errinfo.MsgShow(thisOwner, x);
                }
            }
        }
        /// <summary>
        /// Same toggle for rows: freezing the current row also freezes every row above it, and its
        /// 2-pixel divider marks the boundary.
        /// </summary>
        private void dataGridView_CellRowFrozen_Click(object sender, EventArgs e)
        {
            var menuitem = sender as ToolStripMenuItem;
            DataGridView dataGridView = (DataGridView)menuitem.Tag;
            if (dataGridView != null)
            {
                Stdlib.errinfo.Clear();
                int rowIndex = dataGridView.CurrentCell.RowIndex;
                try
                {
                    if (menuitem.Checked)
                    {
                        // Unfreezing visits each row, so its cost grows with the row count.
                        for (int ii = 0; ii < dataGridView.RowCount; ii++)
                        {
                            dataGridView.Rows[ii].Frozen = false;
                            dataGridView.Rows[ii].DividerHeight = 0;
                        }
                    }
                    else
                    {
                        dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
                        dataGridView.Rows[rowIndex].Frozen = true;
                        for (int ii = 0; ii < dataGridView.RowCount; ii++)
                        {
                            dataGridView.Rows[ii].DividerHeight = 0;
                        }
                        dataGridView.Rows[rowIndex].DividerHeight = 2;
                    }
                }
                catch (System.Exception x)
                {
                    Console.WriteLine(x.ToString());
                    MilaLio.Stdlib.errinfo.MsgShow(thisOwner, x);
                }
            }
        }
        /// <summary>
        /// Freezes or unfreezes both directions at once, combining the row and column steps above
        /// with the same dividers.
        /// </summary>
        private void dataGridView_CellRowColumnsFrozen_Click(object sender, EventArgs e)
        {
            var menuitem = sender as ToolStripMenuItem;
            DataGridView dataGridView = (DataGridView)menuitem.Tag;
            if (dataGridView != null)
            {
                Stdlib.errinfo.Clear();
                int rowIndex = dataGridView.CurrentCell.RowIndex;
                int colIndex = dataGridView.CurrentCell.ColumnIndex;
                try
                {
                    if (menuitem.Checked)
                    {
                        for (int ii = 0; ii < dataGridView.RowCount; ii++)
                        {
                            dataGridView.Rows[ii].Frozen = false;
                            dataGridView.Rows[ii].DividerHeight = 0;
                        }
                        for (int ii = 0; ii < dataGridView.ColumnCount; ii++)
                        {
                            dataGridView.Columns[ii].Frozen = false;
                            dataGridView.Columns[ii].DividerWidth = 0;
                        }
                    }
                    else
                    {
                        dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
                        dataGridView.Rows[rowIndex].Frozen = true;
                        for (int ii = 0; ii < dataGridView.RowCount; ii++)
                        {
                            dataGridView.Rows[ii].DividerHeight = 0;
                        }
                        dataGridView.Rows[rowIndex].DividerHeight = 2;
                        dataGridView.Columns[colIndex].Frozen = true;
                        for (int ii = 0; ii < dataGridView.ColumnCount; ii++)
                        {
                            dataGridView.Columns[ii].DividerWidth = 0;
                        }
                        dataGridView.Columns[colIndex].DividerWidth = 2;
                    }
                }
                catch (System.Exception x)
                {
                    Console.WriteLine(x.ToString());
                    MilaLio.Stdlib.errinfo.MsgShow(thisOwner, x);
                }
            }
        }
        /// <summary>
        /// Menu version of dataGridView_CellSummary without the column limit, using the same event
        /// test to choose detach or attach.
        /// </summary>
        private void dataGridView_CellSummary_Click(object sender, EventArgs e)
        {
            var menuitem = sender as ToolStripMenuItem;
            DataGridView dataGridView = (DataGridView)menuitem.Tag;
            if (dataGridView != null)
            {
                if (DBService.EventDatum.IsGetEventID(dataGridView, "EVENT_DATAGRIDVIEWCELLPAINTING"))
                {
                    dataGridView.CellFormatting -= new DataGridViewCellFormattingEventHandler(dgv_CellFormatting);
                    dataGridView.CellPainting -= new DataGridViewCellPaintingEventHandler(dgv_CellPainting);
                    dataGridView.Refresh();
                }
                else
                {
                    dataGridView.CellFormatting += new DataGridViewCellFormattingEventHandler(dgv_CellFormatting);
                    dataGridView.CellPainting += new DataGridViewCellPaintingEventHandler(dgv_CellPainting);
                    dataGridView.Refresh();
                }
            }
        }
        /// <summary>
        /// Toggles wrapping for the whole grid; turning it on also switches rows to AllCells sizing
        /// so wrapped text can grow the row height.
        /// </summary>
        private void dataGridView_CellWrapMode_Click(object sender, EventArgs e)
        {
            var menuitem = sender as ToolStripMenuItem;
            DataGridView dataGridView = (DataGridView)menuitem.Tag;
            if (dataGridView != null)
            {
                if (dataGridView.DefaultCellStyle.WrapMode == DataGridViewTriState.True)
                {
                    dataGridView.DefaultCellStyle.WrapMode = DataGridViewTriState.False;
                }
                else
                {
                    // This passes the wrap item as sender, so the radio helper clears the freeze
                    // items above the format menu's first separator, checks the wrap item and
                    // returns the grid from the format item's Tag. ContextMenu_Opening resets
                    // those marks next time.
                    dataGridView_RowsMode_AllCells_Click(sender, e);
                    dataGridView.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
                }
            }
        }

        private void dataGridView_MultiSelect_Click(object sender, EventArgs e)
        {
            var menuitem = sender as ToolStripMenuItem;
            DataGridView dataGridView = (DataGridView)menuitem.Tag;
            if (dataGridView != null)
            {
                if (dataGridView.MultiSelect)
                {
                    dataGridView.MultiSelect = false;
                }
                else
                {
                    dataGridView.MultiSelect = true;
                }
            }
        }
        /// <summary>
        /// The row-sizing handlers each mark their item through the radio helper and set the
        /// matching AutoSizeRowsMode.
        /// </summary>
        private void dataGridView_RowsMode_None_Click(object sender, EventArgs e)
        {
            var dataGridView = (DataGridView)toolStripMenuItemChecked(sender);
            if (dataGridView != null)
            {
                dataGridView.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.None;
            }
        }
        private void dataGridView_RowsMode_AllCells_Click(object sender, EventArgs e)
        {
            var dataGridView = (DataGridView)toolStripMenuItemChecked(sender);
            if (dataGridView != null)
            {
                dataGridView.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            }
        }
        private void dataGridView_RowsMode_AllCellsExceptHeaders_Click(object sender, EventArgs e)
        {
            var dataGridView = (DataGridView)toolStripMenuItemChecked(sender);
            if (dataGridView != null)
            {
                dataGridView.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCellsExceptHeaders;
            }
        }
        private void dataGridView_RowsMode_AllHeaders_Click(object sender, EventArgs e)
        {
            var dataGridView = (DataGridView)toolStripMenuItemChecked(sender);
            if (dataGridView != null)
            {
                dataGridView.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllHeaders;
            }
        }
        private void dataGridView_RowsMode_DisplayedCells_Click(object sender, EventArgs e)
        {
            var dataGridView = (DataGridView)toolStripMenuItemChecked(sender);
            if (dataGridView != null)
            {
                // Setting None before the displayed-cells mode makes a repeated choice re-run the
                // sizing for the rows now on screen instead of assigning the same value again.
                dataGridView.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.None;
                dataGridView.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.DisplayedCells;
            }
        }
        private void dataGridView_RowsMode_DisplayedCellsExceptHeaders_Click(object sender, EventArgs e)
        {
            var dataGridView = (DataGridView)toolStripMenuItemChecked(sender);
            if (dataGridView != null)
            {
                dataGridView.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.None;
                dataGridView.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.DisplayedCellsExceptHeaders;
            }
        }
        private void dataGridView_RowsMode_DisplayedHeaders_Click(object sender, EventArgs e)
        {
            var dataGridView = (DataGridView)toolStripMenuItemChecked(sender);
            if (dataGridView != null)
            {
                dataGridView.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.DisplayedHeaders;
            }
        }
        /// <summary>
        /// Switches column auto-sizing off and, when bRestoration is set, reloads the saved widths
        /// and positions, but not the modes.
        /// </summary>
        private void dataGridView_ColumnsMode_None_Click(object sender, EventArgs e)
        {
            var dataGridView = (DataGridView)toolStripMenuItemChecked(sender);
            if (dataGridView != null)
            {
                dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
                if (bRestoration)
                {
                    // The section name comes from the grid's Tag, set by SetDataGridView; a grid
                    // with a null Tag skips the restore.
                    dataGridView_ColumnsWidth_Load(dataGridView, (string)dataGridView.Tag, false); //列幅の復元
                }
            }
        }
        private void dataGridView_ColumnsMode_AllCells_Click(object sender, EventArgs e)
        {
            var dataGridView = (DataGridView)toolStripMenuItemChecked(sender);
            if (dataGridView != null)
            {
                dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            }
        }
        private void dataGridView_ColumnsMode_AllCellsExceptHeader_Click(object sender, EventArgs e)
        {
            var dataGridView = (DataGridView)toolStripMenuItemChecked(sender);
            if (dataGridView != null)
            {
                dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCellsExceptHeader;
            }
        }
        private void dataGridView_ColumnsMode_ColumnHeader_Click(object sender, EventArgs e)
        {
            var dataGridView = (DataGridView)toolStripMenuItemChecked(sender);
            if (dataGridView != null)
            {
                dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.ColumnHeader;
            }
        }
        private void dataGridView_ColumnsMode_DisplayedCells_Click(object sender, EventArgs e)
        {
            var dataGridView = (DataGridView)toolStripMenuItemChecked(sender);
            if (dataGridView != null)
            {
                dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
                // As with rows, None first makes a repeated choice re-run the sizing for the
                // currently displayed cells.
                dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.DisplayedCells;
            }
        }
        private void dataGridView_ColumnsMode_DisplayedCellsExceptHeader_Click(object sender, EventArgs e)
        {
            var dataGridView = (DataGridView)toolStripMenuItemChecked(sender);
            if (dataGridView != null)
            {
                dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
                dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.DisplayedCellsExceptHeader;
            }
        }
        /// <summary>
        /// Moves the current column to a display position typed by the user, clamped to the valid
        /// range.
        /// </summary>
        private void dataGridView_ColumnsMode_DisplayIndex_Click(object sender, EventArgs e)
        {
            try
            {
                var dataGridView = (DataGridView)toolStripMenuItemChecked(sender);
                if (dataGridView != null)
                {
                    if (dataGridView.RowCount < 1 || dataGridView.CurrentCell == null)
                    {
                        return;
                    }
                    int colIndex = dataGridView.CurrentCell.ColumnIndex;
                    int rowIndex = dataGridView.CurrentCell.RowIndex;
                    Console.WriteLine(string.Format("SelectionChanged {0}, {1}", colIndex, rowIndex));

                    string strText;
                    // The prompt shows the valid range 0 to ColumnCount-1 and starts with the
                    // column's current position.
                    strText = Microsoft.VisualBasic.Interaction.InputBox("列の位置 0～" + (dataGridView.ColumnCount - 1).ToString(),
                              "列の位置", dataGridView.Columns[colIndex].DisplayIndex.ToString(),
                              -1, -1);
                    if (strText != string.Empty)
                    {
                        // Example with 5 columns: 9 becomes 4 and -3 becomes 0. Cancel returns "",
                        // which skips the change.
                        int val = Math.Max(Tool.atoi(strText), 0);
                        int val2 = Math.Min(val, dataGridView.ColumnCount - 1);
                        dataGridView.Columns[colIndex].DisplayIndex = val2;
                    }
                }
            }
            catch (System.Exception x)
            {
                Console.WriteLine(x.ToString());
                MilaLio.Stdlib.errinfo.MsgShow(thisOwner, x);
            }
        }
        /// <summary>
        /// Sets the current column's width from a typed value clamped to 16 to 1500 pixels.
        /// </summary>
        private void dataGridView_ColumnsMode_Width_Click(object sender, EventArgs e)
        {
            try
            {
                var dataGridView = (DataGridView)toolStripMenuItemChecked(sender);
                if (dataGridView != null)
                {
                    if (dataGridView.RowCount < 1 || dataGridView.CurrentCell == null)
                    {
                        return;
                    }
                    int colIndex = dataGridView.CurrentCell.ColumnIndex;
                    int rowIndex = dataGridView.CurrentCell.RowIndex;
                    Console.WriteLine(string.Format("SelectionChanged {0}, {1}", colIndex, rowIndex));

                    string strText;
                    strText = Microsoft.VisualBasic.Interaction.InputBox("列幅 16～1500",
                              "列幅", dataGridView.Columns[colIndex].Width.ToString(),
                              -1, -1);
                    if (strText != string.Empty)
                    {
                        // Example: 10 becomes 16 and 2000 becomes 1500.
                        int val = Math.Max(Tool.atoi(strText), 16);
                        int val2 = Math.Min(val, 1500);
                        dataGridView.Columns[colIndex].Width = val2;
                        // Auto-sizing is switched off afterwards so the typed width stays and
                        // dataGridView_ColumnsWidth_Save will write it.
                        dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
                    }
                }
            }
            catch (System.Exception x)
            {
                Console.WriteLine(x.ToString());
                MilaLio.Stdlib.errinfo.MsgShow(thisOwner, x);
            }
        }
        /// <summary>
        /// Sets Fill mode, which stretches the columns over the grid's width; errors from the grid
        /// are reported to the user.
        /// </summary>
        private void dataGridView_ColumnsMode_Fill_Click(object sender, EventArgs e)
        {
            try
            {
                var dataGridView = (DataGridView)toolStripMenuItemChecked(sender);
                if (dataGridView != null)
                {
                    dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
                }
            }
            catch (System.Exception x)
            {
                Console.WriteLine(x.ToString());
                MilaLio.Stdlib.errinfo.MsgShow(thisOwner, x);
            }
        }

        /// <summary>
        /// Copies to the clipboard: the whole selection when more than one cell is selected,
        /// otherwise the current cell according to its cell type.
        /// </summary>
        public void dataGridToClipboard(DataGridView dataGridView)
        {
            try
            {
                if (dataGridView.RowCount < 1 || dataGridView.CurrentCell == null)
                {
                    return;
                }
                if (dataGridView.GetCellCount(DataGridViewElementStates.Selected) > 1)
                {
                    Clipboard.Clear();
                    // GetClipboardContent packages the selected cells in the grid's own clipboard
                    // formats, so pasting elsewhere keeps rows and columns.
                    Clipboard.SetDataObject(dataGridView.GetClipboardContent());
                    return;
                }
                int colIndex = dataGridView.CurrentCell.ColumnIndex;
                int rowIndex = dataGridView.CurrentCell.RowIndex;
                Console.WriteLine(string.Format("SelectionChanged {0}, {1}", colIndex, rowIndex));
                // The decision depends on the cell type, not the value type. Text and link cells
                // copy their text, and image cells copy both the image and the bytes decoded as
                // Shift_JIS.
                Type tt = dataGridView[colIndex, rowIndex].GetType();
                // Only text box and link cells copy text, and image cells their picture; any other
                // cell type is just logged.
                if (tt.Name == "DataGridViewTextBoxCell" || tt.Name == "DataGridViewLinkCell")
                {
                    string val = dataGridView[colIndex, rowIndex].Value.ToString();
                    Clipboard.Clear();
                    Clipboard.SetText(val, TextDataFormat.Text);
                }
                else if (tt.Name == "DataGridViewImageCell")
                {
                    byte[] data = (byte[])dataGridView[colIndex, rowIndex].Value;
                    string text = Tool.sjisEnc.GetString(data);
                    Bitmap ret = new Bitmap(new System.IO.MemoryStream(data));

                    Clipboard.Clear();
                    Clipboard.SetText(text, TextDataFormat.Text);
                    Clipboard.SetImage(ret);
                }
                else
                {
                    Console.WriteLine(tt.Name);
                }
            }
            catch (System.Exception x)
            {
                Console.WriteLine(x.ToString());
                MilaLio.Stdlib.errinfo.MsgShow(thisOwner, x);
            }
        }
        /// <summary>
        /// Puts the current cell's bytes on the clipboard as an image; any cell type other than a
        /// text box must hold a byte array that Bitmap can read.
        /// </summary>
        public void dataGridToImageCopy(DataGridView dataGridView)
        {
            if (dataGridView.RowCount < 1 || dataGridView.CurrentCell == null)
            {
                return;
            }
            int colIndex = dataGridView.CurrentCell.ColumnIndex;
            int rowIndex = dataGridView.CurrentCell.RowIndex;
            Console.WriteLine(string.Format("SelectionChanged {0}, {1}", colIndex, rowIndex));
            try
            {
                Type tt = dataGridView[colIndex, rowIndex].GetType();
                if (tt.Name != "DataGridViewTextBoxCell")
                {
                    // Values that are not byte arrays, or bytes that are no image, throw here and
                    // are reported through errinfo.MsgShow.
                    System.IO.MemoryStream ms = new System.IO.MemoryStream((byte[])dataGridView[colIndex, rowIndex].Value);
                    Bitmap bmp = new Bitmap(ms);
                    if (bmp != null)
                    {
                        Clipboard.Clear();
                        Clipboard.SetImage(bmp);
                    }
                }
            }
            catch (System.Exception x)
            {
                Console.WriteLine(x.ToString());
                MilaLio.Stdlib.errinfo.MsgShow(thisOwner, x);
            }
        }
        /// <summary>
        /// Saves the current cell's raw bytes unchanged to a file picked in a save dialog.
        /// </summary>
        public void dataGridToFiles(DataGridView dataGridView)
        {
            if (dataGridView.RowCount < 1 || dataGridView.CurrentCell == null)
            {
                return;
            }
            int colIndex = dataGridView.CurrentCell.ColumnIndex;
            int rowIndex = dataGridView.CurrentCell.RowIndex;
            Console.WriteLine(string.Format("SelectionChanged {0}, {1}", colIndex, rowIndex));
            try
            {
                Type tt = dataGridView[colIndex, rowIndex].GetType();
                if (tt.Name != "DataGridViewTextBoxCell")
                {
                    // The bytes are written as they are, so the file keeps whatever format the
                    // value holds, whatever filter was chosen.
                    System.IO.MemoryStream ms = new System.IO.MemoryStream((byte[])dataGridView[colIndex, rowIndex].Value);
                    using (var saveFileDialog = new System.Windows.Forms.SaveFileDialog())
                    {
                        saveFileDialog.InitialDirectory = Stdlib.Tool.GetPersonalPath();
                        saveFileDialog.Filter = "すべてのファイル (*.*)|*.*|ビットマップ　ファイル (*.bmp)|*.bmp";
                        if (saveFileDialog.ShowDialog(thisOwner) == DialogResult.OK)
                        {
                            // FileMode.Create overwrites an existing file of the same name.
                            System.IO.FileStream fs = new System.IO.FileStream(saveFileDialog.FileName, System.IO.FileMode.Create, System.IO.FileAccess.Write);
                            fs.Write(ms.ToArray(), 0, (int)ms.Length);
                            fs.Close();
                        }
                    }
                }
            }
            catch (System.Exception x)
            {
                Console.WriteLine(x.ToString());
                MilaLio.Stdlib.errinfo.MsgShow(thisOwner, x);
            }
        }
        /// <summary>
        /// Saves every selected, non-null, non-text cell of the current column as a numbered JPEG
        /// file, asking for the base file name only once.
        /// </summary>
        public void dataGridToFilesAll(DataGridView dataGridView)
        {
            if (dataGridView.RowCount < 1 || dataGridView.CurrentCell == null)
            {
                return;
            }
            int colIndex = dataGridView.CurrentCell.ColumnIndex;
            string strFileName = String.Empty;
            string strFilePrefix = String.Empty;
            string strFileExtent = String.Empty;

            int iCount = 1;

            try
            {
                for (int ii = 0; ii < dataGridView.Rows.Count; ii++)
                {
                    // Only cells of the current column are examined, so with full-row selection
                    // each selected row contributes its cell in that column.
                    if (dataGridView[colIndex, ii].Selected && dataGridView[colIndex, ii].Value != System.DBNull.Value)
                    {
                        Type tt = dataGridView[colIndex, ii].GetType();
                        if (tt.Name != "DataGridViewTextBoxCell")
                        {
                            // An empty prefix means the dialog has not been shown yet; it appears
                            // at the first qualifying cell, and Cancel ends the whole export.
                            if (strFilePrefix == string.Empty)
                            {
                                using (var saveFileDialog = new System.Windows.Forms.SaveFileDialog())
                                {
                                    saveFileDialog.InitialDirectory = Stdlib.Tool.GetPersonalPath();
                                    saveFileDialog.Filter = "JPEG ファイル (*.jpg)|*.jpg";
                                    if (saveFileDialog.ShowDialog(thisOwner) == DialogResult.OK)
                                    {
                                        strFileExtent = Path.GetExtension(saveFileDialog.FileName);
                                        strFilePrefix = saveFileDialog.FileName;
                                    }
                                    else
                                    {
                                        return;
                                    }
                                }
                            }
                            System.IO.MemoryStream ms = new System.IO.MemoryStream((byte[])dataGridView[colIndex, ii].Value);
                            Bitmap bmp = new Bitmap(ms);

                            if (strFileExtent == string.Empty)
                            {
                                // Without an extension, the counter and ".jpg" are appended:
                                // "photo" gives "photo00001.jpg".
                                strFileName = strFilePrefix + iCount.ToString("D5") + ".jpg";
                            }
                            else
                            {
                                // With an extension, the counter goes before it: "photo.jpg" gives
                                // "photo00001.jpg", then "photo00002.jpg". The counter rises only
                                // for saved cells.
                                strFileName = strFilePrefix.Replace(strFileExtent,iCount.ToString("D5")) + strFileExtent;
                            }

                            System.IO.FileStream fs = new System.IO.FileStream(strFileName, System.IO.FileMode.Create, System.IO.FileAccess.Write);
                            // Each image is re-encoded as JPEG, whatever format the stored bytes
                            // had.
                            bmp.Save(fs, System.Drawing.Imaging.ImageFormat.Jpeg);
                            fs.Close();
                            bmp.Dispose();
                            ms.Dispose();
                            iCount++;
                        }
                    }
                }
            }
            catch (System.Exception x)
            {
                Console.WriteLine(x.ToString());
                MilaLio.Stdlib.errinfo.MsgShow(thisOwner, x);
            }
        }
        /// <summary>
        /// Copies the current column's Name, not its header text, as plain text.
        /// </summary>
        public void dataGridColumnNameToClipboard(DataGridView dataGridView)
        {
            if (dataGridView.RowCount < 1 || dataGridView.CurrentCell == null)
            {
                return;
            }
            int colIndex = dataGridView.CurrentCell.ColumnIndex;
            try
            {
                string strVal = dataGridView.Columns[colIndex].Name;
                Clipboard.Clear();
                Clipboard.SetText(strVal, TextDataFormat.Text);
            }
            catch (System.Exception x)
            {
                Console.WriteLine(x.ToString());
                MilaLio.Stdlib.errinfo.MsgShow(thisOwner, x);
            }
        }
        /// <summary>
        /// Writes strValue into the named column of the current row; unknown names and empty grids
        /// change nothing.
        /// </summary>
        public void dataGridToSetValue(DataGridView dataGridView, string Columns, string strValue)
        {
            if (dataGridView.RowCount < 1 || dataGridView.CurrentCell == null)
            {
                return;
            }
            if (dataGridView.Columns.Contains(Columns))
            {
                int COL = dataGridView.Columns[Columns].Index;
                int rowIndex = dataGridView.CurrentCell.RowIndex;
                dataGridView[COL, rowIndex].Value = strValue;
            }
        }
        /// <summary>
        /// Returns the named column's value in the current row as text, or "" for an unknown name
        /// or an empty grid.
        /// </summary>
        public string dataGridToColumnData(DataGridView dataGridView, string Columns)
        {
            if (dataGridView.RowCount < 1 || dataGridView.CurrentCell == null)
            {
                return string.Empty;
            }
            if (dataGridView.Columns.Contains(Columns))
            {
                int COL = dataGridView.Columns[Columns].Index;
                int rowIndex = dataGridView.CurrentCell.RowIndex;
                return dataGridView[COL, rowIndex].Value.ToString();
            }
            return string.Empty;
        }
        /// <summary>
        /// Same lookup for an explicit row index; the grid still needs a current cell, or "" is
        /// returned.
        /// </summary>
        public string dataGridToColumnData(DataGridView dataGridView, string Columns, int RowIndex)
        {
            if (dataGridView.RowCount < 1 || dataGridView.CurrentCell == null)
            {
                return string.Empty;
            }
            if (dataGridView.Columns.Contains(Columns))
            {
                int COL = dataGridView.Columns[Columns].Index;
                return dataGridView[COL, RowIndex].Value.ToString();
            }
            return string.Empty;
        }
        /// <summary>
        /// Right-aligns the comma-separated columns and sets their auto-size mode; names are used
        /// exactly as given, so they must not contain spaces around the commas.
        /// </summary>
        public void dataGridMiddleRight(DataGridView dataGridView, string MiddleRight, DataGridViewAutoSizeColumnMode AutoSizeMode)
        {
            if (string.IsNullOrEmpty(MiddleRight))
            {
                return;
            }
            string[] temp = Strings.Split(MiddleRight, ",");
            foreach (string column in temp)
            {
                // A name that matches no column gives null here and the assignment throws, since
                // nothing catches it.
                dataGridView.Columns[column].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                dataGridView.Columns[column].AutoSizeMode = AutoSizeMode;
            }
        }
        /// <summary>
        /// Same as dataGridMiddleRight but centres the columns.
        /// </summary>
        public void dataGridMiddleCenter(DataGridView dataGridView, string MiddleCenter, DataGridViewAutoSizeColumnMode AutoSizeMode)
        {
            if (string.IsNullOrEmpty(MiddleCenter))
            {
                return;
            }
            string[] temp = Strings.Split(MiddleCenter, ",");
            foreach (string column in temp)
            {
                dataGridView.Columns[column].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                dataGridView.Columns[column].AutoSizeMode = AutoSizeMode;
            }
        }
        /// <summary>
        /// Right-aligns every plain text box column and sizes it to its displayed cells without the
        /// header.
        /// </summary>
        public void dataGridMiddleAutoRight(DataGridView dataGridView)
        {
            int colcount = dataGridView.ColumnCount;
            for (int ii = 0; ii < colcount; ii++)
            {
                Type tt = dataGridView.Columns[ii].GetType();
                // The exact type name is compared, so subclasses of the text box column are left
                // unchanged.
                if (tt.Name == "DataGridViewTextBoxColumn")
                {
                    dataGridView.Columns[ii].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                    dataGridView.Columns[ii].AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCellsExceptHeader;
                }
            }
        }
        /// <summary>
        /// Writes visible columns' header text and values as comma-separated text in column index
        /// order, without quoting, using Tool.sjisEnc and CRLF line ends.
        /// </summary>
        public void OutputColumnsTxt(DataGridView dataGridView)
        {
            string FileName = string.Empty;
            using (var saveFileDialog = new System.Windows.Forms.SaveFileDialog())
            {
                saveFileDialog.InitialDirectory = Stdlib.Tool.GetPersonalPath();
                saveFileDialog.Filter = "TXT ファイル (*.TXT)|*.TXT|すべてのファイル (*.*)|*.*";
                // This dialog opens without an owner, unlike the other export dialogs.
                if (saveFileDialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                FileName = saveFileDialog.FileName;
            }
            try
            {
                using (new Stdlib.CCursor(thisOwner))
                using (System.IO.StreamWriter objStreamWrite = new System.IO.StreamWriter(FileName, false, Stdlib.Tool.sjisEnc))
                {
                    int colMax = dataGridView.ColumnCount;
                    int colLast = colMax - 1;
                    // The search stops at index 0, so column 0 counts as last even when hidden.
                    // Example: with columns 2 and 3 hidden out of 4, colLast is 1.
                    while (colLast > 0 && !dataGridView.Columns[colLast].Visible)
                    {
                        colLast--;
                    }
                    // Columns are written in index order, not display order, unlike OutputCSV.
                    for (int kk = 0; kk < colMax; kk++)
                    {
                        if (dataGridView.Columns[kk].Visible)
                        {
                            string strName = dataGridView.Columns[kk].HeaderText;

                            objStreamWrite.Write(strName);
                            // colLast is the index of the last visible column, which has no separator.
                            if (colLast > kk)
                            {
                                objStreamWrite.Write(',');
                            }
                        }
                    }
                    objStreamWrite.Write("\r\n");
                    foreach (DataGridViewRow row in dataGridView.Rows)
                    {
                        // The blank new-row placeholder at the bottom of an editable grid is
                        // skipped.
                        if (!row.IsNewRow)
                        {
                            for (int kk = 0; kk < colMax; kk++)
                            {
                                // Cell visibility follows the column, so the same columns appear
                                // in the header and the data lines.
                                if (row.Cells[kk].Visible)
                                {
                                    string strVal = row.Cells[kk].Value.ToString();

                                    objStreamWrite.Write(strVal);
                                    if (colLast > kk)
                                    {
                                        objStreamWrite.Write(',');
                                    }
                                }
                            }
                            objStreamWrite.Write("\r\n");
                        }
                    }
                    objStreamWrite.Close();
                }
            }
            catch (System.Exception ex1)
            {
                // Failures, such as a null cell value or a locked file, go to a plain message box
                // instead of errinfo.MsgShow.
                string strMsg2 = "Error: ";
                strMsg2 += ex1.Message;
                strMsg2 += " Line: ";
                strMsg2 += ex1.Source;
                System.Windows.Forms.MessageBox.Show(strMsg2, "Error");
            }
        }
        /// <summary>
        /// Returns true when a CSV field needs quoting: it contains a quote, comma, CR or LF, or
        /// starts or ends with a space or tab. Example: " abc" is true and "abc" is false.
        /// </summary>
        public bool IsDoubleQuotation(string field)
        {
            if (field.IndexOf('"') > -1 ||
                field.IndexOf(',') > -1 ||
                field.IndexOf('\r') > -1 ||
                field.IndexOf('\n') > -1 ||
                field.StartsWith(" ") ||
                field.StartsWith("\t") ||
                field.EndsWith(" ") ||
                field.EndsWith("\t"))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Wraps a field in quotes and doubles any quote inside it. Example: He said "hi" becomes
        /// "He said ""hi""".
        /// </summary>
        public string ToDoubleQuotation(string field)
        {
            if (field.IndexOf('"') > -1)
            {
                field = field.Replace("\"", "\"\"");
            }
            field = "\"" + field + "\"";
            return field;
        }
        /// <summary>
        /// Save-dialog filters: the typed extension first, then all files.
        /// </summary>
        private const string saveFileDialogCsvFilter = "CSV ファイル (*.CSV)|*.CSV|すべてのファイル (*.*)|*.*";
        private const string saveFileDialogXMLFilter = "XML ファイル (*.XML)|*.XML|すべてのファイル (*.*)|*.*";
        private const string saveFileDialogJSONFilter = "JSON ファイル (*.JSON)|*.JSON|すべてのファイル (*.*)|*.*";
        
        /// <summary>
        /// Writes the bound DataTable as indented JSON, without the columns hidden in the grid. The
        /// grid must be bound directly to a DataTable; otherwise the copy below fails and a message
        /// box reports it.
        /// </summary>
        public void OutputJSON(DataGridView dataGridView, bool bSchema=true)
        {
            if (dataGridView.RowCount < 1 )
            {
                return;
            }
            string FileName = string.Empty;
            using (var saveFileDialog = new System.Windows.Forms.SaveFileDialog())
            {
                saveFileDialog.InitialDirectory = Stdlib.Tool.GetPersonalPath();
                saveFileDialog.Filter = DataGridViewHelper.saveFileDialogJSONFilter;
                if (saveFileDialog.ShowDialog(thisOwner) != DialogResult.OK)
                {
                    return;
                }
                FileName = saveFileDialog.FileName;
            }
            try
            {
                using (new Stdlib.CCursor(thisOwner))
                {
                    DataTable dt = dataGridView.DataSource as DataTable;
                    // The export works on a copy, so removing hidden columns leaves the grid's
                    // data untouched. Rows come in DataTable order, not the grid's sorted order.
                    DataTable dt2 = dt.Copy();
                    for (int kk=0;kk < dataGridView.ColumnCount;kk++)
                    {
                        if (!dataGridView.Columns[kk].Visible)
                        {
                            // Hidden columns are removed from the copy by the DataTable column
                            // that the grid column shows.
                            dt2.Columns.Remove(dataGridView.Columns[kk].DataPropertyName);
                        }
                    }
                    // Json.NET writes a DataTable as an array of row objects keyed by column name,
                    // and File.WriteAllText overwrites an existing file.
                    File.WriteAllText(FileName, Newtonsoft.Json.JsonConvert.SerializeObject(dt2, Newtonsoft.Json.Formatting.Indented));
                }
            }
            catch (System.Exception ex1)
            {
                string strMsg2 = "Error: ";
                strMsg2 += ex1.Message;
                strMsg2 += " Line: ";
                strMsg2 += ex1.Source;
                MessageBox.Show(strMsg2, "Error");
            }
        }
        /// <summary>
        /// Writes the bound DataTable as XML without the hidden columns, with or without an inline
        /// schema.
        /// </summary>
        public void OutputXML(DataGridView dataGridView, bool bSchema = true)
        {
            if (dataGridView.RowCount < 1)
            {
                return;
            }
            string FileName = string.Empty;
            using (var saveFileDialog = new System.Windows.Forms.SaveFileDialog())
            {
                saveFileDialog.InitialDirectory = Stdlib.Tool.GetPersonalPath();
                saveFileDialog.Filter = DataGridViewHelper.saveFileDialogXMLFilter;
                if (saveFileDialog.ShowDialog(thisOwner) != DialogResult.OK)
                {
                    return;
                }
                FileName = saveFileDialog.FileName;
            }
            try
            {
                using (new Stdlib.CCursor(thisOwner))
                {
                    DataTable dt = dataGridView.DataSource as DataTable;
                    DataTable dt2 = dt.Copy();
                    for (int kk=0;kk < dataGridView.ColumnCount;kk++)
                    {
                        if (!dataGridView.Columns[kk].Visible)
                        {
                            dt2.Columns.Remove(dataGridView.Columns[kk].DataPropertyName);
                        }
                    }
                    // The file name without extension becomes the table name and therefore the row
                    // element name: "orders.xml" gives <orders> elements.
                    dt2.TableName = Path.GetFileNameWithoutExtension(FileName);
                    // Clearing the namespace keeps the written elements free of an XML namespace.
                    dt2.Namespace = string.Empty;
                    if (bSchema)
                    {
                        // WriteSchema puts the table's schema ahead of the data so the file can be
                        // read back with its column types; the final true writes the hierarchy of
                        // related tables as well.
                        dt2.WriteXml(FileName, XmlWriteMode.WriteSchema, true);
                    }
                    else
                    {
                        dt2.WriteXml(FileName, XmlWriteMode.IgnoreSchema, true);
                    }
                }
            }
            catch (System.Exception ex1)
            {
                string strMsg2 = "Error: ";
                strMsg2 += ex1.Message;
                strMsg2 += " Line: ";
                strMsg2 += ex1.Source;
                MessageBox.Show(strMsg2, "Error");
            }
        }
        /// <summary>
        /// Writes visible, non-binary columns in on-screen order as CSV with every field quoted,
        /// optionally starting with a header row, using Tool.sjisEnc and CRLF line ends.
        /// </summary>
        public void OutputCSV(DataGridView dataGridView, bool bHead)
        {
            if (dataGridView.RowCount < 1)
            {
                return;
            }
            string FileName = string.Empty;
            using (var saveFileDialog = new System.Windows.Forms.SaveFileDialog())
            {
                saveFileDialog.InitialDirectory = Stdlib.Tool.GetPersonalPath();
                saveFileDialog.Filter = DataGridViewHelper.saveFileDialogCsvFilter;
                if (saveFileDialog.ShowDialog(thisOwner) != DialogResult.OK)
                {
                    return;
                }
                FileName = saveFileDialog.FileName;
            }
            try
            {
                using (new Stdlib.CCursor(thisOwner))
                {
                    // append is false, so an existing file is replaced.
                    System.IO.StreamWriter objStreamWrite = new System.IO.StreamWriter(FileName, false, Stdlib.Tool.sjisEnc);

                    int colMax = 0;
                    // dispIndex maps each display position to a column index. Example: columns A,
                    // B, C with DisplayIndex 2, 0, 1 give [1, 2, 0], so the output order is B, C,
                    // A.
                    int[] dispIndex = new int[dataGridView.ColumnCount];
                    int colIndex = 0;
                    int colNo = 0;
                    string strVal = string.Empty;

                    for (int kk = 0; kk < dataGridView.ColumnCount; kk++)
                    {
                        colIndex = dataGridView.Columns[kk].DisplayIndex;
                        dispIndex[colIndex] = kk;
                        // colMax counts the columns that will be written, so the separator logic
                        // below knows which field is last.
                        if (dataGridView.Columns[kk].Visible &&
                            dataGridView.Columns[kk].ValueType != typeof(byte[]))
                        {
                            colMax++;
                        }
                    }
                    if (bHead)
                    {
                        for (int kk = 0; kk < dispIndex.Length; kk++)
                        {
                            colIndex = dispIndex[kk];
                            if (dataGridView.Columns[colIndex].Visible &&
                                dataGridView.Columns[colIndex].ValueType != typeof(byte[]))
                            {
                                colNo++;
                                strVal = dataGridView.Columns[colIndex].HeaderText;
                                strVal = ToDoubleQuotation(strVal);
                                objStreamWrite.Write(strVal);
                                // A comma follows every written field except the last: with colMax
                                // 3 the fields 1 and 2 get one and field 3 does not.
                                if (colMax > colNo)
                                {
                                    objStreamWrite.Write(',');
                                }
                            }
                        }
                        objStreamWrite.Write("\r\n");
                    }
                    foreach (DataGridViewRow row in dataGridView.Rows)
                    {
                        if (!row.IsNewRow)
                        {
                            // The field counter restarts for each row, so each line gets the same
                            // number of separators as the header.
                            colNo = 0;
                            for (int kk = 0; kk < dispIndex.Length; kk++)
                            {
                                colIndex = dispIndex[kk];
                                if (dataGridView.Columns[colIndex].Visible &&
                                    dataGridView.Columns[colIndex].ValueType != typeof(byte[]))
                                {
                                    colNo++;
                                    // A database null prints as an empty string, which becomes ""
                                    // after quoting.
                                    strVal = row.Cells[colIndex].Value.ToString();
                                    // Every field is quoted, whether or not IsDoubleQuotation
                                    // would require it.
                                    strVal = ToDoubleQuotation(strVal);
                                    objStreamWrite.Write(strVal);
                                    if (colMax > colNo)
                                    {
                                        objStreamWrite.Write(',');
                                    }
                                }
                            }
                            objStreamWrite.Write("\r\n");
                        }
                    }

                    objStreamWrite.Close();
                }
            }
            catch (System.Exception ex1)
            {
                string strMsg2 = "Error: ";
                strMsg2 += ex1.Message;
                strMsg2 += " Line: ";
                strMsg2 += ex1.Source;
                MessageBox.Show(strMsg2, "Error");
            }
        }
        /// <summary>
        /// Replaces an existing column with a link column bound to the same data, at the same index
        /// and under the same name. The named column must exist.
        /// </summary>
        public void ToLinkColumn(DataGridView dataGridView, string ColumnName)
        {
            DataGridViewLinkColumn column = new DataGridViewLinkColumn();
            // False makes each link show its cell value rather than one shared text.
            column.UseColumnTextForLinkValue = false;
            column.SortMode = DataGridViewColumnSortMode.Automatic;
            column.DataPropertyName = ColumnName;
            column.AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet;
            // Visited links change colour, so users can tell which ones they have opened.
            column.TrackVisitedState = true;

            if (dataGridView.Columns[ColumnName].Index >= 0)
            {
                // The new column goes in front of the old one at the same index, taking its place
                // in the order.
                dataGridView.Columns.Insert(dataGridView.Columns[ColumnName].Index, column);
                // Set once the column is in the grid: Mono's setter updates the grid's cells.
                column.LinkBehavior = System.Windows.Forms.LinkBehavior.SystemDefault;
                column.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
                // The old column is removed by name while the new one is still unnamed, so the
                // lookup cannot hit the new column; the name is given to it only afterwards.
                dataGridView.Columns.Remove(ColumnName);
                column.Name = ColumnName;
            }
        }
        /// <summary>
        /// Same swap with a CalendarColumn bound to the same data.
        /// </summary>
        public void ToCalendarColumn(DataGridView dataGridView, string ColumnName)
        {
            CalendarColumn column = new CalendarColumn();
            column.SortMode = DataGridViewColumnSortMode.Automatic;
            column.DataPropertyName = ColumnName;
            column.AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet;

            if (dataGridView.Columns[ColumnName].Index >= 0)
            {
                dataGridView.Columns.Insert(dataGridView.Columns[ColumnName].Index, column);
                dataGridView.Columns.Remove(ColumnName);
                column.Name = ColumnName;
            }
        }
        /// <summary>
        /// Same swap with a check box column bound to the same data.
        /// </summary>
        public void ToCheckBoxColumn(DataGridView dataGridView, string ColumnName)
        {
            DataGridViewCheckBoxColumn column = new DataGridViewCheckBoxColumn();
            column.SortMode = DataGridViewColumnSortMode.Automatic;
            // Stored 1 shows as checked and 0 as unchecked, and edits write those integers back.
            column.TrueValue = 1;
            column.FalseValue = 0;
            column.DataPropertyName = ColumnName;
            column.AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet;

            if (dataGridView.Columns[ColumnName].Index >= 0)
            {
                dataGridView.Columns.Insert(dataGridView.Columns[ColumnName].Index, column);
                dataGridView.Columns.Remove(ColumnName);
                column.Name = ColumnName;
            }
        }

        /// <summary>
        /// Same swap with a flat button column bound to the same data.
        /// </summary>
        public void ToButtonColumn(DataGridView dataGridView, string ColumnName, string strText)
        {
            DataGridViewButtonColumn column = new DataGridViewButtonColumn();
            column.DataPropertyName = ColumnName;
            column.FlatStyle = FlatStyle.Flat;
            // Every button shows strText instead of its cell value.
            column.UseColumnTextForButtonValue = true;
            column.Text = strText;

            if (dataGridView.Columns[ColumnName].Index >= 0)
            {
                dataGridView.Columns.Insert(dataGridView.Columns[ColumnName].Index, column);
                dataGridView.Columns.Remove(ColumnName);
                column.Name = ColumnName;
            }
        }

        /// <summary>
        /// Same swap with a combo box column whose items come from a comma-separated list.
        /// </summary>
        public void ToComboBoxColumn(DataGridView dataGridView, string ColumnName, string strItem)
        {
            DataGridViewComboBoxColumn column = new DataGridViewComboBoxColumn();
            // Items are not trimmed, so "A, B" gives "A" and " B". A cell value that is not among
            // the items raises DataError, which the handler from dataGridView_RowPostMenuStrip
            // absorbs.
            string[] strItems = strItem.Split(',');
            foreach (string item in strItems)
            {
                column.Items.Add(item);
            }
            column.DataPropertyName = ColumnName;
            column.MaxDropDownItems = 30;
            column.AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet;
            // The drop-down button is drawn only on the current cell, so other cells look like
            // plain text.
            column.DisplayStyleForCurrentCellOnly = true;
            column.FlatStyle = FlatStyle.Flat;

            if (dataGridView.Columns[ColumnName].Index >= 0)
            {
                dataGridView.Columns.Insert(dataGridView.Columns[ColumnName].Index, column);
                dataGridView.Columns.Remove(ColumnName);
                column.Name = ColumnName;
            }
        }
        /// <summary>
        /// Tells whether a text box cell shows the same text as the cell directly above it; columns
        /// to the right of a non-zero SummaryColumn never match.
        /// </summary>
        private bool IsTheSameCellValue(object sender, int column, int row)
        {
            // Example: with SummaryColumn 2, column 3 returns false and keeps its values, while
            // columns 0 to 2 can merge.
            if (SummaryColumn != 0 && SummaryColumn < column)
            {
                return false;
            }

            var dgv = sender as DataGridView;
            // Only text box cells merge; link, image and other cells always keep their values.
            Type tt = dgv[column, row].GetType();
            if (tt.Name == "DataGridViewTextBoxCell")
            {
                DataGridViewCell cell1 = dgv[column, row];
                // row - 1 is valid because both callers return early for row 0.
                DataGridViewCell cell2 = dgv[column, row - 1];
                if (cell1.Value == null || cell2.Value == null)
                {
                    return false;
                }
                // Values are compared as text, so the number 1 and the string "1" count as equal.
                if (cell1.Value.ToString() == cell2.Value.ToString())
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Blanks a cell's displayed value when it equals the one above, so runs of repeated values
        /// show only their first entry. Example: "A", "A", "B" displays as "A", blank, "B".
        /// </summary>
        private void dgv_CellFormatting(object sender,
            DataGridViewCellFormattingEventArgs e)
        {
            // Row 0 has no row above it, so it always shows its value; header cells are left as they are.
            if (e.RowIndex < 1 || e.ColumnIndex < 0)
            {
                return;
            }

            if (this.IsTheSameCellValue(sender, e.ColumnIndex, e.RowIndex))
            {
                // FormattingApplied stops further formatting; only the display changes, so copies
                // and exports still see the real values.
                e.Value = string.Empty;
                e.FormattingApplied = true;
            }
        }
        /// <summary>
        /// Pairs with dgv_CellFormatting: removes the line between a cell and the one above when
        /// their values match, so a merged run looks like one tall cell.
        /// </summary>
        private void dgv_CellPainting(object sender,
            DataGridViewCellPaintingEventArgs e)
        {
            DataGridView dataGridView = sender as DataGridView;
            // The bottom border is dropped for every cell, including headers, so each horizontal
            // line comes from the top border of the cell below.
            e.AdvancedBorderStyle.Bottom = DataGridViewAdvancedCellBorderStyle.None;
            if (e.RowIndex < 1 || e.ColumnIndex < 0)
            {
                return;
            }
            // With the bottom borders gone, a top border drawn only where the value changes leaves
            // lines just at group boundaries.
            if (this.IsTheSameCellValue(sender, e.ColumnIndex, e.RowIndex))
            {
                e.AdvancedBorderStyle.Top = DataGridViewAdvancedCellBorderStyle.None;
            }
            else
            {
                // A changed value gets the grid's normal top border back.
                e.AdvancedBorderStyle.Top =
                    dataGridView.AdvancedCellBorderStyle.Top;
            }
        }

        /// <summary>
        /// Binds a DataTable to a grid, adjusts its columns and restores the saved layout for
        /// tagText, returning dataGridView_ColumnsWidth_Load's result, or false on an error that is
        /// then shown in a message box.
        /// </summary>
        public bool SetDataGridView(DataGridView dgv, DataTable dt, string tagText, bool bModeInit = true)
        {

            try
            {
                if (bModeInit)
                {
                    // A fresh start clears the previous table's columns and resets the modes, so
                    // the saved modes loaded at the end apply to a clean grid.
                    dgv.Columns.Clear();
                    dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
                    dgv.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.None;
                    dgv.SelectionMode = DataGridViewSelectionMode.RowHeaderSelect;
                    dgv.DefaultCellStyle.WrapMode = DataGridViewTriState.False;
                }
                // Assigning the DataSource generates one column per DataTable column, which the
                // loop below adjusts.
                dgv.DataSource = dt;

                for (int ii = 0; ii < dgv.ColumnCount; ii++)
                {
                    Type gType = dgv.Columns[ii].GetType();
                    if (gType.Name == "DataGridViewImageColumn")
                    {
                        DataGridViewImageColumn dgvc = (DataGridViewImageColumn)dgv.Columns[ii];
                        dgvc.ImageLayout = DataGridViewImageCellLayout.Zoom;
                        // A null NullValue makes empty image cells draw nothing instead of the
                        // grid's placeholder image.
                        dgvc.DefaultCellStyle.NullValue = null;
                    }
                    string urlcolumnName = Tool.GetAppSettings("WebColumnName", this.urlcolumnName, false);
                    string strName = dgv.Columns[ii].HeaderText;
                    // The test checks the upper-cased header as a substring of the whole comma
                    // list, so "url" matches through "URL", and so does any fragment of a listed
                    // name.
                    if (urlcolumnName.Contains(strName.ToUpper()))
                    {
                        // The link column replaces the current one at the same index, so the loop
                        // continues with the next column and ColumnCount stays the same.
                        ToLinkColumn(dgv, strName);
                    }

                    // The DataTable column is found by the header text, so the header must equal
                    // the DataTable column name for this lookup to succeed.
                    gType = dt.Columns[strName].DataType;
                    // Only Decimal, Int16 and Int32 columns are right-aligned; other numeric types
                    // keep the default alignment.
                    if (gType.Name == "Decimal" || gType.Name == "Int16" || gType.Name == "Int32")
                    {
                        dgv.Columns[strName].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                    }
                }
                // The tag names the ini section; the no-auto-size menu item later reads it back
                // from Tag to restore widths.
                dgv.Tag = tagText;
                // Loading with modes reapplies the saved sizing and selection modes before the
                // widths, replacing the defaults set at the top.
                return dataGridView_ColumnsWidth_Load(dgv, (string)dgv.Tag);
            }
            catch (System.Exception ex1)
            {
                string strMsg2 = "Error: ";
                strMsg2 += ex1.Message;
                strMsg2 += " Line: ";
                strMsg2 += ex1.Source;
                MessageBox.Show(strMsg2, "Error");
            }
            finally
            {
                // Focus returns to the grid after success or failure.
                dgv.Focus();
            }
            // Reached only after an error, since the try block returns on success.
            return false;
        }
    }
}
