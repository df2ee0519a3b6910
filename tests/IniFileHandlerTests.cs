/*
 * Checks how IniFileHandler reads and writes a Shift-JIS INI file. It covers defaults for absent
 * files or keys, case-insensitive section and key matching, how empty or unreadable values fall
 * back for each type, and where rewrites land in the file. Each test builds its handler on a fresh
 * file in its own temporary folder through NewIni.
 */
using System.IO;
using MilaLio.Stdlib;
using Xunit;

namespace Tests
{
    public class IniFileHandlerTests
    {
        /// <summary>
        /// Calling Ui.Init runs Ui's static constructor, which initialises the library before the
        /// handler is built. Null content leaves the file absent, so the handler starts on a path
        /// that does not exist yet.
        /// </summary>
        static IniFileHandler NewIni(string content = null)
        {
            Ui.Init();
            string file = Path.Combine(Ui.TempDir(), "t.ini");
            // Content is written with Tool.sjisEnc so that non-ASCII values such as 値 are stored
            // as the handler reads them.
            if (content != null) File.WriteAllText(file, content, Tool.sjisEnc);
            return new IniFileHandler(file);
        }

        [Fact]
        public void AbsentKeyOrFile_GivesTheDefault()
        {
            var ini = NewIni();
            Assert.Equal("def", ini.GetIniString("s", "k", "def"));
            Assert.Equal(7, ini.GetIniInt("s", "k", 7));
            Assert.True(ini.GetIniBool("s", "k", true));
            Assert.False(ini.GetIniBool("s", "k", false));
        }

        [Fact]
        public void EmptyOrUnreadableValue_StringAndBoolFallBackButIntDoesNot()
        {
            var ini = NewIni("[s]\r\nk=\r\nb=yes\r\n");
            Assert.Equal("def", ini.GetIniString("s", "k", "def"));
            // An empty value gives 0 for an int rather than the default 7, while the string read
            // falls back to "def". "yes" is not read as a bool value, so the default true comes
            // back.
            Assert.Equal(0, ini.GetIniInt("s", "k", 7));
            Assert.True(ini.GetIniBool("s", "b", true));
        }

        [Fact]
        public void SectionsAndKeys_MatchWithoutCase()
        {
            var ini = NewIni("[Sec]\r\nKey=値\r\nflag=TRUE\r\n");
            Assert.Equal("値", ini.GetIniString("SEC", "key", ""));
            Assert.True(ini.GetIniBool("sec", "FLAG", false));
        }

        [Fact]
        public void Rewrite_ReplacesInPlaceAndAddsToTheRightSection()
        {
            var ini = NewIni("[a]\r\nk=1\r\nz=2\r\n\r\n[b]\r\nk=3\r\n");
            // Rewriting an existing key returns 1. Because matching ignores case, "A"/"K" updates
            // k inside [a] in place.
            Assert.Equal(1, ini.WriteIniString("A", "K", "10"));
            ini.WriteIniString("a", "new", "x");
            ini.WriteIniString("c", "k", "日本語");
            string[] lines = File.ReadAllLines(ini.iniFileName, Tool.sjisEnc);
            // The new key in [a] goes after its last key z=2 and before the blank line that ends
            // the section. The unknown section [c] is appended at the end together with its key.
            Assert.Equal(new[] { "[a]", "k=10", "z=2", "new=x", "", "[b]", "k=3", "[c]", "k=日本語" }, lines);
            Assert.Equal(3, ini.GetIniInt("b", "k", 0));
        }

        [Fact]
        public void Write_CreatesTheFileInShiftJis()
        {
            var ini = NewIni();
            ini.WriteIniString("s", "名前", "ﾃｽﾄ");
            byte[] bytes = File.ReadAllBytes(ini.iniFileName);
            // A new file holds exactly the section header and the pair, each ended by
            // Environment.NewLine, all encoded in Shift-JIS.
            Assert.Equal(Tool.sjisEnc.GetBytes("[s]" + System.Environment.NewLine + "名前=ﾃｽﾄ" + System.Environment.NewLine), bytes);
        }
    }
}
