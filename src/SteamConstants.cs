/*
 * Holds compile-time string constants for version labels and a store page link, with no behaviour.
 */
using UnityEngine;

public class SteamConstants 
{
	public const string steamVersion = "1.0.0";
	
	public const string steamGreenlightVersion = "1.0.0";
	
	public const string greenlightSteamURL = "http://steamcommunity.com/sharedfiles/filedetails/?id=92569681";
	

}
