/*
 * Saves and restores a Font through an IniFileHandler as four INI keys: Name, Size, Bold and
 * Italic. They live in the section "Font_" plus the given name. Reading builds the style from Bold
 * and Italic and parses Size with float.Parse, and writing stores the same keys with ToString.
 */
using System.Drawing;

namespace MilaLio.Stdlib {
	public class IniFont {
		/// <summary>
		/// Every method reads these by index, with 0 to 3 meaning Name, Size, Bold and Italic.
		/// </summary>
		static readonly string[] strKeyName = new string[] { "Name", "Size", "Bold", "Italic" };
		/// <summary>
		/// Index 1, "True", is the only value that turns a style on, and index 0 is the default for
		/// the overload without DefFont.
		/// </summary>
		static readonly string[] strBool = new string[] { "False", "True" };
		/// <summary>
		/// A null DefFont falls back to fixed defaults: size 12, neither bold nor italic. Otherwise
		/// each key defaults to DefFont's own value.
		/// </summary>
		public static Font GetIniFont(string str,Font DefFont , IniFileHandler iniFile) {
			if(DefFont == null){
				return GetIniFont(str,iniFile);
			}else{
				string strSec = "Font_" + str;
				string strName = iniFile.GetIniString(strSec, strKeyName[0], DefFont.Name);
				string strSize = iniFile.GetIniString(strSec, strKeyName[1], DefFont.Size.ToString());
				string strBold = iniFile.GetIniString(strSec, strKeyName[2], DefFont.Bold.ToString() );
				string strItalic = iniFile.GetIniString(strSec, strKeyName[3], DefFont.Italic.ToString() );
				FontStyle fs = FontStyle.Regular;
				// The comparison is exact and case-sensitive, so "True" (as SetIniFont writes it)
				// sets Bold, but "true" or "1" leaves it off.
				fs = fs | (strBold == strBool[1] ? FontStyle.Bold : 0);
				fs = fs | (strItalic == strBool[1] ? FontStyle.Italic : 0);
				// float.Parse uses the current culture, the same one Size.ToString uses in
				// SetIniFont, and text that is not a number throws here uncaught.
				Font font = new Font(strName, float.Parse(strSize), fs);
				return font;
			}
		}
		public static Font GetIniFont(string str , IniFileHandler iniFile) {
				string strSec = "Font_" + str;
				string strName = iniFile.GetIniString(strSec, strKeyName[0],"MS UI Gothic");
				string strSize = iniFile.GetIniString(strSec, strKeyName[1], "12");
				string strBold = iniFile.GetIniString(strSec, strKeyName[2], strBool[0] );
				string strItalic = iniFile.GetIniString(strSec, strKeyName[3], strBool[0] );
				FontStyle fs = FontStyle.Regular;
                fs = fs | (strBold == strBool[1] ? FontStyle.Bold : 0);
                fs = fs | (strItalic == strBool[1] ? FontStyle.Italic : 0);
				Font font = new Font(strName, float.Parse(strSize), fs);
				return font;
		}
		public static void SetIniFont(Font font,string str , IniFileHandler iniFile) {
				string strSec = "Font_" + str;
				iniFile.WriteIniString(strSec,strKeyName[0],font.Name);
				iniFile.WriteIniString(strSec,strKeyName[1],font.Size.ToString());
				iniFile.WriteIniString(strSec,strKeyName[2],font.Bold.ToString());
				iniFile.WriteIniString(strSec,strKeyName[3],font.Italic.ToString());
		}
	}
}
