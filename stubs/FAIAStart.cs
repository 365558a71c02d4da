// Stand-in start, not part of FAIA Maker: registers the SQLite stand-in for the program's two
// database providers, then runs FAIAExtractor.exe's Main, from the same folder, with the same
// arguments.
using System;

namespace FAIAStandIn
{
    static class FAIAStart
    {
        [STAThread]
        static void Main(string[] args)
        {
            SqliteStandInFactory.Register();
            typeof(FAIAExtractor.MainForm).Assembly.EntryPoint.Invoke(null, new object[] { args });
        }
    }
}
