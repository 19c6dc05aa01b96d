/*
 * Coroutine that waits one frame, slides the panel on, then shows the given rank's name and medal
 * texture.
 */
using System.Collections;

using System.Collections.Generic;

using UnityEngine;





public class MiniGoalsComplete : MonoBehaviour {
	public Renderer medalRenderer;
	public TextMesh rankTitleText;
	public SlideOnOff slideOnOff;
	
	public IEnumerator Show(int rank)
	{
		yield return null;
		
		slideOnOff.SlideOn();
		
		rankTitleText.text = RankManager.GetRankName(rank);
		medalRenderer.material.SetTexture("_MainTex", RankManager.GetRankMedalTexture(rank));
	}
}
