/*
 * Date picker that shows dates in the Japanese era calendar. When the value changes or the control
 * becomes visible, the handler for the selected CustomDisplayStyle rebuilds CustomFormat. The era
 * and era year are written into it as literal text taken from the current Value, while the month
 * and day stay live format tokens. Setting CustomDisplayStyle alone does not redraw the control.
 */
using System;
using System.ComponentModel;
using System.Drawing;

namespace System.Windows.Forms {
    [ToolboxBitmap(typeof(DateTimePicker))]
    public class DateTimePickerJP : DateTimePicker
    {
        CustomFormatStyle p_style;
        [System.ComponentModel.DefaultValue(1), Category("Appearance")]
        public CustomFormatStyle CustomDisplayStyle {
            get { return p_style; }
            set
            {
                p_style = value;
            }
        }
        public DateTimePickerJP() : base() {            
            InitializeComponent();
        }

        protected override void Dispose(bool disposing) {
            base.Dispose(disposing);
        }

        /// <summary>
        /// Wires both handlers so the format follows every value change; these handlers are the
        /// only callers of the two formatting methods.
        /// </summary>
        private void InitializeComponent() {
            SuspendLayout();
            this.MinDate = new System.DateTime(1950, 1, 1, 0, 0, 0, 0);
            this.VisibleChanged += new EventHandler(DateTimePickerJP_VisibleChanged);
            this.ValueChanged += new EventHandler(DateTimePickerJP_ValueChanged);
            ResumeLayout(false);
        }
        private void CustomFormatStyleDefault() {
            this.Format = DateTimePickerFormat.Custom;
            System.Globalization.Calendar Calendar = new System.Globalization.JapaneseCalendar();
            var culture = new System.Globalization.CultureInfo("ja-JP");
            culture.DateTimeFormat.Calendar = Calendar;
            // The era part is baked in as text, so it must be recomputed for each value. For a
            // date in era year 2, the format becomes the era name, a space, then 02年MM月dd日.
            this.CustomFormat = this.Value.ToString("gg yy",culture ) + "年MM月dd日";
        }
        private void CustomFormatStyleggyyMM()
        {
            this.Format = DateTimePickerFormat.Custom;
            System.Globalization.Calendar Calendar = new System.Globalization.JapaneseCalendar();
            var culture = new System.Globalization.CultureInfo("ja-JP");
            culture.DateTimeFormat.Calendar = Calendar;
            this.CustomFormat = this.Value.ToString("gg yy", culture) + "年MM月";

        }


        private void DateTimePickerJP_ValueChanged(object sender, System.EventArgs e)
        {
            // Any style other than the two handled cases leaves Format and CustomFormat unchanged.
            switch (p_style)
            {
                case CustomFormatStyle.Default:
                    {
                        CustomFormatStyleDefault();
                        break;
                    }
                case CustomFormatStyle.ggyyMM:
                    {
                        CustomFormatStyleggyyMM();
                        break;
                    }
            }
        }

        private void DateTimePickerJP_VisibleChanged(object sender, System.EventArgs e)
        {
            switch (p_style)
            {
                case CustomFormatStyle.Default:
                    {
                        CustomFormatStyleDefault();
                        break;
                    }
                case CustomFormatStyle.ggyyMM:
                    {
                        CustomFormatStyleggyyMM();
                        break;
                    }
            }
        }
    }
}
