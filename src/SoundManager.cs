/*
 * Plays sound effects through one AudioSource only while the saved setting is on, and flips that
 * setting. The setting is kept in PlayerPrefs under "sound" and counts as on while unset, so a
 * fresh install has sound.
 */
using UnityEngine;
using System;

public class SoundManager : MonoBehaviour 
{
	public static SoundManager Instance;
	public AudioSource audioSource;
	public AudioClip button;
	public AudioClip fall;
	public AudioClip ruby;
	public AudioClip destroy;
	public AudioClip celebrate;
	public AudioClip notEnoughRuby;
	public Sprite soundOnSprite;
	public Sprite soundOffSprite;
	
	private const string KEY_SOUND = "sound";
	
	void Awake()
	{
		if( Instance == null ) {
			Instance = this;
		}
	}
	
	public void PlaySound( AudioClip clip )
	{
		if( IsSoundOn() ) {
			audioSource.PlayOneShot( clip );
		}
	}
	
	/// <summary>
	/// Flips the saved setting and hands the new state to the callback.
	/// </summary>
	public void ToggleSound( Action<bool> isSound )
	{
		// Writes the opposite of the current state, so the IsSoundOn on the next line reads the
		// new value.
		PlayerPrefs.SetInt( KEY_SOUND, IsSoundOn() ? 0 : 1 );
		isSound( IsSoundOn() );
	}
	
	public void CheckSound()
	{
		ContextMenu.Instance.UISound.sprite = IsSoundOn() ? soundOnSprite : soundOffSprite;
	}
	
	bool IsSoundOn()
	{
		return PlayerPrefs.GetInt( KEY_SOUND, 1 ) == 1;
	}
}
