/*
 * Static string table for localisation. ChangeLanguage reflects over a language type's public
 * static fields (constants included): names starting with PLURAL_ become plural form lists, names
 * starting with SPECIAL_ become key/value lookups, and everything else is stored as plain strings.
 * Lookups return the stored text, or the key itself, and then expand bracketed IDs inside it up to
 * a fixed recursion depth. The insert helpers replace [INSERT] tags with values. The static
 * constructor loads the default language, so the maps are filled before first use.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

public class LocalisationManager
{
	public const string defaultInsertTag = "[INSERT]";
	public const string IDPrefix = "ID_";
	public const string specialPrefix = "SPECIAL_";
	public const string specialKeyDefault = "DEFAULT";
	public const string pluralPrefix = "PLURAL_";

	public const char openIDTag = '[';
	public const char closeIDTag = ']';

	public static bool debugStrings = false;

	private static Dictionary<string, string> stringMap = new Dictionary<string, string>();
	private static Dictionary<string, string[]> pluralsMap = new Dictionary<string, string[]>();
	private static Dictionary<string, Dictionary<string, string>> specialMap = new Dictionary<string, Dictionary<string, string>>();
	private static LanguageDefault defaultLanguage = new LanguageDefault();
	private static Language currentLanguage = null;
	private static string[] defaultInsertTagArray = new string[] { defaultInsertTag };
	/// <summary>
	/// Three levels of nested [..ID_..] references are expanded; deeper ones are left as raw text.
	/// </summary>
	private static int maxRecursiveDepth = 3;
	private static char[] splitCharacters = new char[] { openIDTag, closeIDTag };
	private static char[] pluralDivider = new char[] { '|' };


	public Language CurrentLanguage {
		get {
			return currentLanguage;
		}
	}

	public static System.Action onLanguageChanged;

	static LocalisationManager()
	{
		currentLanguage = defaultLanguage;
		ChangeLanguage(defaultLanguage);
	}

	public static FieldInfo[] GetStringFields(Language languageDefinition)
	{
		return languageDefinition.GetType().GetFields(BindingFlags.Static | BindingFlags.Public);
	}

	public static void ChangeLanguage(Language languageDefinition)
	{
		// The maps are not cleared, so keys missing from the new language keep their previous
		// values.
		currentLanguage = languageDefinition;

		FieldInfo[] fields = GetStringFields(languageDefinition);

		foreach(FieldInfo info in fields)
		{
			string name = info.Name;
			string value = info.GetValue(languageDefinition).ToString();
			if (name.StartsWith(pluralPrefix))
			{
				// For example, PLURAL_MISSION splits into three forms, used for counts 0, 1 and 2
				// or more.
				string[] plurals = value.Split(pluralDivider);
				pluralsMap[name] = plurals;
				continue;
			}
			else if (name.StartsWith(specialPrefix))
			{
				string[] specialValues = value.Split(pluralDivider);
				Dictionary<string, string> subDictionary = new Dictionary<string, string>();
				specialMap[name] = subDictionary;
				// Splits the value into alternating key and value entries; an unpaired final entry
				// is ignored, and a repeated key makes Add throw.
				for(int i = 0; i < specialValues.Length - 1; i += 2)
				{
					subDictionary.Add(specialValues[i], specialValues[i + 1]);
				}
				continue;
			}
			if (debugStrings) {
				// Debug text looks like prefix + name + "_" + value, for example "DEF_NAME_text";
				// plural and special entries skip this.
				value = languageDefinition.debugString + name + "_" + value;				
			}
			stringMap[name] = value;
		}

		//go through all stored plurals setting the localised values
		foreach(KeyValuePair<string, string[]> pair in pluralsMap)
		{
			for(int i = 0; i < pair.Value.Length; i++){
				// Plural forms are localised in place, so IDs inside them are expanded once per
				// language change.
				pair.Value[i] = GetLocalisedString( pair.Value[i] );
			}
		}
		


		if (onLanguageChanged != null)
		{
			onLanguageChanged();
		}
	}
	
	public static void ChangeString (string key, string newValue)
	{
		stringMap[key] = newValue;	
	}

	public static string Process(string processString, int depthLeft)
	{
		// Depth 0 or text without '[' returns unchanged, which ends the recursion.
		if (depthLeft == 0 || processString.IndexOf(openIDTag) < 0)
		{
			return processString;
		}

		string[] split = processString.Split(splitCharacters, System.StringSplitOptions.RemoveEmptyEntries);

		for(int i = 0; i < split.Length; i++)
		{
			// Any bracket-split piece containing "ID_" is looked up, and every "[piece]"
			// occurrence is replaced. For example, "Go [ID_X]" with ID_X mapped to "home" gives
			// "Go home".
			if (split[i].Contains(IDPrefix))
			{
				string insertString = GetLocalisedString( depthLeft - 1, split[i] );
				processString = processString.Replace(openIDTag + split[i] + closeIDTag, insertString);
			}
		}
		return processString;
	}

	public static string GetLocalisedString(string key)
	{
		// Null or empty gives empty here; the depth overload has no such guard.
		if(string.IsNullOrEmpty(key)) {
			return string.Empty;
		}

		return GetLocalisedString(maxRecursiveDepth, key);
	}

	public static string GetLocalisedString(int maxDepth, string key)
	{
		string value = key;
		// An unknown key is returned as-is, still run through Process.
		if (stringMap.ContainsKey(key))
		{
			value = stringMap[key];
		}
		value = Process(value, maxDepth); 
		return value;
	}

	public static string GetLocalisedString(string mainStringId, params string[] toInsert)
	{
		return InsertValueString( GetLocalisedString(mainStringId), toInsert );
	}

	public static string InsertValueString(string mainString, params string[] toInsert)
	{
		if (toInsert.Length == 1)
		{
			// A single value replaces every occurrence of the tag.
			return mainString.Replace(defaultInsertTag, toInsert[0]);
		}
		
		return InsertValueString(mainString, defaultInsertTagArray, toInsert);
	}

	public static string InsertValueStringCustomTag(string mainString, string splitInsertTag, params string[] toInsert)
	{
		if (toInsert.Length == 1)
		{
			return mainString.Replace(splitInsertTag, toInsert[0]);
		}

		return InsertValueString(mainString, new string[] {splitInsertTag}, toInsert);
	}

	public static string InsertValueString(string mainString, string[] splitInsertTag, params string[] toInsert)
	{
		if (toInsert.Length > 1)
		{
			string[] splitString = mainString.Split(splitInsertTag, System.StringSplitOptions.None);
			StringBuilder builder = new StringBuilder(string.Empty);

			// The i-th gap gets the i-th value, and extra gaps reuse the last value. For example,
			// "[INSERT] of [INSERT]" with {"3","5"} gives "3 of 5".
			for (int i = 0; i < splitString.Length - 1; i++)
			{
				builder.Append(splitString[i]);
				builder.Append(toInsert[Mathf.Min(i, toInsert.Length - 1)]);
			}
			builder.Append(splitString[splitString.Length - 1]);
			return builder.ToString();
		}
		
		// With zero or one value, the default tag is simply removed.
		return mainString.Replace(defaultInsertTag, string.Empty);
	}

	public static string GetPluralString(float value, string pluralID, bool includeValue = true, string format = "")
	{
		if (!pluralsMap.ContainsKey(pluralID)){
			// Unknown plural ID: the formatted number is concatenated with the ID's localised
			// text.
			return value.ToString(format) + GetLocalisedString( pluralID );
		}

		string[] pluralStrings = pluralsMap[pluralID];
		// Rounds up, takes the absolute value and clamps to the last form. For example, 1 picks
		// index 1, 0.5 also picks index 1, and 7 picks index 2 for a three-form list.
		int index = Mathf.Min(Mathf.Abs(Mathf.CeilToInt(value)), pluralStrings.Length - 1);
	
		if (pluralStrings.Length == 0)
		{
			return pluralID;
		}

		if (includeValue) {
			return InsertValueString( pluralStrings[index], new string[] { value.ToString(format) } );
		}
		return InsertValueString( pluralStrings[index], new string[] { string.Empty } );
	}

	public static string GetSpecialString( string key, string value )
	{
		if (!specialMap.ContainsKey(key))
		{
			return key;
		}
		Dictionary<string, string> specialdict = specialMap[key];
		string check = value;

		// Tries ever shorter suffixes of value; for example, "112" checks "112", then "12", then
		// "2".
		while( check.Length > 0){
			if (specialdict.ContainsKey(check)){
				return specialdict[check];
			}
			check = check.Substring(1);
		}
		
		// No suffix matched, so the DEFAULT entry is used if there is one; otherwise the value
		// itself is returned.
		if (check.Length == 0 && specialdict.ContainsKey(specialKeyDefault))
		{
			return specialdict[specialKeyDefault];
		}

		return value;
	}

	public static string GetPlaceString(int value)
	{
		string key = "SPECIAL_PLACE";
		string valueString = value.ToString();
		// Picks the special text for the number, then puts the number into its [INSERT] tag.
		return InsertValueString( GetSpecialString(key, valueString), new string[] { valueString } );
	}
}
