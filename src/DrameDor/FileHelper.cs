/*
 * Stores one string per logical name in a file under the app's persistent data folder, falling
 * back to the temporary cache folder when that path is empty. The file name on disk is the MD5 hex
 * digest of the logical name, so any name maps to a 32-character name with no path separators.
 * Save replaces the whole file and Load returns null when it does not exist.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using UnityEngine;

using DrameDor;

namespace DrameDor
{
public class EncryptDecrypt
{
}

public class FileHelper
{

    private string fileName = null;
    private string hashedFileName = null;
    private string filePath = null;

    public FileHelper(string fileName)
    {
        this.fileName = fileName;
        // The path is fixed here, so every Save, Load and Delete on this instance hits the same
        // file.
        hashedFileName = HashUtil.GetHash(fileName);
        filePath = GetFilePath() + "/" + hashedFileName;
    }

    private string GetFilePath() {
        string path = Application.persistentDataPath;

        if (string.IsNullOrEmpty(path)) {
            path = Application.temporaryCachePath;
        }
        return path;
    }

    public void Save(string data, string password) {
        // FileMode.Create truncates an existing file, so each Save replaces the previous contents
        // rather than appending.
        using (FileStream fs = new FileStream(filePath, FileMode.Create))
        {

            using (StreamWriter sw = new StreamWriter(fs))
            {
                sw.Write(data);
                sw.Flush();
            }
        }
    }

    /// <summary>
    /// Returns null when no file exists yet, and an empty string for an empty file.
    /// </summary>
    public string Load(string password) {
        string returnStr = null;

        if (File.Exists(filePath))
        {
            using (FileStream fs = new FileStream(filePath, FileMode.Open))
            {
                using (StreamReader sr = new StreamReader(fs))
                {
                    returnStr = sr.ReadToEnd();
                }

            }
        }

        return returnStr;
    }

    public void Delete() {

        File.Delete(filePath);
    }


}

public static class HashUtil {

    /// <summary>
    /// Hex-encodes each digest byte as two lowercase digits, e.g. byte 0x0A gives "0a"; 16 bytes
    /// yield 32 characters.
    /// </summary>
    public static string GetHash(string str) {
        UTF8Encoding encoder = new UTF8Encoding();
        byte[] bytes = encoder.GetBytes(str);
        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        byte[] hashedBytes = md5.ComputeHash(bytes);

        string hash = string.Empty;
        for (int i = 0; i < hashedBytes.Length; i++) {
            hash += Convert.ToString(hashedBytes[i], 16).PadLeft(2, '0');
        }
        return hash.PadLeft(32, '0');

    }

}
}
