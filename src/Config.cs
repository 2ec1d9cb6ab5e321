/*
 * Wraps a string in two optional layers. EncryptString applies DES with keyValue and then RSA with
 * the public part of an XML private-key file, and DecryptString removes them in reverse order, RSA
 * first and then DES. Each layer is skipped when its key argument fails
 * StringHandler.CheckValiable, and when str itself fails that check it is returned unchanged.
 */
namespace DaldeZo {
	using System;
	using System.Text;
	using System.Web;
	
	using DaldeZo.FSO;
	using DaldeZo.Strings;

	/// <summary>
	/// 安全管理
	/// </summary>
	public class Config {
		public static DateTime dtStartTime=DateTime.MinValue; 
		public static StringBuilder writeLine=new StringBuilder();
		#region	非对称RSA解密
		/// <summary>
		/// 非对称RSA解密
		/// </summary>
		/// <param name="str">密文</param>
		/// <param name="privateKeyFilePath">RSA对称密钥私钥文件地址</param>
		/// <param name="keyValue">DES密钥</param>
		public static string DecryptString(string str,string privateKeyFilePath,string keyValue) {
			String result=str;
			if(StringHandler.CheckValiable(str)) {
				if(StringHandler.CheckValiable(privateKeyFilePath)) {//解密str
					string privateKey=FObject.ReadFile(StringHandler.GetRealFile(privateKeyFilePath));
					RSACrypto rsa = new RSACrypto();
					result=rsa.RSADecrypt(privateKey,result);
				}
				if(StringHandler.CheckValiable(keyValue)) {//解密之前的字符串
					DESCrypto des = new DESCrypto();
					result=des.DecryptString(result,keyValue);
				}			
			}
			return result;
		}
		#endregion
		#region	非对称RSA加密
		/// <summary>
		/// 非对称RSA加密
		/// </summary>
		/// <param name="str">明文</param>
		/// <param name="keyValue">DES密钥</param>
		/// <param name="privateKeyFilePath">RSA对称密钥私钥文件地址</param>
		public static string EncryptString(string str,string keyValue,string privateKeyFilePath) {
			string result=str;
			if(StringHandler.CheckValiable(str)) {
				if(StringHandler.CheckValiable(keyValue)) {//加密str
					DESCrypto des = new DESCrypto();
					result=des.EncryptString(result,keyValue,keyValue);
				}
				if(StringHandler.CheckValiable(privateKeyFilePath)) {//加密被DES加密的字符串
					string privateKey=FObject.ReadFile(StringHandler.GetRealFile(privateKeyFilePath));
					// The lazy group spans from after <Modulus> to before </Exponent>, so it also
					// captures </Modulus><Exponent>. Wrapping it again gives an RSAKeyValue
					// holding only Modulus and Exponent, which is the public key. If the file has
					// no such span, mc[0] throws.
					System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex(@"<Modulus>(.*?)</Exponent>",System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled);
					System.Text.RegularExpressions.MatchCollection mc = r.Matches(privateKey);
					string strPublicKey="<RSAKeyValue><Modulus>"+mc[0].Groups[1].Value+"</Exponent></RSAKeyValue>";
					RSACrypto rsa = new RSACrypto();
					result=rsa.RSAEncrypt(strPublicKey,result);
				}
			}
			return result;
		}
		#endregion
	}
}
