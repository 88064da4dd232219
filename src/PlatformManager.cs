/*
 * Spawns pooled platform sets end to end ahead of the camera, updates each live set every frame,
 * picks the colour theme and animates a curve vector for shaders. Update spawns a set whenever the
 * camera comes within minDistanceToSpawn of lastPosition, then advances lastPosition by that set's
 * size. Live sets remove themselves from activePlatformObstacleSets once the camera has passed
 * them. GetObstacleRound picks which prefab to spawn, holding one prefab for a run of spawns
 * before returning to random picks.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlatformManager : MonoBehaviour
{

	public static PlatformManager instance;
	public GameObject[] platformSetPrefabs;
	/// <summary>
	/// Filled by the object pool with preloaded and spawned sets; activePlatformObstacleSets holds
	/// only the sets that are currently updated.
	/// </summary>
	public List<GameObject> activePlatformSets = new List<GameObject> ();
	public List<PlatformObstacleSet> activePlatformObstacleSets = new List<PlatformObstacleSet> ();
	public MaterialHolder[] materials;
	public Material mat1;
	public Material mat2;
	public float minRangeToActiveColliders;
	public float maxRangeToActiveColliders;
	public float minDistanceToSpawn = 10;

	public float minTimeToChangeNextCurveDirection = 1f;
	public float minTimeToChangeCurveDirection = 1;
	public float deltaTimeForCurveDirection;
	public float lastZRotation;
	public static bool isToChangeCurveDirection;
	/// <summary>
	/// UpdateCurve blends between these targets; RocketObstacle reads the blended currentDirection
	/// as a shader offset.
	/// </summary>
	public Vector4[] curveDirections = new Vector4[]{
		new Vector4(950f, 500f, 2000f, 0f),
		new Vector4(-950f, 100f, 2000f, 0f)
	};
	public Vector4 lastPosition;
	public Vector4 currentDirection;
	public Vector4 lastDirection;
	public Vector4 targetDirection;

	/// <summary>
	/// Euler normalises these z angles, so -330 reads back as 30, -270 as 90 and -30 as 330,
	/// matching the dictionary keys below.
	/// </summary>
	private int[] rotations = new int[]{
		-330,
		-270,
		-210,
		-150,
		-90,
		-30
	};
	private int rotationIndex;

	public Dictionary<int, int[]> serialMaterialRotationKeyValue = new Dictionary<int, int[]> () {
		{ 330, new int[]{ 4, 5 } },
		{ 270, new int[]{ 8, 9 } },
		{ 210, new int[]{ 0, 1 } },
		{ 150, new int[]{ 4, 5 } },
		{ 90, new int[]{ 8, 9 } },
		{ 30,  new int[]{ 0, 1 } }
	};

	void Awake ()
	{
		if (instance == null) {
			instance = this;
			DontDestroyOnLoad (gameObject);
		} else {
			Destroy (gameObject);
		}
	}

	void Start ()
	{
		LoadPlatforms ();
	}

	public void ResetPlatforms ()
	{
		GetRandomMaterials ();
		ChangeMaterialsToPlatform ();

		for (int i = 0; i < activePlatformSets.Count; i++) {
			activePlatformSets [i].SetActive (false);
		}
	}

	/// <summary>
	/// Materials, style and camera background all come from one randomly chosen entry, so they
	/// always match each other.
	/// </summary>
	void GetRandomMaterials ()
	{
		int randomIndex = Random.Range (0, materials.Length);

		mat1 = materials [randomIndex].material1;
		mat2 = materials [randomIndex].material2;
		CURRENT_STYLE = materials [randomIndex].Style;
		CameraService.Instance.bg.sprite = materials [randomIndex].bg;
	}

	public enum PLATFORM_STYLE
	{
		SERIAL,
		PARALLEL,
		SQUARE,
		SERIAL_LINE
	}

	void ChangeMaterialsToPlatform ()
	{
		for (int i = 0; i < activePlatformSets.Count; i++) {
			activePlatformSets [i].GetComponent<PlatformObstacleSet> ().ChangeMaterialsToPlatform ();
		}
	}

	void Update ()
	{
		if (IsToActivePlatformSet ()) {
			Active ();
		}

		UpdatePlatformObstacleSets ();
		UpdateCurve ();
	}

	void UpdatePlatformObstacleSets ()
	{
		for (int i = 0; i < activePlatformObstacleSets.Count; i++) {
			activePlatformObstacleSets [i].UpdatePlatformObstacleSet ();
		}
	}

	public void LoadPlatforms ()
	{
		for (int i = 0; i < platformSetPrefabs.Length; i++) {
			ObjectPool.PreloadObjects (5, platformSetPrefabs [i], transform, activePlatformSets);
		}
		GetRandomMaterials ();
	}

	public PlatformManager.PLATFORM_STYLE CURRENT_STYLE;
	void Active ()
	{
		GameObject activePlatformSet;

		if (GlobalData.isInGamePlay && GlobalData.isToStartMainGame) {
			// Prefab 0 is used until the main game starts; after that the round logic chooses.
			activePlatformSet = ObjectPool.Get.Object (platformSetPrefabs [GetObstacleRound ()], transform, activePlatformSets);

		} else {
			activePlatformSet = ObjectPool.Get.Object (platformSetPrefabs [0], transform, activePlatformSets);
		}

		lastZRotation = rotations [Random.Range (0, rotations.Length)];
		activePlatformSet.transform.position = lastPosition;
		activePlatformSet.transform.rotation = Quaternion.Euler (new Vector3 (0, 0, lastZRotation));

		PlatformObstacleSet platformObstacleSet = activePlatformSet.GetComponent<PlatformObstacleSet> ();

		// RoundToInt absorbs float error such as 29.9999 from eulerAngles so the lookup hits a
		// key. When SetActive(true) enables the set, its OnEnable copies serialMaterials to every
		// platform, so the pair is assigned first.
		platformObstacleSet.serialMaterials = serialMaterialRotationKeyValue [Mathf.RoundToInt (activePlatformSet.transform.rotation.eulerAngles.z)];

		activePlatformObstacleSets.Add (platformObstacleSet);

		activePlatformSet.SetActive (true);

		// In this style the colours depend on the rotation-specific pair, so the set is recoloured
		// right after that pair is assigned.
		if (CURRENT_STYLE == PlatformManager.PLATFORM_STYLE.SERIAL_LINE) {
			platformObstacleSet.ChangeMaterialsToPlatform ();

		}
		// The next set then starts where this one ends.
		lastPosition.z += platformObstacleSet.size;
	}

	bool IsToActivePlatformSet ()
	{
		return Vector3.Distance (CameraService.Instance.camTransform.position, lastPosition) < minDistanceToSpawn;

	}

	private int totalRound;
	private bool isToShowCircleRound;
	private bool isToShowPillerRound;
	private bool isToShowRocketRound;
	private bool isToShowCrossRound;

	/// <summary>
	/// While no round is running, a random value of 0 to 3 starts one, and 4 or more starts
	/// nothing. A running round returns a fixed index and counts its calls in totalRound. Value 0
	/// returns prefab 1 for 14 calls, value 1 returns 2 for 24, value 2 returns 3 for 4, and value
	/// 3 returns 4 for 6. The call that reaches the limit ends the round and falls through to a
	/// plain random index.
	/// </summary>
	int GetObstacleRound ()
	{
		int randomValue = Random.Range (0, platformSetPrefabs.Length);

		if (randomValue == 0 && !isToShowCircleRound && !isToShowPillerRound && !isToShowRocketRound && !isToShowCrossRound)
			isToShowCircleRound = true;
		if (randomValue == 1 && !isToShowCircleRound && !isToShowPillerRound && !isToShowRocketRound && !isToShowCrossRound)
			isToShowPillerRound = true;
		if (randomValue == 2 && !isToShowCircleRound && !isToShowPillerRound && !isToShowRocketRound && !isToShowCrossRound)
			isToShowRocketRound = true;
		if (randomValue == 3 && !isToShowCircleRound && !isToShowPillerRound && !isToShowRocketRound && !isToShowCrossRound)
			isToShowCrossRound = true;

		if (isToShowCircleRound == true) {
			totalRound++;
			if (totalRound < 15)
				return 1;
			else {
				isToShowCircleRound = false;
				totalRound = 0;
			}
		}

		if (isToShowPillerRound == true) {
			totalRound++;
			if (totalRound < 25)
				return 2;
			else {
				isToShowPillerRound = false;
				totalRound = 0;
			}
		}

		if (isToShowRocketRound == true) {
			totalRound++;
			if (totalRound < 5)
				return 3;
			else {
				isToShowRocketRound = false;
				totalRound = 0;
			}
		}

		if (isToShowCrossRound == true) {
			totalRound++;
			if (totalRound < 7)
				return 4;
			else {
				isToShowCrossRound = false;
				totalRound = 0;
			}
		}

		return Random.Range (0, platformSetPrefabs.Length);

	}

	/// <summary>
	/// Uses deltaTimeForCurveDirection as 0-to-1 progress and alternates two phases. First it waits
	/// minTimeToChangeNextCurveDirection seconds, then it blends from lastDirection to a random
	/// target over minTimeToChangeCurveDirection seconds. The last blended value becomes the start
	/// of the next blend.
	/// </summary>
	void UpdateCurve ()
	{
		if (!isToChangeCurveDirection) {
			if (deltaTimeForCurveDirection < 1) {
				deltaTimeForCurveDirection += Time.deltaTime / minTimeToChangeNextCurveDirection;
			} else {
				targetDirection = curveDirections [Random.Range (0, curveDirections.Length)];

				isToChangeCurveDirection = true;

				deltaTimeForCurveDirection = 0;
			}
		}

		if (isToChangeCurveDirection) {
			if (deltaTimeForCurveDirection < 1) {
				deltaTimeForCurveDirection += Time.deltaTime / minTimeToChangeCurveDirection;
			
				currentDirection = Vector4.Lerp (lastDirection, targetDirection, deltaTimeForCurveDirection);
			} else {
				lastDirection = currentDirection;
			
				isToChangeCurveDirection = false;
				deltaTimeForCurveDirection = 0;
			}
		}
	}
}

[System.Serializable]
public class MaterialHolder
{
	public Material material1;
	public Material material2;
	public Sprite bg;
	public PlatformManager.PLATFORM_STYLE Style;
}
