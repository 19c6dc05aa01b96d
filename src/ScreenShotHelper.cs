/*
 * Holds inspector-set data only: base resolutions as width and height pairs, superSizes and
 * qualitySettings arrays, UI cameras and a DeltaRealtime reference.
 */
using System;
using UnityEngine;

#pragma warning disable 618
#pragma warning disable 168
#pragma warning disable 219


public class ScreenShotHelper : MonoBehaviour
{
	[Serializable]
	public class Resolutions
	{
		public int	width;
		public int	height;
		public Resolutions(int _width, int _height)
		{
			width 	= _width;
			height	= _height;
		}
	}

	public Resolutions[]	baseCaputerResolutions;
	public int[]			superSizes;
	public int[]			qualitySettings;
	public Camera[]			uiCameras;
	public DeltaRealtime	realTimeUpdater;
}
