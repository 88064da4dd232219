/*
 * Plays the obstacle's animation once, when the player first comes near. OnEnable clears the near
 * flag and the rotation, so a re-enabled obstacle can trigger again.
 */
using UnityEngine;

public class CircleObstacle : MonoBehaviour 
{
	public Animator anim;
	private bool isToShow = false;
	private bool isNear = false;
    public int animatorId;
	
	void Start()
	{
		animatorId = Animator.StringToHash("CircleObstacle");
	}
	
	void OnEnable()
	{
		isNear = false;
		transform.localRotation = Quaternion.Euler( Vector3.zero );
	}
	
	void Update()
	{
		if( GamePlay.current.player.IsPlayerNear( transform.position ) && !isNear ) {
			isToShow = true;
			isNear = true;
		}
		
		if( isToShow ) {
			isToShow = false;
			anim.Play( animatorId );
		}
	}
}
