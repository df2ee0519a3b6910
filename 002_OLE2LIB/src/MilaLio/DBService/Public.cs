namespace MilaLio.DBService
{
	/// <summary>
	/// Settings shared by the whole program: the date format of calendar cells (0 short date,
	/// 1 date with weekday) and the login user.
	/// </summary>
	public static class Public
	{
		public static int ps_nDateFormat = 0;
		public static string ps_user_id = string.Empty;
		public static string ps_user_pass = string.Empty;
	}
}
