// Stand-in for the GameAnalytics plug-in (GA, GA_Queue, GA_Submit, GA_ServerFieldTypes), as GA_User.cs calls it: events are kept and printed, not sent.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class GA
{
	public static void LogWarning(string message)
	{
		Player.Print(message);
	}
}

public static class GA_Submit
{
	public enum CategoryType { GA_User }
}

public static class GA_ServerFieldTypes
{
	public enum FieldType { Gender, Birth_year, Friend_Count, Ios_id, Android_id, Platform, Device, Os, OsVersion, Sdk, InstallPublisher, InstallSite, InstallCampaign, InstallAdgroup, InstallAd, InstallKeyword }

	// Server name of each field: the enum name in lower case.
	public static readonly Dictionary<FieldType, string> Fields = System.Enum.GetValues(typeof(FieldType)).Cast<FieldType>().ToDictionary(f => f, f => f.ToString().ToLowerInvariant());
}

public static class GA_Queue
{
	public class Item
	{
		public Hashtable Parameters;
		public GA_Submit.CategoryType Type;
	}

	// Every event added, in order (tests read it).
	public static readonly List<Item> Items = new List<Item>();

	public static void AddItem(Hashtable parameters, GA_Submit.CategoryType type, bool stack)
	{
		Items.Add(new Item { Parameters = parameters, Type = type });
		Player.Print("GameAnalytics: " + type + " {" + string.Join(", ", parameters.Cast<DictionaryEntry>().Select(e => e.Key + "=" + e.Value).OrderBy(s => s, System.StringComparer.Ordinal)) + "}");
	}
}
