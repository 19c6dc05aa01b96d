/*
 * Exposes ReviewApp.CheckShouldPromptStatic as an instance method that scene objects can call.
 */
using UnityEngine;





public class PromptReview : MonoBehaviour {
	
	public void TriggerPromptReview()
	{
		ReviewApp.CheckShouldPromptStatic();
	}
}
