/*
 * Encrypts and decrypts strings with a symmetric algorithm chosen by enum or passed in, producing
 * and accepting Base64 text. Each call derives the key from the given key text through
 * GetLegalKey. It also uses those key bytes, cut or zero-padded to the block size, as the IV. A
 * string therefore decrypts only with the same algorithm and key text that encrypted it, and the
 * plaintext is UTF-8 in both directions.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;
//Symmetric encryption algorithm
namespace DaldeZo.Strings
{
	/// <summary>
	/// Symmetric encryption algorithm for string data with key text.
	/// </summary>
	public class SymmCrypto
	{
		public enum SymmProvEnum : int
		{
			DES,
			RC2,
			Rijndael,
		}


		//*****LOCAL MEMBERSHIP VARIABLES******
		private System.Security.Cryptography.SymmetricAlgorithm mobjCryptoService;


		//*****CONSTRUCTOS******
		//Constructs for enum method
		public SymmCrypto(SymmProvEnum NetSelected)
		{
			// Maps each enum member to a new provider instance that this object then keeps for
			// every call.
			switch (NetSelected)
			{
				case SymmProvEnum.DES:
					mobjCryptoService = new System.Security.Cryptography.DESCryptoServiceProvider();
					break;
				case SymmProvEnum.RC2:
					mobjCryptoService = new System.Security.Cryptography.RC2CryptoServiceProvider();
					break;
				case SymmProvEnum.Rijndael:
					mobjCryptoService = new System.Security.Cryptography.RijndaelManaged();
					break;
			}
		}

		//Constructs for string method
        /// <example>
        /// For example,you should declare :
        /// SymmCrypto Crypt = new SymmCrypto(new System.Security.Cryptography.TripleDESCryptoServiceProvider());
        /// </example>
		public SymmCrypto(SymmetricAlgorithm ServiceProvider)
		{
			mobjCryptoService = ServiceProvider;
		}
		//**********************************
		//Method for Decrypting
		//**********************************
		public string Decrypting(string Source, string Key)
		{
            byte[] bytIn;
			MemoryStream ms;
			byte[] bytKey;
			byte[] IV;  
			ICryptoTransform encrypto;
			CryptoStream cs;
			StreamReader sr;

			// Reverses Encrypting: Base64 to bytes, the same key and IV derivation, then reads the
			// decrypted stream as text with StreamReader's default UTF-8; text that is not Base64
			// throws a FormatException here.
			bytIn = Convert.FromBase64String(Source);
				
			ms = new MemoryStream(bytIn, 0, bytIn.Length);
			bytKey = GetLegalKey(Key);
			mobjCryptoService.Key = bytKey;
			IV = bytKey;
			// Array.Resize cuts or zero-fills: with a 32-byte Rijndael key and a 128-bit block the
			// IV is the first 16 key bytes, and an 8-byte DES key against a 64-bit block is used
			// whole.
			Array.Resize(ref IV, mobjCryptoService.BlockSize/8);
			mobjCryptoService.IV = IV;
			encrypto = mobjCryptoService.CreateDecryptor();
			cs = new CryptoStream(ms, encrypto, CryptoStreamMode.Read);
			sr = new StreamReader(cs);
			return sr.ReadToEnd();
		}



		//**********************************
		//Method for Encrypting
		//**********************************
		public string Encrypting(string Source, string Key)
		{
			byte[] bytIn = System.Text.Encoding.UTF8.GetBytes(Source);
			MemoryStream ms = new MemoryStream();
			byte[] bytKey = GetLegalKey(Key);
			// Key and IV are set on the held algorithm on every call, before the transform is
			// created, so each call uses only the key text passed to it.
			mobjCryptoService.Key = bytKey;
			byte[] IV = bytKey;
			Array.Resize(ref IV, mobjCryptoService.BlockSize/8);
			mobjCryptoService.IV = IV;
			ICryptoTransform encrypto = mobjCryptoService.CreateEncryptor();
			CryptoStream cs = new CryptoStream(ms, encrypto, CryptoStreamMode.Write);
			cs.Write(bytIn, 0, bytIn.Length);
			// FlushFinalBlock writes the last padded block; without it the end of the data would
			// be missing from the stream.
			cs.FlushFinalBlock();
			// GetBuffer returns the stream's whole internal array, which can be longer than the
			// data written, so only ms.Length bytes are encoded.
			byte[] bytOut =  ms.GetBuffer();
			
			int i = (int)ms.Length;
			
            return Convert.ToBase64String(bytOut, 0, i);
		}


		//**********************************
		//Local Function GetLegalKey() As Byte()
		//**********************************
        
		private byte[] GetLegalKey(string Key)
		{
			string sTemp;
			// Picks the smallest legal size that holds the key's UTF-8 bits, stepping from the
			// first range's MinSize by SkipSize up to MaxSize. For Rijndael (128 to 256, step 64),
			// "secret" is 48 bits, stays at 128 and is space-padded to 16 bytes; a 20-byte key
			// needs 192 bits and gets 24 bytes; a 40-byte key stops at 256 and is cut to 32 bytes.
			// A range with SkipSize 0, as for DES, stays at MinSize.
			if (mobjCryptoService.LegalKeySizes.Length > 0)
			{
				int moreSize = mobjCryptoService.LegalKeySizes[0].MinSize;

				while (Encoding.UTF8.GetByteCount(Key)*8 > moreSize && moreSize < mobjCryptoService.LegalKeySizes[0].MaxSize && mobjCryptoService.LegalKeySizes[0].SkipSize > 0)
				{
					moreSize += mobjCryptoService.LegalKeySizes[0].SkipSize;
				}
				// PadRight counts characters, not bytes, so multi-byte characters can push the
				// byte count past the size; Resize then cuts the excess.
				byte[] bytKey = Encoding.UTF8.GetBytes(Key.PadRight(moreSize/8, ' '));
				Array.Resize(ref bytKey, moreSize/8);
				return bytKey;
			}
			else
				sTemp = Key;

			// With no legal sizes reported, the key text's raw UTF-8 bytes are used unchanged.
			return Encoding.UTF8.GetBytes(sTemp.ToCharArray());
		}
	}
}
