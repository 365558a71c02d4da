/*
 * Builds SQLite databases in a new temporary folder for each instance, every one created from
 * src/schema.sql followed by its own rows. The common database exists twice, commun/donnees.db for
 * Access and sql/COMMUN.db for SQL Server; DEMO1's dossier database is filled from demo1.sql in
 * both places, and DEMO2 is listed with no database behind it. Infos then resolves connection
 * settings through CAccessDossier, and Field reads private fields by reflection.
 */
using System;
using System.IO;
using System.Reflection;
using FAIAObjects.SqlData;
using Mono.Data.Sqlite;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FAIAExtractor.Tests
{
    /// <summary>
    /// Lays out, in a new temporary folder, the stand-in sample of stubs/sample: a common
    /// database listing DEMO1 and DEMO2 and their dossier databases, for both database types.
    /// </summary>
    internal class Sample
    {
        public static readonly string Root = FindRoot();
        /// <summary>
        /// The GUID in "N" form keeps each instance's folder apart from every other run.
        /// </summary>
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "faia-tests-" + Guid.NewGuid().ToString("N"));

        static Sample()
        {
            // The static constructor runs before the first instance, so the SQLite factory is
            // registered before any database is opened.
            FAIAStandIn.SqliteStandInFactory.Register();
        }

        public Sample()
        {
            // The variable belongs to the whole process, so tests running at once would overwrite
            // each other's folder; test parallelization is therefore disabled for the assembly.
            Environment.SetEnvironmentVariable("FAIA_SQLSERVER_DIR", Path.Combine(Folder, "sql"));
            // DEMO2 is listed with an absolute folder, DEMO1 with the bare name 'DEMO1'; DEMO2's
            // folder gets no database.
            MakeDb("commun/donnees.db", "INSERT INTO DOSSIERS VALUES ('DEMO2', '" + Path.Combine(Folder, "DEMO2") + "'), ('DEMO1', 'DEMO1');");
            MakeDb("sql/COMMUN.db", "INSERT INTO DOSSIERS VALUES ('DEMO1', 'FAIA_DEMO1'), ('DEMO2', 'FAIA_DEMO2');");
            MakeDb("commun/DEMO1/donnees.db", File.ReadAllText(Path.Combine(Root, "stubs/sample/demo1.sql")));
            MakeDb("sql/FAIA_DEMO1.db", File.ReadAllText(Path.Combine(Root, "stubs/sample/demo1.sql")));
        }

        public void MakeDb(string _file, string _sql)
        {
            string file = Path.Combine(Folder, _file);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            using (SqliteConnection connection = new SqliteConnection("Data Source=" + file))
            using (SqliteCommand command = connection.CreateCommand())
            {
                connection.Open();
                // Schema and rows go in one command, so each database is built by a single script.
                command.CommandText = File.ReadAllText(Path.Combine(Root, "src/schema.sql")) + _sql;
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// The connection settings of the common database (_dossier null) or of a dossier, as
        /// Program.Main fills them.
        /// </summary>
        public InfosConnectIGE Infos(DataBaseIGE _typedb, string _dossier = null)
        {
            InfosConnectIGE infos = new InfosConnectIGE { LoginSurLaBD = "sa", PasseSurLaBD = "", NomServeurBD = "localhost", NumeroPortBD = "1433", LeFichAnaWDD = "" };
            if (_typedb == DataBaseIGE.AccessOleDB)
            {
                // The dossier lookup calls Infos without a dossier, which reads the common
                // database to find the dossier's location.
                infos.ChemnDossier = _dossier == null ? Path.Combine(Folder, "commun") : new CAccessDossier(_typedb, Infos(_typedb)).GetDbDossier(_dossier);
            }
            else
            {
                infos.NomBDDossier = _dossier == null ? "COMMUN" : new CAccessDossier(_typedb, Infos(_typedb)).GetDbDossier(_dossier);
            }
            return infos;
        }

        public static T Field<T>(object _owner, string _name)
        {
            // GetField gives null for an unknown name, and the call then throws, which fails the
            // test.
            return (T)_owner.GetType().GetField(_name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(_owner);
        }

        private static string FindRoot()
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(folder, "src/schema.sql")))
            {
                // BaseDirectory ends with '/', which is trimmed so that "/x/bin/" climbs to "/x"
                // instead of staying at "/x/bin".
                folder = Path.GetDirectoryName(folder.TrimEnd('/'));
            }
            return folder;
        }
    }
}
