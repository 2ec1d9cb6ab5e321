/*
 * Runs SQL text on a new connection for each call, which CreateCommand builds from
 * DataProvider.ConnectionString. ExecuteNonQuery and ExecuteScalar open and close their own
 * connection. ExecuteReader leaves the connection open until its reader is closed. The DataSet
 * methods leave opening to OleDbDataAdapter.Fill, which opens a closed connection and closes it
 * again afterwards.
 */
namespace DaldeZo.Data
{
	using System.Data;
	using System.Data.OleDb;

	///<summary>
	///OleDb数据访问类
	///</summary>
	public static class OleDbHelper
	{
		///<summary>
		///创建命令，连接未打开
		///</summary>
		public static OleDbCommand CreateCommand(string commandText)
		{
			return new OleDbCommand(commandText, new OleDbConnection(DataProvider.ConnectionString));
		}

		///<summary>
		///执行SQL语句，返回受影响的行数
		///</summary>
		public static int ExecuteNonQuery(string commandText)
		{
			// Disposing a command does not close its connection, so the second using closes it,
			// even when the statement throws.
			using (OleDbCommand command = CreateCommand(commandText))
			using (command.Connection)
			{
				command.Connection.Open();
				return command.ExecuteNonQuery();
			}
		}

		///<summary>
		///执行查询，关闭DataReader时关闭连接
		///</summary>
		public static OleDbDataReader ExecuteReader(string commandText)
		{
			// The connection is still open on return and is tied to the reader by CloseConnection,
			// so the caller must close the reader to release it.
			OleDbCommand command = CreateCommand(commandText);
			command.Connection.Open();
			return command.ExecuteReader(CommandBehavior.CloseConnection);
		}

		///<summary>
		///执行查询，返回第一行第一列
		///</summary>
		public static object ExecuteScalar(string commandText)
		{
			using (OleDbCommand command = CreateCommand(commandText))
			using (command.Connection)
			{
				command.Connection.Open();
				return command.ExecuteScalar();
			}
		}

		///<summary>
		///执行查询，返回DataSet
		///</summary>
		public static DataSet ExecuteDataset(string commandText)
		{
			DataSet ds = new DataSet();
			// Rows go into a table named "Table", the name Fill(DataSet) also gives its first
			// table.
			FillDataset(commandText, ds, "Table");
			return ds;
		}

		public static DataSet ExecuteDataset(OleDbCommand command)
		{
			DataSet ds = new DataSet();
			new OleDbDataAdapter(command).Fill(ds);
			return ds;
		}

		///<summary>
		///填充DataSet的表，表已存在时追加行
		///</summary>
		public static void FillDataset(string commandText, DataSet dataSet, string tableName)
		{
			using (OleDbCommand command = CreateCommand(commandText))
			{
				FillDataset(command, dataSet, tableName);
			}
		}

		/// <summary>
		/// Only tableNames[0] is used, and an empty array throws IndexOutOfRangeException.
		/// </summary>
		public static void FillDataset(string commandText, DataSet dataSet, string[] tableNames)
		{
			FillDataset(commandText, dataSet, tableNames[0]);
		}

		public static void FillDataset(OleDbCommand command, DataSet dataSet, string tableName)
		{
			new OleDbDataAdapter(command).Fill(dataSet, tableName);
		}

		public static void FillDataset(OleDbCommand command, DataSet dataSet, string[] tableNames)
		{
			FillDataset(command, dataSet, tableNames[0]);
		}
	}
}
