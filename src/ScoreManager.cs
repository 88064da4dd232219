using UnityEngine;
using UnityEngine.UI;

public class ScoreManager : MonoBehaviour 
{
	public static ScoreManager Instance;
	public static int score;
	public float meter;
	public Text UIScore;
	public Text UILastScore;
	public Text UIBestScore;
	
	private const string KEY_LAST_SCORE = "key_ls";
	
	void Awake()
	{
		if( Instance == null ) {
			Instance = this;
		}
	}
	
	/// <summary>
	/// Called every frame in play. Once the main game has started, the meter grows with the distance
	/// that the player covers and the score is its whole part.
	/// </summary>
	public void UpdateScore()
	{
		if( GlobalData.isToStartMainGame && !GlobalData.isInGameOver ) {
			meter += GamePlay.current.player.forwardSpeed * Time.deltaTime;
			score = (int)meter;
			UIScore.text = score.ToString();
		}
	}
	
	public static void SaveLastScore()
	{
		PlayerPrefs.SetInt( KEY_LAST_SCORE, score );
	}
	
	public static int GetLastScore()
	{
		return PlayerPrefs.GetInt( KEY_LAST_SCORE );
	}
	
	/// <summary>
	/// Runs before SaveHighScore, so a last score above the best shows as the best already.
	/// </summary>
	public void SetScoreToGameOverUI()
	{
		UILastScore.text = GetLastScore().ToString();
		UIBestScore.text = System.Math.Max( GetLastScore(), PlayerPrefs.GetInt( CONSTANT.KEY_HS ) ).ToString();
	}
	
	public void SaveHighScore()
	{
		if( GetLastScore() > PlayerPrefs.GetInt( CONSTANT.KEY_HS ) ) {
			PlayerPrefs.SetInt( CONSTANT.KEY_HS, GetLastScore() );
			ContextMenu.Instance.ShowBestScoreCelebration();
			SocialService.ReportScore( GetLastScore() );
		}
	}
}
