using UnityEngine;

/// <summary>
/// Games played, seconds played and the scores, kept in PlayerPrefs.
/// </summary>
public class Stat : MonoBehaviour 
{
	public static Stat Instance;
	
	private const string KEY_GAMES = "stat_games";
	private const string KEY_SECONDS = "stat_seconds";
	private const string KEY_SCORE = "stat_score";
	
	private bool isCounting;
	private float seconds;
	
	void Awake()
	{
		if( Instance == null ) {
			Instance = this;
		}
	}
	
	void Update()
	{
		if( isCounting ) {
			seconds += Time.deltaTime;
		}
	}
	
	public static string GetTotalGamePlayed()
	{
		return PlayerPrefs.GetInt( KEY_GAMES ).ToString();
	}
	
	public static void SetGamePlayCounts()
	{
		PlayerPrefs.SetInt( KEY_GAMES, PlayerPrefs.GetInt( KEY_GAMES ) + 1 );
	}
	
	public void CountSeconds()
	{
		isCounting = true;
	}
	
	public void StopCountingSeconds()
	{
		if( isCounting ) {
			isCounting = false;
			PlayerPrefs.SetFloat( KEY_SECONDS, PlayerPrefs.GetFloat( KEY_SECONDS ) + seconds );
			seconds = 0;
		}
	}
	
	/// <summary>
	/// Adds the game's final score to the total.
	/// </summary>
	public static void SetScore()
	{
		PlayerPrefs.SetInt( KEY_SCORE, PlayerPrefs.GetInt( KEY_SCORE ) + ScoreManager.score );
	}
}
