// Stand-in for System.Data.OleDb.OleDbDataReader: holds the rows of a SQLite result, read
// at once, with the types Jet gave: whole numbers as Int32 (also an expression column
// without rows), Yes/No as Boolean.
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	public class OleDbDataReader : DbDataReader
	{
		private readonly DataTableReader rows;
		private OleDbConnection closeWith;

		internal OleDbDataReader(SqliteDataReader reader, OleDbConnection closeWith)
		{
			this.closeWith = closeWith;
			DataTable table = new DataTable();
			ArrayList list = new ArrayList();
			while (reader.Read())
			{
				object[] row = new object[reader.FieldCount];
				for (int i = 0; i < row.Length; i++)
					row[i] = reader.IsDBNull(i) ? DBNull.Value : reader.GetValue(i);
				list.Add(row);
			}
			for (int i = 0; i < reader.FieldCount; i++)
			{
				Type type = JetType(reader.GetDataTypeName(i), null);
				foreach (object[] row in list)
					if (type == null && row[i] != DBNull.Value) type = JetType(null, row[i]);
				string name = reader.GetName(i);
				// A repeated column name gets 1, 2 and so on appended here, so a second "ID" is
				// read back as "ID1". OleDbDataReader keeps both names as they are.
				for (int n = 1; table.Columns.Contains(name); n++) name = reader.GetName(i) + n;
				table.Columns.Add(name, type ?? typeof(int));
			}
			foreach (object[] row in list)
			{
				for (int i = 0; i < row.Length; i++)
					if (row[i] != DBNull.Value && row[i].GetType() != table.Columns[i].DataType)
						row[i] = table.Columns[i].DataType == typeof(bool) ? Convert.ToInt64(row[i]) != 0
							: Convert.ChangeType(row[i], table.Columns[i].DataType);
				table.Rows.Add(row);
			}
			rows = table.CreateDataReader();
		}

		private static Type JetType(string declared, object value)
		{
			switch ((declared ?? "").ToUpperInvariant())
			{
				case "INT": case "INTEGER": return typeof(int);
				case "BIT": return typeof(bool);
				case "DATETIME": return typeof(DateTime);
				case "TEXT": return typeof(string);
			}
			if (value is long || value is int) return typeof(int);
			return value == null ? null : value.GetType();
		}

		public override void Close()
		{
			rows.Close();
			if (closeWith != null) closeWith.Close();
			closeWith = null;
		}

		public override int Depth { get { return 0; } }
		public override int FieldCount { get { return rows.FieldCount; } }
		public override bool HasRows { get { return rows.HasRows; } }
		public override bool IsClosed { get { return rows.IsClosed; } }
		/// <summary>
		/// Always -1 here; OleDbDataReader reports the number of changed rows after an insert,
		/// update or delete.
		/// </summary>
		public override int RecordsAffected { get { return -1; } }
		public override object this[int ordinal] { get { return rows[ordinal]; } }
		public override object this[string name] { get { return rows[name]; } }
		public override bool GetBoolean(int ordinal) { return rows.GetBoolean(ordinal); }
		public override byte GetByte(int ordinal) { return rows.GetByte(ordinal); }
		public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) { return rows.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length); }
		public override char GetChar(int ordinal) { return rows.GetChar(ordinal); }
		public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) { return rows.GetChars(ordinal, dataOffset, buffer, bufferOffset, length); }
		public override string GetDataTypeName(int ordinal) { return rows.GetDataTypeName(ordinal); }
		public override DateTime GetDateTime(int ordinal) { return rows.GetDateTime(ordinal); }
		public override decimal GetDecimal(int ordinal) { return rows.GetDecimal(ordinal); }
		public override double GetDouble(int ordinal) { return rows.GetDouble(ordinal); }
		public override IEnumerator GetEnumerator() { return new DbEnumerator(this); }
		public override Type GetFieldType(int ordinal) { return rows.GetFieldType(ordinal); }
		public override float GetFloat(int ordinal) { return rows.GetFloat(ordinal); }
		public override Guid GetGuid(int ordinal) { return rows.GetGuid(ordinal); }
		public override short GetInt16(int ordinal) { return rows.GetInt16(ordinal); }
		public override int GetInt32(int ordinal) { return rows.GetInt32(ordinal); }
		public override long GetInt64(int ordinal) { return rows.GetInt64(ordinal); }
		public override string GetName(int ordinal) { return rows.GetName(ordinal); }
		public override int GetOrdinal(string name) { return rows.GetOrdinal(name); }
		public override DataTable GetSchemaTable() { return rows.GetSchemaTable(); }
		public override string GetString(int ordinal) { return rows.GetString(ordinal); }
		public override object GetValue(int ordinal) { return rows.GetValue(ordinal); }
		public override int GetValues(object[] values) { return rows.GetValues(values); }
		public override bool IsDBNull(int ordinal) { return rows.IsDBNull(ordinal); }
		/// <summary>
		/// Only the first result is held, so this is always false, where OleDbDataReader can move
		/// on to a further result.
		/// </summary>
		public override bool NextResult() { return false; }
		public override bool Read() { return rows.Read(); }
	}
}
