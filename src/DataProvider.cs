/*
 * Builds the Jet OLE DB connection string on first use and keeps it in a static field for every
 * later call.
 */
namespace DaldeZo
{
	///<summary>
	///数据源配置类
	///</summary>
	public static class DataProvider
	{
		///<summary>
		///连接字符串
		///</summary>
		private static string StrConn;

		///<summary>
		///获取连接字符串
		///</summary>
		private static void GetConnectionString()
		{
			if (StrConn == null || StrConn.Length == 0)
			{
				// The setting is appended to the physical application path through its ToString
				// text. For example, "C:\site\" plus "data\db.mdb".
				StrConn = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + ApplicationInfo.PhysicalApplicationPath + System.Configuration.ConfigurationManager.ConnectionStrings["ConnectionString"];
			}
		}

		///<summary>
		///获取连接字符串属性
		///</summary>
		public static string ConnectionString
		{
			get
			{
				DataProvider.GetConnectionString();
				return StrConn;
			}
		}
	}
}
