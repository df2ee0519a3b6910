/*
 * Grid cell that shows a date and edits it through CalendarEditingControl. The constructor picks a
 * display format from a shared setting, and editing converts the stored value to a DateTime for
 * the control.
 */
using System;
using System.Windows.Forms;

namespace MilaLio.Controls
{
    public class CalendarCell : DataGridViewTextBoxCell
    {
        public CalendarCell()
        {
            // Only the values 0 and 1 set a format; any other value leaves the cell style's format
            // unset.
            if (MilaLio.DBService.Public.ps_nDateFormat == 0)
            {
                this.Style.Format = "d";
            }
            else if (MilaLio.DBService.Public.ps_nDateFormat == 1)
            {
                this.Style.Format = "yyyy/MM/dd\n (ddd)";

            }
        }
        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            CalendarEditingControl ctl = this.DataGridView.EditingControl as CalendarEditingControl;

            // An empty cell, whether DBNull or null, opens the editor on the current date and
            // time.
            if (this.Value is System.DBNull)
            {
                ctl.Value = DateTime.Now;
            }
            else if (this.Value == null)
            {
                ctl.Value = DateTime.Now;
            }
            else
            {
                ctl.Value = Convert.ToDateTime(this.Value);
            }

        }
        public override Type EditType
        {
            get
            {
                return typeof(CalendarEditingControl);
            }
        }
        public override Type ValueType
        {
            get
            {
                // Values are declared as strings, so InitializeEditingControl parses the stored
                // value with Convert.ToDateTime.
                return typeof(string);
            }
        }
        public override object DefaultNewRowValue
        {
            get
            {
                return null;
            }
        }

    }
}
