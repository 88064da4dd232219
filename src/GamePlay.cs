/*
 * Sets up the gameplay scene. Awake records itself as current, picks up the Player and
 * PlatformManager singletons, resets the platforms and places the player at z 15. Start returns
 * the camera to its initial offset. Each frame during play it updates the score before the
 * difficulty, so difficulty sees this frame's score.
 */
using UnityEngine;

public class GamePlay : MonoBehaviour 
{
    public static GamePlay current;
    public Player player;
    public PlatformManager platformManager;
    public Difficulty difficulty;
    
	void Awake()
	{
        if( current == null ) {
            current = this;
        }
        
        player = Player.Instance;
        platformManager = PlatformManager.instance;
        
        platformManager.lastPosition = Vector4.zero;
        platformManager.ResetPlatforms();
        
        player.gameObject.SetActive( true );
        player.gameObject.transform.position = new Vector3(0, 0, 15f);
	}
	
	void Start()
	{
		CameraService.Instance.currentPosition = CameraService.Instance.initialPosition;
		CameraService.Instance.HideEffect();
	}
	
	void Update()
	{
		if( GlobalData.isInGamePlay ) {
			ScoreManager.Instance.UpdateScore();
			difficulty.UpdateDifficulty();
		}
	}
}
