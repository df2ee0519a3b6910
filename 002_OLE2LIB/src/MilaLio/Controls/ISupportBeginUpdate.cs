/*
 * Members for bracketing bulk updates of an implementing control.
 */
namespace MilaLio.Controls
{
	public interface ISupportBeginUpdate
	{
		void BeginUpdate();
		void EndUpdate();
		int UpdateDepth { get; }
	}
}
