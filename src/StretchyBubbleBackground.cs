/*
 * Builds and resizes a nine-slice background mesh around the bounds of a content object, and can
 * place a tail renderer relative to those bounds. The mesh is a 4x4 grid of sixteen vertices
 * forming nine quads. Awake creates the mesh once and fixes its triangle list.
 * MakeBubbleFitContent then calls CalculateContentBounds to fill contentBounds, moves either this
 * object or the content according to anchorType, and rewrites the vertex positions and both UV
 * sets from the bounds size. The vertex and UV arrays are shared buffers rewritten on every fit.
 * Fitting runs on Start when fitContentOnStart is set, in LateUpdate while makeBubbleFitContent is
 * set (or, outside play mode, makeBubbleFitContentInEditMode), or when another script calls it.
 */
using UnityEngine;

[ExecuteInEditMode]
public class StretchyBubbleBackground : MonoBehaviour {
	
	// Variables
	public Vector3 padding				= Vector3.zero;
	/// <summary>
	/// The x and y values shift the bubble centre away from the content centre, and z pushes it
	/// beyond the far z face of the content bounds.
	/// </summary>
	public Vector3 offset				= Vector3.zero;
	
	public Transform content			= null;
	public bool clampPadding			= false;
	public AnchorType anchorType		= AnchorType.AnchorToContent;
	/// <summary>
	/// When set, the bounds grow to also cover the content pivot's x; the next flag does the same
	/// for y.
	/// </summary>
	public bool includeContentPivotX	= false;
    public bool includeContentPivotY	= false;

	/// <summary>
	/// A negative component means no limit on that axis; a non-negative maximum smaller than the
	/// minimum is raised to the minimum.
	/// </summary>
	public Vector3 maxDimensions		= Vector3.one * - 1.0f;
	/// <summary>
	/// A negative component means no minimum; with no content, this is also the size of the bounds
	/// built at this object's position.
	/// </summary>
	public Vector3 minDimensions		= Vector3.one * - 1.0f;
	/// <summary>
	/// Chooses which edge or corner of the bounds stays fixed when max or min clamping changes the
	/// size.
	/// </summary>
	public TextAnchor anchor			= TextAnchor.MiddleCenter;
	
	/// <summary>
	/// topUV to bottomUV and leftUV to rightUV give the texture region; the cap UV fields below are
	/// 0..1 fractions of that region where the caps end.
	/// </summary>
	public float topUV					= 0.0f;
	public float leftUV					= 0.0f;
	
	/// <summary>
	/// Cap sizes are in this object's local units and sit outside the content-sized centre, so they
	/// scale with the transform while the centre does not.
	/// </summary>
	public float topCapHeight			= 1.0f;
	public float bottomCapHeight		= 1.0f;
	public float leftCapWidth			= 1.0f;
	public float rightCapWidth			= 1.0f;
	
	public float bottomUV				= 1.0f;
	public float rightUV				= 1.0f;
	
	/// <summary>
	/// With the defaults, the vertex rows get v values 1, 0.666, 0.333 and 0 from top to bottom,
	/// and the columns get u values 0, 0.333, 0.666 and 1.
	/// </summary>
	public float topCapUVEnd			= 0.333f;
	public float bottomCapUVStart		= 0.666f;
	public float leftCapUVEnd			= 0.333f;
	public float rightCapUVStart		= 0.666f;
	
	public bool makeBubbleFitContent	= false;			//NOTE: Deprecated, users should call function manually inside of script on content change
	public bool makeBubbleFitContentInEditMode	= false;	
	public bool includeDisabled			= false;
	public bool includeColliders		= true;
	public bool fitContentOnStart		= false;
	
	/// <summary>
	/// World-space result of CalculateContentBounds; MakeBubbleFitContent reads it and may shift
	/// its centre.
	/// </summary>
	public Bounds contentBounds;
	
	public Renderer speechBubbleTagRenderer					= null;
	public bool speechBubbleTag								= false;
	public float speechBubbleTagScale						= 1.0f;
	public SpeechBubbleTagPosition speechBubbleTagPosition	= SpeechBubbleTagPosition.Right;
	public SpeechBubbleTagPosition speechBubbleTagDirection	= SpeechBubbleTagPosition.Left;
	public Vector3 speechBubbleTagOffset					= Vector3.zero;
	
	/// <summary>
	/// Set at the end of Awake, so the repeated Awake calls from LateUpdate keep the existing mesh.
	/// </summary>
	private bool initialised			= false;
	
	// Private variables
	private MeshFilter				meshFilter		= null;
	private Mesh					mesh			= null;
	/// <summary>
	/// Four rows of four vertices, top row first and left column first within each row, so index =
	/// row * 4 + column.
	/// </summary>
	private Vector3[]				verticies		= new Vector3[16];
	private Vector2[]				uv				= new Vector2[16];
	private Vector2[]				uv2				= new Vector2[16];
	/// <summary>
	/// Nine quads of two triangles, with three indices each.
	/// </summary>
	private int[]					triangles		= new int[54];
	
	// Properties
	public MeshFilter MeshFilter
	{
		get
		{
			if ( meshFilter == null )
			{
				// GetComponentInChildren also checks this object itself, so the mesh may live here
				// or on a child; the result is cached.
				meshFilter = GetComponentInChildren<MeshFilter>();
			}
			return meshFilter;
		}
	}
	
	// Internal interface
	private void SetVerticies( Vector3 centerSize )
	{
		if (mesh == null)
		{
			return;
		}
		
		// Dividing the centre size by the world scale makes the centre part match the content's
		// world size; an axis with zero scale keeps 0, which collapses the centre on that axis.
		Vector3 invLossyScale = transform.lossyScale;
		if(invLossyScale.x != 0.0f) invLossyScale.x = 1.0f / invLossyScale.x;
		if(invLossyScale.y != 0.0f) invLossyScale.y = 1.0f / invLossyScale.y;
		if(invLossyScale.z != 0.0f) invLossyScale.z = 1.0f / invLossyScale.z;
		
		// Example: content size (4,2,0) and lossy scale (2,2,1) give half = (1,0.5,0); with cap
		// sizes of 1, the top row then runs from x=-2 to x=2 at y=1.5.
		Vector3 half = Vector3.Scale(centerSize * 0.5f, invLossyScale);
		
		verticies[ 0] = new Vector3(-half.x - leftCapWidth, half.y + topCapHeight, 0.0f);
		verticies[ 1] = new Vector3(-half.x              , half.y + topCapHeight, 0.0f);
		verticies[ 2] = new Vector3( half.x              , half.y + topCapHeight, 0.0f);
		verticies[ 3] = new Vector3( half.x + rightCapWidth, half.y + topCapHeight, 0.0f);
		
		verticies[ 4] = new Vector3(-half.x - leftCapWidth, half.y, 0.0f);
		verticies[ 5] = new Vector3(-half.x              , half.y, 0.0f);
		verticies[ 6] = new Vector3( half.x              , half.y, 0.0f);
		verticies[ 7] = new Vector3( half.x + rightCapWidth, half.y, 0.0f);
		
		verticies[ 8] = new Vector3(-half.x - leftCapWidth, -half.y, 0.0f);
		verticies[ 9] = new Vector3(-half.x              , -half.y, 0.0f);
		verticies[10] = new Vector3( half.x              , -half.y, 0.0f);
		verticies[11] = new Vector3( half.x + rightCapWidth, -half.y, 0.0f);
		
		verticies[12] = new Vector3(-half.x - leftCapWidth, -half.y - bottomCapHeight, 0.0f);
		verticies[13] = new Vector3(-half.x              , -half.y - bottomCapHeight, 0.0f);
		verticies[14] = new Vector3( half.x              , -half.y - bottomCapHeight, 0.0f);
		verticies[15] = new Vector3( half.x + rightCapWidth, -half.y - bottomCapHeight, 0.0f);
		
		mesh.vertices = verticies;
		// Keeps the mesh bounds that Unity uses for culling in line with the resized vertices.
		mesh.RecalculateBounds();
	}
	
	private void SetUVs()
	{
		if (mesh == null)
		{
			return;
		}
		
		// startTopUV goes to vertex row 2 and endBottomUV to row 1, so the top row samples
		// bottomUV; with the defaults, that is v=1, the top of the texture.
		float startTopUV		= Mathf.Lerp( topUV, bottomUV, topCapUVEnd );
		float endBottomUV		= Mathf.Lerp( topUV, bottomUV, bottomCapUVStart );
		
		float startLeftUV		= Mathf.Lerp( leftUV, rightUV, leftCapUVEnd );
		float endRightUV		= Mathf.Lerp( leftUV, rightUV, rightCapUVStart );
		
		uv[ 0] = new Vector2( leftUV, bottomUV );
		uv[ 1] = new Vector2( startLeftUV, bottomUV );
		uv[ 2] = new Vector2( endRightUV, bottomUV );
		uv[ 3] = new Vector2( rightUV, bottomUV );
		
		uv[ 4] = new Vector2( leftUV, endBottomUV );
		uv[ 5] = new Vector2( startLeftUV, endBottomUV );
		uv[ 6] = new Vector2( endRightUV, endBottomUV );
		uv[ 7] = new Vector2( rightUV, endBottomUV );
		
		uv[ 8] = new Vector2( leftUV, startTopUV );
		uv[ 9] = new Vector2( startLeftUV, startTopUV );
		uv[10] = new Vector2( endRightUV, startTopUV );
		uv[11] = new Vector2( rightUV, startTopUV );
		
		uv[12] = new Vector2( leftUV, topUV );
		uv[13] = new Vector2( startLeftUV, topUV );
		uv[14] = new Vector2( endRightUV, topUV );
		uv[15] = new Vector2( rightUV, topUV );
		
		mesh.uv = uv;
	}
	
	private void SetUV2( Vector3 size )
	{
		if (mesh == null)
		{
			return;
		}

		float bottomUV2				= 0.0f;
		float topUV2				= 1.0f;
		float leftUV2				= 0.0f;
		float rightUV2				= 1.0f;
		// Example: size.y 4 with cap heights of 1 gives rows at 1, 0.75, 0.25 and 0; InverseLerp
		// clamps to 0..1, so caps larger than the size pin the inner lines to the edges.
		float startTopUV2			= Mathf.InverseLerp( 0.0f, size.y, topCapHeight );
		float endBottomUV2			= Mathf.InverseLerp( 0.0f, size.y, ( size.y - bottomCapHeight ) );
		float startLeftUV2			= Mathf.InverseLerp( 0.0f, size.x, leftCapWidth );
		float endRightUV2			= Mathf.InverseLerp( 0.0f, size.x, ( size.x - rightCapWidth ) );
		
		uv2[ 0] = new Vector2( leftUV2, topUV2 );
		uv2[ 1] = new Vector2( startLeftUV2, topUV2 );
		uv2[ 2] = new Vector2( endRightUV2, topUV2 );
		uv2[ 3] = new Vector2( rightUV2, topUV2 );
		
		uv2[ 4] = new Vector2( leftUV2, endBottomUV2 );
		uv2[ 5] = new Vector2( startLeftUV2, endBottomUV2 );
		uv2[ 6] = new Vector2( endRightUV2, endBottomUV2 );
		uv2[ 7] = new Vector2( rightUV2, endBottomUV2 );
		
		uv2[ 8] = new Vector2( leftUV2, startTopUV2 );
		uv2[ 9] = new Vector2( startLeftUV2, startTopUV2 );
		uv2[10] = new Vector2( endRightUV2, startTopUV2 );
		uv2[11] = new Vector2( rightUV2, startTopUV2 );
		
		uv2[12] = new Vector2( leftUV2, bottomUV2 );
		uv2[13] = new Vector2( startLeftUV2, bottomUV2 );
		uv2[14] = new Vector2( endRightUV2, bottomUV2 );
		uv2[15] = new Vector2( rightUV2, bottomUV2 );
		
		mesh.uv2 = uv2;
	}
	
	// Unity interface
	private void Awake()
	{
		// LateUpdate calls Awake on every fitting frame, and this guard keeps a single mesh.
		if ( initialised )
		{
			return;
		}

		mesh = new Mesh();
		mesh.MarkDynamic();
		// Vertices are assigned before the triangles because Unity rejects indices beyond the
		// vertex count.
		mesh.vertices		= verticies;
		mesh.uv				= uv;
		
		int index						= 0;
		int rowIndex					= 0;
		// Each pass covers the band between vertex row i and row i+1: three quads, each split into
		// two triangles with the same winding, for 18 indices per band.
		for ( int i = 0; i < 3; ++i )
		{
			rowIndex						= i * 4;
			
			// Example for i = 1: rowIndex is 4, so the first triangle is 4,5,8 and the second is
			// 8,5,9.
			triangles[index++] = 0 + rowIndex;
			triangles[index++] = 1 + rowIndex;
			triangles[index++] = 4 + rowIndex;
			
			triangles[index++] = 4 + rowIndex;
			triangles[index++] = 1 + rowIndex;
			triangles[index++] = 5 + rowIndex;
			
			triangles[index++] = 1 + rowIndex;
			triangles[index++] = 2 + rowIndex;
			triangles[index++] = 5 + rowIndex;
			
			triangles[index++] = 5 + rowIndex;
			triangles[index++] = 2 + rowIndex;
			triangles[index++] = 6 + rowIndex;
			
			triangles[index++] = 2 + rowIndex;
			triangles[index++] = 3 + rowIndex;
			triangles[index++] = 6 + rowIndex;
			
			triangles[index++] = 6 + rowIndex;
			triangles[index++] = 3 + rowIndex;
			triangles[index++] = 7 + rowIndex;
		}
		
		mesh.triangles = triangles;
		
		// Requires a MeshFilter on this object or a child; otherwise the getter returns null here.
		MeshFilter.mesh = mesh;
		mesh.Optimize();
		
		// Gives the mesh a unit-size centre until the first fit.
		SetVerticies( Vector3.one );
		SetUVs();
		SetUV2( Vector3.one );

		initialised = true;
	}
	
	/// <summary>
	/// Uses the inspector limits; the overload accepts other limits without changing these fields.
	/// </summary>
	public void MakeBubbleFitContent()
	{
		MakeBubbleFitContent( maxDimensions, minDimensions );
	}
	
	public void MakeBubbleFitContent( Vector3 maxDimensions, Vector3 minDimensions )
	{
		CalculateContentBounds( maxDimensions, minDimensions );
		
		//Set offsets
		float zPosition			= contentBounds.max.z + offset.z;
		
		// tagPosition starts as the offset centre, which is where the bubble goes.
		Vector3 tagPosition		= contentBounds.center;
		tagPosition.x			+= offset.x;
		tagPosition.y			+= offset.y;
		tagPosition.z			= zPosition;
		
		// AnchorToContent moves the bubble onto the content. AnchorOnBackground instead moves the
		// content, if any, so the bubble stays where it is. Any other value moves neither.
		if( anchorType == AnchorType.AnchorToContent )
		{
			// The mesh is centred on its local origin, so this centres the bubble on the content,
			// at the far z face plus offset.z.
			transform.position = tagPosition;
		}
		else if( anchorType == AnchorType.AnchorOnBackground && content != null )
		{
			// Example: with the bubble at the origin, the content at (5,0,0) and an offset centre
			// of (5,1,0.5), the content moves to (0,-1,-0.5), which puts that centre on the
			// bubble.
			Vector3 contentOffset = tagPosition - content.position;
            content.position = this.transform.position - contentOffset;
			// The bounds and the tail's plane move with the content.
			contentBounds.center += this.transform.position - tagPosition;
			zPosition = this.transform.position.z;
			tagPosition = this.transform.position;
		}
		
		// The tail starts at the offset centre; tagPosition is then reused to hold the minimum
		// corner of the bounds.
		Vector3 tailPosition	= tagPosition;
		
		tagPosition				= ( contentBounds.center - contentBounds.extents );
		tagPosition.z			= zPosition;
		
		// Left puts the tail at the lower-left corner, Center keeps the offset centre's x but
		// drops to the bottom edge, and Right uses the lower-right corner; any other value leaves
		// the tail at the offset centre.
		if( speechBubbleTagPosition == SpeechBubbleTagPosition.Left )
		{
			tailPosition = tagPosition;
		}
		else if( speechBubbleTagPosition == SpeechBubbleTagPosition.Center )
		{
			tailPosition.y = tagPosition.y;
		}
		else if( speechBubbleTagPosition == SpeechBubbleTagPosition.Right )
		{
			tailPosition = tagPosition;
			tailPosition.x = contentBounds.center.x + contentBounds.extents.x;
		}
		
		// Resetting the local transform of a child mesh holder keeps the mesh aligned with this
		// object, whose scale SetVerticies compensates for.
		if (MeshFilter.transform != transform)
		{
			MeshFilter.transform.localPosition = Vector3.zero;
			MeshFilter.transform.localRotation = Quaternion.identity;
			MeshFilter.transform.localScale = Vector3.one;
		}
		
		// Only the centre size is passed, because the caps are added outside it.
		SetVerticies( contentBounds.size );
		SetUVs();
		SetUV2( contentBounds.size );
		
		if( speechBubbleTagRenderer )
		{
			Vector3 scale = Vector3.one * speechBubbleTagScale;
			// A negative x scale mirrors the tail so that it points the other way.
			if( speechBubbleTagDirection == SpeechBubbleTagPosition.Right )
				scale.x *= -1.0f;
			
			// The tail renderer is repositioned even when speechBubbleTag hides it.
			speechBubbleTagRenderer.enabled = speechBubbleTag;
			speechBubbleTagRenderer.transform.position = tailPosition + speechBubbleTagOffset;
			speechBubbleTagRenderer.transform.localScale = scale;
		}
	}
	
	/// <summary>
	/// Builds bounds from the content, or from minDimensions alone when there is no content, then
	/// clamps the size to the limits while keeping the anchored edge in place.
	/// </summary>
	public void CalculateContentBounds( Vector3 maxDimensions, Vector3 minDimensions )
	{
		// With no content, these bounds sit at this object's position with size minDimensions;
		// negative values give negative extents, which clampPadding can zero.
		contentBounds = new Bounds( transform.position, minDimensions );
		
		if( content != null )
		{
			//Reset rotation to get bounds ignoring the tags rotation
			Vector3 invLossyScale = transform.localScale;
			invLossyScale.x = 1.0f / invLossyScale.x;
			invLossyScale.y = 1.0f / invLossyScale.y;
			invLossyScale.z = 1.0f / invLossyScale.z;
			
			Quaternion rotation = content.localRotation;
			// The content is turned by the inverse of this object's euler angles so that the
			// bounds are measured unrotated; its local rotation is restored right afterwards.
			content.Rotate( - transform.rotation.eulerAngles );
			
			//Get the content bounds
			contentBounds = content.gameObject.CalculateBounds(Space.World, Vector3.Scale(padding, invLossyScale), includeColliders, includeDisabled);
			
			//Reset the rotation back
			content.localRotation = rotation;
			
			//Add in offsets
			Vector3 contentPosition = contentBounds.center;
			if( includeContentPivotX )
			{
				contentPosition.x = content.position.x;
			}
			if( includeContentPivotY )
			{
				contentPosition.y = content.position.y;
			}
			// Example: a bounds x range of 1..3 with a pivot x of 0 and includeContentPivotX set
			// widens the range to 0..3.
			contentBounds.Encapsulate( contentPosition );
		}
		
		//Figure out how to offset the anchored side
		Vector2 anchorInverse	= new Vector2( 0.0f, 0.0f );
		
		// Per axis, anchorInverse becomes +0.5 for the lower or left side, -0.5 for the upper or
		// right side, and 0 for the middle.
		switch( anchor )
		{
			case TextAnchor.LowerLeft:
			case TextAnchor.LowerCenter:
			case TextAnchor.LowerRight:
			{
				anchorInverse.y = 0.5f;
				break;
			}
			
			case TextAnchor.UpperLeft:
			case TextAnchor.UpperCenter:
			case TextAnchor.UpperRight:
			{
				anchorInverse.y = -0.5f;
				break;
			}
		}
		
		switch( anchor )
		{
			case TextAnchor.LowerLeft:
			case TextAnchor.MiddleLeft:
			case TextAnchor.UpperLeft:
			{
				anchorInverse.x = 0.5f;
				break;
			}
			
			case TextAnchor.LowerRight:
			case TextAnchor.MiddleRight:
			case TextAnchor.UpperRight:
			{
				anchorInverse.x = -0.5f;
				break;
			}
		}
		
		//Calculate the size of the background
		Vector3 size = contentBounds.size;
		
		//Calculcate the anchor offset
		Vector3 anchorOffset = Vector3.Scale( -anchorInverse, contentBounds.size );
		
		//Clamp padding
		if( maxDimensions.x >= 0.0f )
		{
			// Parameters are copies, so raising max to min here leaves the fields untouched; for
			// example, max 2 and min 3 becomes 3, and a width of 5 then ends at 3.
			maxDimensions.x = Mathf.Max( maxDimensions.x, minDimensions.x );
		}
		if( maxDimensions.y >= 0.0f )
		{
			maxDimensions.y = Mathf.Max( maxDimensions.y, minDimensions.y );
		}
		if( maxDimensions.z >= 0.0f )
		{
			maxDimensions.z = Mathf.Max( maxDimensions.z, minDimensions.z );
		}
		
		// The maximum is applied before the minimum; because max was already raised to min, the
		// two never conflict.
		if( maxDimensions.x >= 0.0f )
		{
			size.x = Mathf.Min( size.x, maxDimensions.x );
		}
		if( maxDimensions.y >= 0.0f )
		{
			size.y = Mathf.Min( size.y, maxDimensions.y );
		}
		if( maxDimensions.z >= 0.0f )
		{
			size.z = Mathf.Min( size.z, maxDimensions.z );
		}
		
		if( minDimensions.x >= 0.0f )
		{
			size.x = Mathf.Max( size.x, minDimensions.x );
		}
		if( minDimensions.y >= 0.0f )
		{
			size.y = Mathf.Max( size.y, minDimensions.y );
		}
		if( minDimensions.z >= 0.0f )
		{
			size.z = Mathf.Max( size.z, minDimensions.z );
		}
		
		//Calculate the new center with the offset times half the size because the pivot is in the center
		Vector3 center = contentBounds.center + anchorOffset + Vector3.Scale( anchorInverse, size );
		// The centre moves by anchorInverse times (new size - old size), which keeps the anchored
		// edge fixed. Example: with LowerLeft and a width of 4 clamped to 3, the centre x moves by
		// 0.5 * (3 - 4) = -0.5, so the left edge stays at the old centre - 2.
		contentBounds = new Bounds( center, size );
		
		//Enforce the clamp padding
		if( clampPadding == true )
		{
			// Negative extents come from negative padding, or from a negative minDimensions with
			// no content; this floors them at zero.
			Vector3 newExtents = contentBounds.extents;
			if( newExtents.x < 0.0f )
			{
				newExtents.x = 0.0f;
			}
			if( newExtents.y < 0.0f )
			{
				newExtents.y = 0.0f;
			}
			if( newExtents.z < 0.0f )
			{
				newExtents.z = 0.0f;
			}
			contentBounds.extents = newExtents;
		}
	}
	
	// Use this for initialization
	public void Start()
	{
		if( fitContentOnStart == true )
		{
			MakeBubbleFitContent();
		}
	}
	
	/// <summary>
	/// ExecuteInEditMode makes this run in the editor too, where the edit-mode flag refits every
	/// frame; Awake is called first to build the mesh if it has not been built yet.
	/// </summary>
	public void LateUpdate()
	{
		//NOTE: This is here for backwards compatibility
		if( makeBubbleFitContent 
		 || ( makeBubbleFitContentInEditMode && Application.isPlaying == false ) 
		  )
		{
			Awake();
			MakeBubbleFitContent( maxDimensions, minDimensions );
		}
	}
}
