/*
 * Exercises the static helpers in Tool and a few neighbouring types. These cover number parsing
 * and rounding, date checks, Shift-JIS byte slicing and placeholder substitution in paths. They
 * also cover settings and INI locations, starting a process, the wait form, registry values
 * through IniFileHandler, font persistence, OLE structure layouts and a Wake-on-LAN packet. Tests
 * that touch forms run inside Ui.Run. Tests that read settings use Ui.WithAppSettings to replace
 * appSettings only for that call.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MilaLio.Controls;
using MilaLio.Forms;
using MilaLio.Stdlib;
using Xunit;

namespace Tests
{
    public class StdlibTests
    {
        [Fact]
        public void Numbers_ParseAndRoundHalfAwayFromZero()
        {
            Assert.True(Tool.IsNumeric("-1.5e3"));
            Assert.False(Tool.IsNumeric("1a"));
            // atoi strips thousands separators but returns 0 for a fractional string or null. atol
            // handles values beyond the int range, and atof returns 0 for non-numeric text.
            Assert.Equal(1234, Tool.atoi("1,234"));
            Assert.Equal(0, Tool.atoi("1.5"));
            Assert.Equal(0, Tool.atoi(null));
            Assert.Equal(-12345678901L, Tool.atol("-12,345,678,901"));
            Assert.Equal(1234.5, Tool.atof("1,234.5"));
            Assert.Equal(0, Tool.atof("x"));
            // ToHalfAdjust rounds half away from zero at the given digit: 2.5 gives 3, -2.5 gives
            // -3 and 2.4 gives 2. At one decimal, 1.25 gives 1.3; 1.25 is exact in binary, so this
            // is a true tie.
            Assert.Equal(3, Tool.ToHalfAdjust(2.5, 0));
            Assert.Equal(-3, Tool.ToHalfAdjust(-2.5, 0));
            Assert.Equal(1.3, Tool.ToHalfAdjust(1.25, 1));
            Assert.Equal(-1.3, Tool.ToHalfAdjust(-1.25, 1));
            Assert.Equal(2, Tool.ToHalfAdjust(2.4, 0));
            Assert.Equal(5, Tool.Max(5, 3));
            Assert.Equal(3, Tool.Min(5, 3));
        }

        [Fact]
        public void DateCheck_LeapYearsAndForm()
        {
            // Leap years follow the Gregorian rule: 2024 is divisible by 4, 1900 is divisible by
            // 100 but not 400, and 2000 is divisible by 400. 3000/1/1 is rejected, so accepted
            // years stop below 3000. Only slash separators are accepted, and zero-padded months
            // are allowed.
            Assert.True(Tool.DateCheck("2024/2/29"));
            Assert.False(Tool.DateCheck("2023/2/29"));
            Assert.False(Tool.DateCheck("1900/2/29"));
            Assert.True(Tool.DateCheck("2000/02/29"));
            Assert.False(Tool.DateCheck("2023/4/31"));
            Assert.False(Tool.DateCheck("2023/13/1"));
            Assert.False(Tool.DateCheck("3000/1/1"));
            Assert.False(Tool.DateCheck("2023-01-01"));
            Assert.True(Tool.IsDate("2023/04/01"));
            Assert.False(Tool.IsDate("1.2"));
            Assert.False(Tool.IsDate("x"));
        }

        [Fact]
        public void ByteCuts_CountShiftJisBytes()
        {
            // Byte counts use Shift-JIS, where hiragana take 2 bytes and ASCII and half-width
            // katakana take 1, so LeftB("あいう", 4) keeps two characters. A cut at 2 bytes in "aあ"
            // falls inside あ, so only the leading "a" and the absence of the whole あ are asserted.
            Assert.Equal("あい", Tool.LeftB("あいう", 4));
            Assert.Equal("ab", Tool.LeftB("ab", 5));
            Assert.StartsWith("a", Tool.LeftB("aあ", 2));
            Assert.NotEqual("aあ", Tool.LeftB("aあ", 2));
            // MidB takes a 1-based byte start. Start 3 in "あいう" begins at い, and a length of 2
            // stops right after い. In "aｶﾅb", start 2 with length 2 covers the two single-byte
            // kana.
            Assert.Equal("いう", Tool.MidB("あいう", 3));
            Assert.Equal("い", Tool.MidB("あいう", 3, 2));
            Assert.Equal("ｶﾅ", Tool.MidB("aｶﾅb", 2, 2));
            Assert.Equal("う", Tool.RightB("あいう", 2));
            // RightB throws when asked for more bytes than the string holds: "あ" is 2 bytes and 3
            // are requested. LeftB("ab", 5) instead returns the whole string.
            Assert.Throws<ArgumentOutOfRangeException>(() => Tool.RightB("あ", 3));
            // IsZenkaku needs every character to be full-width. IsHankaku needs every character to
            // be half-width, and half-width katakana counts as half-width.
            Assert.True(Tool.IsZenkaku("あア"));
            Assert.False(Tool.IsZenkaku("あa"));
            Assert.True(Tool.IsHankaku("ｱa1"));
            Assert.False(Tool.IsHankaku("ｱあ"));
        }

        [Fact]
        public void PathReplace_LongerTokensFirstThenEnvironment()
        {
            Ui.Init();
            // The personal path is an xunit.console folder under the user's Personal folder. The
            // longer tokens @ReplacePersonalPath@ and @PersonalPath@ resolve whole rather than
            // being cut by a match on @Personal@. A second argument replaces the personal path.
            string personal = Tool.GetPersonalPath();
            Assert.Equal(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "xunit.console"), personal);
            Assert.Equal(personal + "/a", Tool.PathReplace("@ReplacePersonalPath@/a"));
            Assert.Equal(personal + "/a", Tool.PathReplace("@PersonalPath@/a"));
            Assert.Equal("/x/a", Tool.PathReplace("@Personal@/a", "/x"));
            Assert.Equal(Tool.GetAppPath() + "/b", Tool.PathReplace("@ExecutablePath@/b"));
            // @Executable@ is left as it is, while @ExecutablePath@ becomes the app path. %NAME%
            // expands an environment variable, and an unset variable becomes empty.
            Assert.Equal(personal + "/@Executable@", Tool.PathReplace("@Personal@/@Executable@"));
            Assert.Equal(Environment.GetEnvironmentVariable("HOME") + "/c", Tool.PathReplace("%HOME%/c"));
            Assert.Equal("/c", Tool.PathReplace("%NO_SUCH_VARIABLE_X%/c"));
            Assert.Equal("plain", Tool.PathReplace("plain"));
        }

        [Fact]
        public void UserReplace_ParametersMapInOrder()
        {
            // With no array, @@ID@@ and @@PASS@@ come from the static user id and password, and
            // @@PARAMS1@@ stays. With an array, element 0 fills @@ID@@, element 1 fills @@PASS@@,
            // and element n+1 fills @@PARAMSn@@. So @@PARAMS9@@ gets element 10, "10", and
            // @@PARAMS2@@ stays when only three elements are given.
            MilaLio.DBService.Public.ps_user_id = "u1";
            MilaLio.DBService.Public.ps_user_pass = "pw";
            Assert.Equal("u1:pw:@@PARAMS1@@", Tool.UserReplace("@@ID@@:@@PASS@@:@@PARAMS1@@"));
            Assert.Equal("p u x @@PARAMS2@@", Tool.UserReplace("@@PASS@@ @@ID@@ @@PARAMS1@@ @@PARAMS2@@", new[] { "u", "p", "x" }));
            Assert.Equal("10", Tool.UserReplace("@@PARAMS9@@", Enumerable.Range(0, 12).Select(i => i.ToString()).ToArray()));
        }

        [Fact]
        public void Strings_ConcatDbTextBase64AndChecks()
        {
            // Concat treats null elements as empty strings and returns "" for a null array.
            Assert.Equal("a,,c", Tool.Concat(new[] { "a", null, "c" }, ","));
            Assert.Equal("abc", Tool.Concat(new[] { "a", "b", "c" }));
            Assert.Equal("", Tool.Concat<string>(null));
            // ToDBString trims the text and replaces ' with ’ and , with ，. ToEDString turns them
            // back.
            Assert.Equal("it’s，ok", Tool.ToDBString("  it's,ok "));
            Assert.Equal("it's,ok", Tool.ToEDString("it’s，ok"));
            Assert.Equal("日本語", Tool.FromBase64String(Tool.ToBase64String("日本語")));
            // Invalid Base64 gives "" rather than an exception.
            Assert.Equal("", Tool.FromBase64String("***"));
            // IsString returns the first argument that is neither null nor empty, or "" when there
            // is none. IsUrl accepts https and rejects ftp. IsNoEmpty is false for "" and for the
            // integer 1.
            Assert.Equal("b", Tool.IsString(null, "", "b", "c"));
            Assert.Equal("", Tool.IsString());
            Assert.True(Tool.IsUrl("https://example.invalid/a?b=1"));
            Assert.False(Tool.IsUrl("ftp://x"));
            Assert.False(Tool.IsNoEmpty(""));
            Assert.False(Tool.IsNoEmpty(1));
            Assert.Equal(1, Tool.BoolToInfo(true));
        }

        [Fact]
        public void Settings_AppSettingsPathsAndIniFile()
        {
            Ui.Init();
            Ui.WithAppSettings(() =>
            {
                // For a key set to "", the default "d" comes back unless the third argument is
                // true, in which case the empty value itself is returned. A missing key gives the
                // default either way.
                Assert.Equal("v", Tool.GetAppSettings("k"));
                Assert.Equal("d", Tool.GetAppSettings("empty", "d"));
                Assert.Equal("", Tool.GetAppSettings("empty", "d", true));
                Assert.Equal("d", Tool.GetAppSettings("none", "d", true));
            }, "k", "v", "empty", "");
            Assert.True(Tool.IsConfig());
            // GetIniFile places x.ini in an INI folder under the personal path and creates that
            // folder. GetTempPath is the product name under the system temp folder, and calling it
            // writes a "GetTempPath : " line to errinfo.LogFile.
            Assert.EndsWith("/xunit.console/INI/x.ini", Tool.GetIniFile("x"));
            Assert.True(Directory.Exists(Path.GetDirectoryName(Tool.GetIniFile("x"))));
            Assert.Equal(Path.Combine(Path.GetTempPath(), Tool.ProductName), Tool.GetTempPath());
            Assert.Contains("GetTempPath : ", File.ReadAllText(errinfo.LogFile));
            // LoadAssembly returns null for an empty name or a missing file rather than throwing.
            Assert.NotNull(Tool.LoadAssembly("UseDBAccess.dll"));
            Assert.Null(Tool.LoadAssembly(""));
            Assert.Null(Tool.LoadAssembly("none.dll"));
        }

        [Fact]
        public void Machine_KeysAddressesAdministratorAndCertificate()
        {
            Assert.False(Tool.KeyIsShiftCtrl(false));
            Assert.False(Tool.KeyIsShiftCtrlAlt(false));
            Assert.False(Tool.KeyIsCtrlAlt(true));
            // GetHostAddresses leaves out loopback. GetLocalIP4Address returns at least one
            // address, and every address it returns is IPv4.
            Assert.DoesNotContain("127.0.0.1", Tool.GetHostAddresses());
            Assert.NotEmpty(Tool.GetLocalIP4Address());
            Assert.All(Tool.GetLocalIP4Address(), a => Assert.Equal(System.Net.Sockets.AddressFamily.InterNetwork, System.Net.IPAddress.Parse(a).AddressFamily));
            // Only the call is made, so the test requires just that it does not throw.
            Tool.IsAdministrator();
            // With Certificate set to "False", IsCert returns false.
            Ui.WithAppSettings(() => Assert.False(Tool.IsCert()), "Certificate", "False");
        }

        [Fact]
        public void StartRunAs_StartsOrReportsOverTheForm()
        {
            string dir = Ui.TempDir();
            string script = Path.Combine(dir, "run.sh");
            // When run, the script creates a marker file named "ran". chmod makes it executable so
            // that it can be started as a program.
            File.WriteAllText(script, "#!/bin/sh\ntouch '" + Path.Combine(dir, "ran") + "'\n");
            System.Diagnostics.Process.Start("chmod", "+x " + script).WaitForExit();
            Ui.Run(() =>
            {
                var form = new Form();
                form.Show();
                Assert.True(Tool.StartRunAs(form, script));
                // A path that does not exist makes StartRunAs return false and show one modal
                // message over the form.
                Assert.Equal(1, Ui.Dismissing(() => Assert.False(Tool.StartRunAs(form, Path.Combine(dir, "none")))));
            });
            // The script runs separately from the test, so the test polls for the marker up to 50
            // times at 100 ms, five seconds in all.
            for (int i = 0; i < 50 && !File.Exists(Path.Combine(dir, "ran")); i++) System.Threading.Thread.Sleep(100);
            Assert.True(File.Exists(Path.Combine(dir, "ran")));
        }

        [Fact]
        public void WaitForm_ShownOverTheFormUntilHidden()
        {
            Ui.Run(() =>
            {
                var form = new formBase { Text = "owner" };
                form.Show();
                // WaitFormShow(true, form, text) opens one WaitForm with that title, owned by the
                // form and visible. WaitFormShow(false) closes it. Given a plain Form rather than
                // a formBase, no wait form opens.
                Tool.WaitFormShow(true, form, "処理中");
                var wait = Application.OpenForms.OfType<WaitForm>().Single();
                Assert.Equal("処理中", wait.Text);
                Assert.Same(form, wait.Owner);
                Assert.True(wait.Visible);
                Tool.WaitFormShow(false);
                Assert.Empty(Application.OpenForms.OfType<WaitForm>());
                Tool.WaitFormShow(true, new Form());
                Assert.Empty(Application.OpenForms.OfType<WaitForm>());
            });
        }

        [Fact]
        public void Registry_ValuesRoundTripUnderTheProductKey()
        {
            Ui.Init();
            // The parameterless handler reads and writes registry values under the product key.
            // Writing the int 5 stores "5". An empty value gives the int default. "yes" and "5"
            // are not read as true. After RegKeyName changes, earlier values are no longer found.
            var ini = new IniFileHandler();
            ini.WriteRegString("sec", "s", "値");
            ini.WriteRegString("sec", "n", "42");
            ini.WriteRegString("sec", "b", "true");
            Assert.Equal("値", ini.GetRegString("sec", "s"));
            Assert.Equal(42, ini.GetRegInt("sec", "n", 7));
            Assert.True(ini.GetRegBool("sec", "b"));
            Assert.Equal("def", ini.GetRegString("nosec", "s", "def"));
            Assert.Equal(7, ini.GetRegInt("nosec", "n", 7));
            Assert.Equal(7, ini.GetRegInt("sec", "none", 7));
            Assert.Equal("def", ini.GetRegString("sec", "none", "def"));
            Assert.False(ini.GetRegBool("nosec", "b"));
            ini.WriteRegString("sec", "d", 5);
            Assert.Equal("5", ini.GetRegString("sec", "d"));
            Assert.Equal(5, ini.GetRegInt("sec", "d"));
            ini.WriteRegString("sec", "e", "");
            ini.WriteRegString("sec", "y", "yes");
            Assert.Equal(7, ini.GetRegInt("sec", "e", 7));
            Assert.False(ini.GetRegBool("sec", "y"));
            Assert.False(ini.GetRegBool("sec", "d"));
            ini.RegKeyName = "Other";
            Assert.Equal("def", ini.GetRegString("sec", "s", "def"));
        }

        [Fact]
        public void IniFont_WrittenAndReadBack()
        {
            Ui.Init();
            var ini = new IniFileHandler(Path.Combine(Ui.TempDir(), "f.ini"));
            // With nothing saved, the font is 12-point and not bold. SetIniFont writes a
            // Font_<name> section with Bold stored as "True", and reading it back restores the
            // size and style. A name with no section returns the default passed in.
            Font def = IniFont.GetIniFont("grid", ini);
            Assert.Equal(12f, def.Size);
            Assert.False(def.Bold);
            IniFont.SetIniFont(new Font(FontFamily.GenericSansSerif, 9.5f, FontStyle.Bold | FontStyle.Italic), "grid", ini);
            Font font = IniFont.GetIniFont("grid", SystemFonts.DefaultFont, ini);
            Assert.Equal(9.5f, font.Size);
            Assert.True(font.Bold && font.Italic);
            Assert.Equal("True", ini.GetIniString("Font_grid", "Bold"));
            Font other = IniFont.GetIniFont("none", new Font(FontFamily.GenericMonospace, 7f), ini);
            Assert.Equal(7f, other.Size);
        }

        [Fact]
        public void OleViewObject_AspectBoundsAndExtentAreFilledThroughAPointer()
        {
            // The 16 bytes hold the ints 1, 2, 300 and 200, and each structure is filled from the
            // same bytes. dwFlags is therefore the second int (2), bottom the fourth (200) and cy
            // the second (2). The PtrToStructure overload that fills an existing object requires
            // class types, which is why the same objects can be checked afterwards.
            IntPtr p = System.Runtime.InteropServices.Marshal.AllocHGlobal(16);
            try
            {
                System.Runtime.InteropServices.Marshal.Copy(new[] { 1, 2, 300, 200 }, 0, p, 4);
                var aspect = new OLE2LIB.DVASPECTINFO();
                var bounds = new OLE2LIB.RECT();
                var extent = new OLE2LIB.SIZE();
                foreach (object o in new object[] { aspect, bounds, extent }) System.Runtime.InteropServices.Marshal.PtrToStructure(p, o);
                Assert.Equal(2u, aspect.dwFlags);
                Assert.Equal(200, bounds.bottom);
                Assert.Equal(2, extent.cy);
            }
            finally { System.Runtime.InteropServices.Marshal.FreeHGlobal(p); }
        }

        [Fact]
        public void MagicPacket_ReachesTheDiscardPortOfTheSubnet()
        {
            var mp = new MagicPacket();
            byte[] mac = { 0x00, 0x11, 0x22, 0x33, 0x44, 0x55 };
            using (var listener = new System.Net.Sockets.UdpClient(9))
            {
                mp.SendMagicPacket("127.0.0.1", "255.0.0.0", mac);
                var from = new System.Net.IPEndPoint(System.Net.IPAddress.Any, 0);
                listener.Client.ReceiveTimeout = 5000;
                byte[] packet = listener.Receive(ref from);
                Assert.Equal(102, packet.Length);
                Assert.All(packet.Take(6), b => Assert.Equal(0xff, b));
                Assert.Equal(mac, packet.Skip(96).ToArray());
            }
            // A MAC string with non-hex digits throws FormatException. getMacAddress is only
            // called, with no result checked. getAddress("localhost") includes the loopback
            // address.
            Assert.Throws<FormatException>(() => mp.SendMagicPacket("00-11-zz"));
            mp.getMacAddress();
            Assert.Contains(System.Net.IPAddress.Loopback, mp.getAddress("localhost"));
        }
    }
}
