using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior( DisableTestParallelization = true )]

/// <summary>
/// Each test starts from nothing: no objects, no saved state, the static flags cleared. What the
/// game and the stand-ins print is kept in output. After it, its data folder goes and the studio's
/// server address is put back.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected StringWriter output = new StringWriter();
	private TextWriter console = Console.Out;
	private Dictionary<string, string> hosts = new Dictionary<string, string>( WWW.hosts );

	protected GameTest()
	{
		Engine.Reset();
		Application.persistentDataPath = Path.Combine( Path.GetTempPath(), "tunnel-tests", Guid.NewGuid().ToString() );
		GlobalData.isInGamePlay = GlobalData.isInPause = GlobalData.isInTutorial = GlobalData.isInGameOver = GlobalData.isToStartMainGame = false;
		ScoreManager.score = 0;
		GameManager.isToShowRevivalOffer = false;
		PlatformManager.isToChangeCurveDirection = false;
		StandIns.AdNetwork.isVideoReady = true;
		SetAdCounters( 0, 0 );
		SetStatic( typeof( AdScheme ), "IN_REVIVAL", false );
		Console.SetOut( output );
	}

	public void Dispose()
	{
		Console.SetOut( console );
		WWW.hosts = hosts;
		Engine.Reset();
		if( Directory.Exists( Application.persistentDataPath ) ) {
			Directory.Delete( Application.persistentDataPath, true );
		}
	}

	protected static void SetStatic( Type type, string field, object value )
	{
		type.GetField( field, BindingFlags.Static | BindingFlags.NonPublic ).SetValue( null, value );
	}

	protected static void SetAdCounters( float seconds, int games )
	{
		SetStatic( typeof( AdScheme ), "LAST_AD_TIME_COUNTER", seconds );
		SetStatic( typeof( AdScheme ), "LAST_AD_GAME_COUNTER", games );
	}

	protected void Start( params string[] commands )
	{
		Example.Start( 1 );
		Run( commands );
	}

	protected void Run( params string[] commands )
	{
		foreach( string command in commands ) {
			Example.Run( command );
		}
	}

	protected string Screen { get { return Example.Show(); } }

	protected int Count( string text )
	{
		return output.ToString().Split( text ).Length - 1;
	}

	/// <summary>
	/// Plays a game without steering until it ends in the tunnel, then waits for the menu.
	/// </summary>
	protected void PlayAGame()
	{
		Run( "click Buttons.Play" );
		for( int i = 0; i < 600 && GlobalData.isInGamePlay; i++ ) {
			Run( "wait 0" );
		}
		Run( "wait 2" );
	}
}
