namespace System.Windows.Forms
{
	/// <summary>
	/// The era formats of DateTimePickerJP; None leaves Format and CustomFormat as they are.
	/// </summary>
	public enum CustomFormatStyle
	{
		None = 0,
		Default = 1,
		ggyyMM = 2,
	}
}
