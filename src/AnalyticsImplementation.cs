/*
 * Contract for an analytics backend covering session start, idle, resume and end, page views,
 * named events and store item events. Callers pass event details as strings, either as one
 * parameter or section string, or as a dictionary of string pairs.
 */
using System.Collections.Generic;

public interface AnalyticsImplementation
{
	void OnStartSession( string applicationID );
	void OnIdle();
	void OnResume();
	void OnEndSession();

	void OnPageView( string eventValue, string eventDetail, string section );
	void OnEvent( string eventName, string eventValue, string eventDetail, string parameter );
	void OnEventSection( string eventName, string eventValue, string eventDetail, string section );
	/// <summary>
	/// This overload carries several named parameters at once, where the other OnEvent overload
	/// carries only a single parameter string.
	/// </summary>
	void OnEvent( string eventName, string eventValue, string eventDetail, Dictionary<string,string> parameters );

	void OnStoreItemEvent(string eventName, string eventValue, string eventDetail, Dictionary<string,string> parameters);
}
