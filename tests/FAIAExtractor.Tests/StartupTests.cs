using System;
using System.Diagnostics;
using System.IO;
using FAIAObjects.SqlData;
using Xunit;

namespace FAIAExtractor.Tests
{
    public class StartupTests
    {
        /// <summary>
        /// Runs the program through the stand-in start under the display, answers its message box
        /// with Return and gives its exit code. A crash ends with 1 too, but shows no message box.
        /// </summary>
        private static int RunAndAnswer(string _arguments)
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FAIAStart.exe");
            bool answered = false;
            using (Process program = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + _arguments) { UseShellExecute = false }))
            {
                // The box may not take the focus at once, so Return is sent until the program ends.
                for (int second = 0; second < 60 && !program.WaitForExit(1000); second++)
                {
                    using (Process search = Process.Start(new ProcessStartInfo("xdotool", "search --onlyvisible --name \"FAIA Maker\"") { UseShellExecute = false, RedirectStandardOutput = true }))
                    {
                        string window = search.StandardOutput.ReadLine();
                        search.WaitForExit();
                        if (window != null)
                        {
                            answered = true;
                            Process.Start(new ProcessStartInfo("xdotool", "windowfocus " + window + " key Return") { UseShellExecute = false }).WaitForExit();
                        }
                    }
                }
                if (!program.HasExited)
                {
                    program.Kill();
                }
                Assert.True(program.HasExited && answered, "the program did not end after its message box");
                return program.ExitCode;
            }
        }

        [Fact]
        public void MissingIniFileFolderOrDatabase_ShowsOneMessageAndExits1()
        {
            Sample sample = new Sample();
            Assert.Equal(1, RunAndAnswer("/INIPATH=" + Path.Combine(sample.Folder, "missing.ini")));

            string ini = Path.Combine(sample.Folder, "typebd1.ini");
            string wdd = Path.Combine(sample.Folder, "analyse.wdd");
            File.WriteAllText(ini, "[Commun]\nTypeBD=1\nChemin=" + Path.Combine(sample.Folder, "missing") + "\n[Data]\nTypeBD=1\n");
            File.WriteAllText(wdd, "");
            Assert.Equal(1, RunAndAnswer("/INIPATH=" + ini + " /COMMWDD=" + wdd + " /DATAWDD=" + wdd + " /DESTDIR=" + sample.Folder));

            // With no company code, a common folder that holds no database fails while listing;
            // a listed company whose folder holds no database fails while showing it.
            File.WriteAllText(ini, "[Commun]\nTypeBD=1\nChemin=" + Directory.CreateDirectory(Path.Combine(sample.Folder, "empty")).FullName + "\n[Data]\nTypeBD=1\n");
            Assert.Equal(1, RunAndAnswer("/INIPATH=" + ini + " /COMMWDD=" + wdd + " /DATAWDD=" + wdd + " /DESTDIR=" + sample.Folder));
            File.WriteAllText(ini, "[Commun]\nTypeBD=1\nChemin=" + Path.Combine(sample.Folder, "commun") + "\n[Data]\nTypeBD=1\n");
            Directory.CreateDirectory(Path.Combine(sample.Folder, "DEMO2"));
            Assert.Equal(1, RunAndAnswer("/INIPATH=" + ini + " /COMMWDD=" + wdd + " /DATAWDD=" + wdd + " /DESTDIR=" + sample.Folder + " /CODEDOS=DEMO2"));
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
