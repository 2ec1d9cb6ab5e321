/*
 * DES encryption and decryption helpers that convert between UTF-8 strings, byte arrays and Base64
 * text. Key and IV are the UTF-8 bytes of the given strings; the overloads without an IV reuse the
 * key string as the IV. Each call creates its own provider and streams, so no state is shared
 * between calls. Decrypt methods take Base64 input, EncryptString returns Base64, and EncryptBytes
 * returns raw ciphertext.
 */
using System;
using System.Security.Cryptography;
using System.IO;
using System.Text;

namespace DaldeZo.Strings
{
    /// <summary>
    /// DESEncrypt 的摘要说明
    /// </summary>
    public class DESCrypto
    {
        /// <summary>
        /// 使用DES加密解密类库
        /// </summary>
        /// <param name="pToDecrypt">等待解密的字符串</param>
        /// <param name="sKey">解密密钥</param>
        /// <returns>已解密的字符串</returns>
        public byte[] DecryptBytes(string pToDecrypt, string sKey)
        {
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            byte[] inputByteArray = Convert.FromBase64String(pToDecrypt);
            // DES needs an 8-byte key and IV, so the string must encode to exactly 8 UTF-8 bytes
            // (for example 8 ASCII characters); other lengths throw when assigned.
            des.Key = Encoding.UTF8.GetBytes(sKey);
            des.IV = Encoding.UTF8.GetBytes(sKey);
            MemoryStream ms = new MemoryStream();
            // In write mode, ciphertext is written in and the plaintext collects in ms.
            CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(), CryptoStreamMode.Write);
            cs.Write(inputByteArray, 0, inputByteArray.Length);
            // FlushFinalBlock processes the last block and strips padding; a wrong key or corrupt
            // input throws here.
            cs.FlushFinalBlock();
            ms.Close();
            cs.Close();
            // MemoryStream.ToArray still works after the stream is closed.
            return ms.ToArray();
        }
        /// <summary>
        /// Same as above, but with a separate IV string.
        /// </summary>
        public byte[] DecryptBytes(string pToDecrypt, string sKey, string sIV)
        {
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            byte[] inputByteArray = Convert.FromBase64String(pToDecrypt);
            des.Key = Encoding.UTF8.GetBytes(sKey);
            des.IV = Encoding.UTF8.GetBytes(sIV);
            MemoryStream ms = new MemoryStream();
            CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(), CryptoStreamMode.Write);
            cs.Write(inputByteArray, 0, inputByteArray.Length);
            cs.FlushFinalBlock();
            ms.Close();
            cs.Close();
            return ms.ToArray();
        }
        /// <summary>
        /// 使用DES加密解密类库
        /// </summary>
        /// <param name="pToDecrypt">等待解密的字符串</param>
        /// <param name="sKey">解密密钥</param>
        /// <returns>已解密的字符串</returns>
        public string DecryptString(string pToDecrypt, string sKey)
        {
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            byte[] inputByteArray = Convert.FromBase64String(pToDecrypt);
            des.Key = Encoding.UTF8.GetBytes(sKey);
            des.IV = Encoding.UTF8.GetBytes(sKey);
            MemoryStream ms = new MemoryStream();
            CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(), CryptoStreamMode.Write);
            cs.Write(inputByteArray, 0, inputByteArray.Length);
            cs.FlushFinalBlock();
            ms.Close();
            cs.Close();
            // The decrypted bytes are read as UTF-8 text.
            return Encoding.UTF8.GetString(ms.ToArray());
        }
        public string DecryptString(string pToDecrypt, string sKey, string sIV)
        {
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            byte[] inputByteArray = Convert.FromBase64String(pToDecrypt);
            des.Key = Encoding.UTF8.GetBytes(sKey);
            des.IV = Encoding.UTF8.GetBytes(sIV);
            MemoryStream ms = new MemoryStream();
            CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(), CryptoStreamMode.Write);
            cs.Write(inputByteArray, 0, inputByteArray.Length);
            cs.FlushFinalBlock();
            ms.Close();
            cs.Close();
            return Encoding.UTF8.GetString(ms.ToArray());
        }
        public byte[] EncryptBytes(byte[] inputByteArray, string sKey, string sIV)
        {
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            des.Key = Encoding.UTF8.GetBytes(sKey);
            des.IV = Encoding.UTF8.GetBytes(sIV);
            MemoryStream ms = new MemoryStream();
            CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(), CryptoStreamMode.Write);
            cs.Write(inputByteArray, 0, inputByteArray.Length);
            cs.FlushFinalBlock();
            // FlushFinalBlock has already written the padded last block. With the provider's
            // default PKCS7 padding, output is the next multiple of 8, so 5 bytes give 8 and 8
            // bytes give 16.
            return ms.ToArray();
        }
        public byte[] EncryptBytes(string pToEncrypt, string sKey, string sIV)
        {
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            byte[] inputByteArray = Encoding.UTF8.GetBytes(pToEncrypt);
            des.Key = Encoding.UTF8.GetBytes(sKey);
            des.IV = Encoding.UTF8.GetBytes(sIV);
            MemoryStream ms = new MemoryStream();
            CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(), CryptoStreamMode.Write);
            cs.Write(inputByteArray, 0, inputByteArray.Length);
            cs.FlushFinalBlock();
            return ms.ToArray();
        }
        public string EncryptString(string pToEncrypt, string sKey, string sIV)
        {
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            byte[] inputByteArray = Encoding.UTF8.GetBytes(pToEncrypt);
            des.Key = Encoding.UTF8.GetBytes(sKey);
            des.IV = Encoding.UTF8.GetBytes(sIV);
            MemoryStream ms = new MemoryStream();
            CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(), CryptoStreamMode.Write);
            cs.Write(inputByteArray, 0, inputByteArray.Length);
            cs.FlushFinalBlock();
            // Base64 turns each 3 bytes into 4 characters, so 16 cipher bytes give 24 characters.
            return Convert.ToBase64String(ms.ToArray());
        }

        /// <summary>
        /// Same as the string overload, but encrypts bytes the caller has already prepared.
        /// </summary>
        public string EncryptString(byte[] inputByteArray, string sKey, string sIV)
        {
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            des.Key = Encoding.UTF8.GetBytes(sKey);
            des.IV = Encoding.UTF8.GetBytes(sIV);
            MemoryStream ms = new MemoryStream();
            CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(), CryptoStreamMode.Write);
            cs.Write(inputByteArray, 0, inputByteArray.Length);
            cs.FlushFinalBlock();
            return Convert.ToBase64String(ms.ToArray());
        }

    }
}
