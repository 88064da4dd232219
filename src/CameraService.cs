/*
 * Keeps one persistent camera rig that follows the player each frame and eases the inner camera
 * toward currentPosition. MoveDown switches that target to moveDownPosition and zeroes a timer.
 * ResetPosition, called once per frame, counts the timer up and after about one second switches
 * the target back to initialPosition. Shake and the flash panels give hit feedback through
 * TransformService tweens.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraService : MonoBehaviour 
{
	public static CameraService Instance;
	public static Camera mainCamera;
	public Transform camTransform;
	public Transform mainCamTransform;
	
	public Vector3 initialPosition;
	public Vector3 moveDownPosition;
	public Vector3 currentPosition;
	public SpriteRenderer bg;
	public Image flashPanel;
	public Image redFlashPanel;
	
	public float changePositionDuration = 0.5f;
	public float shakeDuration = 0.2f;
	
	public float deltaTime;

	void Awake()
	{
		// The first instance survives scene loads, and any later copy is destroyed.
		if( CameraService.Instance == null ) {
			CameraService.Instance = this;
			DontDestroyOnLoad( transform.gameObject );
		}
		else {
			Destroy( transform.gameObject );
		}
		
		if( CameraService.mainCamera == null ) {
			CameraService.mainCamera = Camera.main;
		}
		
		camTransform = transform;
		currentPosition = initialPosition;
	}
	
	void LateUpdate()
	{
		if( GlobalData.isInGameOver == false ) {
			// Following stops during game over, so the camera stays where the player was.
			camTransform.position = GamePlay.current.player.transform.position;
			camTransform.rotation = GamePlay.current.player.transform.rotation;
			
			// Closes deltaTime / 0.5 of the remaining offset each frame; at 60 fps that is about
			// 0.033 per frame.
			mainCamTransform.localPosition = Vector3.Lerp( mainCamTransform.localPosition, currentPosition, Time.deltaTime / changePositionDuration );
		}
	}
	
	public void MoveDown()
	{
		deltaTime = 0;
		currentPosition = moveDownPosition;
	}
	
	public void ResetPosition()
	{
		// The timer counts up only when this is called. At 60 fps, about 60 calls pass before the
		// target goes back to initialPosition.
		if( deltaTime < 1 ) {
			deltaTime += Time.deltaTime;
		}
		else {
			deltaTime = 0;
			currentPosition = initialPosition;
		}
	}
	
	public void ShowShakeEffect()
	{
		flashPanel.gameObject.SetActive( true );
		redFlashPanel.gameObject.SetActive( true );
		
		TransformService.Fade( flashPanel, 0, 0.8f );
	}
	
	public void HideEffect()
	{
		flashPanel.gameObject.SetActive( false );
		redFlashPanel.gameObject.SetActive( false );
	}
	
	public void Shake()
	{
		// Five chained moves, each shakeDuration long, so 1 s in total at 0.2. x goes to 0.3,
		// -0.3, 0.3, -0.3 and back to 0, while y and z are read afresh as each step starts.
		TransformService.Move( mainCamTransform, new Vector3( 0.3f, mainCamTransform.localPosition.y, mainCamTransform.localPosition.z ), shakeDuration,
		(bool isDone1) => {
			
			TransformService.Move( mainCamTransform, new Vector3( -0.3f, mainCamTransform.localPosition.y, mainCamTransform.localPosition.z ), shakeDuration,
			(bool isDone2) => {
				
				TransformService.Move( mainCamTransform, new Vector3( 0.3f, mainCamTransform.localPosition.y, mainCamTransform.localPosition.z ), shakeDuration,
				(bool isDone3) => {
				
					TransformService.Move( mainCamTransform, new Vector3( -0.3f, mainCamTransform.localPosition.y, mainCamTransform.localPosition.z ), shakeDuration,
					(bool isDone4) => {
					
						TransformService.Move( mainCamTransform, new Vector3( 0, mainCamTransform.localPosition.y, mainCamTransform.localPosition.z ), shakeDuration );
						
					});
				
				});
			
			});
			
		});
	}
}
