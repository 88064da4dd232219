/*
 * Runs whole features of the game through the Example driver: each test seeds PlayerPrefs or
 * static fields, feeds commands such as click, wait, key, press, release and pause, then checks
 * the rendered Screen text, the printed output and the game's static state. GameTest resets the
 * engine and the saved data before each test, so values written here do not carry over. Count goes
 * over everything printed since the test began, so later asserts on it are running totals.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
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
		// The balance key "vc" and the saved character are written before Start, so the menu shows
		// 7 rubies and the Blue ball from the beginning.
		PlayerPrefs.SetInt( "vc", 7 );
		PlayerPrefs.SetString( "p_LastPlayer", "Blue" );
		Start( "wait 0.5" );
		Assert.Contains( "Rubies: 7", Screen );
		Assert.Contains( "Sound image: SoundOn", Screen );
		// There is no LastScore line before any saved game; ScoreManagerKeepsTheBestScore seeds
		// one and gets it shown.
		Assert.DoesNotContain( "LastScore", Screen );
		Assert.Contains( "ball: Blue", Screen );
		// Lower bounds only: by half a second the platform manager holds at least 25 platform sets
		// and 8 obstacle sets.
		Assert.True( PlatformManager.instance.activePlatformSets.Count >= 25 );
		Assert.True( PlatformManager.instance.activePlatformObstacleSets.Count >= 8 );
	}

	[Fact]
	public void PlayHidesMenuCountsScoreAndRaisesSpeed()
	{
		Start( "click Buttons.Play", "wait 1.9" );
		// After 1.9 seconds of play the menu is hidden, but no point has been scored yet.
		Assert.False( ContextMenu.Instance.menu.activeSelf );
		Assert.Equal( 0, ScoreManager.score );
		Run( "wait 3.3" );
		Assert.InRange( ScoreManager.score, 71, 85 );
		Assert.Contains( "Score: " + ScoreManager.score, Screen );
		// At 5.2 seconds in all, forward speed has climbed to just under or at 30 and
		// inverseRotationSpeed to about 3.8; the bands are narrow, so a change to how speed grows
		// shows here.
		Assert.InRange( Player.Instance.forwardSpeed, 29.5f, 30 );
		Assert.InRange( Player.Instance.inverseRotationSpeed, 3.75f, 3.8f );
		// The games-played stat is a string and already reads "1" while the first game is still
		// running.
		Assert.Equal( "1", Stat.GetTotalGamePlayed() );
	}

	[Fact]
	public void TouchRollsThePlayerTheOtherWayWhileHeld()
	{
		Start( "click Buttons.Play", "wait 0.5" );
		// turn gives the signed change of the roll angle (eulerAngles.z) over the command plus 0.1
		// seconds, wrapped into -180 to 180.
		Func<string, float> turn = (string command) => {
			float before = Player.Instance.transform.rotation.eulerAngles.z;
			Run( command, "wait 0.1" );
			// Adding 540 before the modulo keeps the left side positive and shifts by 180: a roll
			// from 350 to 10 gives (10 - 350 + 540) % 360 - 180 = 20, not -340.
			return ( Player.Instance.transform.rotation.eulerAngles.z - before + 540 ) % 360 - 180;
		};
		// With no touch the player rolls 10 to 15 degrees in 0.1 seconds; holding the press turns
		// it 40 to 50 the other way, and after release it goes back to the first direction.
		Assert.InRange( turn( "wait 0" ), 10, 15 );
		Assert.InRange( turn( "press" ), -50, -40 );
		Assert.InRange( turn( "release" ), 2, 15 );
	}

	[Fact]
	public void CoinGivesARuby()
	{
		Start( "click Buttons.Play", "wait 5.3" );
		// By 5.3 seconds between 1 and 10 rubies are held, as many as the ruby sounds printed, and
		// the menu's balance text shows the same number.
		Assert.InRange( IStore.GetBalance( "vc" ), 1, 10 );
		Assert.Equal( IStore.GetBalance( "vc" ), Count( "sound: ruby" ) );
		Assert.Equal( IStore.GetBalance( "vc" ).ToString(), ContextMenu.Instance.UIRubyBalance.text );
	}

	[Fact]
	public void CrashOnAnObstacleEndsTheGameASecondLater()
	{
		// Example.Start with 4 instead of Start's 1 gives a play that hits an obstacle by 5.5
		// seconds; with 1 the same time ends in a fall through a gap, as the next test shows.
		Example.Start( 4 );
		Run( "click Buttons.Play", "wait 5.5" );
		Assert.False( Player.Instance.gameObject.activeSelf );
		Assert.True( Player.Instance.destroyParticleSystem.isPlaying );
		Assert.True( CameraService.Instance.flashPanel.gameObject.activeSelf );
		Assert.Contains( "sound: destroy", output.ToString() );
		// The crash hides the player and starts the effects at once, but gameplay stays on for up
		// to a second before the game ends.
		Assert.True( GlobalData.isInGamePlay );
		Run( "wait 1" );
		Assert.False( GlobalData.isInGamePlay );
	}

	[Fact]
	public void FallingThroughAGapDropsOutOfSightThenEndsTheGameOnce()
	{
		Start( "click Buttons.Play", "wait 5.5" );
		// The fall sets isInGameOver while isInGamePlay is still true; the end itself comes within
		// 1.5 seconds more.
		Assert.True( GlobalData.isInGameOver && GlobalData.isInGamePlay );
		Assert.Contains( "sound: fall", output.ToString() );
		Run( "wait 1.5" );
		Assert.False( GlobalData.isInGamePlay );
		// Exactly one "Tunnel - Game Over" line is printed, so one fall runs the game over once.
		Assert.Equal( 1, Count( "Tunnel - Game Over" ) );
	}

	[Fact]
	public void GameOverShowsLastAndNewBestScore()
	{
		// With a best score of 30, any score of 31 or more from PlayAGame is a new best.
		PlayerPrefs.SetInt( CONSTANT.KEY_HS, 30 );
		Start();
		PlayAGame();
		int last = ScoreManager.GetLastScore();
		Assert.InRange( last, 31, 200 );
		// The new best is saved, the menu scene (level 0) is loaded again, both score lines show
		// it, and it is sent to the game services.
		Assert.Equal( last, PlayerPrefs.GetInt( CONSTANT.KEY_HS ) );
		Assert.Equal( 0, Application.loadedLevel );
		Assert.Contains( "LastScore: " + last, Screen );
		Assert.Contains( "BestScore: " + last, Screen );
		Assert.Contains( "New best score!", Screen );
		Assert.Contains( "Game services: score " + last, output.ToString() );
	}

	[Fact]
	public void RevivalVideoGoesOnFromTheLastScore()
	{
		// Marks the first ad as served, the key DetermineAdTypeToShow writes with its first
		// interstitial (see RuleTests.AdSchemeChoosesTheAd); with it, the end of this game offers
		// the revival video.
		PlayerPrefs.SetInt( CONSTANT.KEY_FIRST_AD_SERVED, 1 );
		Start();
		PlayAGame();
		Assert.Contains( "popup: REVIVAL", Screen );
		int last = ScoreManager.GetLastScore();
		// Submit accepts the offer: the rewarded video plays, as GameTest sets
		// AdNetwork.isVideoReady, and play restarts without the menu.
		Run( "click Notification.Submit", "wait 0.6" );
		Assert.Contains( "Ads: rewarded video shown", output.ToString() );
		Assert.True( GlobalData.isInGamePlay && GlobalData.isToStartMainGame );
		Assert.False( ContextMenu.Instance.menu.activeSelf );
		// The speed saved at game over: Difficulty's 30 from score 70.
		Assert.Equal( 30, Player.Instance.forwardSpeed, 2 );
		// Scoring resumes from the saved score rather than from 0: after 0.6 seconds it is 1 to 15
		// above it.
		Assert.InRange( ScoreManager.score, last + 1, last + 15 );
	}

	[Fact]
	public void RevivalCountdownRunsOutAndCountsTheScore()
	{
		PlayerPrefs.SetInt( CONSTANT.KEY_FIRST_AD_SERVED, 1 );
		Start();
		PlayAGame();
		// PlayAGame has already waited 2 seconds; after 3.5 more the revival popup still stands,
		// and 2 more close it.
		Run( "wait 3.5" );
		Assert.Contains( "popup: REVIVAL", Screen );
		Run( "wait 2" );
		Assert.DoesNotContain( "popup", Screen );
		// When the countdown runs out its fill image is full, the game's score has been added to
		// the stat total and gameplay is off.
		Assert.Equal( 1, Notification.Notify.UIRevivalImage.GetComponent<Revival>().full.fillAmount );
		Assert.Equal( ScoreManager.GetLastScore(), PlayerPrefs.GetInt( "stat_score" ) );
		Assert.False( GlobalData.isInGamePlay );
	}

	[Fact]
	public void BackKeyOrBackgroundPausesAndSubmitResumes()
	{
		Start( "click Buttons.Play", "wait 1", "key Escape" );
		Assert.Contains( "popup: PAUSE", Screen );
		// While paused, the player's z position does not change over a second of waiting.
		float z = Player.Instance.transform.position.z;
		Run( "wait 1" );
		Assert.Equal( z, Player.Instance.transform.position.z );
		Run( "click Notification.Submit", "wait 1" );
		// Submit resumes with timeScale back at 1 and the player moving forward again.
		Assert.Equal( 1, Time.timeScale );
		Assert.DoesNotContain( "popup", Screen );
		Assert.True( Player.Instance.transform.position.z > z );
		// "pause" sends the app to the background, which opens the same popup and stops time
		// (timeScale 0).
		Run( "pause" );
		Assert.Contains( "popup: PAUSE", Screen );
		Assert.Equal( 0, Time.timeScale );
	}

	[Fact]
	public void BackQuitsFromTheGameAndReturnsFromOtherScenes()
	{
		Start( "click Buttons.Stat", "wait 2" );
		// Stat opens scene 1, where Escape goes back to scene 0 rather than quitting; Back in the
		// menu then sets Engine.quit.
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
		// Cancel reloads the menu scene, so "Tunnel - Menu" is printed twice: once at start and
		// once after the reload.
		Assert.Equal( 2, Count( "Tunnel - Menu" ) );
	}

	[Fact]
	public void ToggleSoundSilencesAndIsKept()
	{
		Start( "wait 0.1", "click Buttons.ToggleSound" );
		Assert.Contains( "Sound image: SoundOff", Screen );
		// sounds counts every sound printed so far; while silenced, the later clicks and the
		// reload add none.
		int sounds = Count( "sound:" );
		Run( "click Buttons.Leaderboard", "click Buttons.CancelTutorial", "wait 1" );
		Assert.Equal( sounds, Count( "sound:" ) );
		Assert.Contains( "Sound image: SoundOff", Screen );
		Run( "click Buttons.ToggleSound" );
		Assert.Contains( "Sound image: SoundOn", Screen );
		// Every sound before was a button sound, and switching sound back on plays exactly one
		// more.
		Assert.Equal( sounds + 1, Count( "sound: button" ) );
	}

	[Fact]
	public void NavigationFadesToEachSceneAndBack()
	{
		Start( "wait 0.1" );
		// Each button fades to its own scene, 1 to 5 in this order; Escape and 2 seconds bring the
		// menu back before the next one.
		foreach( var (button, level) in new[] { ( "Stat", 1 ), ( "Language", 2 ), ( "MoreGames", 3 ), ( "PurchasePage", 4 ), ( "IncentiveWheel", 5 ) } ) {
			Run( "click Buttons." + button, "wait 0.4" );
			Assert.True( Navigation.Instance.canvasParent.activeSelf );
			// At 0.4 seconds the fade canvas is up and the loading panel is at least half opaque;
			// at 0.9 the scene has changed; at 1.9 the canvas is hidden again.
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
		PlayerPrefs.SetInt( "vc", 100 );
		PlayerPrefs.SetInt( "owned_Blue", 1 );
		Start( "click Buttons.PurchasePage", "wait 2" );
		// Two price labels show on the page, with Blue owned and 100 rubies held.
		Assert.Equal( 2, Screen.Split( "Price" ).Length - 1 );
		Assert.Contains( "Balance: 100", Screen );
		Run( "click PlayerInfo.Select Blue" );
		// Selecting an owned character gives it the Selected background.
		Assert.Equal( "Selected", GameObject.Find( "Blue" ).GetComponent<PlayerInfo>().bg.sprite.name );
		Run( "click PlayerInfo.Select Green" );
		// Selecting Green, not owned, buys it with all 100 rubies and plays the celebration.
		Assert.True( IStore.IsPurchased( "Green" ) );
		Assert.Contains( "Balance: 0", Screen );
		Assert.Contains( "sound: celebrate", output.ToString() );
		Run( "click PlayerInfo.Select Gold" );
		// Gold cannot be bought with 0 rubies: nothing is bought, the not-enough sound plays and
		// the Holder animator is triggered.
		Assert.False( IStore.IsPurchased( "Gold" ) );
		Assert.Contains( "sound: notEnoughRuby", output.ToString() );
		Assert.Equal( "isTrigger", GameObject.Find( "Holder" ).GetComponent<Animator>().trigger );
		Run( "key Escape", "wait 2" );
		// Back in the menu the ball is Green, the last character selected.
		Assert.Contains( "ball: Green", Screen );
	}

	[Fact]
	public void RemoveAdAndRestoreAreAnsweredUnpaidAndAdsGoOn()
	{
		Start( "wait 0.1", "click Buttons.RemoveAd", "wait 0.5" );
		// RemoveAd is answered with an ERROR popup after half a second.
		Assert.Contains( "popup: ERROR", Screen );
		Run( "click Buttons.RestorePurchase" );
		Assert.Contains( "Billing: restore", output.ToString() );
		StandIns.AdNetwork.isVideoReady = false;
		// With the video not ready and 71 seconds since the last ad, this game's end shows an
		// interstitial.
		SetAdCounters( 71, 0 );
		PlayAGame();
		Assert.Contains( "Ads: interstitial shown", output.ToString() );
	}

	[Fact]
	public void AdsFollowTheGameCountTheLastAdAndTheVideo()
	{
		PlayerPrefs.SetInt( CONSTANT.KEY_FIRST_AD_SERVED, 1 );
		PlayerPrefs.SetInt( CONSTANT.KEY_HS, 1000 );
		Start();
		SetAdCounters( 31, 1 );
		// The first game, after 31 seconds and one game since the last ad, ends without a popup;
		// the second ends with the revival offer, which is then closed.
		PlayAGame();
		Assert.DoesNotContain( "popup", Screen );
		PlayAGame();
		Assert.Contains( "popup: REVIVAL", Screen );
		Run( "click Notification.ClosePopUp", "wait 1" );
		SetAdCounters( 61, 0 );
		PlayAGame();
		Assert.DoesNotContain( "popup", Screen );
		// Count covers the whole test's output, so these are totals: one interstitial after the
		// third game, two after the fourth.
		Assert.Equal( 1, Count( "Ads: interstitial shown" ) );
		// The fourth game has no video ready and a best score of 0, and it still ends in an
		// interstitial without a popup.
		StandIns.AdNetwork.isVideoReady = false;
		PlayerPrefs.SetInt( CONSTANT.KEY_HS, 0 );
		SetAdCounters( 61, 0 );
		PlayAGame();
		Assert.DoesNotContain( "popup", Screen );
		Assert.Equal( 2, Count( "Ads: interstitial shown" ) );
	}

	[Fact]
	public void RateOpensTheStoreAndIsNotAskedAgain()
	{
		// With twenty games played, the menu asks for a rating within half a second of start.
		PlayerPrefs.SetInt( "stat_games", 20 );
		Start( "wait 0.5" );
		Assert.Contains( "popup: RATE", Screen );
		Run( "click Notification.Submit", "wait 1" );
		Assert.Contains( "OpenURL: https://play.google.com/", output.ToString() );
		// After the reload, the rate popup does not come back.
		Run( "click Buttons.CancelTutorial", "wait 1" );
		Assert.DoesNotContain( "popup", Screen );
		// With REVIEW_KEY cleared, the popup still stays away after a reload, but the Rate button
		// opens the store again, making two store URLs in all.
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
		string file = Path.Combine( Application.persistentDataPath, "native.txt" );
		using( FileStream native = File.Create( file ) ) {
			// dup keeps a copy of descriptor 1 so it can be put back, and dup2 points descriptor 1
			// at the file while the unlock runs: its text goes straight to the process's standard
			// output, which Console.SetOut in GameTest does not catch.
			int stdout = dup( 1 );
			dup2( (int)native.SafeFileHandle.DangerousGetHandle(), 1 );
			Services.API.AchievementAPI.UnlockAchievement( "first_run", 100 );
			dup2( stdout, 1 );
		}
		// The level prints as 100.0, followed by a newline.
		Assert.Equal( "iOS: achievement first_run unlocked at 100.0\n", File.ReadAllText( file ) );
	}

	/// <summary>
	/// dup and dup2 come from the C library, so this test needs a system where "libc" loads.
	/// </summary>
	[DllImport( "libc" )]
	static extern int dup( int fd );

	[DllImport( "libc" )]
	static extern int dup2( int fd, int fd2 );

	[Fact]
	public void FacebookOptionsEachRewardOnSuccess()
	{
		Start( "wait 0.1", "click Buttons.Facebook" );
		// The Facebook button opens the options panel, and a second click closes it.
		Assert.True( IncentiveService.Instance.fbOption.activeSelf );
		Run( "click Buttons.Facebook" );
		Assert.False( IncentiveService.Instance.fbOption.activeSelf );
		Run( "click Buttons.Facebook", "click Buttons.Like" );
		Assert.False( IncentiveService.Instance.fbOption.activeSelf );
		Assert.Contains( "OpenURL: " + CONSTANT.FB_PAGE_LINK, output.ToString() );
		// Like opens the page and pays 10 rubies with a SUCCESS popup; Invite and ShareOnFacebook
		// then bring the balance to 50.
		Assert.Equal( 10, IStore.GetBalance( "vc" ) );
		Assert.Contains( "popup: SUCCESS", Screen );
		Run( "click Buttons.Invite", "click Buttons.ShareOnFacebook" );
		Assert.Equal( 50, IStore.GetBalance( "vc" ) );
	}

	[Fact]
	public void FreeGiftVideoBonusAndUnlockingACharacter()
	{
		Start( "wait 0.1", "click Buttons.FreeGift", "click Buttons.WatchAd" );
		// The free-gift video pays 30 rubies, short of the 100 an unlock costs, so unlocking shows
		// the shortfall message.
		Assert.Equal( 30, IStore.GetBalance( "vc" ) );
		Run( "click Buttons.UnloackCharacter", "wait 0.5" );
		Assert.Contains( "You need 100 rubies.", Screen );
		IStore.Give( "vc", 300 );
		for( int i = 0; i < 3; i++ ) {
			Run( "click Buttons.UnloackCharacter" );
		}
		// Three unlocks take 300 of the 330 rubies and leave no character to unlock; the menu's
		// ball is whichever character p_LastPlayer now holds.
		Assert.Equal( 30, IStore.GetBalance( "vc" ) );
		Assert.False( PurchaseManager.Instance.IsCharactersAvailable() );
		Assert.Contains( "ball: " + PlayerPrefs.GetString( "p_LastPlayer" ), Screen );
		Run( "click Buttons.UnloackCharacter" );
		// A fourth unlock shows the message that all characters are unlocked.
		Assert.Contains( "Every character is unlocked already.", Screen );
	}

	[Fact]
	public void MoreGamesFirstStartSavesTheCatalogueFromResources()
	{
		Start( "wait 0.1" );
		// On a first start the catalogue comes from Resources and is saved: two games, the first
		// with its store URL.
		JSONNode games = JSON.Parse( MoreGamesService.GetJSON() )["moreGames"];
		Assert.Equal( 2, games.Count );
		Assert.Equal( "https://play.google.com/store/apps/details?id=com.example.cuberun", MoreGamesService.GetURL( games[0] ) );
		// Item 2 of a game entry names its image, which loads as a texture 4 pixels wide.
		Assert.Equal( 4, MoreGamesService.GetTexture( games[1][2] + ".png" ).width );
	}
}
