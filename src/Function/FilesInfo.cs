/*
 * Lists the files directly inside a directory into FilesTable and returns their total size in
 * bytes; RowsCount gives the row count after a call.
 */
using System;
using System.Data;
using System.IO;

namespace DaldeZo.Function
{
	public class FilesInfo
	{
		public DataTable FilesTable;
		private int RowsSum;

		public long FilesDataBind(string dirPath)
		{
			FilesTable=new DataTable();
			FilesTable.Columns.Add("FileName",typeof(string));
			FilesTable.Columns.Add("FileLength",typeof(string));
			FilesTable.Columns.Add("AddDate",typeof(DateTime));
			FilesTable.Columns.Add("LastTime",typeof(DateTime));
			
			if(!Directory.Exists(dirPath))
			{
				// A missing directory returns 0 with an empty table and leaves RowsSum as it was.
				return 0;
			}
			return GetDirectory(dirPath);
		}

		private long GetDirectory(string dirPath)
		{
			long fileLength=0;

			DirectoryInfo dirInfo = new DirectoryInfo(dirPath);
			FileInfo[] fileInfo = dirInfo.GetFiles();
			foreach(FileInfo file in fileInfo)
			{
				DataRow dr=FilesTable.NewRow();
				dr["FileName"]=file.Name;
				// Size in KB rounded to three places, stored as text, e.g. 1536 bytes gives 1.5.
				dr["FileLength"]=System.Convert.ToString(Math.Round(file.Length/1024f,3));
				dr["AddDate"]=file.CreationTime;
				dr["LastTime"]=file.LastAccessTime;
				FilesTable.Rows.Add(dr);
				fileLength+=file.Length;
			}
			RowsSum=FilesTable.Rows.Count;		
			return fileLength;
		}
		public int RowsCount
		{
			get{return RowsSum;}
		}
	}
}
