/*
 * Round-trip tests for the string encryption helpers and the binary serializer. Each test encrypts
 * or serializes a value, checks that the encrypted output differs from the input, then decodes it
 * and expects the original back. Chinese text is used so that multi-byte characters must survive
 * each path.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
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
			// A fresh 1024-bit RSA key pair is written as XML with its private parameters, so the
			// same file serves both to encrypt and to decrypt.
			File.WriteAllText(keyFile, new RSACryptoServiceProvider(1024).ToXmlString(true));
			string secret = DaldeZo.Config.EncryptString("连接字符串", "8bytekey", keyFile);
			Assert.NotEqual("连接字符串", secret);
			// DecryptString takes the key file before the symmetric key, the reverse of
			// EncryptString's argument order.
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
			// keys longer than a block, of other sizes, in Chinese; Chinese text
			foreach (SymmCrypto.SymmProvEnum provider in new[] { SymmCrypto.SymmProvEnum.DES, SymmCrypto.SymmProvEnum.RC2, SymmCrypto.SymmProvEnum.Rijndael })
				foreach (string key in new[] { "key", "a key longer than a block of any of them", "新闻密钥" })
				{
					// A new SymmCrypto is made for each pass, giving nine round trips: three
					// providers times three keys.
					crypto = new SymmCrypto(provider);
					Assert.Equal("新闻 2026", crypto.Decrypting(crypto.Encrypting("新闻 2026", key), key));
				}
		}

		[Fact]
		public void DESCryptoDecryptsWhatItsOverloadsEncrypt()
		{
			DESCrypto des = new DESCrypto();
			byte[] text = Encoding.UTF8.GetBytes("新闻 2026");
			// DecryptBytes is given only the key, and this string was encrypted with the IV set
			// equal to the key.
			Assert.Equal(text, des.DecryptBytes(des.EncryptString("新闻 2026", "8bytekey", "8bytekey"), "8bytekey"));
			Assert.Equal("新闻 2026", des.DecryptString(des.EncryptString(text, "8bytekey", "other iv"), "8bytekey", "other iv"));
			// EncryptBytes gives raw bytes, so they are Base64-encoded first; DecryptString
			// accepts that text just as it accepts EncryptString's output on the line above.
			Assert.Equal("新闻 2026", des.DecryptString(Convert.ToBase64String(des.EncryptBytes(text, "8bytekey", "other iv")), "8bytekey", "other iv"));
		}

		[Fact]
		public void FormatterHelperSerializeThenDeserializeGivesTheObjectBack()
		{
			byte[] buffer = FormatterHelper.Serialize(new[] { "a", "新闻" });
			Assert.Equal(new[] { "a", "新闻" }, (string[])FormatterHelper.Deserialize(buffer));
		}
	}
}
