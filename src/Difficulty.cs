/*
 * Raises player speed at set scores. When ScoreManager.score equals a table key, that entry's
 * forward and inverse rotation speeds become the targets, and UpdateDifficulty eases the player's
 * speeds toward them each frame. SaveDifficulty copies the targets into static fields, which
 * outlive the scene reload at game over, and SetLastDifficulty restores them on revive.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Difficulty : MonoBehaviour 
{
	/// <summary>
	/// Keys are exact scores, not ranges. At score 50 the target becomes 27, and it stays 27
	/// through scores 51 to 59 until 60 is reached.
	/// </summary>
	public Dictionary<int,float> playerForwardSpeeds  = new Dictionary<int, float>()
		{
			#region data_player_forward_speeds
			{0,25f},
			{25,26f},
			{50,27},
			{60,28f},
			{70,30f},
			{100,31f},
			{110,32f},
			{120,35f}
			#endregion
		};
		
	public Dictionary<int,float> playerInverseRotationSpeeds  = new Dictionary<int, float>()
		{
			#region data_player_rotation_speeds
			{0,3.50f},
			{25,3.55f},
			{50,3.6f},
			{60,3.7f},
			{70,3.8f},
			{100,3.9f},
			{110,4.1f},
			{120,4.2f}
			#endregion
		};
	
	private float currentForwardSpeed;
	private float targetForwardSpeed;
	private static float lastForwardSpeed;
	private float currentInverseRotationSpeed;
	private float targetInverseRotationSpeed;
	private static float lastInverseRotationSpeed;
	
	public void UpdateDifficulty()
	{
		// The current speed is read back from the player only when a target is set, so the ease
		// starts from the player's actual speed.
		if( playerForwardSpeeds.ContainsKey( ScoreManager.score ) ) {
			targetForwardSpeed = playerForwardSpeeds[ScoreManager.score];
			currentForwardSpeed = GamePlay.current.player.forwardSpeed;
		}
			
		if( playerForwardSpeeds.ContainsKey( ScoreManager.score ) ) {
			targetInverseRotationSpeed = playerInverseRotationSpeeds[ScoreManager.score];
			currentInverseRotationSpeed = GamePlay.current.player.inverseRotationSpeed;
		}
			
		// Each frame closes deltaTime / 0.2 of the remaining gap, so the speeds reach the table's
		// values, most of the way in about 0.2 s.
		GamePlay.current.player.forwardSpeed = currentForwardSpeed = Mathf.Lerp( currentForwardSpeed, targetForwardSpeed, Time.deltaTime / 0.2f );
		GamePlay.current.player.inverseRotationSpeed = currentInverseRotationSpeed = Mathf.Lerp( currentInverseRotationSpeed, targetInverseRotationSpeed, Time.deltaTime / 0.2f );
	}
	
	public void SaveDifficulty()
	{
		lastForwardSpeed = targetForwardSpeed;
		lastInverseRotationSpeed = targetInverseRotationSpeed;
	}
	
	public void SetLastDifficulty()
	{
		// Current and target both take the saved values, so a revive resumes at the saved speed
		// with no ramp.
		currentForwardSpeed = lastForwardSpeed;
		currentInverseRotationSpeed = lastInverseRotationSpeed;
		
		targetForwardSpeed = lastForwardSpeed;
		targetInverseRotationSpeed = lastInverseRotationSpeed;
	}
}
