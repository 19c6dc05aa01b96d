/*
 * Draws two green editor gizmo lines, two units tall, marking the edges of an area lineWidth wide
 * along the object's right axis.
 */
using UnityEngine;


[RequireComponent (typeof(TextMesh))]
public class TextMeshExtra : MonoBehaviour
{
	[HideInInspector] public float lineWidth;
	[HideInInspector] public bool useLineWidth;

	void OnDrawGizmosSelected()
	{
		TextMesh textMesh = GetComponent<TextMesh>();

		if (textMesh == null)
		{
			return;
		}

		float height = 2;
		Vector3 upDelta = transform.up*height*0.5f;
		Vector3 downDelta = -transform.up*height*0.5f;


		Vector3 leftDelta = -transform.right*lineWidth*0.5f;
		Vector3 rightDelta = transform.right*lineWidth*0.5f;

		Vector3 pos = transform.position;

		// Left anchors shift the centre half a width right and right anchors half a width left.
		// With lineWidth 4 and a left anchor, the lines fall at 0 and 4 along the right axis.
		if (textMesh.anchor == TextAnchor.UpperLeft || textMesh.anchor == TextAnchor.MiddleLeft || textMesh.anchor == TextAnchor.LowerLeft)
		{
			pos += rightDelta;
		}
		else if (textMesh.anchor == TextAnchor.UpperRight || textMesh.anchor == TextAnchor.MiddleRight || textMesh.anchor == TextAnchor.LowerRight)
		{
			pos += leftDelta;
		}

		Gizmos.color = Color.green;
		Gizmos.DrawLine(pos+leftDelta+upDelta, pos+leftDelta+downDelta);
		Gizmos.DrawLine(pos+rightDelta+upDelta, pos+rightDelta+downDelta);
	}
}
