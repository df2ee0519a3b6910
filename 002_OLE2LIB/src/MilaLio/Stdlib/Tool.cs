/*
 * Static helpers shared by the application: start-up initialisation, placeholder and path
 * expansion, per-user folders, text and number checks, Shift_JIS byte substrings, network lookups,
 * root certificate installation and dynamic assembly loading. The initialisation method sets the
 * product and application names that GetTempPath, GetPersonalPath and GetIniFile build their
 * folders from, so it has to run before them; until then those paths come back empty. PathReplace
 * expands tokens into those folders or environment variables, and LoadAssembly uses it to resolve
 * DLL paths that LoadClass then searches for a type. The public IsCert looks for an issuer in the
 * root store and, when the Certificate setting allows, installs an embedded certificate through
 * LoadCer, X509Certificate and the private IsCert.
 */
using System;
using System.Collections.Generic;
using System.Deployment.Application;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Security.Principal;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using Microsoft.VisualBasic;


namespace MilaLio.Stdlib
{
	public partial class Tool
	{
		/// <summary>
		/// Backing fields for ProductName and AppName; while they stay empty, GetTempPath and
		/// GetPersonalPath return empty instead of creating folders.
		/// </summary>
		private static string strProductName = string.Empty;
		private static string strAppName = string.Empty;

		/// <summary>
		/// With bCurrentUser false the RunAs verb asks Windows to start strRunAs elevated. Any
		/// failure, including a declined elevation prompt, is printed to the console and shown in a
		/// message box owned by f, and the method returns false.
		/// </summary>
		public static bool StartRunAs(Form f, string strRunAs, bool bCurrentUser = true)
		{
			var bRes = true;
			try
			{
				Process rcprocess = new System.Diagnostics.Process();
				rcprocess.StartInfo.FileName = strRunAs;
				if (!bCurrentUser) rcprocess.StartInfo.Verb = "RunAs";
				rcprocess.Start();
			}
			catch (Exception ex)
			{	
				Console.WriteLine(ex.ToString());
				bRes = false;
				MessageBox.Show(f, ex.ToString());
			}
			return bRes;
		}

		/// <summary>
		/// Single shared wait window: at most one exists at a time, created on the first show and
		/// discarded on hide.
		/// </summary>
		private static MilaLio.Forms.WaitForm waitForm = null;
		public static void WaitFormShow(bool bShow, object sender = null, string formText = "" )
		{
			if (bShow)
			{
				Console.WriteLine("WaitFormShow true");
				// Only a formBase sender is accepted, because its iniFile name is passed to
				// form_Init; any other sender, including null, leaves the window unshown.
				MilaLio.Forms.formBase f = sender as Forms.formBase;
				if (f == null) return;
				// Text is set only when the window is created, so the formText of later calls is
				// ignored until a hide has cleared the field.
				if (waitForm == null) 
				{
					waitForm = new Forms.WaitForm();
					waitForm.Text = formText;
				}				
				waitForm.form_Init(f.iniFile.iniFileName);
				waitForm.SetOwner(f);
				waitForm.Show();
				// Pumps pending messages so the window can paint before the caller continues with
				// work on the same thread.
				Application.DoEvents();
			}
			else
			{
				Console.WriteLine("WaitFormShow false");
				if (waitForm != null)
				{
					waitForm.Close();
					// Clearing the field makes the next show build a fresh window, since a closed
					// modeless form is disposed and cannot be shown again.
					waitForm = null;
				}
			}		
		}

		/// <summary>
		///　修飾キーが押されているか判定
		/// </summary>
		/// <returns>押されていればtrue</returns>
		public static bool KeyIsShiftCtrl(bool bAnd = true)
		{
			// Control.ModifierKeys is read at call time, not from an event. With bAnd true both
			// Ctrl and Shift must be down; with false either one is enough. Other keys such as Alt
			// do not affect the result.
			if (bAnd)
			{
				if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
				{
					if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
					{
						return true;
					}
				}
			}
			else
			{
				if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
				{
					return true;
				}
				if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		///　修飾キーが押されているか判定
		/// </summary>
		/// <returns>押されていればtrue</returns>
		public static bool KeyIsShiftCtrlAlt(bool bAnd = true)
		{
			// Same pattern with Alt added: all three keys for bAnd true, any one of them for
			// false.
			if (bAnd)
			{
				if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
				{
					if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
					{
						if ((Control.ModifierKeys & Keys.Alt) == Keys.Alt)
						{
							return true;
						}
					}
				}
			}
			else
			{
				if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
				{
					return true;
				}
				if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
				{
					return true;
				}
				if ((Control.ModifierKeys & Keys.Alt) == Keys.Alt)
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		///　修飾キーが押されているか判定
		/// </summary>
		/// <returns>押されていればtrue</returns>
		public static bool KeyIsCtrlAlt(bool bAnd = true)
		{
			// Ctrl and Alt only: both for bAnd true, either one for false.
			if (bAnd)
			{
				if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
				{
					if ((Control.ModifierKeys & Keys.Alt) == Keys.Alt)
					{
						return true;
					}
				}
			}
			else
			{
				if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
				{
					return true;
				}
				if ((Control.ModifierKeys & Keys.Alt) == Keys.Alt)
				{
					return true;
				}
			}
			return false;
		}
        public static string UserReplace(string strReplace)
        {
            // Replaces every occurrence of the ID and PASS tokens with the user id and password
            // held in DBService.Public; the PARAMS tokens are left in place.
            string retStr = strReplace;
            retStr = retStr.Replace(strUserParam[0], MilaLio.DBService.Public.ps_user_id);
            retStr = retStr.Replace(strUserParam[1], MilaLio.DBService.Public.ps_user_pass);
            return retStr;
        }
        public static string UserReplace(string strReplace ,string[] strParams)
        {
            string retStr = strReplace;
			// Positional mapping: strParams {"u", "p", "x"} turns @@ID@@ into u, @@PASS@@ into p
			// and @@PARAMS1@@ into x. Parameters beyond the eleven tokens are ignored.
			for( int i = 0 ; i < strParams.Length ; ++i)
			{
				if (i >= strUserParam.Length) break;
				retStr = retStr.Replace(strUserParam[i], strParams[i]);
			}
			return retStr;
		}
        public static string PathReplace(string strReplace,string toText = "")
		{
			//置換リストで置き換える 実行フォルダ・bin\Debugの場合は　OTF_PATH
			string retStr = strReplace;

			// Expands one kind of placeholder and returns as soon as a replacement lands. First,
			// under a .vshost.exe host, executable tokens map to the OTF_PATH setting if that
			// folder exists. Then personal tokens map to toText or the personal folder, and
			// executable tokens map to the application folder. Finally the first %NAME% pair is
			// looked up as an environment variable.
			string pStr = System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
            if (pStr.Contains(".vshost.exe"))
            {
                //アプリケーションの存在するフォルダ
                string appStr = GetAppSettings("OTF_PATH", strDefault: "", bSpace: false);
                if ((string.IsNullOrEmpty(appStr) == false) && (Directory.Exists(appStr)))
                {
                    //置換リストで置き換える
                    foreach (string f in strReplaceExecutablePath)
                    {
                        // Tokens are tried longest first, so @ExecutablePath@ is consumed whole
                        // before @Executable@ could match inside it and leave a stray Path@.
                        if (retStr.Contains(f))
                        {
                            retStr = retStr.Replace(f, appStr);
                            if (retStr.Contains(appStr)) return retStr;
                        }
                    }
                }

            }
            //置き換え文字が指定されている場合は置き換える。
            string tPath = IsString(toText, GetPersonalPath());
			// tPath is toText when that is non-empty, otherwise the personal folder. Example:
			// "@Personal@\a.ini" misses the first three tokens, matches the fourth and becomes
			// <Documents>\<AppName>\a.ini.
			foreach (string f in strReplacePersonalPath)
			{
				if (retStr.Contains(f))
				{
					retStr = retStr.Replace(f, tPath);
					if (retStr.Contains(tPath)) return retStr;
				}
			}
            //アプリケーションの存在するフォルダ
            string appStr2 = GetAppPath();
			//置換リストで置き換える
			foreach (string f in strReplaceExecutablePath)
			{
				if (retStr.Contains(f))
				{
					retStr = retStr.Replace(f, appStr2);
					if (retStr.Contains(appStr2)) return retStr;
				}
			}

			//環境変数で置き換える
			string[] srMc = retStr.Split('%');
			// Only the text between the first two % signs counts as a variable name. "%TEMP%\x"
			// splits into "", "TEMP" and "\x", so %TEMP% is replaced. An undefined variable yields
			// null, and Replace with a null value removes the %NAME% text.
			if (srMc.Length >= 3)
			{
				string envStr = Environment.GetEnvironmentVariable(srMc[1]);
				retStr = retStr.Replace(string.Format("%{0}%", srMc[1]), envStr);
				if (envStr != null && retStr.Contains(envStr))
				{
					return retStr;
				}
			}
			return retStr;
		}
		///<summary>
		///プロパティ値を文字列分取得する
		///</summary>
		///<returns>システム文字列</returns>
		public static string ProductName
        {
			get {return strProductName;}
			set { strProductName = value; }
		}
		/// <summary>
		/// Setting AppName changes the folder used by GetPersonalPath and GetIniFile; ProductName
		/// likewise drives GetTempPath.
		/// </summary>
		public static string AppName
		{
			get { return strAppName; }
			set { strAppName = value; }
		}
        /// <summary>
        /// exe.configファイルの有無
        /// </summary>
        /// <returns>True config有り</returns>
        public static bool IsConfig()
        {
            // Looks for the .NET configuration file beside the executable, for example
            // App.exe.config next to App.exe.
            string pathToExe = Application.ExecutablePath;
            string pathToConfigFile = pathToExe + ".config";
            return System.IO.File.Exists(pathToConfigFile);
        }
        /// <summary>
        /// AppSettingsリストから抽出する
        /// </summary>
        /// <param name="strKey">キー文字列</param>
        /// <returns>抽出文字列</returns>
        public static string GetAppSettings(string strKey, string strDefault = "", bool bSpace = false)
        {
            string retStr = string.Empty;
            retStr = System.Configuration.ConfigurationManager.AppSettings[strKey];
			// With bSpace true only a missing key falls back to strDefault, so a key set to an
			// empty value returns empty. With bSpace false an empty value also falls back.
			if (bSpace)
            {
				if (retStr == null)
				{
					retStr = strDefault;
				}
			}
			else
            {
				if (string.IsNullOrEmpty(retStr))
				{
					retStr = strDefault;
				}
			}
			return retStr;
        }
        public static void InitializeMilaLio()
		{
			// The names are first taken from the application and the entry assembly, then
			// overridden. ProductName comes from the ProductName key in the ini section named
			// after the product. AppName comes from that same ini key, else the ProductName
			// appSetting, else the entry assembly name.
			strProductName = Application.ProductName;
            strAppName = System.Reflection.Assembly.GetEntryAssembly().GetName().Name;
			using (IniFileHandler iniFile = new IniFileHandler())
			{
				strProductName = IsString(iniFile.GetIniString(Application.ProductName, "ProductName", ""), Application.ProductName);
				strAppName = IsString(iniFile.GetIniString(Application.ProductName, "ProductName", ""), GetAppSettings("ProductName", string.Empty, true), System.Reflection.Assembly.GetEntryAssembly().GetName().Name);
			}
            {
                // Runs after the names are set, because GetTempPath builds its folder from
                // ProductName and returns empty while that is unset.
                string TempPath = Tool.GetTempPath();
                errinfo.SetLogFolder(TempPath);
                errinfo.Clear();
				// The extension is stripped twice, so a hosted App.vshost.exe is logged as App,
				// the same as App.exe.
				errinfo.WarningLog(null, string.Format("◆ {0} Start ◆  {1}"
												, System.IO.Path.GetFileNameWithoutExtension(System.IO.Path.GetFileNameWithoutExtension(Process.GetCurrentProcess().MainModule.FileName))
												, System.Reflection.Assembly.GetEntryAssembly().GetName().Version.ToString()));
                errinfo.WarningLog(null, "ProductName : " + strProductName);
                errinfo.WarningLog(null, "AppName     : " + strAppName);
                errinfo.WarningLog(null, "GetTempPath : " + TempPath);
            }
        }
		public static T Max<T>(T a, T b) where T : IComparable
		{
			// When the values compare equal, Max returns b and Min returns a.
			return a.CompareTo(b) > 0 ? a : b;
		}
		public static T Min<T>(T a, T b) where T : IComparable
		{
			return a.CompareTo(b) <= 0 ? a : b;
		}

		/// <summary>
		/// 文字列を全角判定
		/// </summary>
		/// <param name="str">全角判定の対象文字列</param>
		/// <returns>判定結果　全角ならtrue</returns>
		public static bool IsZenkaku(string str)
		{
			// Counts Shift_JIS bytes, where full-width characters take two bytes. "ああ" gives 4 = 2
			// × 2 and passes, while "aあ" gives 3 and fails. An empty string passes both this check
			// and IsHankaku.
			int End = sjisEnc.GetByteCount(str);
			if (End == (str.Length * 2))
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// 文字列を半角判定
		/// </summary>
		/// <param name="str">半角判定の対象文字列</param>
		/// <returns>判定結果　半角ならtrue</returns>
		public static bool IsHankaku(string str)
		{
			// True only when every character encodes to one byte, which covers ASCII and
			// half-width katakana.
			int End = sjisEnc.GetByteCount(str);
			if (End == str.Length)
			{
				return true;
			}
			return false;
		}
		public static bool IsNoEmpty(Object str)
		{
			// Non-string objects, such as a boxed 5, return false even though they hold a value.
			bool bRes = (str is string);
			if (!bRes)
			{
				return false;
			}
			if (string.IsNullOrEmpty((str as string)))
			{
				return false;
			}
			return true;
		}
		public static bool IsUrl(string input)
		{
			if (string.IsNullOrEmpty(input))
			{
				return false;
			}
			// Anchored pattern: an optional s before http or https, then one or more characters
			// from the listed ASCII set. Spaces and non-ASCII text fail the match.
			string url1 = "^s?https?://[-_.!~*'()a-zA-Z0-9;/?:@&=+$,%#]+$";
			return System.Text.RegularExpressions.Regex.IsMatch(input, url1);
		}

		private static bool IsHiragana(string str)
		{
			// The * quantifier lets an empty string match, so "" counts as hiragana here and as
			// katakana below.
			if (System.Text.RegularExpressions.Regex.IsMatch(str, @"^\p{IsHiragana}*$"))
			{
				return true;
			}
			return false;
		}
		private static bool IsKatakana(string str)
		{
			if (System.Text.RegularExpressions.Regex.IsMatch(str, @"^\p{IsKatakana}*$"))
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// 四捨五入
		/// </summary>
		/// <param name="dValue">
		/// 四捨五入する値
		/// </param>
		/// <param name="iDigits">
		/// 四捨五入して小数点何桁を残すか</param>
		/// <returns>
		/// 四捨五入された値
		/// </returns>
		public static double ToHalfAdjust(double dValue, int iDigits)
		{
			// Scales, rounds half away from zero and scales back. 1.25 with 1 digit gives
			// floor(12.5 + 0.5) = 13, so 1.3. -1.25 gives ceiling(-12.5 - 0.5) = -13, so -1.3.
			double dCoef = System.Math.Pow(10, iDigits);

			return dValue > 0 ?
				System.Math.Floor((dValue * dCoef) + 0.5) / dCoef :
				System.Math.Ceiling((dValue * dCoef) - 0.5) / dCoef;
		}
		/// <summary>
		/// 日付妥当性
		/// </summary>
		/// <param name="str"></param>
		/// <returns></returns>
		public static bool IsDate(string str)
		{
			// Strings that contain a dot and are under eight characters after trimming are
			// rejected before parsing. Other text goes to DateTime.TryParse under the current
			// culture. A null str throws at Contains.
			if ((str.Contains(".")) && (str.Trim().Length < 8))
			{
				return false;
			}
			if (DateTime.TryParse(str, out DateTime dt))
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// 数値判定
		/// </summary>
		/// <param name="str">判定対象</param>
		/// <returns>判定結果　OKならtrue</returns>
		public static bool IsNumeric(string str)
		{
			// Uses double.TryParse under the current culture; only the success flag matters.
			if (double.TryParse(str, out double dD))
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// 文字列を整数変換
		/// </summary>
		/// <param name="str">文字列</param>
		/// <returns>変換結果　変換不能時：0</returns>
		public static int atoi(string str)
		{
			int i = 0;
			try
			{
				if (str != null && str.Length > 0)
				{
					// NumberStyles.Number accepts surrounding spaces, a sign, group separators and
					// a decimal point, so "1,234" yields 1234 under a culture that groups with
					// commas. Text that does not parse or overflows int leaves the result at 0.
					i = int.Parse(str, System.Globalization.NumberStyles.Number);
				}
			}
			catch
			{
			}
			return i;
		}
		/// <summary>
		/// 文字列を整数変換
		/// </summary>
		/// <param name="str">文字列</param>
		/// <returns>変換結果　変換不能時：0</returns>
		public static long atol(string str)
		{
			long i = 0;
			try
			{
				if (str != null && str.Length > 0)
				{
					// Same rules as atoi, with the long range.
					i = long.Parse(str, System.Globalization.NumberStyles.Number);
				}
			}
			catch
			{
			}
			return i;
		}
		/// <summary>
		/// 文字列を浮動少数点変換
		/// </summary>
		/// <param name="str">文字列</param>
		/// <returns>変換結果　変換不能時：0</returns>
		public static double atof(string str)
		{
			double i = 0;
			try
			{
				if (str != null && str.Length > 0)
				{
					// Exponents such as 1e3 are not part of NumberStyles.Number, so such text
					// returns 0.
					i = double.Parse(str, System.Globalization.NumberStyles.Number);
				}
			}
			catch
			{
			}
			return i;
		}
		/// <summary>
		/// BOOLを文字数値へ変換　True:1 False:0
		/// </summary>
		/// <param name="b"></param>
		/// <returns></returns>
		public static int BoolToInfo(bool b)
		{
			if (b)
			{
				return 1;
			}
			return 0;
		}
		/// <summary>
		/// 文字列byte配列に変換し　base64文字列に変換	
		/// </summary>
		/// <param name="str"></param>
		/// <returns></returns>
		public static string ToBase64String(string str)
		{
			try
			{
				// Encodes to UTF-8, then to Base64, so "A" becomes "QQ==". A null str throws
				// inside the try and comes back as empty.
				byte[] pw = System.Text.Encoding.UTF8.GetBytes(str);
				string saveStr = System.Convert.ToBase64String(pw);
				return saveStr;
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.ToString());
			}
			return string.Empty;
		}
		/// <summary>
		/// base64文字列を文字列　に変換	
		/// </summary>
		/// <param name="str"></param>
		/// <returns></returns>
		public static string FromBase64String(string str)
		{
			try
			{
				// Text that is not valid Base64 is logged and returns empty, the same result an
				// encoded empty string gives.
				byte[] pw = System.Convert.FromBase64String(str);
				string saveStr = System.Text.Encoding.UTF8.GetString(pw);
				return saveStr;
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.ToString());
			}
			return string.Empty;
		}
		/// <summary>
		/// 文字列（配列）を判定
		/// </summary>
		/// <param name="str">文字列(配列)対象文字列</param>
		/// <returns>判定結果　NullでないＳｔｒｉｎｇならＯＫ</returns>
		public static string IsString(params string[] str)
		{
			// Returns the first argument that is neither null nor empty, so IsString("", null,
			// "x", "y") gives "x"; if every argument is empty the result is empty. Callers use it
			// as a fallback chain.
			foreach (string s in str)
			{
				if (!string.IsNullOrEmpty(s))
				{
					return s;
				}
			}
			return string.Empty;
		}
		/// <summary>
		/// システム情報
		/// </summary>
		/// <returns>IPアドレスの有無</returns>
		public static string[] GetLocalIP4Address()
		{
			string hostName = System.Net.Dns.GetHostName();
			System.Net.IPAddress[] adSList = System.Net.Dns.GetHostAddresses(hostName);
			string[] strAry = new string[adSList.Length];
			int n = 0;
			for (int i = 0; i < adSList.Length; i++)
			{
				// Only IPv4 entries are copied. The array is then shrunk to the number found, so a
				// host with no IPv4 address gives an empty array.
				if (adSList[i].AddressFamily.Equals(System.Net.Sockets.AddressFamily.InterNetwork))
				{
					strAry[n++] = adSList[i].ToString();
				}
			}
			Array.Resize(ref strAry, n);
			return strAry;
		}
		/// <summary>
		/// ホスト名取得
		/// </summary>
		/// <returns>ホスト名</returns>
		public static string GetHostAddresses()
		{
			string hostIP = string.Empty;
			try
			{
				//サーバ名
				string hostName = System.Net.Dns.GetHostName();
				//ＩＰアドレス
				System.Net.IPAddress[] adrList = System.Net.Dns.GetHostAddresses(hostName);
				hostIP = string.Empty;
				foreach (System.Net.IPAddress address in adrList)
				{
					// Takes the first address whose text has a dot after position 0, which
					// excludes IPv6 forms, and skips 127.x loopback. If none matches, or DNS
					// fails, the result is empty.
					string strAddress = address.ToString();
					//同じＩＰが２つあるので、ループしながら「.」があるかで判断
					if ((0 < strAddress.IndexOf(".")) && (strAddress.StartsWith("127.") != true))
					{
						hostIP = strAddress;
						break;
					}
				}
			}
			catch (Exception)
			{
				hostIP = string.Empty;
			}
			return hostIP;
		}
		/// <summary>
		/// 日付妥当性チェック
		/// </summary>
		/// <param name="pstrDate"></param>
		/// <returns></returns>
		public static bool DateCheck(string pstrDate)
		{
			// Index 0 is padding so that the month number indexes directly. February allows 29
			// here, and the leap year is checked further down.
			int[] DayMonth = { 0, 31, 29, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };
			//文字列を数値に変換
			string[] strYMD = pstrDate.Split('/');

			//数値に変換する
			int iYear = 0;
			int iMonth = 0;
			int iDay = 0;
			try
			{
				//チェック用の正規表現
				System.Text.RegularExpressions.Regex r1 = new System.Text.RegularExpressions.Regex("^[1-2]\\d{3}\\/\\d{1,2}\\/\\d{1,2}$");
				//引数チェック
				if (!r1.IsMatch(pstrDate))
				{
					return false;
				}
				// The regex has already required a year from 1000 to 2999 and a one- or two-digit
				// month and day separated by slashes, so all three parts convert.
				iYear = Convert.ToInt32(strYMD[0]);
				iMonth = Convert.ToInt32(strYMD[1]);
				iDay = Convert.ToInt32(strYMD[2]);

				//月の妥当性チェック
				if ((iMonth < 1) || (12 < iMonth))
				{
					return false;
				}
				//日の妥当性チェック（まずは単純な２８～３１日チェック）
				if ((iDay < 1) || (DayMonth[iMonth] < iDay))
				{
					return false;
				}

				//ここから『うるう年の２月２９日』チェック

				//２月以外は常にＯＫ
				if (iMonth != 2)
				{
					return true;
				}

				//２９日以下はＯＫ
				if (iDay < 29)
				{
					return true;
				}

				//４で割り切れない年はＮＧ
				if (iYear % 4 == 0)
				{
					//１００で割り切れる年のとき（さらに、４００で割り切れないといけない）
					if (iYear % 100 == 0)
					{
						//強制的にＯＫ
						if (iYear % 400 == 0)
						{
							return true;
						}
					}
					else
					{
						return true;
					}
				}
				// Only February 29 reaches this line. 2020/2/29 and 2000/2/29 returned true above,
				// while 1900/2/29 (divisible by 100 but not by 400) and 2019/2/29 fall through to
				// false.
				return false;
			}
			catch (Exception ex)
			{
				System.Console.WriteLine(ex.ToString());
				return false;
			}
		}
		/// <summary>
		/// QueryString値を文字列分取得する
		/// </summary>
		/// <returns>システム文字列</returns>
		public static string[] GetQueryStringParameters(bool bValue = true)
		{
			string[] strQuery = Array.Empty<string>();
			// Stays an empty array unless the application was launched as a network-deployed
			// ClickOnce application with an activation URI.
			if (ApplicationDeployment.IsNetworkDeployed)
			{
				System.Collections.Specialized.NameValueCollection qscoll = new System.Collections.Specialized.NameValueCollection();
				if (ApplicationDeployment.CurrentDeployment.ActivationUri != null)
				{
					errinfo.Clear();
					//クエリ取得 
					string strQuq = ApplicationDeployment.CurrentDeployment.ActivationUri.Query;
					//クエリ解析
					qscoll = System.Web.HttpUtility.ParseQueryString(strQuq);
					//描画
					int No = qscoll.AllKeys.Length;
					strQuery = new String[No];
					// bValue selects the first value of each parameter, otherwise the parameter
					// names, in query order. For ?a=1&b=2 that gives {"1", "2"} or {"a", "b"}.
					// Each entry is also passed to errinfo.WarningLog.
					if (bValue)
					{
						//値
						for (int i = 0; i < No; i++)
						{
							string[] values = qscoll.GetValues(i);
							if (values.Length > 0)
							{
								strQuery[i] = values[0];
								errinfo.WarningLog(null, strQuery[i] , MethodBase.GetCurrentMethod().Name);
							}
						}
					}
					else
					{
						//項目
						for (int i = 0; i < No; i++)
						{
							strQuery[i] = qscoll.GetKey(i);
							errinfo.WarningLog(null, strQuery[i], MethodBase.GetCurrentMethod().Name);
						}
					}
				}
			}
			return strQuery;
		}

		/// <summary>
		/// アプリケーションのフォルダ
		/// </summary>
		/// <returns>アプリケーションのフォルダ</returns>
		public static string GetAppPath()
		{
			// Folder of the executing assembly, the library that holds Tool, which can differ from
			// the entry executable's folder.
			string path = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
			return path;
		}
		/// <summary>
		///　文章書類のフォルダを返却
		/// </summary>
		/// <returns>パス文字列</returns>
		public static string GetPersonalPath()
		{
			// Empty until AppName is set; otherwise returns Documents\<AppName>, creating the
			// folder when it is missing.
			if (string.IsNullOrEmpty(strAppName))
			{
				return string.Empty;
			}
			//文書フォルダのパスを取得する
			var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), strAppName);
			if (!Directory.Exists(path))
			{
				Directory.CreateDirectory(path);
			}
			return path;
		}
		/// <summary>
		/// Tempフォルダパスを取得
		/// </summary>
		/// <returns>カレントユーザーのTempパス</returns>
		public static string GetTempPath()
		{
			// Same pattern under the user's temp folder, keyed by ProductName.
			if (string.IsNullOrEmpty(ProductName))
			{
				return string.Empty;
			}
			string path = Path.Combine(System.IO.Path.GetTempPath(), ProductName);
			if (!Directory.Exists(path))
			{
				Directory.CreateDirectory(path);
			}
			return path;
		}
		/// <summary>
		/// Iniファイル名を取得
		/// </summary>
		/// <param name="strIniFile">Iniファイル名</param>
		/// <returns></returns>
		public static string GetIniFile(string strIniFile = "")
		{
			// Builds <personal folder>\INI\<name>.ini, using AppName when no name is given and
			// appending .ini even if strIniFile already ends with it. If the personal folder is
			// empty, INI is created relative to the current directory.
			var path = Path.Combine(GetPersonalPath(), "INI");
			if (!Directory.Exists(path))
			{
				Directory.CreateDirectory(path);
			}
			if (string.IsNullOrEmpty(strIniFile))
			{
				path = Path.Combine(path, AppName);
			}
            else
            {
				path = Path.Combine(path, strIniFile);
			}
			path += ".ini";
			try
			{
				// An existing file is marked hidden, and errors from changing its attributes are
				// ignored. A missing file is not created here.
				if (File.Exists(path))
				{
					FileAttributes fa = File.GetAttributes(path);
					fa |= System.IO.FileAttributes.Hidden;
					File.SetAttributes(path, fa);
				}
			}
			catch
			{ }
			return path;
		}
		/// <summary>
		/// 管理者権限を確認
		/// </summary>
		/// <returns>管理者権限ならtrue</returns>
		public static bool IsAdministrator()
		{
			// Checks the current token. Under UAC, an administrator running unelevated is not in
			// the role, so this returns false.
			WindowsIdentity windowsIdentity = WindowsIdentity.GetCurrent();
			WindowsPrincipal windowsPrincipal = new WindowsPrincipal(windowsIdentity);
			return windowsPrincipal.IsInRole(WindowsBuiltInRole.Administrator);
		}
		private static byte[] LoadCer(string ResourceName)
		{
			System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();

			byte[] buffer;
			// Reads the whole embedded resource into memory; ResourceName must be the full
			// manifest resource name.
			using (System.IO.Stream stream = assembly.GetManifestResourceStream(ResourceName))
			{
				// Create a byte array to read data from the stream.
				buffer = new byte[stream.Length];
				using (System.IO.BinaryReader reader = new System.IO.BinaryReader(stream))
				{
					reader.Read(buffer, 0, (int)stream.Length);
				}
			}
			return buffer;
		}
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Assert, Flags = System.Security.Permissions.SecurityPermissionFlag.AllFlags)]
		private static System.Security.Cryptography.X509Certificates.X509Certificate2 X509Certificate(byte[] cerFile, string certificatePassword, bool bCurrentUser)
		{
			try
			{
				System.Security.Cryptography.X509Certificates.X509Certificate2 cert = null;
				// An empty password loads the bytes as a public certificate only. With a password,
				// the key goes to the user or machine key set and is persisted. Any load error is
				// printed and null is returned.
				if (certificatePassword == string.Empty)
				{
					cert = new System.Security.Cryptography.X509Certificates.X509Certificate2(cerFile);
				}
				else
				{
					if (bCurrentUser)
					{
						cert = new System.Security.Cryptography.X509Certificates.X509Certificate2(cerFile, certificatePassword,
							System.Security.Cryptography.X509Certificates.X509KeyStorageFlags.UserKeySet | System.Security.Cryptography.X509Certificates.X509KeyStorageFlags.PersistKeySet);
					}
					else
					{
						cert = new System.Security.Cryptography.X509Certificates.X509Certificate2(cerFile, certificatePassword,
							System.Security.Cryptography.X509Certificates.X509KeyStorageFlags.MachineKeySet | System.Security.Cryptography.X509Certificates.X509KeyStorageFlags.PersistKeySet);
					}
				}
				return cert;
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.ToString());
			}
			return null;
		}
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Assert, Flags = System.Security.Permissions.SecurityPermissionFlag.AllFlags)]
		private static bool IsCert(System.Security.Cryptography.X509Certificates.X509Certificate2 cert, bool bCurrentUser, System.Security.Cryptography.X509Certificates.StoreName storename)
		{
			bool bRes = true;
			try
			{
				System.Security.Cryptography.X509Certificates.X509Store store = null;
				// Opens the given store at CurrentUser or LocalMachine for writing and adds cert;
				// the serial-number search only feeds the console line. Any failure returns false,
				// including a null cert or no write access to the machine store.
				if (bCurrentUser)
				{
					store = new System.Security.Cryptography.X509Certificates.X509Store(storename,
						System.Security.Cryptography.X509Certificates.StoreLocation.CurrentUser);
				}
				else
				{
					store = new System.Security.Cryptography.X509Certificates.X509Store(storename,
						System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine);
				}

				store.Open(System.Security.Cryptography.X509Certificates.OpenFlags.ReadWrite);
				System.Security.Cryptography.X509Certificates.X509Certificate2Collection his = store.Certificates;
				System.Security.Cryptography.X509Certificates.X509Certificate2Collection retCol = his.Find(System.Security.Cryptography.X509Certificates.X509FindType.FindBySerialNumber, cert.SerialNumber, true);
				Console.WriteLine("509Certificate2Collection Find {0} {1} ", cert.SerialNumber, retCol.Count);
				//import
				store.Add(cert);
				store.Close();
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.ToString());
				bRes = false;
			}
			return bRes;
		}
		private static bool FindCert(string FindStr)
		{
			// Searches the trusted root store of the machine for administrators and of the current
			// user otherwise. It keeps only certificates valid now whose issuer name matches
			// FindStr.
			System.Security.Cryptography.X509Certificates.X509Store store = new System.Security.Cryptography.X509Certificates.X509Store(System.Security.Cryptography.X509Certificates.StoreName.Root,
																				IsAdministrator() ? System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine : System.Security.Cryptography.X509Certificates.StoreLocation.CurrentUser);
			store.Open(System.Security.Cryptography.X509Certificates.OpenFlags.OpenExistingOnly);
			System.Security.Cryptography.X509Certificates.X509Certificate2Collection his = store.Certificates;
			System.Security.Cryptography.X509Certificates.X509Certificate2Collection Col1 = his.Find(System.Security.Cryptography.X509Certificates.X509FindType.FindByTimeValid, System.DateTime.Now, false);
			System.Security.Cryptography.X509Certificates.X509Certificate2Collection retCol = Col1.Find(System.Security.Cryptography.X509Certificates.X509FindType.FindByIssuerName, FindStr, false);
			foreach (System.Security.Cryptography.X509Certificates.X509Certificate2 cert1 in retCol)
			{
				Console.WriteLine(cert1.IssuerName.Name);
			}
			if (0 < retCol.Count)
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// 署名用証明アップロード
		/// </summary>
		/// <returns>ＯＫならTrue</returns>
		public static bool IsCert(string cer1 = "", string cer2 = "", string cer3 = "")
		{
			// Nothing is installed when a matching root certificate is already present.
			if (FindCert("MilalioSign"))
			{
				return true;
			}
            // Installation goes ahead only when the Certificate appSetting parses as true. A
            // missing or empty key defaults to False, and text other than True or False makes
            // bool.Parse throw.
            if (bool.Parse(MilaLio.Stdlib.Tool.GetAppSettings(strKey: "Certificate", strDefault: "False")) == false)
            {
                return false;
            }
            //ファイルを読み込む
            bool bRes = true;
			// Non-administrators install into their own root store and administrators into the
			// machine store. cer1, when given, replaces the embedded resource name.
			bool bCU = !IsAdministrator();
			byte[] cer = null;
			if (!bRes)
			{
				return bRes;
			}
			//証明書をインストール
            cer = LoadCer(string.IsNullOrEmpty(cer1) ? "MilaLio.Resources.MilalioSign_C95939404_CA.cer" : cer1);
			bRes = IsCert(X509Certificate(cer, string.Empty, bCU), bCU, System.Security.Cryptography.X509Certificates.StoreName.Root);
			if (!bRes)
			{
				return bRes;
			}
            return bRes;
		}

		public static string LeftB(string stTarget, int iByteSize)
		{
			// Byte-based substrings over Shift_JIS, with 1-based start positions; LeftB takes the
			// first iByteSize bytes.
			return MidB(stTarget, 1, iByteSize);
		}
		public static string MidB(string stTarget, int iStart)
		{
			System.Text.Encoding enc = sjisEnc;
			byte[] b = enc.GetBytes(stTarget);
			// Returns everything from byte iStart onward; iStart must lie between 1 and the byte
			// length plus one.
			return enc.GetString(b, iStart - 1, b.Length - iStart + 1);
		}
		public static string MidB(string stTarget, int iStart, int iByteSize)
		{
			System.Text.Encoding enc = sjisEnc;
			byte[] b = enc.GetBytes(stTarget);
			int iLen = sjisEnc.GetByteCount(stTarget);
			// Clamps the length to the bytes that remain. MidB("あいう", 3, 2) encodes to 6 bytes,
			// starts at offset 2 and takes Min(2, 4) = 2 bytes, giving "い". A count that splits a
			// two-byte character does not return that character.
			return enc.GetString(b, iStart - 1, Min<int>(iByteSize, iLen - iStart + 1));
		}
		public static string RightB(string stTarget, int iByteSize)
		{
			System.Text.Encoding enc = sjisEnc;
			byte[] b = enc.GetBytes(stTarget);
			// iByteSize must not exceed the byte length, or the start offset b.Length - iByteSize
			// turns negative and GetString throws.
			return enc.GetString(b, b.Length - iByteSize, iByteSize);
		}

		public static string Concat<T>(IEnumerable<T> list, string separator = "")
		{
			if (list == null) return string.Empty;

			var sb = new StringBuilder();
			int cnt = 0;
			try
			{
				// An empty separator goes straight to String.Concat. Otherwise the separator
				// precedes every item but the first, and null items add no text, so {"a", null,
				// "b"} with "," gives "a,,b".
				if (string.IsNullOrEmpty(separator))
				{
					return String.Concat(list);
				}
				else
				{
					foreach (var item in list)
					{
						if (cnt >= 1)
						{
							sb.Append(separator);
						}
						if (item != null)
							sb.Append(item.ToString());
						cnt++;
					}
				}

				return sb.ToString();
			}
			finally
			{
				sb = null;
			}
		}

		public static string ToDBString(string orgstr)
		{
			string retstr = orgstr;
			// Trims, then swaps the ASCII apostrophe and comma for their full-width forms, so "
			// x,'y " becomes "x，’y". A null orgstr throws at Trim.
			retstr = retstr.Trim();			//前後の半角スペースを消す
			retstr = retstr.Replace("'", "’");	//' → ’
			retstr = retstr.Replace(",", "，");	//, → ， 　SQL文の構成等に影響があるため変換する
			return retstr;
		}

		public static string ToEDString(string orgstr)
		{
			string retstr = orgstr;
			// Reverses the swaps of ToDBString but not its trimming. Full-width ’ and ， that were
			// already in the text before also come back as ASCII.
			retstr = retstr.Replace("’", "'");	//' ← ’
			retstr = retstr.Replace("，", ",");	//, ← ， 　SQL文の構成等に影響があるため変換する
            return retstr;
		}

		//DLLを動的ロード
		public static System.Reflection.Assembly LoadAssembly(string strDllName)
		{
			if (string.IsNullOrEmpty(strDllName))
			{
				return null;
			}
			//ﾌｧｲﾙのあるﾌｫﾙﾀﾞでｱｾﾝﾌﾞﾘ名と一緒だったら
			var strDllPath = System.IO.Path.Combine(GetAppPath(), System.IO.Path.GetFileName(strDllName));
			if (System.IO.File.Exists(strDllPath))
			{
				strDllName = strDllPath;
			}
			else
			{
				strDllName = PathReplace(strDllName);
			}
			System.Reflection.Assembly asm = null;
			if (System.IO.File.Exists(strDllName))
			{
				asm = System.Reflection.Assembly.LoadFrom(strDllName);
			}
			if (asm != null)
			{
				Console.WriteLine(asm.ToString());
            }
			return asm;
		}
		//asmからTYPEを取得する
		public static System.Type LoadClass(System.Windows.Forms.Form f, string strFile, string strClass)
		{
			System.Reflection.Assembly asm = LoadAssembly(strFile);
			if (asm == null)
			{
				// Each failure shows a message owned by f and returns null, so callers only need a
				// null check.
				errinfo.MsgShow(f, string.Format("ｱﾌﾟﾘｹｰｼｮﾝﾌｧｲﾙが見つかりません。{1}{0}", strFile, Environment.NewLine));
				return null;
			}
			//Type型取得 
			System.Type t = asm.GetType(strClass);
			if (t == null)
			{
				errinfo.MsgShow(f, string.Format("Classの読み込みに失敗しました。{1}{0}", strClass, Environment.NewLine));
				return null;
			}
			return t;
		}
	}
}
