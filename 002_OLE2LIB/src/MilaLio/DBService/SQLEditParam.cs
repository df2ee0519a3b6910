namespace MilaLio.DBService
{
	/// <summary>
	/// The tokens of a SQL text that formViewBase.ReplaceSqlParam replaces with sqlParam[0] to [4].
	/// </summary>
	public static class SQLEditParam
	{
		public static readonly string[] SQLParam = { "@SQLPARAM1@", "@SQLPARAM2@", "@SQLPARAM3@", "@SQLPARAM4@", "@SQLPARAM5@" };
	}
}
