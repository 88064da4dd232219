// Stand-ins for the outside services the game talks to: billing (the app store), the ad network,
// game services (leaderboard and achievements), Facebook and analytics. None of them can be had
// here; each prints what is asked. Billing answers unpaid; the others report success, and the ad
// network has a video ready unless isVideoReady is cleared.
using System;

namespace StandIns
{
	public static class Billing
	{
		/// <summary>
		/// Nothing is ever paid: the purchase fails with the store's message.
		/// </summary>
		public static void Purchase( string productId, Action<bool, string> done )
		{
			Console.WriteLine( "Billing: purchase " + productId + " → not paid" );
			done( false, "Billing is not available" );
		}

		public static void Restore( Action<string[]> done )
		{
			Console.WriteLine( "Billing: restore → nothing" );
			done( new string[0] );
		}
	}

	public static class AdNetwork
	{
		public static bool isVideoReady = true;

		public static void Init()
		{
			Console.WriteLine( "Ads: init" );
		}

		public static bool IsVideoReady()
		{
			return isVideoReady;
		}

		public static void ShowInterstitial()
		{
			Console.WriteLine( "Ads: interstitial shown" );
		}

		/// <summary>
		/// The video is reported as watched to the end.
		/// </summary>
		public static void ShowRewardedVideo( Action<bool> watched )
		{
			Console.WriteLine( "Ads: rewarded video shown" );
			watched( true );
		}
	}

	public static class GameServices
	{
		public static void ReportScore( long score, string leaderboardId )
		{
			Console.WriteLine( "Game services: score " + score + " → " + leaderboardId );
		}

		public static void ShowLeaderboard( string leaderboardId )
		{
			Console.WriteLine( "Game services: leaderboard " + leaderboardId );
		}

		public static void ShowAchievements()
		{
			Console.WriteLine( "Game services: achievements" );
		}
	}

	public static class Facebook
	{
		public static void AppInvite( string appLink, string imageUrl, Action<bool> done )
		{
			Console.WriteLine( "Facebook: invite " + appLink + " " + imageUrl );
			done( true );
		}

		public static void ShareLink( string link, string imageUrl, Action<bool> done )
		{
			Console.WriteLine( "Facebook: share " + link + " " + imageUrl );
			done( true );
		}
	}

	public static class Analytics
	{
		public static void LogEvent( string name )
		{
			Console.WriteLine( "Analytics: " + name );
		}
	}
}
