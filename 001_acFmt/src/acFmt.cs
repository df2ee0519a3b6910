/*
 * Holds the built-in description of the message: for each of 26 fields a name, a byte length and a
 * correction value, kept in three parallel arrays indexed by field number. The load overloads fill
 * a caller's array from the INI section 'acFmt', using the built-in value at the same index as the
 * fallback. The save method writes marked grid rows back under keys formed from the column name,
 * an underscore and the row index.
 */
using System.Windows.Forms;
using MilaLio.Stdlib;

namespace acFmt
{
    public class acFmt
    {
        public const string ProductName = "ac servo";                                   // ﾌﾟﾛﾀﾞｸﾄﾈｰﾑ
        public const string ClassName = "acFmt";                                        // ｸﾗｽﾈｰﾑ
        /// <summary>
        /// These names are both grid column names and INI key prefixes, as in '補正値_9'; renaming one
        /// means values saved under the old key are no longer read.
        /// </summary>
        public const string ColumnName1 = "項目名称";
        public const string ColumnName2 = "バイト数";
        public const string ColumnName3 = "補正値";

        public static readonly string yyyymmddhhmmss = "年月日時分秒";
        public static readonly string recvdata = "受信データ";

        /// <summary>
        ///  名称
        /// </summary>
        public static readonly string[] SendName = new string[]{
                "CH.NO(1-8)" ,
                "PAT.NO(1-4)" ,
                "自動/手動 1：自動/0：手動" ,
                "正転/逆転 0：正転/1：逆転" ,
                "仮締め速度 rpm(回転速度1)" ,
                "本締め速度 rpm(回転速度2)" ,
                "仮締め角度 ゜(回転角度1)" ,
                "本締め角度 ゜(回転角度2)" ,
                "増し締め角度 ゜(回転角度3)" ,
                "仮締めﾄﾙｸ N.m (ﾄﾙｸ1)" ,
                "本締めﾄﾙｸ N.m (ﾄﾙｸ2)" ,
                "増し締めﾄﾙｸ N.m (ﾄﾙｸ3)" ,
                "締め付け保持時間 ｍS" ,
                "ﾓｰﾀ電流ﾄﾙｸ N.m" ,
                "歪センサ-ﾄﾙｸ N.m" ,
                "ﾓｰﾀ電流ﾄﾙｸ判定範囲 +％" ,
                "ﾓｰﾀ電流ﾄﾙｸ判定範囲 -％" ,
                "歪センサ-ﾄﾙｸ判定範囲 +％" ,
                "歪センサ-ﾄﾙｸ判定範囲 -％" ,
                "ﾈｼﾞ締めｻｲｸﾙ時間 S" ,
                "ｽﾀｰﾄ～着座までの角度 ゜(仮締め)" ,
                "着座～終了までの角度 ゜(本締め)" ,
                "ｽﾀｰﾄ～着座まで 時間 ｍS（仮締め)" ,
                "着座～終了時間 ｍS (本締め)" ,
                "ｽﾀｰﾄから終了までの時間 mS" ,
                "動作結果 1：0K/NG：-１～-4"
            };
        /// <summary>
        ///  バイト数                         
        /// </summary>
        public static readonly int[] SendLen = new int[]{
                1 ,
                1 ,
                1 ,
                1 ,
                2 ,
                2 ,
                3 ,
                2 ,
                2 ,
                2 ,
                2 ,
                2 ,
                2 ,
                2 ,
                2 ,
                2 ,
                2 ,
                2 ,
                2 ,
                2 ,
                3 ,
                2 ,
                3 ,
                3 ,
                3 ,
                1
            };
        /// <summary>
        /// 補正乗数
        /// </summary>
        public static readonly double[] hosei = new double[] {
                1 ,
                1 ,
                1 ,
                1 ,
                1 ,
                1 ,
                1 ,
                1 ,
                1 ,
                0.01,
                0.01 ,
                0.01 ,
                1 ,
                0.01 ,
                0.01 ,
                0.01,
                0.01 ,
                0.01,
                0.01 ,
                1 ,
                1 ,
                1 ,
                1 ,
                1 ,
                1 ,
                1
            };

        /// <summary>
        /// The caller's array must have at least SendName.Length elements, because SendName's
        /// length bounds the loop in all three overloads; key '項目名称_0' falls back to SendName[0].
        /// </summary>
        public static void dataGridView1_Load(string[] s)
        {
            IniFileHandler iniFile = new IniFileHandler();
            for (int i = 0; i < SendName.Length; i++)
                s[i] = iniFile.GetIniString(ClassName, ColumnName1 + "_" + i, SendName[i]);
        }
        public static void dataGridView1_Load(int[] l)
        {
            IniFileHandler iniFile = new IniFileHandler();
            for (int i = 0; i < SendName.Length; i++)
                l[i] = iniFile.GetIniInt(ClassName, ColumnName2 + "_" + i, SendLen[i]);
        }
        /// <summary>
        /// Correction values are stored as text and parsed with double.Parse, so a non-numeric
        /// entry in the file throws out of the load.
        /// </summary>
        public static void dataGridView1_Load(double[] h)
        {
            IniFileHandler iniFile = new IniFileHandler();
            for (int i = 0; i < SendName.Length; i++)
                h[i] = double.Parse(iniFile.GetIniString(ClassName, ColumnName3 + "_" + i, hosei[i].ToString()));
        }

        /// <summary>
        /// Returns false without writing when the grid is hidden or has no current cell. Row r is
        /// paired with field r, so the grid must not have more rows than SendLen has elements.
        /// </summary>
        public static bool dataGridView1_Save(DataGridView dgv)
        {
            if (!dgv.Visible) return false;
            if (dgv.CurrentCell == null) return false;

            IniFileHandler iniFile = new IniFileHandler();
            int len = 0;
            for (int r = 0; r < dgv.Rows.Count; r++)
            {
                len += SendLen[r];
                // Rows with no header value, or a header other than '#' or '*', are skipped. '*'
                // rows pass this check, but only '#' rows are written, with all three cells saved
                // as their current text.
                if (dgv.Rows[r].HeaderCell.Value == null) continue;
                string modifyStatus = dgv.Rows[r].HeaderCell.Value.ToString();
                if (modifyStatus != "#" && modifyStatus != "*") continue;
                dgv.Update();
                if (modifyStatus == "#")
                {
                    iniFile.WriteIniString(ClassName, ColumnName1 + "_" + r, dgv.Rows[r].Cells[ColumnName1].Value.ToString());
                    iniFile.WriteIniString(ClassName, ColumnName2 + "_" + r, dgv.Rows[r].Cells[ColumnName2].Value.ToString());
                    iniFile.WriteIniString(ClassName, ColumnName3 + "_" + r, dgv.Rows[r].Cells[ColumnName3].Value.ToString());
                }
            }
            // Returns true even when no row was marked, so the caller treats an unchanged grid as
            // saved.
            return true;
        }
    }

}
