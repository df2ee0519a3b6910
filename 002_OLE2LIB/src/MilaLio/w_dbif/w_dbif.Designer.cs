namespace MilaLio.w_dbif
{
	[System.CodeDom.Compiler.GeneratedCodeAttribute(
		"System.Web.Services",
		"4.8.9037.0")]
	public delegate void ExecuteNonQueryblobCompletedEventHandler(
		object sender,
		ExecuteNonQueryblobCompletedEventArgs e);
	[System.CodeDom.Compiler.GeneratedCodeAttribute(
		"System.Web.Services",
		"4.8.9037.0")]
	public delegate void ExecuteReaderBlobCompletedEventHandler(
		object sender,
		ExecuteReaderBlobCompletedEventArgs e);
}
