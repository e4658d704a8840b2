/*
 * Returns fixed locale values for country, currency, language and IANA time zone, with no query to
 * the device or platform.
 */
using UnityEngine;
using System.Security.Cryptography;


namespace DrameDor
{
	public class DrameDorBinding
	{
		public static string GetCountryCode()
		{
			return "US";
			
		}

		public static string GetCurrencyCode()
		{
			return "USD";
		}

		public static string GetLanguage()
		{
			return "en";
		}

		public static string GetTimeZone()
		{
			return "America/Los_Angeles";
		}

	}
}
