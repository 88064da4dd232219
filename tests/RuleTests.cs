/*
 * Checks the rules beneath the features one class at a time, often reaching private fields and
 * methods through reflection, so that a single decision can be set up and observed. Some tests
 * call Start first so that the scene's objects exist;
 * ObjectPoolHandsBackInactiveCopiesOfTheSamePrefab and LocalizeHasATextForEveryMessage work
 * without it. GameTest's reset means nothing changed here leaks into the next test, but cases
 * within one test that share an object are reset by hand.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading;
using AdInventory;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules that the jobs rest on, related cases together.
/// </summary>
public class RuleTests : GameTest
{
	[Fact]
	public void AdSchemeChoosesTheAd()
	{
		Start();
		AdScheme ads = AdScheme.Instance;
		// With score 0 and no first ad yet, 69 seconds since the last ad give no ad even after
		// five games, while 70 seconds give an interstitial.
		SetAdCounters( 69, 5 );
		Assert.Equal( FullScreenAdType.NONE, ads.DetermineAdTypeToShow( 0 ) );
		SetAdCounters( 70, 0 );
		Assert.Equal( FullScreenAdType.INTERSTITIAL, ads.DetermineAdTypeToShow( 0 ) );
		// After that choice the first-ad key exists.
		Assert.True( PlayerPrefs.HasKey( CONSTANT.KEY_FIRST_AD_SERVED ) );

		PlayerPrefs.SetInt( CONSTANT.KEY_HS, 100 );
		SetAdCounters( 0, 0 );
		// With a best score of 100 and both counters at 0, a score of 61 earns the rewarded video
		// and 60 does not.
		Assert.Equal( FullScreenAdType.REWARDED, ads.DetermineAdTypeToShow( 61 ) );
		Assert.Equal( FullScreenAdType.NONE, ads.DetermineAdTypeToShow( 60 ) );
		ads.ShowVideoAd( VideoType.REVIVAL_OFFER );
		// GameTest clears IN_REVIVAL, so the test starts with no revival; after a revival video
		// the next choice is NONE and the one after is REWARDED again.
		Assert.Equal( FullScreenAdType.NONE, ads.DetermineAdTypeToShow( 61 ) );
		Assert.Equal( FullScreenAdType.REWARDED, ads.DetermineAdTypeToShow( 61 ) );

	}

	[Fact]
	public void PlatformManagerKeepsAnObstacleRoundGoing()
	{
		Start();
		PlatformManager manager = PlatformManager.instance;
		MethodInfo round = typeof( PlatformManager ).GetMethod( "GetObstacleRound", BindingFlags.Instance | BindingFlags.NonPublic );
		// Each tuple is a private flag, how many calls of GetObstacleRound its round lasts and the
		// index those calls return; for example, isToShowRocketRound gives 3 for four calls.
		foreach( var (flag, length, index) in new[] { ( "isToShowCircleRound", 14, 1 ), ( "isToShowPillerRound", 24, 2 ), ( "isToShowRocketRound", 4, 3 ), ( "isToShowCrossRound", 6, 4 ) } ) {
			FieldInfo field = typeof( PlatformManager ).GetField( flag, BindingFlags.Instance | BindingFlags.NonPublic );
			field.SetValue( manager, true );
			for( int i = 0; i < length; i++ ) {
				Assert.Equal( index, round.Invoke( manager, null ) );
			}
			// The call after the round's last one clears the flag; its return value is not
			// checked.
			round.Invoke( manager, null );
			Assert.False( (bool)field.GetValue( manager ) );
			// totalRound and every flag are reset before the next tuple, so one round's count does
			// not run into the next.
			typeof( PlatformManager ).GetField( "totalRound", BindingFlags.Instance | BindingFlags.NonPublic ).SetValue( manager, 0 );
			foreach( string other in new[] { "isToShowCircleRound", "isToShowPillerRound", "isToShowRocketRound", "isToShowCrossRound" } ) {
				typeof( PlatformManager ).GetField( other, BindingFlags.Instance | BindingFlags.NonPublic ).SetValue( manager, false );
			}
		}
	}

	[Fact]
	public void PlatformSetsAreLaidAheadAndPaintedByStyle()
	{
		Start( "wait 0.5" );
		PlatformManager manager = PlatformManager.instance;
		PlatformObstacleSet set = manager.activePlatformObstacleSets[manager.activePlatformObstacleSets.Count - 1];
		PlatformObstacleSet before = manager.activePlatformObstacleSets[manager.activePlatformObstacleSets.Count - 2];
		// The newest obstacle set starts where the one before ends (its z plus its size) and lies
		// more than 60 units ahead of the player after half a second.
		Assert.Equal( before.transform.position.z + before.size, set.transform.position.z );
		Assert.True( set.transform.position.z > Player.Instance.transform.position.z + 60 );
		// Its serial materials are the entry for the last z rotation offset by 360, so a rotation
		// of -30 reads key 330.
		Assert.Same( manager.serialMaterialRotationKeyValue[(int)manager.lastZRotation + 360], set.serialMaterials );
		manager.CURRENT_STYLE = PlatformManager.PLATFORM_STYLE.SERIAL_LINE;
		set.ChangeMaterialsToPlatform();
		Platform ring = set.platforms[0];
		for( int i = 0; i < 12; i++ ) {
			// In SERIAL_LINE style, each of the 12 meshes of the first ring gets mat2 when its
			// index is listed in serialMaterials and mat1 otherwise.
			Assert.Same( Array.IndexOf( set.serialMaterials, i ) >= 0 ? manager.mat2 : manager.mat1, ring.meshes[i].GetComponent<MeshRenderer>().material );
		}
		manager.CURRENT_STYLE = PlatformManager.PLATFORM_STYLE.SERIAL;
		set.ChangeMaterialsToPlatform();
		// SERIAL style gives the first two meshes different materials.
		Assert.NotSame( ring.meshes[0].GetComponent<MeshRenderer>().material, ring.meshes[1].GetComponent<MeshRenderer>().material );
	}

	[Fact]
	public void ObjectPoolHandsBackInactiveCopiesOfTheSamePrefab()
	{
		GameObject a = new GameObject( "A" );
		GameObject b = new GameObject( "B" );
		List<GameObject> list = new List<GameObject>();
		ObjectPool.PreloadObjects( 2, a, null, list );
		// Preloading puts two inactive copies of A in the list.
		Assert.All( list, g => Assert.False( g.activeSelf ) );
		GameObject fromB = ObjectPool.Get.Object( b, null, list );
		// Asking for B, with only A copies in the list, clones B into it.
		Assert.Equal( "B(Clone)", fromB.name );
		Assert.Equal( 3, list.Count );
		// Asking for A again hands back the first inactive copy of A rather than making a new one.
		Assert.Same( list[0], ObjectPool.Get.Object( a, null, list ) );
		list[0].SetActive( true );
		list[1].SetActive( true );
		GameObject fresh = ObjectPool.Get.Object( a, null, list );
		// With both A copies active, a fourth object is cloned and returned inactive, even though
		// the B copy is in the list.
		Assert.Equal( 4, list.Count );
		Assert.False( fresh.activeSelf );
	}

	[Fact]
	public void StatCountsGamesSecondsAndScore()
	{
		Start();
		Assert.Equal( "0", Stat.GetTotalGamePlayed() );
		Stat.SetGamePlayCounts();
		Stat.SetGamePlayCounts();
		// Each SetGamePlayCounts adds one game to the string count.
		Assert.Equal( "2", Stat.GetTotalGamePlayed() );
		Stat.Instance.CountSeconds();
		Run( "wait 1.5" );
		Stat.Instance.StopCountingSeconds();
		Run( "wait 1" );
		// The second StopCountingSeconds adds nothing, so only the 1.5 seconds counted are kept.
		Stat.Instance.StopCountingSeconds();
		Assert.InRange( PlayerPrefs.GetFloat( "stat_seconds" ), 1.45f, 1.55f );
		ScoreManager.score = 12;
		Stat.SetScore();
		Stat.SetScore();
		// SetScore adds the current score on each call: 12 + 12 = 24.
		Assert.Equal( 24, PlayerPrefs.GetInt( "stat_score" ) );
	}

	[Fact]
	public void ScoreManagerKeepsTheBestScore()
	{
		PlayerPrefs.SetInt( CONSTANT.KEY_HS, 50 );
		PlayerPrefs.SetInt( "stat_games", 1 );
		ScoreManager.score = 40;
		// The static score and the saved last score are set before Start; GameTest's reset ran in
		// its constructor, so they survive into the menu.
		ScoreManager.SaveLastScore();
		Start( "wait 0.1" );
		Assert.Contains( "LastScore: 40", Screen );
		Assert.Contains( "BestScore: 50", Screen );
		// A last score of 40 under the best of 50 shows both but no celebration, leaves the best
		// as it was and reports nothing to the game services.
		Assert.False( ContextMenu.Instance.UIBestScoreCelebrationParent.activeSelf );
		Assert.Equal( 50, PlayerPrefs.GetInt( CONSTANT.KEY_HS ) );
		Assert.DoesNotContain( "Game services: score", output.ToString() );
	}

	[Fact]
	public void LocalizeHasATextForEveryMessage()
	{
		// GetMemberName reads the field name out of the lambda, and that name is the key
		// GetTextValue looks up.
		Assert.Equal( "paused", Localize.GetMemberName( () => Messages.paused ) );
		Assert.Equal( "Paused", Localize.Instance.GetTextValue( "paused" ) );
		// Every public field of Messages must have a non-empty text, so a message added without
		// one fails here.
		foreach( FieldInfo field in typeof( Messages ).GetFields() ) {
			Assert.False( string.IsNullOrEmpty( Localize.Instance.GetTextValue( field.Name ) ) );
		}
	}

	[Fact]
	public void MoreGamesLaterStartTakesAChangedListFromTheServer()
	{
		Start( "wait 0.1" );
		// With this host pointed at port 1 on this machine, the reload gets no new list, and the
		// saved one with Cube Run stays.
		WWW.hosts["www.ralvetro.example"] = "http://127.0.0.1:1";
		Run( "click Buttons.CancelTutorial", "wait 2" );
		Assert.Contains( "Cube Run", MoreGamesService.GetJSON() );

		HttpListener server = new HttpListener();
		// A listener on a random port serves files from stubs/MoreGamesServer by request path,
		// located from the build folder four levels up.
		int port = new System.Random().Next( 20000, 40000 );
		server.Prefixes.Add( "http://127.0.0.1:" + port + "/" );
		server.Start();
		new Thread( () => {
			while( server.IsListening ) {
				try {
					// GetContext throws once server.Stop runs; the empty catch swallows that, and
					// the loop ends because IsListening is then false.
					HttpListenerContext context = server.GetContext();
					byte[] body = File.ReadAllBytes( Path.Combine( AppContext.BaseDirectory, "..", "..", "..", "..", "stubs", "MoreGamesServer" ) + context.Request.Url.AbsolutePath );
					context.Response.OutputStream.Write( body );
					context.Response.Close();
				}
				catch( Exception ) {
				}
			}
		} ) { IsBackground = true }.Start();
		WWW.hosts["www.ralvetro.example"] = "http://127.0.0.1:" + port;
		// The next reload fetches the changed list from the listener, which adds Ball Drop and its
		// image.
		Run( "click Buttons.CancelTutorial", "wait 1" );
		server.Stop();
		Assert.Contains( "Ball Drop", MoreGamesService.GetJSON() );
		Assert.Equal( 4, MoreGamesService.GetTexture( "ball_drop.png" ).width );
	}
}
