/*
 * Turns an object into a byte array with BinaryFormatter and back, so Serialize output is what
 * Deserialize reads.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Melrilin.Strings
{
	/// <summary>
	/// FormatterHelper 的序列化操作工具
	/// </summary>
	public class FormatterHelper
	{
		/// <summary>
		/// 反序列化
		/// </summary>
		/// <param name="buffer"></param>
		/// <returns></returns>
		public static object Deserialize( byte[] buffer)
		{
			BinaryFormatter formatter = new BinaryFormatter();
			
			// Read-only stream over the whole array. A null buffer fails here on buffer.Length.
			MemoryStream ms = new MemoryStream(buffer, 0, buffer.Length, false);

			object result = formatter.Deserialize(ms);

			ms.Close();

			return result;
		}

		/// <summary>
		/// 序列化
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public static byte[] Serialize(object obj)
		{
			BinaryFormatter b = new BinaryFormatter();

			MemoryStream ms = new MemoryStream(10240);

			b.Serialize(ms,obj);
			// Rewinds so the read starts at the first serialized byte. The array is sized to the
			// stream length, not to the 10240 capacity.
			ms.Seek(0, SeekOrigin.Begin);
			
			byte[] buffer = new byte[ms.Length];

			ms.Read(buffer, 0, buffer.Length);

			ms.Close();

			return buffer;
		}
	}
}
