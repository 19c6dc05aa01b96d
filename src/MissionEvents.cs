/*
 * Acts as a static broadcast hub for mission lifecycle events. Each static On… method calls its
 * delegate only when a handler is attached. Complete, abort, restart and fail then also raise
 * onMissionEnd, while start and continue do not. The instance methods forward to the static ones
 * so a scene component can raise the events.
 */
using UnityEngine;
using System;

public class MissionEvents : MonoBehaviour
{
	/// <summary>
	/// Handlers attach with +=; a null field means no listener, and the raise is skipped.
	/// </summary>
	public static Action onMissionStart;
	public static Action onMissionEnd;
	public static Action onMissionComplete;
	public static Action onMissionAbort;
	public static Action onMissionRestart;
	public static Action onMissionContinue;
	public static Action onMissionFail;

	public static void OnMissionStart()
	{
		if(onMissionStart != null)
		{
			onMissionStart();
		}
	}

	public static void OnMissionComplete()
	{
		if(onMissionComplete != null)
		{
			onMissionComplete();
		}
		OnMissionEnd();
	}

	public static void OnMissionAbort()
	{
		if(onMissionAbort != null)
		{
			onMissionAbort();
		}
		OnMissionEnd();
	}

	public static void OnMissionRestart()
	{
		if(onMissionRestart != null)
		{
			onMissionRestart();
		}
		OnMissionEnd();
	}

	public static void OnMissionContinue()
	{
		if(onMissionContinue != null)
		{
			onMissionContinue();
		}
	}

	public static void OnMissionFailed()
	{
		if(onMissionFail != null)
		{
			onMissionFail();
		}
		OnMissionEnd();
	}

	/// <summary>
	/// onMissionEnd is raised only after one of the four ending events, always after that event's
	/// own delegate has run.
	/// </summary>
	private static void OnMissionEnd()
	{
		if(onMissionEnd != null)
		{
			onMissionEnd();
		}
	}

	public void MissionStart()
	{
		OnMissionStart();
	}
	
	public void MissionComplete()
	{
		OnMissionComplete();
	}

	public void MissionAbort()
	{
		OnMissionAbort();
	}
	
	public void MissionRestart()
	{
		OnMissionRestart();
	}

	public void MissionContinue()
	{
		OnMissionContinue();
	}
	
	public void MissionFailed()
	{
		OnMissionFailed();
	}
}
