/*
 * Encrypts UTF-8 text with an RSA public key given as XML and returns Base64; decryption reverses
 * this with the private key. The false argument selects PKCS#1 v1.5 padding rather than OAEP, so
 * both sides must use it.
 */
namespace DaldeZo.Strings
{
	using System;
	using System.Security.Cryptography;
	using System.Text;

	///<summary>
	///非对称RSA加密解密，密钥为XML格式
	///</summary>
	public class RSACrypto
	{
		public string RSAEncrypt(string xmlPublicKey, string m_strEncryptString)
		{
			RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
			rsa.FromXmlString(xmlPublicKey);
			return Convert.ToBase64String(rsa.Encrypt(Encoding.UTF8.GetBytes(m_strEncryptString), false));
		}

		public string RSADecrypt(string xmlPrivateKey, string m_strDecryptString)
		{
			RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
			rsa.FromXmlString(xmlPrivateKey);
			return Encoding.UTF8.GetString(rsa.Decrypt(Convert.FromBase64String(m_strDecryptString), false));
		}
	}
}
