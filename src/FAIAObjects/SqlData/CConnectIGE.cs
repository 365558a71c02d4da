using System.Collections.Generic;
using System.Data.Common;

namespace FAIAObjects.SqlData
{
    /// <summary>
    /// Opens the connection to an accounting database through the provider of its type, and
    /// builds commands whose values go in as parameters.
    /// </summary>
    public static class CConnectIGE
    {
        public static DbConnection Open(DataBaseIGE _typedb, InfosConnectIGE _infos)
        {
            DbConnection connection;
            if (_typedb == DataBaseIGE.SqlServer2005)
            {
                connection = DbProviderFactories.GetFactory("System.Data.SqlClient").CreateConnection();
                connection.ConnectionString = "Data Source=" + _infos.NomServeurBD + "," + _infos.NumeroPortBD +
                                              ";Initial Catalog=" + _infos.NomBDDossier +
                                              ";User ID=" + _infos.LoginSurLaBD + ";Password=" + _infos.PasseSurLaBD;
            }
            else
            {
                connection = DbProviderFactories.GetFactory("System.Data.OleDb").CreateConnection();
                connection.ConnectionString = "Provider=PCSOFT.HFSQL;Data Source=" + _infos.ChemnDossier +
                                              ";Extended Properties=\"Analysis File=" + _infos.LeFichAnaWDD + "\"";
            }
            connection.Open();
            return connection;
        }

        /// <summary>
        /// The markers {0}, {1}... of _sql become '?' for OLE DB, which binds in order, and @p0,
        /// @p1... for SQL Server; each one receives the value of the same rank.
        /// </summary>
        public static DbCommand CreateCommand(DbConnection _connection, DataBaseIGE _typedb, string _sql, params object[] _values)
        {
            DbCommand command = _connection.CreateCommand();
            object[] markers = new object[_values.Length];
            for (int i = 0; i < _values.Length; i++)
            {
                DbParameter parameter = command.CreateParameter();
                markers[i] = _typedb == DataBaseIGE.SqlServer2005 ? "@p" + i : "?";
                if (_typedb == DataBaseIGE.SqlServer2005)
                {
                    parameter.ParameterName = (string)markers[i];
                }
                parameter.Value = _values[i];
                command.Parameters.Add(parameter);
            }
            command.CommandText = string.Format(_sql, markers);
            return command;
        }

        /// <summary>
        /// The rows that the command gives, each as its array of values.
        /// </summary>
        public static List<object[]> Read(DbConnection _connection, DataBaseIGE _typedb, string _sql, params object[] _values)
        {
            List<object[]> rows = new List<object[]>();
            using (DbCommand command = CreateCommand(_connection, _typedb, _sql, _values))
            using (DbDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    object[] row = new object[reader.FieldCount];
                    reader.GetValues(row);
                    rows.Add(row);
                }
            }
            return rows;
        }
    }
}
