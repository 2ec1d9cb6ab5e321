namespace DaldeZo.FSO
{
	using System.IO;

	///<summary>
	///文件操作
	///</summary>
	public class FObject
	{
		///<summary>
		///读取文本文件
		///</summary>
		public static string ReadFile(string path)
		{
			return File.ReadAllText(path);
		}
	}
}
