// Stand-in for System.Data.OleDb.OleDbConnection (Jet OLE DB can't be had on Linux):
// opens the file named by "Data Source=" of the connection string as a SQLite database
// through Mono.Data.Sqlite; "Provider=" is ignored.
using System;
using System.Data;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	public class OleDbConnection : DbConnection
	{
		private string connectionString;
		internal SqliteConnection Inner;

		public OleDbConnection() { }

		public OleDbConnection(string connectionString)
		{
			this.connectionString = connectionString;
		}

		public override string ConnectionString
		{
			get { return connectionString; }
			set { connectionString = value; }
		}

		public override string DataSource
		{
			get
			{
				foreach (string part in (connectionString ?? "").Split(';'))
				{
					int eq = part.IndexOf('=');
					if (eq > 0 && part.Substring(0, eq).Trim().Equals("Data Source", StringComparison.OrdinalIgnoreCase))
						return part.Substring(eq + 1).Trim();
				}
				return "";
			}
		}

		public override string Database { get { return DataSource; } }

		public override string ServerVersion { get { return "SQLite " + SqliteConnection.SQLiteVersion; } }

		public override ConnectionState State
		{
			get { return Inner == null ? ConnectionState.Closed : ConnectionState.Open; }
		}

		public override void Open()
		{
			if (Inner != null) throw new InvalidOperationException("The connection is already open.");
			SqliteConnection conn = new SqliteConnection("Data Source=" + DataSource + ";Journal Mode=WAL;Default Timeout=30");
			conn.Open();
			using (SqliteCommand pragma = new SqliteCommand("PRAGMA busy_timeout=30000", conn))
				pragma.ExecuteNonQuery();
			Inner = conn;
		}

		public override void Close()
		{
			if (Inner == null) return;
			Inner.Dispose();
			Inner = null;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing) Close();
			base.Dispose(disposing);
		}

		public override void ChangeDatabase(string databaseName)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// BeginTransaction always throws NotSupportedException here, whereas OleDbConnection
		/// starts a transaction on the provider.
		/// </summary>
		protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
		{
			throw new NotSupportedException();
		}

		protected override DbCommand CreateDbCommand()
		{
			return new OleDbCommand(null, this);
		}
	}
}
