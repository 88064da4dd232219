using System;
using System.IO;
using SimpleJSON;
using UnityEngine;
using Xunit;

/// <summary>
/// One test a job of the game, run as the example runs it.
/// </summary>
public class JobTests : GameTest
{
	[Fact]
	public void StartShowsMenuPoolsTunnelAndWearsSavedCharacter()
	{
		PlayerPrefs.SetInt( "vc", 7 );
		PlayerPrefs.SetString( "p_LastPlayer", "Blue" );
		Start( "wait 0.5" );
		Assert.Contains( "Rubies: 7", Screen );
		Assert.Contains( "Sound image: SoundOn", Screen );
		Assert.DoesNotContain( "LastScore", Screen );
		Assert.Contains( "ball: Blue", Screen );
		Assert.True( PlatformManager.instance.activePlatformSets.Count >= 25 );
		Assert.True( PlatformManager.instance.activePlatformObstacleSets.Count >= 8 );
	}

	[Fact]
	public void PlayHidesMenuCountsScoreAndRaisesSpeed()
	{
		Start( "click Buttons.Play", "wait 1.9" );
		Assert.False( ContextMenu.Instance.menu.activeSelf );
		Assert.Equal( 0, ScoreManager.score );
		Run( "wait 2.2" );
		Assert.InRange( ScoreManager.score, 40, 60 );
		Assert.Contains( "Score: " + ScoreManager.score, Screen );
		Assert.InRange( Player.Instance.forwardSpeed, 25.05f, 26 );
		Assert.Equal( "1", Stat.GetTotalGamePlayed() );
	}

	[Fact]
	public void TouchRollsThePlayerTheOtherWayWhileHeld()
	{
		Start( "click Buttons.Play", "wait 0.5" );
		Func<string, float> turn = (string command) => {
			float before = Player.Instance.transform.rotation.eulerAngles.z;
			Run( command, "wait 0.1" );
			return ( Player.Instance.transform.rotation.eulerAngles.z - before + 540 ) % 360 - 180;
		};
		Assert.InRange( turn( "wait 0" ), 10, 15 );
		Assert.InRange( turn( "press" ), -50, -40 );
		Assert.InRange( turn( "release" ), 2, 15 );
	}

	[Fact]
	public void CoinGivesARuby()
	{
		Start( "click Buttons.Play", "wait 0.5" );
		PutInPath( 11 );
		Run( "wait 0.3" );
		Assert.Equal( 1, IStore.GetBalance( "vc" ) );
		Assert.Equal( "1", ContextMenu.Instance.UIRubyBalance.text );
		Assert.Contains( "sound: ruby", output.ToString() );
	}

	[Fact]
	public void CrashOnAnObstacleEndsTheGameASecondLater()
	{
		Start( "click Buttons.Play", "wait 0.5" );
		PutInPath( 12 );
		Run( "wait 0.3" );
		Assert.False( Player.Instance.gameObject.activeSelf );
		Assert.True( Player.Instance.destroyParticleSystem.isPlaying );
		Assert.True( CameraService.Instance.flashPanel.gameObject.activeSelf );
		Assert.Contains( "sound: destroy", output.ToString() );
		Assert.True( GlobalData.isInGamePlay );
		Run( "wait 1" );
		Assert.False( GlobalData.isInGamePlay );
	}

	[Fact]
	public void FallingThroughAGapDropsOutOfSightThenEndsTheGameOnce()
	{
		Start( "click Buttons.Play", "wait 0.5" );
		PutInPath( 9, true );
		Run( "wait 0.2" );
		Assert.True( GlobalData.isInGameOver && GlobalData.isInGamePlay );
		Assert.Contains( "sound: fall", output.ToString() );
		Run( "wait 1.5" );
		Assert.False( GlobalData.isInGamePlay );
		Assert.Equal( 1, Count( "Tunnel - Game Over" ) );
	}

	[Fact]
	public void GameOverShowsLastAndNewBestScore()
	{
		PlayerPrefs.SetInt( CONSTANT.KEY_HS, 30 );
		Start( "click Buttons.Play", "wait 3.5" );
		PutInPath( 12 );
		Run( "wait 2.2" );
		int last = ScoreManager.GetLastScore();
		Assert.InRange( last, 31, 60 );
		Assert.Equal( 0, Application.loadedLevel );
		Assert.Contains( "LastScore: " + last, Screen );
		Assert.Contains( "BestScore: " + last, Screen );
		Assert.Contains( "New best score!", Screen );
		Assert.Contains( "Game services: score " + last, output.ToString() );
	}

	[Fact]
	public void RevivalVideoGoesOnFromTheLastScore()
	{
		PlayerPrefs.SetInt( CONSTANT.KEY_FIRST_AD_SERVED, 1 );
		Start( "click Buttons.Play", "wait 3" );
		PutInPath( 12 );
		Run( "wait 2.2" );
		Assert.Contains( "popup: REVIVAL", Screen );
		int last = ScoreManager.GetLastScore();
		Run( "click Notification.Submit", "wait 0.5" );
		Assert.Contains( "Ads: rewarded video shown", output.ToString() );
		Assert.True( GlobalData.isInGamePlay && GlobalData.isToStartMainGame );
		Assert.False( ContextMenu.Instance.menu.activeSelf );
		Assert.InRange( ScoreManager.score, last, last + 15 );
	}

	[Fact]
	public void RevivalCountdownRunsOutAndCountsTheScore()
	{
		PlayerPrefs.SetInt( CONSTANT.KEY_FIRST_AD_SERVED, 1 );
		Start( "click Buttons.Play", "wait 3" );
		PutInPath( 12 );
		Run( "wait 2.2" );
		Run( "wait 4" );
		Assert.Contains( "popup: REVIVAL", Screen );
		Run( "wait 1.5" );
		Assert.DoesNotContain( "popup", Screen );
		Assert.Equal( ScoreManager.GetLastScore(), PlayerPrefs.GetInt( "stat_score" ) );
		Assert.False( GlobalData.isInGamePlay );
	}

	[Fact]
	public void BackKeyOrBackgroundPausesAndSubmitResumes()
	{
		Start( "click Buttons.Play", "wait 1", "key Escape" );
		Assert.Contains( "popup: PAUSE", Screen );
		float z = Player.Instance.transform.position.z;
		Run( "wait 1" );
		Assert.Equal( z, Player.Instance.transform.position.z );
		Run( "click Notification.Submit", "wait 1" );
		Assert.Equal( 1, Time.timeScale );
		Assert.DoesNotContain( "popup", Screen );
		Assert.True( Player.Instance.transform.position.z > z );
		Run( "pause" );
		Assert.Contains( "popup: PAUSE", Screen );
		Assert.Equal( 0, Time.timeScale );
	}

	[Fact]
	public void BackQuitsFromTheGameAndReturnsFromOtherScenes()
	{
		Start( "click Buttons.Stat", "wait 2" );
		Assert.Equal( 1, Application.loadedLevel );
		Run( "key Escape", "wait 2" );
		Assert.Equal( 0, Application.loadedLevel );
		Assert.False( Engine.quit );
		Run( "click Buttons.Back" );
		Assert.True( Engine.quit );
	}

	[Fact]
	public void TutorialModeStartsAndCancelReloads()
	{
		Start( "click Buttons.Help" );
		Assert.True( GlobalData.isInTutorial );
		Run( "click Buttons.Play", "wait 1", "click Buttons.CancelTutorial", "wait 1" );
		Assert.False( GlobalData.isInTutorial || GlobalData.isInGamePlay );
		Assert.Equal( 2, Count( "Tunnel - Menu" ) );
	}

	[Fact]
	public void ToggleSoundSilencesAndIsKept()
	{
		Start( "wait 0.1", "click Buttons.ToggleSound" );
		Assert.Contains( "Sound image: SoundOff", Screen );
		int sounds = Count( "sound:" );
		Run( "click Buttons.Leaderboard", "click Buttons.CancelTutorial", "wait 1" );
		Assert.Equal( sounds, Count( "sound:" ) );
		Assert.Contains( "Sound image: SoundOff", Screen );
		Run( "click Buttons.ToggleSound" );
		Assert.Contains( "Sound image: SoundOn", Screen );
		Assert.Equal( sounds + 1, Count( "sound: button" ) );
	}

	[Fact]
	public void NavigationFadesToEachSceneAndBack()
	{
		Start( "wait 0.1" );
		foreach( var (button, level) in new[] { ( "Stat", 1 ), ( "Language", 2 ), ( "MoreGames", 3 ), ( "PurchasePage", 4 ), ( "IncentiveWheel", 5 ) } ) {
			Run( "click Buttons." + button, "wait 0.4" );
			Assert.True( Navigation.Instance.canvasParent.activeSelf );
			Assert.InRange( Navigation.Instance.loadingPanel.color.a, 0.5f, 1.5f );
			Run( "wait 0.5" );
			Assert.Equal( level, Application.loadedLevel );
			Run( "wait 1" );
			Assert.False( Navigation.Instance.canvasParent.activeSelf );
			Run( "key Escape", "wait 2" );
		}
	}

	[Fact]
	public void ShopSellsCharactersForHundredRubiesAndTheChoiceIsWorn()
	{
		PlayerPrefs.SetInt( "vc", 150 );
		Start( "click Buttons.PurchasePage", "wait 2" );
		Assert.Equal( 3, Screen.Split( "Price" ).Length - 1 );
		Assert.Contains( "Balance: 150", Screen );
		Run( "click PlayerInfo.Select Blue" );
		Assert.True( IStore.IsPurchased( "Blue" ) );
		Assert.Contains( "Balance: 50", Screen );
		Assert.Contains( "sound: celebrate", output.ToString() );
		Run( "click PlayerInfo.Select Green" );
		Assert.False( IStore.IsPurchased( "Green" ) );
		Assert.Contains( "sound: notEnoughRuby", output.ToString() );
		Assert.Equal( "isTrigger", GameObject.Find( "Holder" ).GetComponent<Animator>().trigger );
		Run( "click PlayerInfo.Select Red", "click PlayerInfo.Select Blue" );
		Assert.Equal( "Selected", GameObject.Find( "Blue" ).GetComponent<PlayerInfo>().bg.sprite.name );
		Assert.Contains( "Balance: 50", Screen );
		Run( "key Escape", "wait 2" );
		Assert.Contains( "ball: Blue", Screen );
	}

	[Fact]
	public void RemoveAdAndRestoreAreAnsweredUnpaidAndAdsGoOn()
	{
		Start( "wait 0.1", "click Buttons.RemoveAd", "wait 0.5" );
		Assert.Contains( "popup: ERROR", Screen );
		Run( "click Buttons.RestorePurchase" );
		Assert.False( IStore.IsPurchased( ".removead" ) );
		SetAdCounters( 71, 0 );
		Run( "click Buttons.Play", "wait 0.5" );
		PutInPath( 12 );
		Run( "wait 1.2" );
		Assert.Contains( "Ads: interstitial shown", output.ToString() );
	}

	[Fact]
	public void RateOpensTheStoreAndIsNotAskedAgain()
	{
		PlayerPrefs.SetInt( "stat_games", 20 );
		Start( "wait 0.5" );
		Assert.Contains( "popup: RATE", Screen );
		Run( "click Notification.Submit", "wait 1" );
		Assert.Contains( "OpenURL: https://play.google.com/", output.ToString() );
		Run( "click Buttons.CancelTutorial", "wait 1" );
		Assert.DoesNotContain( "popup", Screen );
		PlayerPrefs.SetInt( RateApp.REVIEW_KEY, 0 );
		Run( "click Buttons.Rate", "click Buttons.CancelTutorial", "wait 1" );
		Assert.Equal( 2, Count( "OpenURL: https://play.google.com/" ) );
		Assert.DoesNotContain( "popup", Screen );
	}

	[Fact]
	public void ShareSendsTitleTextAndCaptureToTheAndroidPlugin()
	{
		Start( "wait 0.1", "click Buttons.Share" );
		Assert.Contains( "Android ralvetro.com.nativeshare.NativeShare.shareImage(Tunnel, Download this amazing game!, iVBORw0KGgo", output.ToString() );
	}

	[Fact]
	public void LeaderboardAchievementsAndTheNativeUnlock()
	{
		Start( "wait 0.1", "click Buttons.Leaderboard", "click Buttons.Achievement" );
		Assert.Contains( "Game services: leaderboard " + CONSTANT.LEADERBOARD_ID, output.ToString() );
		Assert.Contains( "Game services: achievements", output.ToString() );
		Services.API.AchievementAPI.UnlockAchievement( "first_run", 100 );
	}

	[Fact]
	public void FacebookOptionsEachRewardOnSuccess()
	{
		Start( "wait 0.1", "click Buttons.Facebook" );
		Assert.True( IncentiveService.Instance.fbOption.activeSelf );
		Run( "click Buttons.Facebook" );
		Assert.False( IncentiveService.Instance.fbOption.activeSelf );
		Run( "click Buttons.Facebook", "click Buttons.Like" );
		Assert.False( IncentiveService.Instance.fbOption.activeSelf );
		Assert.Contains( "OpenURL: " + CONSTANT.FB_PAGE_LINK, output.ToString() );
		Assert.Equal( 10, IStore.GetBalance( "vc" ) );
		Assert.Contains( "popup: SUCCESS", Screen );
		Run( "click Buttons.Invite", "click Buttons.ShareOnFacebook" );
		Assert.Equal( 50, IStore.GetBalance( "vc" ) );
	}

	[Fact]
	public void FreeGiftVideoBonusAndUnlockingACharacter()
	{
		Start( "wait 0.1", "click Buttons.FreeGift", "click Buttons.WatchAd" );
		Assert.Equal( 30, IStore.GetBalance( "vc" ) );
		Run( "click Buttons.UnloackCharacter", "wait 0.5" );
		Assert.Contains( "You need 100 rubies.", Screen );
		IStore.Give( "vc", 300 );
		for( int i = 0; i < 3; i++ ) {
			Run( "click Buttons.UnloackCharacter" );
		}
		Assert.Equal( 30, IStore.GetBalance( "vc" ) );
		Assert.False( PurchaseManager.Insatnce.IsCharactersAvailable() );
		Assert.Contains( "ball: " + PlayerPrefs.GetString( "p_LastPlayer" ), Screen );
		Run( "click Buttons.UnloackCharacter" );
		Assert.Contains( "Every character is unlocked already.", Screen );
	}

	[Fact]
	public void MoreGamesFirstStartSavesTheCatalogueFromResources()
	{
		Start( "wait 0.1" );
		JSONNode games = JSON.Parse( MoreGamesService.GetJSON() )["moreGames"];
		Assert.Equal( 2, games.Count );
		Assert.Equal( "https://play.google.com/store/apps/details?id=com.example.cuberun", MoreGamesService.GetURL( games[0] ) );
		Assert.Equal( 4, MoreGamesService.GetTexture( games[1][2] + ".png" ).width );
	}
}
