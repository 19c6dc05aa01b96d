/*
 * Two-button popup driven through UIPopupMananger: GetInstance asks the manager to show a prefab,
 * Show fills the message and button labels and stores the callbacks, and each button press
 * dismisses the popup before running its stored action. ShowPopupAndTranslate passes every string
 * through LocalisationManager before calling Show. Dismissed tells whether Dismiss has run since
 * the last Show, and Update spins the optional loading icon.
 */
using System;



using UnityEngine;





public class GenericPopup : MonoBehaviour
{
	public TextMesh info;
	public TextMesh leftText;
	public TextMesh rightText;
	public GameObject leftButton;
	public GameObject rightButton;
	public GameObject dismissButton;
	public GameObject loadingIcon;

	/// <summary>
	/// Set only by a Show call that gives the matching button text, so a button shown with empty
	/// text keeps the action stored by an earlier Show.
	/// </summary>
	Action leftAction;
	Action rightAction;
	
	public bool Dismissed { get; set; }
	
	public void LeftPressed()
	{
		// Dismisses first, so the action runs after this popup's Dismiss call has reached the
		// manager.
		Dismiss();
		if (leftAction != null)
		{
			leftAction();	
		}
	}
	
	public void RightPressed()
	{
		Dismiss();
		if (rightAction != null)
		{
			rightAction();	
		}
	}

	void Update()
	{
		if(loadingIcon != null)
		{
			// Turns at about -120 degrees per second (360 * 0.333), driven by real time so the
			// icon keeps spinning when the time scale is zero.
			loadingIcon.transform.rotation = Quaternion.Euler(0, 0, - (Time.realtimeSinceStartup * 360 * 0.333f));
		}
	}
	
	public void Show(string infoText, string leftButtonText, Action leftButtonAction, string rightButtonText, Action rightButtonAction, bool showCancelButton = false, bool showLoadingIcon = false)
	{
		Dismissed = false;
		
		if (info != null)
		{
			info.text = TextBoundsHelper.GetTextInBounds(info, infoText, 2.6f);
		}
		
		if (string.IsNullOrEmpty(leftButtonText))
		{
			if (leftButton != null)
			{
				leftButton.gameObject.SetActive(false);
			}
		}
		else
		{
			if (leftButton != null)
			{
				leftButton.gameObject.SetActive(true);
			}
			
			leftAction = leftButtonAction;
			if (leftText != null)
			{
				leftText.text = leftButtonText;
			}
		}
		
		if (string.IsNullOrEmpty(rightButtonText))
		{
			if (rightButton != null)
			{
				rightButton.gameObject.SetActive(false);
			}
		}
		else
		{
			if (rightButton != null)
			{
				rightButton.gameObject.SetActive(true);
			}
			
			rightAction = rightButtonAction;
			if (rightText != null)
			{
				rightText.text = rightButtonText;
			}
		}

		if (loadingIcon != null)
		{
			loadingIcon.SetActive(showLoadingIcon);
		}
		
		if (dismissButton != null)
		{
			dismissButton.SetActive(showCancelButton);
		}
	}
	
	public static void CenterPopup(GameObject popup, Renderer backgroundRenderer, GameObject dismissButton)
	{
		Vector3 originPos = popup.transform.position;
		Bounds originBounds = backgroundRenderer.bounds;
		// Offsets the popup by its pivot's distance from the background's bounds centre, which
		// puts that centre on the world origin in x and y while z stays as it was; for example,
		// pivot (3,1) and centre (4,2) give position (-1,-1) and a centre of (0,0).
		Vector3 offset = originPos - originBounds.center;
		offset.z = originPos.z;
		popup.transform.position = offset;
		
		if (dismissButton != null)
		{
			Bounds newBounds = backgroundRenderer.bounds;
			// Puts the dismiss button on the background's max corner, reading the bounds again
			// after the move.
			dismissButton.transform.position = newBounds.center + newBounds.extents;
		}
	}
	
	public void Dismiss()
	{
		Dismissed = true;
		
		UIPopupMananger.Dismiss(this);
	}
	
	public void ShowPopupAndTranslate(string infoText)
	{
		ShowPopupAndTranslate(infoText, string.Empty, null, string.Empty, null);
	}
	
	public void ShowPopupAndTranslate(string infoText, string leftButtonText, Action leftButtonAction, string rightButtonText, Action rightButtonAction, bool showCancelButton = false, bool showLoadingIcon = false)
	{
		Show(LocalisationManager.GetLocalisedString(infoText), LocalisationManager.GetLocalisedString(leftButtonText), leftButtonAction, LocalisationManager.GetLocalisedString(rightButtonText), rightButtonAction, showCancelButton, showLoadingIcon);
	}
	
	//Show the popup through the popup manager.
	public static GenericPopup GetInstance(UIMenuManager.StackOptions stackOptions = UIMenuManager.StackOptions.Pop)
	{
		return UIPopupMananger.ShowPopup<GenericPopup>("GenericPopup", stackOptions);
	}
	
	public static GenericPopup GetInstance(string popupPrefabName, UIMenuManager.StackOptions stackOptions = UIMenuManager.StackOptions.Pop)
	{
		return UIPopupMananger.ShowPopup<GenericPopup>(popupPrefabName, stackOptions);
	}
}
