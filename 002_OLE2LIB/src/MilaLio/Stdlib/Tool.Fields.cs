/*
 * Shared static data for Tool: the placeholder token lists that PathReplace and UserReplace
 * substitute, and the Shift_JIS encoding used by the byte-length checks and the byte-based
 * substring helpers.
 */
using System.Text;
using System.Collections.Generic;
using System.Windows.Forms;


namespace MilaLio.Stdlib
{
	public partial class Tool
	{
		private static readonly string[] strReplacePersonalPath = { "@ReplacePersonalPath@", "@ReplacePersonal@", "@PersonalPath@", "@Personal@" };
		private static readonly string[] strReplaceExecutablePath = { "@ReplaceExecutablePath@", "@ReplaceExecutable@", "@ExecutablePath@", "@Executable@" };
		/// <summary>
		/// Position matters here, because UserReplace maps strParams[i] onto entry i, so index 0 is
		/// the ID token and index 2 is PARAMS1.
		/// </summary>
		private static readonly string[] strUserParam = { "@@ID@@", "@@PASS@@", "@@PARAMS1@@", "@@PARAMS2@@", "@@PARAMS3@@", "@@PARAMS4@@", "@@PARAMS5@@", "@@PARAMS6@@", "@@PARAMS7@@", "@@PARAMS8@@", "@@PARAMS9@@" };
		//Encoding
		public static System.Text.Encoding sjisEnc = System.Text.Encoding.GetEncoding("Shift_JIS");
		public static List<string> module = new List<string>();
	}
}
