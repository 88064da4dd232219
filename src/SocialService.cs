using UnityEngine;
using System;
using Services.API;
using StandIns;

/// <summary>
/// Leaderboard, achievements, Facebook and the native share.
/// </summary>
public class SocialService 
{
	public static SocialService Instance = new SocialService();
	
	public static void ReportScore( int score )
	{
		GameServices.ReportScore( score, CONSTANT.LEADERBOARD_ID );
	}
	
	public static void ShowLeaderBoard()
	{
		GameServices.ShowLeaderboard( CONSTANT.LEADERBOARD_ID );
	}
	
	public static void ShowAchievement()
	{
		GameServices.ShowAchievements();
	}
	
	public static void InviteOnFacebook( Action<bool> success )
	{
		Facebook.AppInvite( CONSTANT.FB_APP_LINK, CONSTANT.FB_IMAGE, success );
	}
	
	public static void ShareOnFacebook( Action<bool> success )
	{
		Facebook.ShareLink( CONSTANT.FB_APP_LINK, CONSTANT.FB_IMAGE, success );
	}
	
	/// <summary>
	/// Shares a capture of the screen with the title and text.
	/// </summary>
	public void Share( string title, string text )
	{
		ShareAPI.ShareImage( title, text, ScreenCapture.CaptureScreenshotAsTexture() );
	}
}
