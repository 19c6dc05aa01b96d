/*
 * Base for a language definition: a debug prefix and a name.
 */
using UnityEngine;

public class Language
{
	public string debugString = "DEF_";
	public string languageName = "Default";

	public Language(string debug, string name)
	{
		debugString = debug;
		languageName = name;
	}
}
