/*
 * Forwards each reported event name unchanged to Analytics.LogEvent.
 */
using StandIns;

public class AnalyticsService 
{
	public static void Report( string eventName )
	{
		Analytics.LogEvent( eventName );
	}
}
