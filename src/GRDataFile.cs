// current implementation using JSON from MiniJSON
using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using UnityEngine;
using DrameDor;

/// <summary>
/// Holds a string-keyed dictionary in memory, loaded from a JSON file under persistentDataPath;
/// setters mark it dirty and Save writes only when a change is pending.
/// </summary>
public class GRDataFile
{
	/// <summary>
	/// Prefix for the staging file, e.g. "savedata" is first written as "tmpsavedata".
	/// </summary>
	const string _tempFile = "tmp";
	string _fileName = "savedata";
	
	Dictionary<string, object> data;
	static StreamReader fileReader;
	static StreamWriter fileWriter = null;
	private bool isDirty;

	public GRDataFile(string fileName)
	{
		data = new Dictionary<string, object>();
		_fileName = fileName;
		ReadFile(fileName);
		isDirty = false;
	}
	
	/// <summary>
	/// A missing or empty file leaves the empty dictionary from the constructor in place.
	/// </summary>
	void ReadFile(string file)
	{
		string path = Application.persistentDataPath +"/"+ file;

		if (File.Exists(path)) 
		{
			fileReader = File.OpenText(path);
			string str = fileReader.ReadToEnd();
			if(str != null && str.Length > 0)
				data = DrameDor.MiniJSON2.Json.Deserialize(str) as Dictionary<string, object>;
			fileReader.Close();		
		}

	}
	
	/// <summary>
	/// Writes the whole dictionary to the staging file first, then deletes the old save and moves
	/// the staging file into its place. Any exception is logged and swallowed.
	/// </summary>
	void WriteFile(string file)
	{
		string path = Application.persistentDataPath +"/"+ file;
		string temp = Application.persistentDataPath +"/"+_tempFile+ file;

		try {
				fileWriter = File.CreateText(temp);
				string str = DrameDor.MiniJSON2.Json.Serialize(data);
				fileWriter.Write(str);
				fileWriter.Close();

				// deletes the existing save file and write over with our temp file
					FileInfo saveFile = new FileInfo(path);
					if(saveFile.Exists)
					{
						saveFile.Delete();
					}

					FileInfo tempFile = new FileInfo(temp);
					tempFile.MoveTo(path);
					// Cleared only once the save is in place, so a failed write or move is tried
					// again by the next Save.
					isDirty = false;
		}
		catch (Exception e) {
			Debug.Log("could not write file: " + e.ToString());
		}
	}
	
	public void Save()
	{
		if(isDirty)
		{
			WriteFile(_fileName);
		}
	}

	private void DeleteKey(string key)
	{
		isDirty = true;
		data.Remove(key);
	}
		
	public void DeleteAll()
	{
		isDirty = true;
		data.Clear ();
	}
	
	public bool HasKey (string key)
	{
		return data.ContainsKey(key);
	}
	
	public void SetFloat(string key, float value)
	{
		isDirty = true;
		data[key] = value;
	}
	
	/// <summary>
	/// Formats whatever numeric value is stored and reparses it with the invariant culture, so a
	/// decimal-comma locale cannot change it; a missing key gives 0.
	/// </summary>
	public float GetFloat(string key)
	{
		if(data.ContainsKey(key))
		{
			return float.Parse( Convert.ToString( data[key], CultureInfo.InvariantCulture ), CultureInfo.InvariantCulture);
		}
		
		return 0f;
	}
	
	public void SetInt(string key, int value)
	{
		isDirty = true;
		data[key] = value;
	}
	
	/// <summary>
	/// A missing key gives 0.
	/// </summary>
	public int GetInt(string key)
	{
		if(data.ContainsKey(key))
		{
			return int.Parse( data[key].ToString() );
		}
		return 0;
	}
	
	public void SetString(string key, string value)
	{
		isDirty = true;
		data[key] = value;
	}
	
	/// <summary>
	/// The stored value must already be a string, since the cast does not convert other types; a
	/// missing key gives an empty string.
	/// </summary>
	public string GetString(string key)
	{
		if(data.ContainsKey(key))
		{
			return (string) data[key];
		}
		return string.Empty;
	}
}
