/*
 * A WinForms composite control that edits one date, or a from–to pair, as text in Gregorian or
 * Japanese-era form, while two hidden DateTimePickers hold the actual values. Entering a box
 * switches its long display text to a short slash form with a one-letter era. Leaving parses that
 * text back, stores the date in the matching picker and shows the long form again. A button beside
 * each box opens that picker's calendar over the box, and closing it writes the date back. After
 * each change the control's Text becomes both boxes' texts joined.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Threading;
using System.Globalization;

namespace System.Windows.Forms
{
    /// <summary>
    /// The dates live in the two pickers and the boxes are views of them; no code here reads this
    /// control's Text back, so setting it from outside leaves the dates unchanged.
    /// </summary>
    public class TextDatePicker : UserControl 
    {
        /// <summary>
        /// Picks which hidden picker SetValue, Nengo2MTSH and MTSH2Nengo update: first for
        /// dateTimePicker1 behind textBox1, Second for dateTimePicker2 behind textBox2.
        /// </summary>
        private enum ActiveDate
        {
            first=0,
            Second,
        }
        /// <summary>
        /// The numeric values index DateFmt1 and DateFmt2: seireki (0) picks the Gregorian
        /// patterns, wareki (1) the era-based ones.
        /// </summary>
        public enum ViewFormat
        {
            seireki,
            wareki,
        }
        /// <summary>
        /// Long display patterns. Index 0 and 1 follow ViewFormat; index 2, with two-digit year,
        /// month and day, is used only by DateGet1/DateGet2 for n = 3 and n = 5.
        /// </summary>
        private readonly string[] DateFmt1 = { "yyyy年M月d日", "gy年M月d日","ggyy年MM月dd日" };
        /// <summary>
        /// Short edit patterns shown while a box has focus, indexed by ViewFormat like DateFmt1.
        /// </summary>
        private readonly string[] DateFmt2 = { "yyyy/M/d", "gy/M/d" };
        /// <summary>
        /// Parallel to nengo2 position by position; Nengo1ToNengo2 and Nengo2ToNengo1 return an
        /// empty string if the two arrays differ in length.
        /// </summary>
        private readonly string[] nengo1 = {"令和", "平成", "昭和", "大正", "明治", "元号" };
        private readonly string[] nengo2 = { "R", "H", "S", "T", "M","G" };
        /// <summary>
        /// Era display is the default, so a freshly placed control shows Japanese-era dates.
        /// </summary>
        private ViewFormat p_format = ViewFormat.wareki;
        public enum ViewStyle
        {
            single,
            twin,
        }
        private ViewStyle p_style = ViewStyle.single;
        private bool p_Multiline = false;
        /// <summary>
        /// Raised after button1 is clicked or textBox1 loses focus. The accessors below swap the
        /// delegate in a compare-exchange loop, retrying whenever another thread changed the field
        /// between the read and the swap, so concurrent subscribes and unsubscribes are not lost.
        /// </summary>
        private EventHandler leave1Handler;
        public event EventHandler TextDatePicker_Leave1
        {
            add
            {
                EventHandler eventHandler = this.leave1Handler;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.leave1Handler, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            remove
            {
                EventHandler eventHandler = this.leave1Handler;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.leave1Handler, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }
        /// <summary>
        /// Same pattern as leave1Handler, raised from button2 clicks and textBox2 leaves.
        /// </summary>
        private EventHandler leave2Handler;
        public event EventHandler TextDatePicker_Leave2
        {
            add
            {
                EventHandler eventHandler = this.leave2Handler;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.leave2Handler, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            remove
            {
                EventHandler eventHandler = this.leave2Handler;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.leave2Handler, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }
        [Description("西暦表示 または 和暦表示"),
        Category("Appearance"),
        RefreshProperties(RefreshProperties.All)]
        public ViewFormat EditFormat
        {
            get
            {
                return (this.p_format);
            }
            // Only repaints; text already in the boxes keeps its old format until the next Enter,
            // Leave, CloseUp or DateSet call rewrites it.
            set
            {
                if (this.p_format != value)
                {
                    this.p_format = value;
                    this.Invalidate();
                }
            }
        }
        [Description("１行表示 または ２行表示"),
        Category("Appearance"),
        RefreshProperties(RefreshProperties.All)]
        public bool Multiline
        {
            get
            {
                return (this.p_Multiline);
            }
            // The layout depends on this flag, so the child controls are moved at once.
            set
            {
                if (this.p_Multiline != value)
                {
                    this.p_Multiline = value;
                    this.SetLocation();
                }
            }
        }
        [Description("日付 または 期間指定"),
        Category("Appearance"),
        RefreshProperties(RefreshProperties.All)]
        public ViewStyle EditStyle
        {
            get
            {
                return (this.p_style);
            }
            // The visibility of textBox2 and label1 is applied in TextDatePicker_Load, so a change
            // after the control has loaded only repaints.
            set
            {
                if (this.p_style != value)
                {
                    this.p_style = value;
                    this.Invalidate();
                }
            }
        }
        /// <summary>
        /// Positions everything relative to textBox1's size. label1 and button1 share the spot
        /// right of textBox1, and only one of them is shown at a time. On one line with the
        /// designer size 130×19, button1 goes to x 132, textBox2 to 132 + 20 + 2 = 154 and button2
        /// to 154 + 130 + 2 = 286. With Multiline, textBox2 drops to (0, 22) under textBox1 and
        /// button2 sits at (133, 23).
        /// </summary>
        private void SetLocation()
        {
            int width = this.textBox1.Size.Width;
            int height = this.textBox1.Size.Height;
            System.Console.WriteLine("{0} {1}", width, height);
            if (this.p_Multiline)
            {
                this.label1.Location = new Point(width + 3, 4);
                this.textBox1.Location = new Point(0, 0);
                this.button1.Location = new Point(width + 3, 1);
                this.textBox2.Location = new Point(0, height + 3);
                this.button2.Location = new Point(width + 3, height + 4);
            }
            else
            {
                this.label1.Location = new Point(width + 3, 4);
                this.textBox1.Location = new Point(0, 0);
                this.button1.Location = new Point(width + 2, 1);
                this.textBox2.Location = new Point(this.button1.Location.X + this.button1.Size.Width + 2, 0);
                this.button2.Location = new Point(this.textBox2.Location.X + this.textBox2.Size.Width + 2, 1);
            }
        }
        /// <summary>
        /// Until a button opens them, the pickers only hold values: they are shrunk to zero size
        /// and moved below the control (y at twice its height, 42 for the designer height of 21) so
        /// they stay out of view.
        /// </summary>
        public TextDatePicker()
        {
            InitializeComponent();
            if (this.DesignMode) return;
            this.dateTimePicker1.Location = new Point(0, this.Height * 2);
            this.dateTimePicker2.Location = new Point(0, this.Height * 2);
            this.dateTimePicker1.Size = new Size(0, 0);
            this.dateTimePicker2.Size = new Size(0, 0);
        }
        /// <summary>
        /// Buttons stay hidden until a box gets focus. Single style hides and disables the second
        /// box and the separator label; twin only re-shows textBox2 and leaves label1 as the
        /// designer set it.
        /// </summary>
        private void TextDatePicker_Load(object sender, EventArgs e)
        {
            switch (this.EditStyle)
            {
                case ViewStyle.single:
                    this.textBox2.Enabled = this.textBox2.Visible = false;
                    this.label1.Enabled = this.label1.Visible = false;
                    break;
                case ViewStyle.twin:
                    this.textBox2.Enabled = this.textBox2.Visible = true;
                    break;
                default:
                    break;
            }
            this.button1.Enabled = this.button1.Visible = false;
            this.button2.Enabled = this.button2.Visible = false;
            this.SetLocation();
        }

        /// <summary>
        /// Turns a box's long display text into the short edit text and stores the parsed date in
        /// the picker chosen by ad. In era mode the long form of 2023-04-01 is parsed with
        /// DateFmt1[1], formatted with DateFmt2[1] as era name plus 5/4/1, and the finally block
        /// swaps the name for its letter, giving R5/4/1. Gregorian mode parses with the current
        /// culture. Text that fails to parse becomes today's date in both box and picker.
        /// </summary>
        private string Nengo2MTSH(string Nengo,ActiveDate ad)
        {
            string Hnengo = string.Empty;
            CultureInfo ci = new CultureInfo("ja-JP", true);
            ci.DateTimeFormat.Calendar = new JapaneseCalendar();
            try
            {
                DateTime d;
                if (this.p_format == ViewFormat.wareki)
                {
                    d = DateTime.ParseExact(Nengo, this.DateFmt1[(int)this.p_format], ci);
                    Hnengo = d.ToString(this.DateFmt2[1], ci);
                }
                else
                {
                    d = DateTime.ParseExact(Nengo, this.DateFmt1[(int)this.p_format], null);
                    Hnengo = d.ToString(this.DateFmt2[0]);
                }
                SetValue(d, ad);
            }
            catch
            {
                if (this.p_format == ViewFormat.wareki)
                {
                    Hnengo = DateTime.Today.ToString(this.DateFmt2[1], ci);
                }
                else
                {
                    Hnengo = DateTime.Today.ToString(this.DateFmt2[0]);
                }
                SetValue(DateTime.Today, ad);
            }
            finally
            {
                // Runs on both the success path and the fallback path, so in era mode the returned
                // text carries the one-letter era either way.
                Hnengo = Nengo1ToNengo2(Hnengo);
            }
            return (Hnengo);
        }
        /// <summary>
        /// Walks the parallel arrays and replaces every full era name with its letter; in Gregorian
        /// mode the text passes through untouched.
        /// </summary>
        private string Nengo1ToNengo2(string Nengo)
        {
            if (p_format == ViewFormat.seireki)
            {
                return (Nengo);
            }
            if (nengo1.Length != nengo2.Length)
            {
                return (string.Empty);
            }
            string refs = Nengo;
            for (int i=0;i< nengo1.Length;i++)
            {
                refs = refs.Replace(nengo1[i], nengo2[i]);
            }
            return (refs);
        }
        /// <summary>
        /// Reverse of Nengo1ToNengo2, so typed letters become full era names that the "g" specifier
        /// can parse. Only upper-case letters match, which is why the callers upper-case the box
        /// text before handing it in.
        /// </summary>
        private string Nengo2ToNengo1(string Nengo)
        {
            if (p_format == ViewFormat.seireki)
            {
                return (Nengo);
            }
            if (nengo1.Length != nengo2.Length)
            {
                return (string.Empty);
            }
            string refs = Nengo;
            for (int i = 0; i < nengo2.Length; i++)
            {
                refs = refs.Replace(nengo2[i], nengo1[i]);
            }
            return (refs);
        }
        /// <summary>
        /// The picker's Value setter throws when dt lies outside its MinDate/MaxDate; inside the
        /// callers' try blocks that sends the parse attempt on to its fallback.
        /// </summary>
        private void SetValue(DateTime dt, ActiveDate ad)
        {
            switch (ad)
            {
                case ActiveDate.first:
                    dateTimePicker1.Value = dt;
                    break;
                case ActiveDate.Second:
                    dateTimePicker2.Value = dt;
                    break;
            }
        }
        /// <summary>
        /// Parses the short edit text back to a date, stores it in the picker chosen by ad and
        /// returns the long display form. It makes three attempts in order: the exact short pattern
        /// for the current format, then DateTime.Parse with the current culture, then today's date.
        /// In era mode, R5/4/1 becomes the era name plus 5/4/1, parses as 2023-04-01 with
        /// DateFmt2[1] and comes back in the long era form of DateFmt1[1].
        /// </summary>
        private string MTSH2Nengo(string MTSH , ActiveDate ad)
        {
            string Hnengo = string.Empty;
            CultureInfo ci = new CultureInfo("ja-JP", true);
            ci.DateTimeFormat.Calendar = new JapaneseCalendar();
            DateTime d;
            try
            {
                MTSH = Nengo2ToNengo1(MTSH);
                if (this.p_format == ViewFormat.wareki)
                {
                    d = DateTime.ParseExact(MTSH, DateFmt2[(int)p_format], ci);
                    Hnengo = d.ToString(this.DateFmt1[1], ci);
                }
                else
                {
                    d = DateTime.ParseExact(MTSH, DateFmt2[(int)p_format], null);
                    Hnengo = d.ToString(this.DateFmt1[0]);
                }
                SetValue(d, ad);
                return (Hnengo);
            }
            catch
            { }
            // Looser second attempt, for input such as 2023-04-01 that does not match the short
            // pattern; in era mode the letters have already been replaced by Nengo2ToNengo1.
            try
            {
                d = DateTime.Parse(MTSH);
                if (this.p_format == ViewFormat.wareki)
                {
                    Hnengo = d.ToString(this.DateFmt1[1], ci);
                }
                else
                {
                    Hnengo = d.ToString(this.DateFmt1[0]);
                }
                SetValue(d, ad);
                return (Hnengo);
            }
            catch
            { }
            // Nothing parsed, so the box and the picker both fall back to today.
            if (this.p_format == ViewFormat.wareki)
            {
                Hnengo = DateTime.Today.ToString(this.DateFmt1[1], ci);
            }
            else
            {
                Hnengo = DateTime.Today.ToString(this.DateFmt1[0]);
            }
            SetValue(DateTime.Today, ad);
            return (Hnengo);
        }
        /// <summary>
        /// Shows the calendar button and, in twin style, hides the separator that shares its spot.
        /// Non-empty text then switches to the short edit form.
        /// </summary>
        private void textBox1_Enter(object sender, EventArgs e)
        {
            switch (EditStyle)
            {
                case ViewStyle.single:
                    this.button1.Enabled = this.button1.Visible = true;
                    break;
                case ViewStyle.twin:
                    this.button1.Enabled = this.button1.Visible = true;
                    this.label1.Enabled = this.label1.Visible = false;
                    break;
                default:
                    break;
            }
            if (this.textBox1.Text != string.Empty)
            {
                this.textBox1.Text = Nengo2MTSH(this.textBox1.Text,ActiveDate.first);
                this.Text = this.textBox1.Text + this.textBox2.Text;
            }
        }
        /// <summary>
        /// The same era pairs as nengo1/nengo2, ordered so that the era number from
        /// JapaneseCalendar.GetEra (1 for Meiji up to 5 for Reiwa) indexes the matching name and
        /// letter.
        /// </summary>
        private readonly string[] era1 = { "元号", "明治", "大正", "昭和", "平成", "令和" };
        private readonly string[] era2 = { "G", "M", "T", "S", "H", "R" };
        /// <summary>
        /// Opens the drop-down calendar over textBox1. MTSH2Nengo is called only to load the typed
        /// text into the picker, and its return value is dropped. The box keeps its short form
        /// because textBox1_Leave returns early while button1 has focus. Alt+Down sent to the
        /// focused picker opens its calendar, and dateTimePicker1_CloseUp finishes the edit.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            this.dateTimePicker1.Visible = true;
            this.dateTimePicker1.Location = new Point(2, 1);
            this.dateTimePicker1.Show();
            this.dateTimePicker1.BringToFront();
            MTSH2Nengo(this.textBox1.Text.ToUpper(), ActiveDate.first);
            dateTimePicker1.Select();
            SendKeys.SendWait("%{DOWN}");
            System.Console.WriteLine("SendKeys.SendWait()");
            // The name check fires the event only for clicks on button1 itself.
            if (this.leave1Handler != null && ((Control)sender).Name == "button1")
            {
                this.leave1Handler(sender, e);
            }
        }
        /// <summary>
        /// Same flow as button1_Click for the second date, placing the picker over wherever
        /// SetLocation put textBox2.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            this.dateTimePicker2.Visible = true;
            this.dateTimePicker2.Location = new Point(this.textBox2.Location.X + 2, this.textBox2.Location.Y + 1);
            this.dateTimePicker2.Show();
            this.dateTimePicker2.BringToFront();
            MTSH2Nengo(this.textBox2.Text.ToUpper(), ActiveDate.Second);
            this.dateTimePicker2.Select();
            SendKeys.SendWait("%{DOWN}");
            System.Console.WriteLine("SendKeys.SendWait()");
            if (this.leave2Handler != null && ((Control)sender).Name == "button2")
            {
                this.leave2Handler(sender, e);
            }
        }
        /// <summary>
        /// Returns the first date as text chosen by n, or an empty string when textBox1 is empty,
        /// whatever the picker holds. For 2023-04-01: 1 gives the Gregorian long form, 2 the era
        /// long form, and 3 the era form with two-digit parts (05, 04, 01). 4 and 5 are 2 and 3
        /// with the era name replaced by its letter (R5…, R05…). 6 gives 20230401, and any other n
        /// gives 2023/04/01, whose slash is the current culture's date separator.
        /// </summary>
        public string DateGet1(int n = 0)
        {
            CultureInfo ci = new CultureInfo("ja-JP", true);
            ci.DateTimeFormat.Calendar = new JapaneseCalendar();
            if (this.textBox1.Text == String.Empty)
            {
                return (String.Empty);
            }
            // Era number that indexes era1/era2 for n = 4 and 5.
            int nengo = ci.DateTimeFormat.Calendar.GetEra(this.dateTimePicker1.Value);
            if (n == 1)
            {
                return (this.dateTimePicker1.Value.ToString(DateFmt1[0]));
            }
            else if (n == 2)
            {
                return (this.dateTimePicker1.Value.ToString(DateFmt1[1], ci));
            }
            else if (n == 3)
            {
                return (this.dateTimePicker1.Value.ToString(DateFmt1[2], ci));
            }
            else if (n == 4)
            {
                return (this.dateTimePicker1.Value.ToString(DateFmt1[1], ci).Replace(era1[nengo], era2[nengo]));
            }
            else if (n == 5)
            {
                return (this.dateTimePicker1.Value.ToString(DateFmt1[2], ci).Replace(era1[nengo], era2[nengo]));
            }
            else if (n == 6)
            {
                return (this.dateTimePicker1.Value.ToString("yyyyMMdd"));
            }
            return (this.dateTimePicker1.Value.ToString("yyyy/MM/dd"));
        }
        /// <summary>
        /// Same as DateGet1 but reads textBox2 and dateTimePicker2.
        /// </summary>
        public string DateGet2(int n = 0)
        {
            CultureInfo ci = new CultureInfo("ja-JP", true);
            ci.DateTimeFormat.Calendar = new JapaneseCalendar();
            if (this.textBox2.Text == String.Empty)
            {
                return (String.Empty);
            }
            int nengo = ci.DateTimeFormat.Calendar.GetEra(this.dateTimePicker2.Value);
            if (n == 1)
            {
                return (this.dateTimePicker2.Value.ToString(DateFmt1[0]));
            }
            else if (n == 2)
            {
                return (this.dateTimePicker2.Value.ToString(DateFmt1[1], ci));
            }
            else if (n == 3)
            {
                return (this.dateTimePicker2.Value.ToString(DateFmt1[2], ci));
            }
            else if (n == 4)
            {
                return (this.dateTimePicker2.Value.ToString(DateFmt1[1], ci).Replace(era1[nengo], era2[nengo]));
            }
            else if (n == 5)
            {
                return (this.dateTimePicker2.Value.ToString(DateFmt1[2], ci).Replace(era1[nengo], era2[nengo]));
            }
            else if (n == 6)
            {
                return (this.dateTimePicker2.Value.ToString("yyyyMMdd"));
            }
            return (this.dateTimePicker2.Value.ToString("yyyy/MM/dd"));
        }
        /// <summary>
        /// Sets the first date from text. An empty string clears the box, exactly eight characters
        /// are read as yyyyMMdd (20230401 gives 2023-04-01), and anything else goes through
        /// DateTime.Parse. A parse failure, or a date outside the picker's MinDate/MaxDate, lands
        /// in the catch and clears the box while the picker keeps its old value.
        /// </summary>
        public void DateSet1(string dt)
        {
            CultureInfo ci = new CultureInfo("ja-JP", true);
            ci.DateTimeFormat.Calendar = new JapaneseCalendar();
            try
            {
                if (dt == string.Empty)
                {
                    this.textBox1.Text = string.Empty;
                    this.Text = this.textBox1.Text + this.textBox2.Text;
                    return;
                }
                DateTime d;
                if (dt.Length == 8)
                {
                    d = DateTime.ParseExact(dt, "yyyyMMdd", null);
                }
                else
                {
                    d = DateTime.Parse(dt);
                }
                // The picker is set first, so an out-of-range date throws before the box is
                // changed.
                this.dateTimePicker1.Value = d;
                if (this.p_format  == ViewFormat.wareki)
                {
                    this.textBox1.Text = this.dateTimePicker1.Value.ToString(DateFmt1[1], ci);
                }
                else
                {
                    this.textBox1.Text = this.dateTimePicker1.Value.ToString(DateFmt1[0]);
                }
                this.Text = this.textBox1.Text + this.textBox2.Text;
            }
            catch
            {
                this.textBox1.Text = string.Empty;
                this.Text = this.textBox1.Text + this.textBox2.Text;
            }
        }
        /// <summary>
        /// Mirror of DateSet1(string) for the second date; InitializeComponent sets no MaxDate on
        /// dateTimePicker2, so only its MinDate narrows the range.
        /// </summary>
        public void DateSet2(string dt)
        {
            CultureInfo ci = new CultureInfo("ja-JP", true);
            ci.DateTimeFormat.Calendar = new JapaneseCalendar();
            try
            {
                if (dt == string.Empty)
                {
                    this.textBox2.Text = string.Empty;
                    this.Text = this.textBox1.Text + this.textBox2.Text;
                    return;
                }
                DateTime d;
                if (dt.Length == 8)
                {
                    d = DateTime.ParseExact(dt, "yyyyMMdd", null);
                }
                else
                {
                    d = DateTime.Parse(dt);
                }
                this.dateTimePicker2.Value = d;
                if (p_format == ViewFormat.wareki)
                {
                    this.textBox2.Text = this.dateTimePicker2.Value.ToString(DateFmt1[1], ci);
                }
                else
                {
                    this.textBox2.Text = this.dateTimePicker2.Value.ToString(DateFmt1[0]);
                }
                this.Text = this.textBox1.Text + this.textBox2.Text;
            }
            catch
            {
                this.textBox2.Text = string.Empty;
                this.Text = this.textBox1.Text + this.textBox2.Text;
            }
        }
        /// <summary>
        /// Overload for a DateTime already in hand; it skips parsing but still clears the box when
        /// the picker rejects the value.
        /// </summary>
        public void DateSet1(DateTime dt)
        {
            CultureInfo ci = new CultureInfo("ja-JP", true);
            ci.DateTimeFormat.Calendar = new JapaneseCalendar();
            try
            {
                this.dateTimePicker1.Value = dt;
                if (p_format == ViewFormat.wareki)
                {
                    this.textBox1.Text = this.dateTimePicker1.Value.ToString(DateFmt1[1], ci);
                }
                else
                {
                    this.textBox1.Text = this.dateTimePicker1.Value.ToString(DateFmt1[0]);
                }
                this.Text = this.textBox1.Text + this.textBox2.Text;
            }
            catch
            {
                this.textBox1.Text = string.Empty;
                this.Text = this.textBox1.Text + this.textBox2.Text;
            }
        }
        /// <summary>
        /// Mirror of DateSet1(DateTime) for the second date.
        /// </summary>
        public void DateSet2(DateTime dt)
        {
            CultureInfo ci = new CultureInfo("ja-JP", true);
            ci.DateTimeFormat.Calendar = new JapaneseCalendar();
            try
            {
                this.dateTimePicker2.Value = dt;
                if (p_format == ViewFormat.wareki)
                {
                    this.textBox2.Text = this.dateTimePicker2.Value.ToString(DateFmt1[1], ci);
                }
                else
                {
                    this.textBox2.Text = this.dateTimePicker2.Value.ToString(DateFmt1[0]);
                }
                this.Text = this.textBox1.Text + this.textBox2.Text;
            }
            catch
            {
                this.textBox2.Text = string.Empty;
                this.Text = this.textBox1.Text + this.textBox2.Text;
            }
        }

        /// <summary>
        /// Writes the chosen date back to textBox1 in the long display form. The finally block
        /// hides the button and picker even if formatting fails and, in twin style, brings back the
        /// separator label in their place.
        /// </summary>
        private void dateTimePicker1_CloseUp(object sender, EventArgs e)
        {
            CultureInfo ci = new CultureInfo("ja-JP", true);
            ci.DateTimeFormat.Calendar = new JapaneseCalendar();
            try
            {
                if (p_format == ViewFormat.wareki)
                { 
                    this.textBox1.Text = this.dateTimePicker1.Value.ToString(DateFmt1[1], ci);
                }
                else
                {
                    this.textBox1.Text = this.dateTimePicker1.Value.ToString(DateFmt1[0]);
                }
                this.Text = this.textBox1.Text + this.textBox2.Text;
                System.Console.WriteLine(this.Text);
            }
            finally
            {
                switch (this.EditStyle)
                {
                    case ViewStyle.single:
                        this.button1.Enabled = this.button1.Visible = this.dateTimePicker1.Visible = false;
                        break;
                    case ViewStyle.twin:
                        this.button1.Enabled = this.button1.Visible = this.dateTimePicker1.Visible = false;
                        this.label1.Enabled = this.label1.Visible = true;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Same as dateTimePicker1_CloseUp for the second date; there is no label to restore here.
        /// </summary>
        private void dateTimePicker2_CloseUp(object sender, EventArgs e)
        {
            CultureInfo ci = new CultureInfo("ja-JP", true);
            ci.DateTimeFormat.Calendar = new JapaneseCalendar();
            try
            {
                if (p_format == ViewFormat.wareki)
                {
                    this.textBox2.Text = this.dateTimePicker2.Value.ToString(DateFmt1[1], ci);
                }
                else
                {
                    this.textBox2.Text = this.dateTimePicker2.Value.ToString(DateFmt1[0]);
                }
                this.Text = this.textBox1.Text + this.textBox2.Text;
                System.Console.WriteLine(this.Text);
            }
            finally
            {
                this.button2.Enabled = this.button2.Visible = this.dateTimePicker2.Visible = false;
            }
        }

        /// <summary>
        /// When focus moves to button1 this returns at once, leaving the short text and the visible
        /// button for button1_Click. Otherwise the button is hidden and the label returns in twin
        /// style. Non-empty text is upper-cased so typed era letters match, then parsed back to the
        /// long form.
        /// </summary>
        private void textBox1_Leave(object sender, EventArgs e)
        {
            if (this.button1.Focused) return;
            switch (this.EditStyle)
            {
                case ViewStyle.single:
                    this.button1.Enabled = this.button1.Visible = false;
                    break;
                case ViewStyle.twin:
                    this.button1.Enabled = this.button1.Visible = false;
                    this.label1.Enabled = this.label1.Visible = true;
                    break;
                default:
                    break;
            }
            if (this.textBox1.Text == string.Empty)
            {
                this.Text = this.textBox1.Text + this.textBox2.Text;
            }
            else
            {
                this.textBox1.Text = MTSH2Nengo(this.textBox1.Text.ToUpper(),ActiveDate.first);
                this.Text = this.textBox1.Text + this.textBox2.Text;
            }
            // The event fires only when the sender is textBox1 itself.
            if (this.leave1Handler != null && ((Control)sender).Name == "textBox1")
            {
                this.leave1Handler(sender, e);
            }
        }

        /// <summary>
        /// Enter moves focus to the next control inside this control and Shift+Enter to the
        /// previous one, wrapping around; Ctrl+Enter is left alone. textBox2 shares this handler.
        /// </summary>
        private void textBox1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Return && !e.Control)
            {
                bool forward = !(e.Modifiers == Keys.Shift);
                this.SelectNextControl(this.ActiveControl, forward, true, true, true);
            }
        }

        /// <summary>
        /// Like textBox1_Enter, but there is no label to hide.
        /// </summary>
        private void textBox2_Enter(object sender, EventArgs e)
        {
            this.button2.Enabled = this.button2.Visible = true;
            if (this.textBox2.Text != string.Empty)
            {
                this.textBox2.Text = Nengo2MTSH(this.textBox2.Text,ActiveDate.Second);
                this.Text = this.textBox1.Text + this.textBox2.Text;
            }
        }

        /// <summary>
        /// Like textBox1_Leave for the second box, raising TextDatePicker_Leave2.
        /// </summary>
        private void textBox2_Leave(object sender, EventArgs e)
        {
            if (this.button2.Focused) return;
            this.button2.Enabled = this.button2.Visible = false;
            if (this.textBox2.Text == string.Empty)
            {
                this.Text = this.textBox1.Text + this.textBox2.Text;
            }
            else
            {
                this.textBox2.Text = MTSH2Nengo(this.textBox2.Text.ToUpper(),ActiveDate.Second);
                this.Text = this.textBox1.Text + this.textBox2.Text;
            }
            if (this.leave2Handler != null && ((Control)sender).Name == "textBox2")
            {
                this.leave2Handler(sender, e);
            }
        }

        /// <summary>
        /// Container for designer components, disposed along with the control.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        public TextBox textBox1;
        public TextBox textBox2;
        private Label label1;
        private DateTimePicker dateTimePicker2;
        private DateTimePicker dateTimePicker1;
        private Button button1;
        private Button button2;

        /// <summary>
        /// Releases the components container before the base class cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. Both boxes accept at most 10 typed characters, enough for 2023/12/31,
        /// and start with the IME off. The buttons start hidden, disabled and out of the tab order,
        /// with a background image from the project resources. The pickers start hidden, each with
        /// a MinDate, and only dateTimePicker1 also gets a MaxDate. The control is 320×21, which
        /// fits the single-line layout.
        /// </summary>
        private void InitializeComponent()
        {
            this.textBox1 = new TextBox();
            this.button1 = new Button();
            this.dateTimePicker1 = new DateTimePicker();
            this.textBox2 = new TextBox();
            this.button2 = new Button();
            this.label1 = new Label();
            this.dateTimePicker2 = new DateTimePicker();
            this.SuspendLayout();
            // 
            // textBox1
            // 
            this.textBox1.BackColor = Color.White;
            this.textBox1.BorderStyle = BorderStyle.FixedSingle;
            this.textBox1.ImeMode = ImeMode.Off;
            this.textBox1.Location = new Point(0, 0);
            this.textBox1.Margin = new Padding(0);
            this.textBox1.MaxLength = 10;
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new Size(130, 19);
            this.textBox1.TabIndex = 3;
            this.textBox1.Enter += new EventHandler(this.textBox1_Enter);
            this.textBox1.KeyDown += new KeyEventHandler(this.textBox1_KeyDown);
            this.textBox1.Leave += new EventHandler(this.textBox1_Leave);
            // 
            // button1
            // 
            this.button1.BackColor = SystemColors.Control;
            this.button1.BackgroundImage = MilaLio.Properties.Resources.win_grille_pen_g;
            this.button1.BackgroundImageLayout = ImageLayout.Center;
            this.button1.Enabled = false;
            this.button1.FlatAppearance.BorderSize = 0;
            this.button1.FlatStyle = FlatStyle.Flat;
            this.button1.Location = new Point(138, 1);
            this.button1.Name = "button1";
            this.button1.Size = new Size(20, 17);
            this.button1.TabIndex = 1;
            this.button1.TabStop = false;
            this.button1.UseVisualStyleBackColor = false;
            this.button1.Visible = false;
            this.button1.Click += new EventHandler(this.button1_Click);
            // 
            // dateTimePicker1
            // 
            this.dateTimePicker1.Location = new Point(0, 66);
            this.dateTimePicker1.MaxDate = new DateTime(2100, 12, 31, 0, 0, 0, 0);
            this.dateTimePicker1.MinDate = new DateTime(1868, 9, 4, 0, 0, 0, 0);
            this.dateTimePicker1.Name = "dateTimePicker1";
            this.dateTimePicker1.Size = new Size(127, 19);
            this.dateTimePicker1.TabIndex = 2;
            this.dateTimePicker1.Visible = false;
            this.dateTimePicker1.CloseUp += new EventHandler(this.dateTimePicker1_CloseUp);
            // 
            // textBox2
            // 
            this.textBox2.BackColor = Color.White;
            this.textBox2.BorderStyle = BorderStyle.FixedSingle;
            this.textBox2.ImeMode = ImeMode.Off;
            this.textBox2.Location = new Point(160, 0);
            this.textBox2.Margin = new Padding(0);
            this.textBox2.MaxLength = 10;
            this.textBox2.Name = "textBox2";
            this.textBox2.Size = new Size(130, 19);
            this.textBox2.TabIndex = 4;
            this.textBox2.Enter += new EventHandler(this.textBox2_Enter);
            this.textBox2.KeyDown += new KeyEventHandler(this.textBox1_KeyDown);
            this.textBox2.Leave += new EventHandler(this.textBox2_Leave);
            // 
            // button2
            // 
            this.button2.BackColor = SystemColors.Control;
            this.button2.BackgroundImage = MilaLio.Properties.Resources.win_grille_pen_g;
            this.button2.BackgroundImageLayout = ImageLayout.Center;
            this.button2.Enabled = false;
            this.button2.FlatAppearance.BorderSize = 0;
            this.button2.FlatStyle = FlatStyle.Flat;
            this.button2.Location = new Point(298, 1);
            this.button2.Name = "button2";
            this.button2.Size = new Size(20, 17);
            this.button2.TabIndex = 2;
            this.button2.TabStop = false;
            this.button2.UseVisualStyleBackColor = false;
            this.button2.Visible = false;
            this.button2.Click += new EventHandler(this.button2_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(138, 4);
            this.label1.Name = "label1";
            this.label1.Size = new Size(17, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "～";
            // 
            // dateTimePicker2
            // 
            this.dateTimePicker2.Location = new Point(160, 66);
            this.dateTimePicker2.MinDate = new DateTime(1868, 9, 4, 0, 0, 0, 0);
            this.dateTimePicker2.Name = "dateTimePicker2";
            this.dateTimePicker2.Size = new Size(126, 19);
            this.dateTimePicker2.TabIndex = 6;
            this.dateTimePicker2.Visible = false;
            this.dateTimePicker2.CloseUp += new EventHandler(this.dateTimePicker2_CloseUp);
            // 
            // TextDatePicker
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.Transparent;
            this.Controls.Add(this.dateTimePicker2);
            this.Controls.Add(this.dateTimePicker1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.textBox2);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.button1);
            this.Name = "TextDatePicker";
            this.Size = new Size(320, 21);
            this.Load += new EventHandler(this.TextDatePicker_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
