/*
 * Drives the game's state changes through GlobalData flags. DoPlay sets the score, marks play, and
 * lets the main game start two seconds later. DoGameOver saves difficulty and score, then reloads
 * the gameplay scene. DoReset, run at Start, writes the scores, clears the flags and sets the
 * starting speeds. DoRevive restores the saved score and difficulty and resumes at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour 
{
	public static GameManager Instance;
	/// <summary>
	/// Passed to AdService.CheckToShowForRevival on reset and cleared in its callback.
	/// </summary>
	public static bool isToShowRevivalOffer = false;
	
	void Awake()
	{
		if( Instance == null ) {
			Instance = this;
		}
	}
	
	void Start()
	{
		DoReset();
	}
	
	public void DoPlay( int score )
	{
		GlobalData.isInGamePlay = true;
		ScoreManager.Instance.meter = score;
		ScoreManager.score = score;
		
		// isToStartMainGame turns on two seconds after isInGamePlay, so the two flags differ
		// during that span.
		TransformService.Delay( this, 2f, 
		(bool isDone) => {
			GlobalData.isToStartMainGame = true;
		});
		
		ContextMenu.Instance.HideMenu();
		
		AnalyticsService.Report( "Tunnel - Game Play" );
		
		Stat.SetGamePlayCounts();
		
		Stat.Instance.CountSeconds();
	}
	
	public void DoTutorial()
	{
		AnalyticsService.Report( "Tunnel - Tutorial Mode" );
		GlobalData.isInTutorial = true;
	}
	
	public void DoGameOver()
	{
		GlobalData.isToStartMainGame = false;
		
		AnalyticsService.Report( "Tunnel - Game Over");
		
		Stat.Instance.StopCountingSeconds();
		
		GlobalData.isInGameOver = true;
		GlobalData.isInGamePlay = false;
		
		// Saved before the reload so that DoRevive can restore them afterwards.
		GamePlay.current.difficulty.SaveDifficulty();
		ScoreManager.SaveLastScore();

		// isInGameOver was set true just above, so only the purchase check decides here.
		if( GlobalData.isInGameOver && !IStore.IsPurchased( ".removead" )) {
			AdScheme.Instance.ShowFullScreenAdIfAppropriate();
		}
	
		Navigation.Instance.LoadLevel(Navigation.LEVEL.GAMEPLAY);
	}
	
	public void DoReset()
	{
		AnalyticsService.Report( "Tunnel - Menu" );
		
		AdService.CheckToShowForRevival( isToShowRevivalOffer,
		(bool isRevivalShown) => {
            isToShowRevivalOffer = false;
		});
		
		ScoreManager.Instance.SetScoreToGameOverUI();
		ScoreManager.SaveLastScore();
		ScoreManager.Instance.SaveHighScore();
		RateApp.CheckForReviewApp();
		
		GlobalData.isInGameOver = false;
		GlobalData.isInGamePlay = false;
		GlobalData.isInTutorial = false;
		
		// These start below the table's first entry. At score 0 in play the target becomes 25, and
		// forward speed eases up from 10.
		GamePlay.current.player.forwardSpeed = 10f;
		GamePlay.current.player.inverseRotationSpeed = 3.5f;
	}
	
	public void DoPause()
	{
		AnalyticsService.Report( "Tunnel - Pause" );
		
		Notification.Notify.OpenPopUp( 
		Localize.Instance.GetTextValue( Localize.GetMemberName(() => Messages.paused )), 
		Localize.Instance.GetTextValue( Localize.GetMemberName(() => Messages.resume_game )), 
		Notification.TYPE.PAUSE);

		GlobalData.isInPause = true;
		// Time.deltaTime reads 0 while paused, so the lerps in Difficulty and CameraService stop
		// as well.
		Time.timeScale = 0;
	}
	
	public void DoResume()
	{
		AnalyticsService.Report( "Tunnel - Game Play" );
		Time.timeScale = 1;
	}
	
	public void DoRevive()
	{
		GamePlay.current.difficulty.SetLastDifficulty();
		
		AnalyticsService.Report( "Tunnel - Revival Game Play" );
		
		//Hide Revival UI
		ContextMenu.Instance.DeactivateMenu();
				
		GlobalData.isInGamePlay = true;
		
		//set score
		ScoreManager.Instance.meter = ScoreManager.GetLastScore();
		ScoreManager.score = ScoreManager.GetLastScore();
		
		// Unlike DoPlay, this starts the main game at once, with no delay.
		GlobalData.isToStartMainGame = true;
		
		AnalyticsService.Report( "Tunnel - Game Play" );
		Stat.Instance.CountSeconds();
	}
}
