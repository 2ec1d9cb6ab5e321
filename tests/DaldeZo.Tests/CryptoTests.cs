using System.IO;
using System.Security.Cryptography;
using DaldeZo.Strings;
using Melrilin.Strings;
using Xunit;

namespace DaldeZo.Tests
{
	public class CryptoTests
	{
		[Fact]
		public void ConfigEncryptThenDecryptGivesTheTextBack()
		{
			string keyFile = Path.GetTempFileName();
			File.WriteAllText(keyFile, new RSACryptoServiceProvider(1024).ToXmlString(true));
			string secret = DaldeZo.Config.EncryptString("连接字符串", "8bytekey", keyFile);
			Assert.NotEqual("连接字符串", secret);
			Assert.Equal("连接字符串", DaldeZo.Config.DecryptString(secret, keyFile, "8bytekey"));
			File.Delete(keyFile);
		}

		[Fact]
		public void SymmCryptoEncryptingThenDecryptingGivesTheTextBack()
		{
			SymmCrypto crypto = new SymmCrypto(SymmCrypto.SymmProvEnum.Rijndael);
			string secret = crypto.Encrypting("news 2026", "a key");
			Assert.NotEqual("news 2026", secret);
			Assert.Equal("news 2026", crypto.Decrypting(secret, "a key"));
		}

		[Fact]
		public void FormatterHelperSerializeThenDeserializeGivesTheObjectBack()
		{
			byte[] buffer = FormatterHelper.Serialize(new[] { "a", "新闻" });
			Assert.Equal(new[] { "a", "新闻" }, (string[])FormatterHelper.Deserialize(buffer));
		}
	}
}
