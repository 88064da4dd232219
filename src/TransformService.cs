/*
 * Animates a value over time through one shared frame loop, Tween, which passes a 0-to-1 fraction
 * to a setter lambda each frame and calls done(true) at the end. Each public method reads the
 * start value when it is called, builds the lambda and starts Tween on Runner or on a given owner.
 * Actions reuses Fading and Zooming in the same way. If the host's coroutines stop first, done is
 * never called.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

/// <summary>
/// Moves, fades, zooms and delays over a duration, each with an optional done callback. All run as
/// coroutines: the static forms on a runner that lives across scene loads, Delay and Actions on
/// the owner given.
/// </summary>
public class TransformService : MonoBehaviour 
{
	private static TransformService runner;
	
	/// <summary>
	/// Made on first use and kept across scene loads. Once destroyed, it compares equal to null, so
	/// a new runner is made.
	/// </summary>
	static TransformService Runner
	{
		get {
			if( runner == null ) {
				GameObject g = new GameObject( "TransformService" );
				DontDestroyOnLoad( g );
				runner = g.AddComponent<TransformService>();
			}
			return runner;
		}
	}
	
	public static void Move( Transform target, Vector3 position, float duration, Action<bool> done = null )
	{
		Vector3 from = target.localPosition;
		Runner.StartCoroutine( Tween( duration, (float t) => target.localPosition = Vector3.Lerp( from, position, t ), done ) );
	}
	
	public static void Fade( Image target, float alpha, float duration, Action<bool> done = null )
	{
		Runner.StartCoroutine( Fading( target, alpha, duration, done ) );
	}
	
	public static void Fade( ParticleSystem target, float alpha, float duration, Action<bool> done = null )
	{
		float from = target.startColor.a;
		// Colors.Alpha takes a 0–255 value, so the lerped alpha is scaled up here and divided back
		// there: fading from 1 to 0, at t = 0.25 the stored alpha is 0.75.
		Runner.StartCoroutine( Tween( duration, (float t) => target.startColor = Colors.Alpha( target.startColor, Mathf.Lerp( from, alpha, t ) * 255 ), done ) );
	}
	
	public static void Zoom( Transform target, Vector3 scale, float duration, Action<bool> done = null )
	{
		Runner.StartCoroutine( Zooming( target, scale, duration, done ) );
	}
	
	public static void Delay( MonoBehaviour owner, float seconds, Action<bool> done )
	{
		owner.StartCoroutine( Tween( seconds, (float t) => {}, done ) );
	}
	
	internal static IEnumerator Fading( Image target, float alpha, float duration, Action<bool> done )
	{
		float from = target.color.a;
		return Tween( duration, (float t) => target.color = Colors.Alpha( target.color, Mathf.Lerp( from, alpha, t ) * 255 ), done );
	}
	
	internal static IEnumerator Zooming( Transform target, Vector3 scale, float duration, Action<bool> done )
	{
		Vector3 from = target.localScale;
		return Tween( duration, (float t) => target.localScale = Vector3.Lerp( from, scale, t ), done );
	}
	
	static IEnumerator Tween( float duration, Action<float> step, Action<bool> done )
	{
		// Inside the loop t stays below 1: with duration 0.5 and 1/60 s frames, step gets 0
		// (inside StartCoroutine), then 1/30, 2/30 and so on, and the step(1) after the loop lands
		// exactly on the end value. A duration of 0 or less skips the loop, so the tween finishes
		// before the start call returns.
		for( float elapsed = 0; elapsed < duration; elapsed += Time.deltaTime ) {
			step( elapsed / duration );
			yield return null;
		}
		step( 1 );
		
		if( done != null ) {
			done( true );
		}
	}
}

/// <summary>
/// TransformService's tweens on a given owner's coroutines.
/// </summary>
public class Actions 
{
	public static void FadeTo( MonoBehaviour owner, Image target, float alpha, float duration )
	{
		owner.StartCoroutine( TransformService.Fading( target, alpha, duration, null ) );
	}
	
	public static void ZoomTo( MonoBehaviour owner, GameObject target, Vector3 scale, float duration )
	{
		owner.StartCoroutine( TransformService.Zooming( target.transform, scale, duration, null ) );
	}
}

public class Colors 
{
	/// <summary>
	/// The colour with its alpha given on a 0–255 scale.
	/// </summary>
	public static Color Alpha( Color color, float alpha )
	{
		color.a = alpha / 255f;
		return color;
	}
}
