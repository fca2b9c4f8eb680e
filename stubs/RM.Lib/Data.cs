// Stands in for RM's framework RM.Lib (namespace RM.Lib.Data), which can't be had: the SQL server runs
// the query for real on the SQLite file named by the Data Source of the session's connection string.
using System;
using System.Data;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace RM.Lib.Data
{
	public class DbServices
	{ }

	public interface IRMSConsSQLExecServer
	{
		DataTable ExecSQL(String sql, int codColigada, String codSistema, String codUsuario, object[] parameters);
	}

	public class RMSConsSQLExecServer : IRMSConsSQLExecServer
	{
		/// <summary>
		/// Executa a sentença com os parâmetros ligados, em ordem, aos marcadores '?'.
		/// </summary>
		public DataTable ExecSQL(String sql, int codColigada, String codSistema, String codUsuario, object[] parameters)
		{
			DbConnectionStringBuilder connStr = new DbConnectionStringBuilder();
			connStr.ConnectionString = RMSSession.Context.ConnectionString;
			using (SqliteConnection connection = new SqliteConnection("Data Source=" + connStr["Data Source"]))
			using (SqliteCommand command = new SqliteCommand(sql, connection))
			{
				foreach (object value in parameters)
				{
					command.Parameters.Add(new SqliteParameter(DbType.Object, value));
				}
				connection.Open();
				DataTable result = new DataTable();
				using (IDataReader reader = command.ExecuteReader())
				{
					result.Load(reader);
				}
				return result;
			}
		}
	}
}
