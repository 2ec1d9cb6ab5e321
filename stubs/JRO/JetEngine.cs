// Stand-in for JRO (Jet Replication Objects, a COM library that can't be had here):
// JetEngine.CompactDatabase does its work on the site's SQLite file instead of a Jet one.
using System;
using System.IO;
using Mono.Data.Sqlite;

namespace JRO
{
	public class JetEngine
	{
		/// <summary>
		/// Writes a compacted copy of the database that the source connection string names to
		/// the file that the destination names, which must not exist.
		/// </summary>
		public void CompactDatabase(string SourceConnection, string Destconnection)
		{
			string source = new System.Data.OleDb.OleDbConnection(SourceConnection).DataSource;
			string dest = new System.Data.OleDb.OleDbConnection(Destconnection).DataSource;
			// rows still in the write-ahead log of the old file belong to the copy too
			if (File.Exists(dest + "-wal")) File.Copy(dest + "-wal", source + "-wal", true);
			using (SqliteConnection conn = new SqliteConnection("Data Source=" + source))
			{
				conn.Open();
				// and go into the copy's own file, which a caller puts back when compaction fails
				using (SqliteCommand cmd = new SqliteCommand("PRAGMA wal_checkpoint(TRUNCATE)", conn)) cmd.ExecuteNonQuery();
				// let connections that were never closed let go of the old file and its log
				GC.Collect();
				GC.WaitForPendingFinalizers();
				File.Delete(dest + "-wal");
				File.Delete(dest + "-shm");
				using (SqliteCommand cmd = new SqliteCommand("VACUUM INTO ?", conn))
				{
					cmd.Parameters.Add(new SqliteParameter { Value = dest });
					cmd.ExecuteNonQuery();
				}
			}
		}
	}
}
