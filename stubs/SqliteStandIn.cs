// Stand-in, not part of FAIA Maker: the OLE DB provider over a data folder and SQL Server 2005
// cannot run here, so this provider factory takes their place and hands every connection to
// SQLite through Mono.Data.Sqlite.
//   OLE DB:     Data Source=<folder>             opens <folder>/donnees.db
//   SQL Server: Initial Catalog=<name>           opens $FAIA_SQLSERVER_DIR/<name>.db
// A missing file throws, as a real engine would, instead of SQLite creating an empty one.
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Reflection;
using Mono.Data.Sqlite;

namespace FAIAStandIn
{
    public sealed class SqliteStandInFactory : DbProviderFactory
    {
        public static readonly SqliteStandInFactory Instance = new SqliteStandInFactory();

        public override DbConnection CreateConnection()
        {
            return new SqliteStandInConnection();
        }

        /// <summary>
        /// Serves this factory for "System.Data.OleDb" and "System.Data.SqlClient". Mono ignores
        /// an .exe.config that replaces them, so the rows of its provider table are rewritten.
        /// </summary>
        public static void Register()
        {
            DbProviderFactories.GetFactoryClasses();
            DataTable providers = (DataTable)typeof(DbProviderFactories)
                .GetField("_providerTable", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            providers.Columns["AssemblyQualifiedName"].ReadOnly = false;
            foreach (DataRow row in providers.Rows)
            {
                string name = (string)row["InvariantName"];
                if (name == "System.Data.OleDb" || name == "System.Data.SqlClient")
                {
                    row["AssemblyQualifiedName"] = typeof(SqliteStandInFactory).AssemblyQualifiedName;
                }
            }
        }
    }

    public sealed class SqliteStandInConnection : DbConnection
    {
        private readonly SqliteConnection sqlite = new SqliteConnection();
        private string connectionString = "", databaseFile = "";

        public override string ConnectionString
        {
            get { return connectionString; }
            set
            {
                connectionString = value;
                DbConnectionStringBuilder builder = new DbConnectionStringBuilder { ConnectionString = value };
                databaseFile = builder.ContainsKey("Initial Catalog")
                    ? Path.Combine(Environment.GetEnvironmentVariable("FAIA_SQLSERVER_DIR") ?? "", builder["Initial Catalog"] + ".db")
                    : Path.Combine((string)builder["Data Source"], "donnees.db");
                sqlite.ConnectionString = "Data Source=" + databaseFile;
            }
        }

        public override void Open()
        {
            if (!File.Exists(databaseFile))
            {
                throw new FileNotFoundException("Database not found: " + databaseFile, databaseFile);
            }
            sqlite.Open();
        }

        public override void Close()
        {
            sqlite.Close();
        }

        protected override DbCommand CreateDbCommand()
        {
            return sqlite.CreateCommand();
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            return sqlite.BeginTransaction(isolationLevel);
        }

        public override void ChangeDatabase(string databaseName)
        {
            sqlite.ChangeDatabase(databaseName);
        }

        public override string Database { get { return sqlite.Database; } }
        public override string DataSource { get { return databaseFile; } }
        public override string ServerVersion { get { return sqlite.ServerVersion; } }
        public override ConnectionState State { get { return sqlite.State; } }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                sqlite.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
