/*
 * Moves the player forward while holding the button turns it about its forward axis. It ends the
 * game on a platform hit below, an obstacle hit, or leaving the bottom of the screen. Rigidbody
 * movement runs in FixedUpdate. Update reads input, casts rays, checks the screen edge and spins
 * the visible mesh. Game state is read from and written to GlobalData flags.
 */
using UnityEngine;

public class Player : MonoBehaviour
{

	public static Player Instance;

	public float rotationDirection = 1;
	public float inverseRotationSpeed = 3;
	public float rotationSpeed = 10;
	public float forwardSpeed = 10;
	public float minRangeToDetach = 15;
	public float maxRangeToDetach = 20;
	public float minDistanceToFadeInPlatform = 10f;
	public float rotationAngleSpeed = 3f;

	public LayerMask platformLayerMask;
	public LayerMask circleObstacleMask;
	public LayerMask circleObstacleBodyLayerMask;
	public int renderQueue;

	public int coinLayerMask = 11;
	public int circleObstacleLayerMask = 12;
	public Transform destroyParticleTransform;
	public ParticleSystem destroyParticleSystem;

	public GameObject mesh;
	public Rigidbody rb;
	public TrailRenderer trailRenderer;
	public MeshRenderer meshRenderer;
	public Vector3 rotationAngle;
	public Vector3 initialeRotationAngle;
	public Vector3 gamePlayRotationAngle;
	public float angle;
	public float currentRotationAngle;

	void Awake ()
	{
		if (Instance == null) {
			Instance = this;
			DontDestroyOnLoad (transform.gameObject);
		} else {
			Destroy (transform.gameObject);
		}
	}

	void Start ()
	{
		meshRenderer.sharedMaterial.renderQueue = renderQueue;
	}

	void Update ()
	{
		CheckInput ();
		CheckCollisionWithPlatform ();
		CheckOutOfScreen ();
		RotateTowards ();
	}

	/// <summary>
	/// Holding reverses the turn and multiplies it by inverseRotationSpeed, so with defaults the
	/// direction changes from 1 to -3.
	/// </summary>
	void CheckInput ()
	{
		if (Input.GetMouseButtonDown (0)) {
			rotationDirection = -1 * inverseRotationSpeed;
		}
		if (Input.GetMouseButtonUp (0)) {
			rotationDirection = 1;
		}
	}

	RaycastHit hit;

	void CheckCollisionWithPlatform ()
	{
		if (!GlobalData.isInGamePlay)
			return;
		// A platform-layer hit within 2 units below the mesh sets game over; the fall sound plays
		// only on the first such frame because the flag is checked before it is set.
		if (Physics.Raycast (mesh.transform.position, -transform.up, out hit, 2, platformLayerMask)) {
			if (hit.collider != null) {
				if (!GlobalData.isInGameOver)
					SoundManager.Instance.PlaySound (SoundManager.Instance.fall);
				GlobalData.isInGameOver = true;

				DisableTrailRenderer ();
			}
		}

		// An obstacle body within 3.5 units ahead lowers the camera; otherwise the camera goes
		// back to its normal position.
		if (Physics.Raycast (mesh.transform.position, transform.forward, out circleHit, 3.5f, circleObstacleBodyLayerMask)) {
			if (circleHit.collider != null) {
				CameraService.Instance.MoveDown ();
			}
		} else {
			CameraService.Instance.ResetPosition ();
		}


	}

	RaycastHit circleHit;

	void CheckOutOfScreen ()
	{
		if (IsOutOfScreen () && GlobalData.isInGamePlay) {
			GameManager.Instance.DoGameOver ();
		}
	}

	void FixedUpdate ()
	{  
		MoveForward ();
		Rotate ();
	}

	void OnLevelWasLoaded ()
	{
		// The player persists across scenes, so each load decides whether it is shown: only scene
		// 0 shows the mesh and enables the trail.
		if (Application.loadedLevel == 0) {
			EnableTrailRenderer ();
			mesh.SetActive (true);
		} else {
			mesh.SetActive (false);
		}
	}

	void MoveForward ()
	{
		if (!GlobalData.isInGameOver)
			rb.MovePosition (transform.position + transform.forward * forwardSpeed * Time.deltaTime);
		else {
			// After game over, forwardSpeed is ignored and the body moves diagonally forward and
			// down at 10 units per second.
			rb.MovePosition (transform.position + (transform.forward - transform.up) * 10 * Time.deltaTime);
		}
	}

	void EnableTrailRenderer ()
	{
		trailRenderer.enabled = true;
	}

	void DisableTrailRenderer ()
	{
		if (trailRenderer.enabled) {
			trailRenderer.Clear ();
			trailRenderer.enabled = false;
		}
	}

	void RotateTowards ()
	{
		rotationAngle = GlobalData.isInGamePlay ? gamePlayRotationAngle : initialeRotationAngle;

		if (GlobalData.isInGamePlay) {
			rotationAngle.x = (rotationDirection < 0) ? 1 : -1;
			rotationAngle.y = 1;
		}

		// Spin rate is forwardSpeed × rotationSpeed × rotationAngleSpeed, 10 × 10 × 3 = 300
		// degrees per second with defaults, and its sign follows the turn direction.
		currentRotationAngle = (rotationDirection < 0) ? rotationAngleSpeed : -rotationAngleSpeed;
		
		mesh.transform.localRotation = Quaternion.AngleAxis (forwardSpeed*rotationSpeed*currentRotationAngle*Time.deltaTime, rotationAngle) * mesh.transform.localRotation;
	}

	void Rotate ()
	{
		if (GlobalData.isInGamePlay) {
			if (!GlobalData.isInGameOver) {
				// With defaults this turns 10 degrees per second, or -30 while the button is held.
				rb.MoveRotation (transform.rotation * Quaternion.Euler (Vector3.forward * rotationSpeed * rotationDirection * Time.deltaTime));
			}
		}
	}

	bool IsOutOfScreen ()
	{
		Vector3 pos = CameraService.mainCamera.WorldToScreenPoint (transform.position);	
		// A negative screen y means the player is below the bottom edge.
		if (pos.y < 0f) {
			return true;
		}
		return false;
	}

	public bool IsPlayerNear (Vector3 platformPosition)
	{
		// Measures from the camera, not the player. Example: with the camera at z 100 and the
		// target at 117, diff is -17, which lies inside the 15-to-20 range ahead.
		Vector3 diff = CameraService.Instance.camTransform.position - platformPosition;

		return diff.z < -minRangeToDetach && diff.z > -maxRangeToDetach;
	}

	public bool IsPlayerNear (Vector3 platformPosition, float minRange, float maxRange)
	{
		Vector3 diff = CameraService.Instance.camTransform.position - platformPosition;

		return diff.z < -minRange && diff.z > -maxRange;
	}

	void OnTriggerEnter (Collider colliderInfo)
	{
		if (GlobalData.isInGameOver) 
			return;
		
		// coinLayerMask holds a layer number compared with the collider's layer, not a bit mask.
		if (colliderInfo.gameObject.layer == coinLayerMask) {
			colliderInfo.gameObject.SetActive (false);			
			IStore.Give ("vc", 1); 
			SoundManager.Instance.PlaySound (SoundManager.Instance.ruby);
		}

		if (colliderInfo.gameObject.layer == circleObstacleLayerMask) {
			destroyParticleTransform.transform.position = gameObject.transform.position;
			destroyParticleTransform.transform.rotation = gameObject.transform.rotation;
			destroyParticleSystem.Play ();
			gameObject.SetActive (false);
			GlobalData.isInGameOver = true;
			CameraService.Instance.ShowShakeEffect ();
			CameraService.Instance.Shake ();
			SoundManager.Instance.PlaySound (SoundManager.Instance.destroy);
			// The player object is already inactive, so the game-over call runs on the game
			// manager after a one-second delay.
			TransformService.Delay (GameManager.Instance, 1f, delegate(bool obj) {
				GameManager.Instance.DoGameOver ();
			});
		}
	}
}
