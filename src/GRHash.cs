/*
 * Returns the MD5 digest of a string's UTF-8 bytes as 32 lowercase hex characters, padding each
 * byte to two digits.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.Text;

public class GRHash
{
	public static string GetHash(string strToEncrypt)
	{
		UTF8Encoding enc = new UTF8Encoding();
		byte[] buffer = enc.GetBytes(strToEncrypt);
		MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
		byte[] hash = md5.ComputeHash(buffer);
		
		string returnStr = string.Empty;
		for(int i = 0; i < hash.Length; i++) {
			returnStr += System.Convert.ToString(hash[i], 16).PadLeft(2, '0');
		}
		return returnStr.PadLeft(32, '0');
		
	}
}
