/*
 * ScriptableObject asset whose string array is indexed by GRLang.langID values.
 */
using UnityEngine;

public class GRLocalizationPack : ScriptableObject 
{
	public string[] localStrings;
}
