/*
 * Marks each input event it receives (down, up, moved, stationary and tap) as processed, without
 * acting on it in any other way.
 */
using UnityEngine;

public class UIBlockInput : MonoBehaviour
{
	public void OnInputDown( UIElementInputData inputData )
	{
		inputData.processed = true;
	}
	
	public void OnInputUp( UIElementInputData inputData )
	{
		inputData.processed = true;
	}
	
	public void OnInputMoved( UIElementInputData inputData )
	{
		inputData.processed = true;
	}
	
	public void OnInputStationary( UIElementInputData inputData )
	{
		inputData.processed = true;
	}
	
	public void OnInputTapped( UIElementInputData inputData )
	{
		inputData.processed = true;
	}
}
