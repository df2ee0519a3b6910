/*
 * Exercises TextDatePicker and DateTimePickerJP on a visible form, because both change their text
 * as focus moves. Shown builds an active form with a spare text box to move focus to. Picker
 * stacks each new picker below the controls already there. Type focuses a box, sets its text and
 * moves focus away, pumping messages between steps so the Enter and Leave handlers run. The tests
 * cover the long display form, the short editing form, parsing of typed input, get formats 0 to 7,
 * the calendar button and the era boundaries.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using Xunit;

namespace Tests
{
    public class DateControlTests
    {
        static TextDatePicker Picker(Form form, TextDatePicker.ViewFormat format, TextDatePicker.ViewStyle style)
        {
            // Top grows by 30 for each control already on the form, so pickers don't overlap.
            var picker = new TextDatePicker { EditFormat = format, EditStyle = style, Top = form.Controls.Count * 30 };
            form.Controls.Add(picker);
            return picker;
        }

        static Form Shown(out TextBox other)
        {
            var form = new Form { Width = 700, Height = 300 };
            other = new TextBox { Left = 400 };
            form.Controls.Add(other);
            // Focus only takes effect on a visible, active form, so the form is shown, activated
            // and pumped before any test moves focus.
            form.Show();
            form.Activate();
            Application.DoEvents();
            return form;
        }

        static void Type(Control box, string text, Control next)
        {
            box.Focus();
            // Each DoEvents lets the focus change deliver its Enter or Leave before the next step.
            Application.DoEvents();
            box.Text = text;
            next.Focus();
            Application.DoEvents();
        }

        [Fact]
        public void Wareki_FocusShortensAndLeavingExpands()
        {
            Ui.Run(() =>
            {
                var form = Shown(out TextBox other);
                var p = Picker(form, TextDatePicker.ViewFormat.wareki, TextDatePicker.ViewStyle.single);
                // In wareki mode the box shows the long era date while unfocused and the short
                // R5/4/1 form while focused. On leaving, typed input such as h31/4/30 or
                // 2020-02-29 is parsed and shown in the long form again.
                p.DateSet1("20230401");
                Assert.Equal("令和5年4月1日", p.textBox1.Text);
                p.textBox1.Focus();
                Application.DoEvents();
                Assert.Equal("R5/4/1", p.textBox1.Text);
                p.textBox1.Text = "h31/4/30";
                other.Focus();
                Application.DoEvents();
                Assert.Equal("平成31年4月30日", p.textBox1.Text);
                // Format 6 is yyyyMMdd.
                Assert.Equal("20190430", p.DateGet1(6));
                Type(p.textBox1, "2020-02-29", other);
                Assert.Equal("令和2年2月29日", p.textBox1.Text);
                // After unreadable input, DateGet1() returns today as yyyy/MM/dd.
                Type(p.textBox1, "nonsense", other);
                Assert.Equal(DateTime.Today.ToString("yyyy/MM/dd"), p.DateGet1());
                Assert.False(p.textBox2.Visible);
            });
        }

        [Fact]
        public void SeirekiTwin_BothBoxesAndEveryGetFormat()
        {
            Ui.Run(() =>
            {
                var form = Shown(out TextBox other);
                var p = Picker(form, TextDatePicker.ViewFormat.seireki, TextDatePicker.ViewStyle.twin);
                Application.DoEvents();
                Assert.True(p.textBox2.Visible);
                p.DateSet1(new DateTime(2023, 4, 1));
                // 2023/5/6, without leading zeros, leaves textBox2 empty. 2023/05/06 is accepted.
                p.DateSet2("2023/5/6");
                Assert.Equal("", p.textBox2.Text);
                p.DateSet2("2023/05/06");
                Assert.Equal("2023年4月1日", p.textBox1.Text);
                // The picker's Text joins the two boxes' texts with nothing between them.
                Assert.Equal("2023年4月1日2023年5月6日", p.Text);
                p.textBox2.Focus();
                Application.DoEvents();
                Assert.Equal("2023/5/6", p.textBox2.Text);
                p.textBox2.Text = "2024/1/2";
                other.Focus();
                Application.DoEvents();
                Assert.Equal("2024年1月2日", p.textBox2.Text);
                // Formats for 2023-04-01: 0 and 7 give yyyy/MM/dd, 1 the western long form, 2 and
                // 3 the era name unpadded and zero-padded, 4 and 5 the era letter the same two
                // ways, 6 yyyyMMdd.
                string[] expect = { "2023/04/01", "2023年4月1日", "令和5年4月1日", "令和05年04月01日", "R5年4月1日", "R05年04月01日", "20230401", "2023/04/01" };
                for (int n = 0; n <= 7; n++) Assert.Equal(expect[n], p.DateGet1(n));
                // The era follows the date: 2019-04-30 is still Heisei, so format 4 gives H31.
                Assert.Equal("平成31年4月30日", Set2(p, "20190430").DateGet2(2));
                Assert.Equal("H31年4月30日", p.DateGet2(4));
                p.DateSet2("");
                // After an empty DateSet2, the get returns empty.
                Assert.Equal("", p.DateGet2(3));
            });
        }

        static TextDatePicker Set2(TextDatePicker p, string s)
        {
            p.DateSet2(s);
            return p;
        }

        [Fact]
        public void CalendarButton_OpensThePickerAndTheChosenDateFillsTheBox()
        {
            Ui.Run(() =>
            {
                var form = Shown(out TextBox other);
                var p = Picker(form, TextDatePicker.ViewFormat.wareki, TextDatePicker.ViewStyle.single);
                int left = 0;
                // Counts TextDatePicker_Leave1. The test expects it to have fired by the time the
                // calendar is open.
                p.TextDatePicker_Leave1 += (s, e) => left++;
                p.DateSet1("20230401");
                p.textBox1.Focus();
                Application.DoEvents();
                var button = (Button)Ui.Find(p, "button1");
                var picker = (DateTimePicker)Ui.Find(p, "dateTimePicker1");
                // The calendar button is visible while the box has focus. Clicking it shows the
                // DateTimePicker set to the box's date.
                Assert.True(button.Visible);
                button.PerformClick();
                Application.DoEvents();
                Assert.True(picker.Visible);
                Assert.Equal(new DateTime(2023, 4, 1), picker.Value.Date);
                Assert.True(left > 0);
                picker.Value = new DateTime(2023, 5, 5);
                // OnCloseUp is protected, so it is called by reflection to close the drop-down as
                // a user would. The chosen date then fills the box, and both the picker and the
                // button are hidden.
                typeof(DateTimePicker).GetMethod("OnCloseUp", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(picker, new object[] { EventArgs.Empty });
                Assert.Equal("令和5年5月5日", p.textBox1.Text);
                Assert.False(picker.Visible);
                Assert.False(button.Visible);
            });
        }

        [Fact]
        public void DateSet_OutsideThePickersRangeOrUnreadableClearsTheBox()
        {
            Ui.Run(() =>
            {
                var form = Shown(out TextBox other);
                var p = Picker(form, TextDatePicker.ViewFormat.wareki, TextDatePicker.ViewStyle.single);
                // 1868-01-01 and 2101-01-01 clear the box, while 1868-09-08 shows as Meiji 1. An
                // impossible month clears it too. 1989-01-07/08 and 2019-05-01 each start year 1
                // of the next era.
                p.DateSet1("18680101");
                Assert.Equal("", p.textBox1.Text);
                p.DateSet1("18680908");
                Assert.Equal("明治1年9月8日", p.textBox1.Text);
                p.DateSet1("21010101");
                Assert.Equal("", p.textBox1.Text);
                p.DateSet1("2023/13/01");
                Assert.Equal("", p.textBox1.Text);
                p.DateSet1("19890107");
                Assert.Equal("昭和64年1月7日", p.textBox1.Text);
                p.DateSet1("19890108");
                Assert.Equal("平成1年1月8日", p.textBox1.Text);
                p.DateSet1("20190501");
                Assert.Equal("令和1年5月1日", p.textBox1.Text);
            });
        }

        [Fact]
        public void DateTimePickerJP_EraFormatByStyle()
        {
            Ui.Run(() =>
            {
                var form = Shown(out TextBox other);
                // CustomFormat holds the era and the two-digit year as text and leaves MM and dd
                // as format codes. ggyyMM drops the day, and None leaves the last format unchanged
                // when the value changes. Default has the underlying value 1.
                var jp = new DateTimePickerJP { CustomDisplayStyle = CustomFormatStyle.Default };
                form.Controls.Add(jp);
                jp.Value = new DateTime(2023, 4, 1);
                Assert.Equal("令和 05年MM月dd日", jp.CustomFormat);
                jp.CustomDisplayStyle = CustomFormatStyle.ggyyMM;
                jp.Value = new DateTime(2019, 4, 30);
                Assert.Equal("平成 31年MM月", jp.CustomFormat);
                jp.CustomDisplayStyle = CustomFormatStyle.None;
                jp.Value = new DateTime(2020, 1, 1);
                Assert.Equal("平成 31年MM月", jp.CustomFormat);
                Assert.Equal(CustomFormatStyle.Default, (CustomFormatStyle)1);
            });
        }
    }
}
