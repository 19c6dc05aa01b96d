/*
 * Sends its TransitionToMenu options to components on the same GameObject.
 */
using UnityEngine;

public class ShowMenu : MonoBehaviour {
	
	public TransitionToMenuParameters options = new TransitionToMenuParameters();
	
	public void Show() {
		gameObject.SendMessage("TransitionToMenu", options);
	}
}
