/*
 * Serves UI text from a GRLocalizationPack asset, using each GRLang.langID value as the index into
 * the pack's string array. The first GetString call records the system language and loads the pack
 * from Resources; the pack loaded is always "Lang_EN". The replace overloads substitute
 * placeholders in the fetched text, and the array overload applies the pairs in order.
 * CurrentLanguageShorthand reports the language recorded at that first call.
 */
using UnityEngine;

public class GRLang
{
	public enum langID { 
						GAME_NAME, 
					};
}

public class GRLanguage
{
	static SystemLanguage lang;

	static GRLocalizationPack localPack = null;

	static void SetSystemLanguage () 
	{
		lang = Application.systemLanguage;
		LoadLocalizationPack(lang);		
	}
	
	static void LoadLocalizationPack(SystemLanguage loadLang)
	{
		// The loadLang argument does not affect which pack is loaded.
		localPack = LoadPack("Lang_EN");
	}	
	
	static GRLocalizationPack LoadPack(string name)
	{
		GRLocalizationPack newPack = Resources.Load(name, typeof(GRLocalizationPack)) as GRLocalizationPack;
		return newPack;
	}
	
	public static string GetString (GRLang.langID grLang)
	{
		if(localPack == null)
		{
			SetSystemLanguage();
		}
		
		return localPack.localStrings[(int)grLang];
	}
	
	public static string GetString (GRLang.langID grLang, string replaceId, string replaceStr)
	{
		string result = GetString(grLang);
		string strReturn = result.Replace(replaceId, replaceStr);
		return strReturn;
	}
	
	public static string GetString (GRLang.langID grLang, string[] replaceId, string[] replaceStr)
	{
		string result = GetString(grLang);
		string strReturn = result;
		// Loops over replaceId, so replaceStr must have at least as many entries.
		for(int i = 0; i < replaceId.Length; i++)
		{
			strReturn = strReturn.Replace(replaceId[i], replaceStr[i]);
		}
		return strReturn;
	}
	
	public static string CurrentLanguageShorthand()
	{
		switch(lang)
		{
		case SystemLanguage.French:
			return "fr";
		case SystemLanguage.German:
			return "de";
		case SystemLanguage.Spanish:
			return "es";
		case SystemLanguage.Italian:
			return "it";
		default:
			return "en";
		}
	}
}
