/*
 * Keeps an integer in memory only in masked form: Value XORs it with a random key on both set and
 * get, e.g. value 5 with key 3 is held as 6, and 6^3 gives 5. The persistent constructor reads the
 * masked value and key from a GRDataFile or, when that is null, from PlayerPrefs. It stores them
 * under the MD5 of the pref name and of the pref name plus "key". Save writes both entries; a
 * GRDataFile still needs its own Save to reach disk.
 */
using System;
using UnityEngine;
using System.Security.Cryptography;

public class GRHiddenInt
{
	private int _n;
	private int _zK;
	private GRDataFile dataFile = null;
	private string prefString = null;
	private bool persistent = false;
	
	public GRHiddenInt(){
		// Range with int bounds excludes the upper bound, so the key lies in 0 to 99999998.
		_zK = UnityEngine.Random.Range(0, 99999999);
		_n = 0 ^ _zK;  // use xor to hide a value
		persistent = false;
	}
	
	public GRHiddenInt(int val) : this() {
		Value = val;
	}
	
	public GRHiddenInt(GRDataFile saveDataFile, string prefStr, int defaultValue = 0){
		dataFile = saveDataFile;
		prefString = prefStr;
		persistent = true;
		// A new key is drawn only when nothing is stored; otherwise the saved masked value and key
		// are used together.
		if(!GetFromStorage()){
			_zK = UnityEngine.Random.Range(0, 99999999);
			_n = defaultValue ^ _zK;  // use xor to hide a value
		}
	}
	
	public int Value {
		set {
			_n = value ^ _zK;
		}
		get {
			return _n ^ _zK;
		}
	}
	
	public void Save () {
		if(persistent) 
		{
			if(dataFile != null)
			{
				dataFile.SetInt(GRHash.GetHash(prefString), _n);
				dataFile.SetInt(GRHash.GetHash(prefString + "key"), _zK);
			}
			else
			{
			    PlayerPrefs.SetInt(GRHash.GetHash(prefString), _n);
			    PlayerPrefs.SetInt(GRHash.GetHash(prefString + "key"), _zK);
			}
		}
	}
	
	 /// <summary>
	 /// Success depends only on the masked-value entry; a missing key entry reads back as 0.
	 /// </summary>
	 private bool GetFromStorage() {
	    if(!persistent){
				return false;
			}

			if(dataFile != null)
			{
		    if (dataFile.HasKey(GRHash.GetHash(prefString))) {
		        _n = dataFile.GetInt(GRHash.GetHash(prefString));
		        _zK = dataFile.GetInt(GRHash.GetHash(prefString + "key"));
		        return true;
		    } else {
		        return false;
		    }
			}
			else
			{
		    if (PlayerPrefs.HasKey(GRHash.GetHash(prefString))) {
		        _n = PlayerPrefs.GetInt(GRHash.GetHash(prefString));
		        _zK = PlayerPrefs.GetInt(GRHash.GetHash(prefString + "key"));
		        return true;
		    } else {
		        return false;
		    }				
			}
	}

}
