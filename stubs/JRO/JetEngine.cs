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
		/// Writes a compacted copy of the database that the source connection string names (a copy
		/// of the destination) and, once it is complete, puts it in place of the file that the
		/// destination names; until then that file stays as it is.
		/// </summary>
		public void CompactDatabase(string SourceConnection, string Destconnection)
		{
			string source = new System.Data.OleDb.OleDbConnection(SourceConnection).DataSource;
			string dest = new System.Data.OleDb.OleDbConnection(Destconnection).DataSource;
			// rows still in the write-ahead log of the old file belong to the copy too
			if (File.Exists(dest + "-wal")) File.Copy(dest + "-wal", source + "-wal", true);
			// let connections that were never closed let go of the old file and its log
			GC.Collect();
			GC.WaitForPendingFinalizers();
			File.Delete(dest + ".tmp");
			using (SqliteConnection conn = new SqliteConnection("Data Source=" + source))
			{
				conn.Open();
				using (SqliteCommand cmd = new SqliteCommand("VACUUM INTO ?", conn))
				{
					cmd.Parameters.Add(new SqliteParameter { Value = dest + ".tmp" });
					cmd.ExecuteNonQuery();
				}
			}
			File.Delete(dest + "-wal");
			File.Delete(dest + "-shm");
			File.Replace(dest + ".tmp", dest, null);
		}
	}
}
