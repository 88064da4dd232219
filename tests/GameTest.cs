using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior( DisableTestParallelization = true )]

/// <summary>
/// Each test starts from nothing: no objects, no saved state, the static flags cleared. What the
/// game and the stand-ins print is kept in output.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected StringWriter output = new StringWriter();
	private TextWriter console = Console.Out;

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
		Engine.Reset();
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
	/// A sphere on the layer, just ahead of the ball (or under it, outward from the tunnel's axis).
	/// </summary>
	protected void PutInPath( int layer, bool isUnder = false )
	{
		Transform player = Player.Instance.transform;
		GameObject thing = new GameObject( "InPath" ) { layer = layer };
		thing.AddComponent<SphereCollider>().radius = isUnder ? 1 : 0.5f;
		thing.transform.position = Player.Instance.mesh.transform.position + player.forward * 1.5f - ( isUnder ? player.up : Vector3.zero );
	}
}
