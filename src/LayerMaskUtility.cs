using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Layer masks as sets of layer indices.
/// </summary>
public static class LayerMaskUtility
{
	public static bool Contains(LayerMask mask, int layer)
	{
		return (mask.value & (1 << layer)) != 0;
	}
	
	/// <summary>
	/// The indices of the layers in the mask, lowest first. For example, a mask of 0x300 gives 8 and 9.
	/// </summary>
	public static int[] MaskToIndcies(LayerMask mask)
	{
		List<int> indices = new List<int>(32);
		for (int i = 0; i < 32; i++)
		{
			if (Contains(mask, i))
			{
				indices.Add(i);
			}
		}
		return indices.ToArray();
	}
}
