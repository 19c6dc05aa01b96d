/*
 * Holds two compile-time string constants: a version string and a store URI.
 */
using UnityEngine;

public class MetroConstants
{
	public const string windows8_1Version = "1.1.0.3";
	public const string StoreLinkWindows8_1 = "ms-windows-store:REVIEW?PFN=PACKAGE_FAMILY_NAME_PLACEHOLDER";
}
