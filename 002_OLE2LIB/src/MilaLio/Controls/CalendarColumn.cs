/*
 * A grid column whose cells are edited with a DateTimePicker. The column gives the grid a
 * CalendarCell as its cell template. The editing control passes the date back as short-date text
 * through EditingControlFormattedValue, and it marks the grid's current cell dirty whenever its
 * value changes.
 */
using System;
using System.Windows.Forms;

namespace MilaLio.Controls
{
	public class CalendarColumn : DataGridViewColumn
	{
		public CalendarColumn() : base(new CalendarCell())
		{
		}
	}

	/// <summary>
	/// The DateTimePicker that edits a CalendarCell and hands the chosen date back to it.
	/// </summary>
	public class CalendarEditingControl : DateTimePicker, IDataGridViewEditingControl
	{
		public CalendarEditingControl()
		{
			this.Format = DateTimePickerFormat.Short;
		}
		public object EditingControlFormattedValue
		{
			get { return this.Value.ToShortDateString(); }
			set
			{
				// Anything that is not a string, or does not parse as a date, is ignored. The
				// picker keeps its previous value instead of throwing.
				if (value is string s && DateTime.TryParse(s, out DateTime d)) this.Value = d;
			}
		}
		public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
		{
			return EditingControlFormattedValue;
		}
		public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
		{
			this.Font = dataGridViewCellStyle.Font;
			this.CalendarForeColor = dataGridViewCellStyle.ForeColor;
			this.CalendarMonthBackground = dataGridViewCellStyle.BackColor;
		}
		public int EditingControlRowIndex { get; set; }
		public bool EditingControlWantsInputKey(Keys key, bool dataGridViewWantsInputKey)
		{
			// Only the key code is compared, so Shift or Ctrl with an arrow key still stays in the
			// picker. Any other key goes to the picker only when the grid does not want it.
			switch (key & Keys.KeyCode)
			{
				case Keys.Left:
				case Keys.Up:
				case Keys.Down:
				case Keys.Right:
				case Keys.Home:
				case Keys.End:
				case Keys.PageDown:
				case Keys.PageUp:
					return true;
				default:
					return !dataGridViewWantsInputKey;
			}
		}
		public void PrepareEditingControlForEdit(bool selectAll)
		{
		}
		public bool RepositionEditingControlOnValueChange
		{
			get { return false; }
		}
		public DataGridView EditingControlDataGridView { get; set; }
		public bool EditingControlValueChanged { get; set; }
		public Cursor EditingPanelCursor
		{
			get { return base.Cursor; }
		}
		protected override void OnValueChanged(EventArgs eventargs)
		{
			EditingControlValueChanged = true;
			// This tells the grid that the picked date is an uncommitted edit of the current cell.
			// The null check covers value changes made before the grid attaches the control.
			if (EditingControlDataGridView != null) EditingControlDataGridView.NotifyCurrentCellDirty(true);
			base.OnValueChanged(eventargs);
		}
	}
}
