using System.Diagnostics;
using System.IO;
using FAIAObjects.SqlData;
using Xunit;

namespace FAIAExtractor.Tests
{
    public class StartupTests
    {
        /// <summary>
        /// Runs the real exe under the display, answers its message box with Return and gives
        /// its exit code.
        /// </summary>
        private static int RunAndAnswer(string _arguments)
        {
            string exe = typeof(MainForm).Assembly.Location;
            using (Process program = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + _arguments) { UseShellExecute = false }))
            using (Process answer = Process.Start(new ProcessStartInfo("xdotool", "search --sync --name \"FAIA Maker\" windowfocus --sync %1 key Return") { UseShellExecute = false }))
            {
                Assert.True(program.WaitForExit(60000), "the program did not end after its message box");
                answer.WaitForExit(5000);
                return program.ExitCode;
            }
        }

        [Fact]
        public void MissingIniFileOrCommonFolder_ShowsOneMessageAndExits1()
        {
            Sample sample = new Sample();
            Assert.Equal(1, RunAndAnswer("/INIPATH=" + Path.Combine(sample.Folder, "missing.ini")));

            string ini = Path.Combine(sample.Folder, "typebd1.ini");
            string wdd = Path.Combine(sample.Folder, "analyse.wdd");
            File.WriteAllText(ini, "[Commun]\nTypeBD=1\nChemin=" + Path.Combine(sample.Folder, "missing") + "\n[Data]\nTypeBD=1\n");
            File.WriteAllText(wdd, "");
            Assert.Equal(1, RunAndAnswer("/INIPATH=" + ini + " /COMMWDD=" + wdd + " /DATAWDD=" + wdd + " /DESTDIR=" + sample.Folder));
        }

        [Fact]
        public void CIniFile_MatchesIgnoringCase_KeepsEqualsInValue_GivesEmptyWhenAbsent()
        {
            string ini = Path.GetTempFileName();
            File.WriteAllText(ini, "; settings\n[Commun]\nTypeBD = 2\nCommBD=Server=db1;Port=1\n[Data]\nTypeBD=1\n");
            CIniFile file = new CIniFile(ini);
            Assert.Equal("2", file.Read("commun", "TYPEBD"));
            Assert.Equal("1", file.Read("Data", "TypeBD"));
            Assert.Equal("Server=db1;Port=1", file.Read("Commun", "CommBD"));
            Assert.Equal("", file.Read("Commun", "Chemin"));
            Assert.Equal("", file.Read("Missing", "TypeBD"));
        }
    }
}
