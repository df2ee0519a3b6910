/*
 * Lets the user edit the name, byte length and correction value of each message field in a grid
 * and stores the edits in an INI file. The constructor copies acFmt's built-in defaults into three
 * working arrays. The Load handler then overlays values read from the INI file and builds a
 * three-column table with one row per field for the grid. Edited cells are validated one at a
 * time. The reset button puts the defaults back and marks the rows it changed with '#', and the
 * save button hands the grid to acFmt.dataGridView1_Save, which writes only the '#' rows.
 */
using System;
using System.Windows.Forms;
using System.Data;
using MilaLio.Forms;
using MilaLio.Controls;
using MilaLio.Stdlib;

namespace acFmt
{
    public partial class IniParam : MilaLio.Forms.formViewBase
    {
        /// <summary>
        /// Working copies indexed like acFmt's arrays; grid row i shows element i of all three, so
        /// the three must stay the same length.
        /// </summary>
        string[] SendName = new string[acFmt.SendName.Length];
        int[] SendLen = new int[acFmt.SendLen.Length];
        double[] hosei = new double[acFmt.hosei.Length];

        public IniParam()
        {
            InitializeComponent();

            // ﾃﾞｻﾞｲﾝﾓｰﾄﾞ時に呼び出さないﾒｿｯﾄﾞ↓
            if (this.DesignMode) return;

            // ﾌｫｰﾑの初期化
            this.form_Init("", true);

            // 記録上の初期値をｵﾘｼﾞﾅﾙﾊﾟﾗﾒｰﾀにｺﾋﾟｰ
            Array.Copy(acFmt.SendName, SendName, acFmt.SendName.Length);
            // These are copies, so filling them from the INI file leaves acFmt's built-in defaults
            // unchanged.
            Array.Copy(acFmt.SendLen, SendLen, acFmt.SendLen.Length);
            Array.Copy(acFmt.hosei, hosei, acFmt.hosei.Length);
        }
        private void IniParam_Load(object sender, EventArgs e)
        {
            // ﾃﾞｻﾞｲﾝﾓｰﾄﾞ時に呼び出さないﾒｿｯﾄﾞ↓
            if (this.DesignMode) return;

            // The arrays must be filled from the INI file before dataGridView1_Load builds the
            // table from them.
            acFmt.dataGridView1_Load(SendName);
            acFmt.dataGridView1_Load(SendLen);
            acFmt.dataGridView1_Load(hosei);
            this.dataGridView1_Load();
        }
        private void dataGridView1_Load()
        {
            // ViewHelper ﾍﾙﾊﾟｰﾋﾝﾝｽﾀﾝｽの作成
            ViewHelper = new DataGridViewHelper(this, null, base.GetImageList());

            // DataGridView に 常設のｺﾝﾃｷｽﾄﾒﾆｭｰを処理するﾒｿｯﾄﾞを関連付ける
            ViewHelper.dataGridView_SetContextMenuStrip(dataGridView1);

            // DataGridView に ﾍｯﾀﾞｰ行に投稿番号を表示するﾒｿｯﾄﾞを関連付ける
            ViewHelper.dataGridView_RowPost(dataGridView1);

            DataTable sendData = new DataTable();
            sendData.Columns.Add(acFmt.ColumnName1);
            sendData.Columns.Add(acFmt.ColumnName2);
            sendData.Columns.Add(acFmt.ColumnName3);

            // One text row per field; with defaults, row 9 gets the length '2' and the correction
            // '0.01'.
            for (int i = 0; i < SendName.Length; i++)
            {
                sendData.Rows.Add(new string[] {
                                                SendName[i],
                                                SendLen[i].ToString(),
                                                hosei[i].ToString()
                                });
            }

            // ﾃﾞｰﾀｾｯﾄの初期化
            DataSet dataSet = new DataSet();
            dataSet.Tables.Add(sendData);

            // ﾃﾞｰﾀﾊﾞｲﾝﾃﾞｨﾝｸﾞｿｰｽを関連づけ
            dataGridView1.SetDataSource(dataSet);

            // 列ﾍｯﾀﾞｰは押せないように
            ViewHelper.dataGridMiddleRight(dataGridView1, acFmt.ColumnName2, DataGridViewAutoSizeColumnMode.None);
            ViewHelper.dataGridMiddleRight(dataGridView1, acFmt.ColumnName3, DataGridViewAutoSizeColumnMode.None);
            // Sorting is switched off so that row order keeps matching the array index used when
            // resetting and saving.
            this.dataGridView1.Columns[acFmt.ColumnName1].SortMode = DataGridViewColumnSortMode.NotSortable;
            this.dataGridView1.Columns[acFmt.ColumnName2].SortMode = DataGridViewColumnSortMode.NotSortable;
            this.dataGridView1.Columns[acFmt.ColumnName3].SortMode = DataGridViewColumnSortMode.NotSortable;

            // 列幅の取得
            ViewHelper.dataGridView_ColumnsWidth_Load(this.dataGridView1, this.Name, true);
        }
        private void button3_Click(object sender, EventArgs e)
        {
            // Makes the fields hold acFmt's default arrays, then compares each cell's text with
            // the default for that row. Where they differ, it writes the default and sets the row
            // header to '#' so that the next save writes that row.
            SendName = acFmt.SendName;
            SendLen = acFmt.SendLen;
            hosei = acFmt.hosei;
            for (int i = 0; i < dataGridView1.Rows.Count; i++)
            {
                if (dataGridView1.Rows[i].Cells[acFmt.ColumnName1].Value.ToString() != SendName[i])
                {
                    dataGridView1.Rows[i].Cells[acFmt.ColumnName1].Value = SendName[i];
                    dataGridView1.Rows[i].HeaderCell.Value = "#";
                }
                if (dataGridView1.Rows[i].Cells[acFmt.ColumnName2].Value.ToString() != SendLen[i].ToString())
                {
                    dataGridView1.Rows[i].Cells[acFmt.ColumnName2].Value = SendLen[i];
                    dataGridView1.Rows[i].HeaderCell.Value = "#";
                }
                if (dataGridView1.Rows[i].Cells[acFmt.ColumnName3].Value.ToString() != hosei[i].ToString())
                {
                    dataGridView1.Rows[i].Cells[acFmt.ColumnName3].Value = hosei[i];
                    dataGridView1.Rows[i].HeaderCell.Value = "#";
                }
            }
        }

        /// <summary>
        /// When dataGridView1_Save returns false, for example because no cell is current, the form
        /// stays open; otherwise DialogResult OK ends a form shown as a dialog.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            // 列幅の保存
            ViewHelper.dataGridView_ColumnsWidth_Save(this.dataGridView1, this.Name);

            // ﾌｧｲﾙに 電文ﾌｫｰﾏｯﾄを保存する
            if (acFmt.dataGridView1_Save(this.dataGridView1))
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
        }
        private void dataGridView1_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            // Checks run only while a cell is being edited; leaving a cell that was never put into
            // edit mode skips all of them.
            Control editingControl = dataGridView1.EditingControl;
            if (editingControl == null) return;
            int len = e.FormattedValue.ToString().Length;
            if (len <= 0)
            {
                this.dataGridView1.Rows[e.RowIndex].ErrorText = "値 を入力してください";
                e.Cancel = true;
                return;
            }

            int i = 0;
            double d = 0;
            try
            {
                // Clears the previous message first so that a corrected value removes the row's
                // error.
                this.dataGridView1.Rows[e.RowIndex].ErrorText = String.Empty;
                switch (this.dataGridView1.Columns[e.ColumnIndex].Name)
                {
                    case acFmt.ColumnName1:
                        break;
                    case acFmt.ColumnName2:
                        // Lengths must be 1 to 3 bytes, the same range as the defaults; '0' or '4'
                        // cancels validation and keeps the cell in edit mode.
                        i = Tool.atoi(e.FormattedValue.ToString());
                        if (i < 1 || i > 3)
                        {
                            this.dataGridView1.Rows[e.RowIndex].ErrorText = "1 ～ 3 を入力してください";
                            e.Cancel = true;
                        }
                        break;
                    case acFmt.ColumnName3:
                        if (e.FormattedValue.ToString() == "")
                        {
                            this.dataGridView1.Rows[e.RowIndex].ErrorText = "数値 を入力してください";
                            e.Cancel = true;
                        }
                        else
                        {
                            // Accepts text whose integer conversion prints back identically, such
                            // as '1'. Other text must round-trip through double, so '0.01' passes
                            // while '0.010' prints back as '0.01' and is refused. Text that
                            // double.Parse cannot read throws into the catch below.
                            i = Tool.atoi(e.FormattedValue.ToString());
                            if (i.ToString() != e.FormattedValue.ToString())
                            {
                                d = double.Parse(e.FormattedValue.ToString());
                                if (d.ToString() != e.FormattedValue.ToString())
                                {
                                    this.dataGridView1.Rows[e.RowIndex].ErrorText = "数値 を入力してください";
                                    e.Cancel = true;
                                }
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any conversion exception, such as a FormatException from double.Parse, becomes
                // the row's error text and cancels the edit.
                this.dataGridView1.Rows[e.RowIndex].ErrorText = ex.Message;
                e.Cancel = true;
            }
        }
    }
}
