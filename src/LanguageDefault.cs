/*
 * Fallback language with prefix "DEF_"; its public constants become localised strings.
 */
using UnityEngine;

public class LanguageDefault : Language
{
	public const string PLURAL_MISSION = "[INSERT] missions|[INSERT] mission|[INSERT] missions";

	public LanguageDefault() : base("DEF_", "Default")
	{

	}
}
