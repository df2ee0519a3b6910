/*
 * Reads and writes application settings in two stores: an INI file through the Win32Api profile
 * calls, and per-user registry values under HKEY_CURRENT_USER\Software\<RegKeyName>\<AppName>. The
 * INI path comes from Tool.GetIniFile("") unless the constructor or SetIniFile is given a name
 * that Tool.IsNoEmpty accepts. Every INI method except GetIniFileString uses that stored path. INI
 * methods catch any exception and return a fallback value, while registry methods let exceptions
 * propagate. Each registry method opens or creates its subkey on every call and closes it before
 * returning normally.
 */
using System;
using System.Data;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;


using System.Security.Cryptography;


namespace MilaLio.Stdlib {
	public class IniFileHandler : IDisposable{
		/// <summary>
		/// The parameterless constructor sets this path, and it is only replaced by a name that
		/// Tool.IsNoEmpty accepts.
		/// </summary>
		private string striniFileName =string.Empty;
		/// <summary>
		/// This is the middle segment of every registry path; it defaults to "MilaLio." plus
		/// Tool.ProductName and can be reassigned through RegKeyName.
		/// </summary>
		private string strRegKeyName = string.Empty;
		
		/// <summary>
		/// Both fields are strings and registry keys are closed inside each method, so disposal has
		/// nothing to release.
		/// </summary>
		public void Dispose(){
			
		}
		
		public IniFileHandler() {
			
			striniFileName = Tool.GetIniFile("");
			strRegKeyName = "MilaLio." + Tool.ProductName;
			
		}
		/// <summary>
		/// this() runs first, so both fields get their defaults before the INI path is replaced.
		/// </summary>
		public IniFileHandler(string iniFileName) : this() {
			if(Tool.IsNoEmpty(iniFileName)){
				striniFileName = iniFileName;
			}
		}
        public string iniFileName {
            get {
                return striniFileName;
            }
        }
        public string RegKeyName {
            get {
                return strRegKeyName;
            }
            set {
                strRegKeyName = value;
            }
        }
        #region アプリ設定ファイルパスの設定(SetIniFile)
        /// ------------------------------------------------------------------------
        /// <summary>
        /// アプリ設定ファイル情報の設定（初回以降Stringのみ使用可）
        /// </summary>
        /// <param name="iniFileName">アプリ設定ファイル名</param>
        /// ------------------------------------------------------------------------
        public void SetIniFile(string iniFileName) {
            if (Tool.IsNoEmpty(iniFileName)) {
                striniFileName = iniFileName;
            }
			// This runs on every call, so any value assigned earlier through the RegKeyName
			// property is discarded.
			strRegKeyName = "MilaLio." + Tool.ProductName;
        }
        #endregion
        #region アプリ設定ファイルよりINT値を取得（GetIniInt）
        /// ------------------------------------------------------------------------
        /// <summary>
        /// アプリ設定ファイルよりINT値を取得
        /// </summary>
        /// <returns>INT値</returns>
        /// <param name="nDefault">デフォルト値</param>
        /// ------------------------------------------------------------------------
        public int GetIniInt(string AppName, string KeyName, int nDefault) {
			// The result starts at 0, so if the call or Convert.ToInt32 throws, the method returns
			// 0 rather than nDefault.
			int nRetValue = 0;
            try {
		        nRetValue = Convert.ToInt32(Win32Api.GetPrivateProfileInt(AppName, KeyName, nDefault, striniFileName));
            }
            catch {
            }
            return nRetValue;
        }
        #endregion
        #region アプリ設定ファイルよりBOOL値を取得（GetIniBool)
        /// ------------------------------------------------------------------------
        /// <summary>
        /// アプリ設定ファイルよりBOOL値を取得
        /// </summary>
        /// <returns>BOOL値</returns>
        /// <param name="bDef">デフォルト値</param>
        /// ------------------------------------------------------------------------
        public bool GetIniBool(string AppName, string KeyName, bool bDef) {
            // The buffer's capacity, 1024, is passed as its size to the profile call.
            StringBuilder sc = new StringBuilder(1024);
            bool bRetValue = false;
            try {
                // bDef.ToString() gives "True" or "False", so a missing key yields text that
                // parses back to bDef.
                Win32Api.GetPrivateProfileString(AppName, KeyName, bDef.ToString(), sc, (uint)sc.Capacity, striniFileName);
                // A value that does not parse as a boolean gives bDef; TryParse ignores case, so
                // "true" and "TRUE" both count.
                if (!Boolean.TryParse(sc.ToString(), out bRetValue)) bRetValue = bDef;
            }
            catch {
            }
            // If the call throws, the result is false, not bDef.
            return bRetValue;
        }
        #endregion
        #region アプリ設定ファイルより文字列値を取得（GetIniFileString)
        /// ------------------------------------------------------------------------
        /// <summary>
        /// アプリ設定ファイルより文字列値を取得
        /// </summary>
        /// <returns>文字列値</returns>
        /// ------------------------------------------------------------------------
        public string GetIniFileString(string _strFileName, string AppName, string KeyName, string lpDefault = ""){
            StringBuilder sc = new StringBuilder(1024);
            string strRetValue = string.Empty;

            try {
				// The file comes from _strFileName instead of the stored path, and the raw text is
				// returned without the Tool.IsString step that GetIniString applies.
				Win32Api.GetPrivateProfileString(AppName, KeyName, lpDefault , sc, (uint)sc.Capacity, _strFileName);
				strRetValue = sc.ToString();
            }
            catch {
            }
            return strRetValue;
        }        
        /// ------------------------------------------------------------------------
        /// <summary>
        /// アプリ設定ファイルより文字列値を取得
        /// </summary>
        /// <returns>文字列値</returns>
        /// ------------------------------------------------------------------------
        public string GetIniString(string AppName, string KeyName, string lpDefault = "") {
            StringBuilder sc = new StringBuilder(1024);
            string strRetValue = string.Empty;

            try {
				Win32Api.GetPrivateProfileString(AppName, KeyName, lpDefault , sc, (uint)sc.Capacity, striniFileName);
				strRetValue = sc.ToString();
            }
            catch {
            }
            // The read text and lpDefault are both passed to Tool.IsString, which chooses the
            // returned value; if the call threw, the read text is empty.
            return Tool.IsString(new string[] {strRetValue,lpDefault});
        }
        #endregion
        #region アプリ設定ファイルを更新（WriteIniString)
        /// ------------------------------------------------------------------------
        /// <summary>
        /// アプリ設定ファイルを更新
        /// </summary>
        /// <returns>処理結果</returns>
        /// <param name="lpString">書込み文字列</param>
        /// ------------------------------------------------------------------------
        public int WriteIniString(string AppName, string KeyName, string lpString) {
            uint nRetValue = 0;
            try {
                nRetValue = Win32Api.WritePrivateProfileString(AppName, KeyName, lpString, striniFileName);
            }
            catch {
            }
            // The API result is returned as an int, and an exception gives 0.
            return (int) nRetValue;
        }
        #endregion
        #region レジストリを書込み（WriteRegString)
        public void WriteRegString(string AppName, string KeyName, string lpString) {
            // CreateSubKey opens the subkey writable or creates the whole path. For example,
            // RegKeyName "MilaLio.X" with AppName "Main" gives Software\MilaLio.X\Main.
            RegistryKey regkey = Registry.CurrentUser.CreateSubKey(@"Software\" + RegKeyName +@"\" + AppName );
            regkey.SetValue(KeyName, lpString);
            regkey.Close();
        }
        public void WriteRegString(string AppName, string KeyName, int nValue) {
            RegistryKey regkey = Registry.CurrentUser.CreateSubKey(@"Software\" + RegKeyName +@"\" + AppName);
            // Stored as a DWORD; GetRegInt and GetRegString read it back as text.
            regkey.SetValue(KeyName, nValue);
            regkey.Close();
        }
        #endregion
        #region レジストリを読み込む（GetRegString)
        public string GetRegString(string AppName, string KeyName, string lpDefault = "") {
			string strRetValue = string.Empty;
            // The subkey is opened read-only, and nothing is created; the result is null when the
            // path does not exist.
            RegistryKey regkey = Registry.CurrentUser.OpenSubKey(@"Software\" + RegKeyName +@"\" + AppName , false );
            // lpDefault is used when the key or the value is missing.
            if(regkey==null){
				strRetValue = lpDefault;
            }else{
				// Convert.ToString turns a DWORD written by the int overload into decimal text, so
				// 42 becomes "42".
				strRetValue=Convert.ToString(regkey.GetValue(KeyName, lpDefault));
            	regkey.Close();
			}
            return strRetValue;
        }
        public int GetRegInt(string AppName, string KeyName, int nDefault =0) {
            int nRetValue = nDefault;
			string strWK = string.Empty;
            RegistryKey regkey = Registry.CurrentUser.OpenSubKey(@"Software\" + RegKeyName +@"\" + AppName, false);
			if(regkey==null){
				nRetValue=nDefault;
			}else{
				// A missing or empty value gives nDefault.
				strWK = Convert.ToString(regkey.GetValue(KeyName));
				if(!string.IsNullOrEmpty(strWK)){
					// Any non-empty text, including a DWORD read back as "42", is converted by
					// Tool.atoi.
					nRetValue = Tool.atoi(strWK) ;
				}
				regkey.Close();
			}
            return nRetValue;
        }
        public bool GetRegBool(string AppName, string KeyName) {
            bool bRetValue = false;
			string strWK = string.Empty;
            // There is no default parameter: a missing subkey, a missing value or empty text all
            // give false.
            RegistryKey regkey = Registry.CurrentUser.OpenSubKey(@"Software\" + RegKeyName +@"\" + AppName, false );
			if(regkey!=null){
				strWK=Convert.ToString(regkey.GetValue(KeyName));
				if(!string.IsNullOrEmpty(strWK)){
					// Any text other than "True" or "False" (ignoring case and surrounding
					// spaces), or a DWORD, gives false.
					Boolean.TryParse(strWK, out bRetValue);
				}
			
				regkey.Close();
			}
			return bRetValue;
        }

        #endregion

	}
}
