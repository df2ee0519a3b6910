using System;
using System.Windows.Forms;

namespace MilaLio.Stdlib
{
	/// <summary>
	/// Shows the wait cursor over the owner (or the whole program when it is null) until disposed.
	/// </summary>
	public class CCursor : IDisposable
	{
		private readonly Control owner;
		private readonly Cursor oldCursor;

		public CCursor(Control owner)
		{
			this.owner = owner;
			oldCursor = owner == null ? Cursor.Current : owner.Cursor;
			if (owner == null) Cursor.Current = Cursors.WaitCursor;
			else owner.Cursor = Cursors.WaitCursor;
		}
		public void Dispose()
		{
			if (owner == null) Cursor.Current = oldCursor;
			else owner.Cursor = oldCursor;
		}
	}
}
