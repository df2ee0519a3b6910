/*
 * Drives the acFmt settings code against a freshly deleted ini file: the static dataGridView1_Load
 * overloads that read names, byte counts and correction values, and the IniParam dialog whose grid
 * is edited through its real editing control. Each test calls IniFile first, so nothing from an
 * earlier test is read back. ShowIniParam opens the dialog modally and runs the test's script from
 * its Shown event, inside the dialog's message loop. An exception thrown there is kept, the form
 * is closed, and the exception is rethrown after ShowDialog returns, so the test fails instead of
 * hanging.
 */
using System;
using System.IO;
using System.Windows.Forms;
using MilaLio.Stdlib;
using Xunit;

namespace Tests
{
    public class AcFmtTests
    {
        /// <summary>
        /// Returns the ini path with the file already gone, so every value comes from the acFmt
        /// defaults until a test writes one.
        /// </summary>
        static string IniFile()
        {
            Ui.Init();
            string file = Tool.GetIniFile("");
            File.Delete(file);
            return file;
        }

        /// <summary>
        /// Finds the grid by the name dataGridView1 and hands it and the form to drive, then
        /// returns what ShowDialog returned. drive must end the dialog itself, by a button click or
        /// Close, or ShowDialog never returns.
        /// </summary>
        static DialogResult ShowIniParam(Action<DataGridView, Form> drive)
        {
            DialogResult result = DialogResult.None;
            Ui.Run(() =>
            {
                using (var form = new acFmt.IniParam())
                {
                    Exception error = null;
                    // Shown fires once the form is visible and ShowDialog's loop is running, so
                    // edits and clicks behave as they would for a user.
                    form.Shown += (s, e) =>
                    {
                        try { drive((DataGridView)Ui.Find(form, "dataGridView1"), form); }
                        catch (Exception ex) { error = ex; form.Close(); }
                    };
                    result = form.ShowDialog();
                    // Rethrown after the dialog has closed, so a failed assertion inside drive
                    // fails the test.
                    if (error != null) throw error;
                }
            });
            return result;
        }

        /// <summary>
        /// Puts text into one cell the way typing would: select it, open the editor, set the
        /// editor's text, commit. EndEdit returns false when the grid's validation rejects the
        /// value, and the tests use that to check each rule.
        /// </summary>
        static bool Edit(DataGridView dgv, int row, int col, string text)
        {
            dgv.CurrentCell = dgv[col, row];
            dgv.BeginEdit(true);
            dgv.EditingControl.Text = text;
            return dgv.EndEdit();
        }

        [Fact]
        public void Load_TakesIniValuesAndFallsBackPerField()
        {
            IniFile();
            var ini = new IniFileHandler();
            ini.WriteIniString("acFmt", "項目名称_1", "名前");
            ini.WriteIniString("acFmt", "バイト数_2", "3");
            ini.WriteIniString("acFmt", "補正値_3", "0.5");
            int n = acFmt.acFmt.SendName.Length;
            string[] name = new string[n]; int[] len = new int[n]; double[] hosei = new double[n];
            acFmt.acFmt.dataGridView1_Load(name);
            acFmt.acFmt.dataGridView1_Load(len);
            acFmt.acFmt.dataGridView1_Load(hosei);
            // Only indices 1, 2 and 3 have ini keys, so every other element takes its per-field
            // default. For example, name[0] is CH.NO(1-8), len[4] is 2 and hosei[9] is 0.01.
            Assert.Equal("名前", name[1]);
            Assert.Equal("CH.NO(1-8)", name[0]);
            Assert.Equal(3, len[2]);
            Assert.Equal(2, len[4]);
            Assert.Equal(0.5, hosei[3]);
            Assert.Equal(0.01, hosei[9]);
        }

        [Fact]
        public void IniParam_EditValidateAndSave_WritesExactlyTheMarkedRows()
        {
            string file = IniFile();
            string[] errors = new string[3];
            var result = ShowIniParam((dgv, form) =>
            {
                // The grid has one row per field, 26 in all. Row 0 gets a rejected and then an
                // accepted value in each of its three columns, and the error text is captured
                // after each rejection.
                Assert.Equal(26, dgv.RowCount);
                Assert.False(Edit(dgv, 0, 0, ""));
                errors[0] = dgv.Rows[0].ErrorText;
                Assert.True(Edit(dgv, 0, 0, "CHANNEL"));
                // 4 is refused because the byte count must be from 1 to 3, as the captured message
                // says.
                Assert.False(Edit(dgv, 0, 1, "4"));
                errors[1] = dgv.Rows[0].ErrorText;
                Assert.True(Edit(dgv, 0, 1, "3"));
                // 0.50 is rejected and 0.5 accepted, although both read as the same number.
                Assert.False(Edit(dgv, 0, 2, "0.50"));
                errors[2] = dgv.Rows[0].ErrorText;
                Assert.True(Edit(dgv, 0, 2, "0.5"));
                // A changed row is marked with # in its header and its cell turns pink. Row 1 was
                // not touched and stays unmarked.
                Assert.Equal("#", dgv.Rows[0].HeaderCell.Value);
                Assert.Equal(System.Drawing.Color.Pink, dgv[0, 0].Style.BackColor);
                Assert.NotEqual("#", dgv.Rows[1].HeaderCell.Value);
                ((Button)Ui.Find(form, "button1")).PerformClick();
            });
            Assert.Equal(DialogResult.OK, result);
            Assert.Equal("値 を入力してください", errors[0]);
            Assert.Equal("1 ～ 3 を入力してください", errors[1]);
            Assert.Equal("数値 を入力してください", errors[2]);
            string text = File.ReadAllText(file, Tool.sjisEnc);
            string section = text.Substring(text.IndexOf("[acFmt]")).Trim();
            // Only the marked row 0 is written: the section holds exactly its three keys, read
            // back with Tool.sjisEnc. dataGridView1_Load then returns the new name.
            Assert.Equal("[acFmt]\n項目名称_0=CHANNEL\nバイト数_0=3\n補正値_0=0.5".Replace("\n", Environment.NewLine), section);
            string[] name = new string[26];
            acFmt.acFmt.dataGridView1_Load(name);
            Assert.Equal("CHANNEL", name[0]);
        }

        [Fact]
        public void IniParam_DefaultsThenSave_WritesTheDefaultsBack()
        {
            IniFile();
            // Seeds a non-default byte count for row 5, so button3 has something to reset.
            new IniFileHandler().WriteIniString("acFmt", "バイト数_5", "3");
            var result = ShowIniParam((dgv, form) =>
            {
                Assert.Equal("3", dgv[1, 5].Value.ToString());
                ((Button)Ui.Find(form, "button3")).PerformClick();
                // button3 restores the defaults and marks only rows whose value changed: row 5
                // goes from 3 to 2, while row 4 already held its default.
                Assert.Equal("#", dgv.Rows[5].HeaderCell.Value);
                Assert.NotEqual("#", dgv.Rows[4].HeaderCell.Value);
                ((Button)Ui.Find(form, "button1")).PerformClick();
            });
            Assert.Equal(DialogResult.OK, result);
            int[] len = new int[26];
            acFmt.acFmt.dataGridView1_Load(len);
            Assert.Equal(2, len[5]);
        }

        [Fact]
        public void IniParam_Cancel_WritesNothing()
        {
            string file = IniFile();
            var result = ShowIniParam((dgv, form) =>
            {
                // Edited before button2, so the test shows that cancelling discards the edit.
                Edit(dgv, 0, 0, "X");
                ((Button)Ui.Find(form, "button2")).PerformClick();
            });
            Assert.Equal(DialogResult.Cancel, result);
            // Passes whether the file was never created or exists without the acFmt section.
            Assert.False(File.Exists(file) && File.ReadAllText(file, Tool.sjisEnc).Contains("[acFmt]"));
        }

        [Fact]
        public void IniParam_ColumnWidthsAndModes_ComeBackOnTheNextOpening()
        {
            IniFile();
            ShowIniParam((dgv, form) =>
            {
                // Autosizing is turned off so the set width holds. The second opening must show
                // 234 again.
                dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
                dgv.Columns[0].Width = 234;
                ((Button)Ui.Find(form, "button1")).PerformClick();
            });
            int width = 0;
            ShowIniParam((dgv, form) =>
            {
                width = dgv.Columns[0].Width;
                form.Close();
            });
            Assert.Equal(234, width);
        }
    }
}
