/*
 * Translate writes the localised text for stringID into a TextMesh, fetching one from this object
 * if none is assigned.
 */
using UnityEngine;

public class LocalisedTextMesh : MonoBehaviour
{
	public string stringID;
	public TextMesh textMesh;

	public void Translate()
	{
		if (textMesh == null) {
			textMesh = GetComponent<TextMesh>();	
		}
		if (textMesh != null){
			textMesh.text = LocalisationManager.GetLocalisedString( stringID );
		}
		
	}

}
