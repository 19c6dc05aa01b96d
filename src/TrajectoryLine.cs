/*
 * Draws a shell's predicted flight path with a LineRenderer that grows along the path and then
 * fades before returning itself to the pool. While the shell exists, DrawTrajectory computes the
 * points for a growing share of the flight time each frame and reaches the full path after
 * animateLineOnDuration. Once ShellInstance is null, it fades both end colours' alpha over
 * fadeLineOffDuration. SetShellParameters must be called before Start, because DrawTrajectory
 * reads shellParameters.
 */
using UnityEngine;

public class TrajectoryLine : MonoBehaviour
{
	public Color c1 = Color.yellow;  
	public Color c2 = Color.red; 
	public float lineWidth = 0.5f;
	public int lengthOfLineRenderer = 20;
	public float animateLineOnDuration = 0.3f;
	public float fadeLineOffDuration = 0.5f;
		
	private BallisticShellParameters shellParameters;
	private bool	fading = false;
	private float	fadeTime = 0.0f;
	private float   animateOnTime = 0.0f;
	
	private LineRenderer lineRenderer;
	private Vector3[] points;

	void OnDisable()
	{
		StopFade();
		// A line back from the pool is not started again, so it draws out anew from here.
		animateOnTime = 0.0f;
	}

	void Awake()
	{
		// The point count is fixed here, so later changes to lengthOfLineRenderer have no effect.
		points = new Vector3[lengthOfLineRenderer];
		lineRenderer = gameObject.GetComponent<LineRenderer>();
		lineRenderer.SetColors(c1, c2);
		
		lineRenderer.SetWidth(lineWidth, lineWidth);
		lineRenderer.SetVertexCount(lengthOfLineRenderer);
		
		lineRenderer.useWorldSpace = true;
	}

	void Start()
	{
		animateOnTime = 0.0f;
		fading = false;
		fadeTime = 0.0f;
		
		for (int i = 0; i < points.Length; i++)
			points[i] = Vector3.zero;
		
		lineRenderer.SetColors(c1, c2);
				
		DrawTrajectory();
	}
	
	public void SetShellParameters(BallisticShellParameters newShellParameters)
	{
		shellParameters = newShellParameters;
	}
	
	public void StartFade()
	{
		fading = true;
	}
	
	public void StopFade()
	{
		fading = false;
		fadeTime = 0.0f;
	}
	
	void DrawTrajectory()
	{
		if(shellParameters.ShellInstance != null)
		{
			animateOnTime += Time.deltaTime;
			// For example, 0.15s into a 0.3s draw-on gives p = 0.5, so the line covers half the
			// flight time.
			float p = animateOnTime/animateLineOnDuration;
			p = Mathf.Clamp(p, 0.0f, 1.0f);
			TrajectoryCalculator.GetPointsOnTrajectory(shellParameters.launchVelocity, shellParameters.flightTime * p, ref points);
			
		    int index = 0;
			for(int i=0; i<points.Length; ++i)
			{
			    // Points are relative to the launch, so they are offset by this transform's
			    // current position.
			    lineRenderer.SetPosition(index, points[i] + transform.position);
			    ++index;
			}
		}
		else
		{
			if(!fading)
				StartFade();
		}
		
		if(fading)
		{
			fadeTime += Time.deltaTime;
			
			if(fadeTime >= fadeLineOffDuration)
				ObjectPoolManager.DestroyPooled(gameObject);
			
			// Sine easing fades fastest at the start; at half the fade duration t = sin(π/4) ≈
			// 0.71.
			float t = Mathf.Sin((fadeTime/fadeLineOffDuration)*Mathf.PI*0.5f);
			
			Color start = c1;
			start.a = Mathf.Lerp(start.a, 0.0f, t);
			Color end = c2;
			end.a = Mathf.Lerp(end.a, 0.0f, t);			
			lineRenderer.SetColors(start, end);
		}
	}
	
	void Update()
	{
		DrawTrajectory();
	}
}
