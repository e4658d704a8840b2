/*
 * Holds a prefab reference and a static helper that pads numbers with a leading zero.
 */
using UnityEngine;

public class GRGameAnalytics : MonoBehaviour
{
	public GameObject ga_prefab;
	
	static GameObject ga_prefab_instance = null;
	
	void Awake()
	{
	}
	
	public static void LogGamePlayed(int theme, int level, bool complete)
	{
	}
	
	public static void LogAirStrikeUse(int theme, int level)
	{
	}
	
	public static void LogAmmoReloadUse(int theme, int level)
	{
	}
	
	public static void LogStoreEvent(string item)
	{
	}
	
	public static void FreeStoreItem(string source, string item)
	{
	}
	
	static string GetStringNumberWithLeadingZero(int num)
	{
		string ret;
		// Numbers below 10 get a leading zero, so 7 becomes "07" while 12 stays "12".
		if(num < 10)
		{
			ret = "0" + num.ToString();
		}
		else
		{
			ret = num.ToString();
		}
		return ret;
	}
}
