/*
 * Hashes a string's UTF-8 bytes with MD5 and returns the 16-byte digest as 32 lowercase hex
 * characters.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.Text;
using System;


[NotRenamed]
[NotConverted]
public static class MD5Wrapper
{
    [NotRenamed]
    public static string Md5Sum( string strToEncrypt )
    {
        UTF8Encoding ue = new UTF8Encoding();
        byte[] bytes = ue.GetBytes( strToEncrypt );

        // hash bytes
        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        byte[] hashBytes = md5.ComputeHash( bytes );

        // Convert the hash bytes to a string (base 16)
        string hashString = string.Empty;

        for( int i = 0; i < hashBytes.Length; i++ )
        {
            // Each byte becomes two hex digits: 10 converts to "a" and is padded to "0a". The
            // result therefore always has 32 characters, and the final PadLeft changes nothing.
            hashString += Convert.ToString( hashBytes[i], 16 ).PadLeft( 2, '0' );
        }

        return hashString.PadLeft( 32, '0' );
    }
} 
