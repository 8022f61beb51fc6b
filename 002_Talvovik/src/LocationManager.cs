using System;
using UnityEngine;
using System.Collections.Generic;

using Talvovik;
using Talvovik.Log;

/// <summary>
/// Configuration for available langs
/// </summary>
public class LocationManager
{
	public LocationManager ()
	{}
	//provisional.
	private static string defaultLang = "EN";
	private static Dictionary<string,string> availableLangs = localizationConfig();

	private static Dictionary<string,string> localizationConfig()
	{
		Dictionary<string,string> langs = new Dictionary<string, string>();
		langs.Add(SystemLanguage.Spanish.ToString(), "ES");
		langs.Add(SystemLanguage.English.ToString(), "EN");
		langs.Add(SystemLanguage.Catalan.ToString(), "CA");
		return langs;
	}
	/// <summary>
	/// Gets the lang codifyed in the Application.SystemLanguage type,
	/// if the type is not in the list it returns EN as English.
	/// </summary>
	public static string GetLang()
	{
		string thisLang = Application.systemLanguage.ToString(); //Esto es un Enum
		string result = "";
		try{
			// An unknown language throws KeyNotFoundException in the indexer, so the catch is what
			// supplies the default.
			if(availableLangs[thisLang] != null) {
				result = availableLangs[thisLang];
			}else {
				result = defaultLang;
			}
		}
		catch 
		{
			result = defaultLang;
		}
		return result;
	}


}
