/*
 * Singleton that holds the main menu, gameplay UI and best-score UI. HideMenu zooms and fades the
 * menu out, switches to the gameplay UI, and five seconds later fades the tutorial hint.
 * DeactivateMenu makes the same switch at once without tweens, and DoRevive uses it. The
 * best-score banner and its particles are shown and hidden here.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContextMenu : MonoBehaviour 
{
	public static ContextMenu Instance;
	public Canvas canvas;
	public GameObject menu;
	public GameObject menuHolder;
	public Image UITutorial;
	public Image menuPanel;
	public Image playButtonImage;
	public Image UILogo;
	public Image UISound;
	public Text UIRubyBalance;
	public GameObject gamePlay;
	public GameObject gameOverScore;
	public GameObject UIBestScoreCelebrationParent;
	public GameObject UIBestScoreBanner;
	public ParticleSystem UIBestScoreParticle;
	
	void Awake()
	{
		if( Instance == null ) {
			Instance = this;
		}
		
		// The "vc" balance is read once at Awake; nothing in this class refreshes the text later.
		UIRubyBalance.text = IStore.GetBalance( "vc" ).ToString();
	}
	
	void Start()
	{
		if( CameraService.mainCamera != null ) {
			canvas.worldCamera = CameraService.mainCamera;
		}
		
		SoundManager.Instance.CheckSound();
		
		// Stat returns the play count as a string. When no games have been played, the game-over
		// score panel is hidden.
		if( int.Parse( Stat.GetTotalGamePlayed() ) <= 0 ) {
			gameOverScore.SetActive( false );
		}
	}
	
	public void HideMenu()
	{
		TransformService.Zoom( menu.transform, PV.V_3_3_3, 0.2f );
		TransformService.Fade( playButtonImage, 0, 0.2f );
		TransformService.Fade( UILogo, 0, 0.2f );
		
		// Only the panel fade carries a callback. All four tweens last 0.2 s, so the switch to
		// gameplay happens when they all end.
		TransformService.Fade( menuPanel, 0, 0.2f, 
		(bool isDone) => {
			menuHolder.SetActive( false );
			menu.SetActive( false );
			menuPanel.gameObject.SetActive( false );
			gamePlay.SetActive( true );
			
			TransformService.Delay( this, 5f, 
			(bool isDone2) => {
				TransformService.Fade( UITutorial, 0, 0.5f, 
				(bool isDone3) => {
					UITutorial.gameObject.SetActive( false );
				});
			});
		});
		
		HideBestScoreCelebration();
	}
	
	public void HideBestScoreCelebration()
	{
		if( UIBestScoreCelebrationParent.activeSelf ) {
			UIBestScoreBanner.SetActive( false );
				
			TransformService.Fade( UIBestScoreParticle, 0f, 0.2f,
			(bool isDone) => {
				UIBestScoreCelebrationParent.SetActive( false );
				UIBestScoreParticle.Stop();
			});
		}
	}
	
	public void ShowBestScoreCelebration()
	{
		UIBestScoreCelebrationParent.SetActive( true );
		UIBestScoreBanner.SetActive( true );
		
		// Stopping before Play restarts the particle system from the beginning.
		UIBestScoreParticle.Stop(); //reset
		UIBestScoreParticle.Play();
	}
	
	public void DeactivateMenu()
	{
		menuHolder.SetActive( false );
		menu.SetActive( false );
		menuPanel.gameObject.SetActive( false );
		gamePlay.SetActive( true );
		
		UITutorial.gameObject.SetActive( false );
		UIBestScoreCelebrationParent.SetActive( false );
	}
}
