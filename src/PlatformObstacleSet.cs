/*
 * Manages one spawned group of platforms. When enabled, it hides its coins and hands each platform
 * the material pair for its rotation. While live, it updates its platforms and retires itself once
 * the camera has passed it.
 */
using UnityEngine;

public class PlatformObstacleSet : MonoBehaviour
{

	public Platform[] platforms;
	public float size;
	public float tbd;

	public int[] serialMaterials;

	void OnEnable ()
	{
		ActiveRandomCoins ();

	}

	public void ChangeMaterialsToPlatform ()
	{
		for (int i = 0; i < platforms.Length; i++) {
			platforms [i].ChangeMaterial ();
		}
	}

	public void UpdatePlatformObstacleSet ()
	{
		if (IsToDeactivatePlatformSet ()) {
			Deactive ();
		}
		UpdatePlatforms ();
	}

	void UpdatePlatforms ()
	{
		for (int i = 0; i < platforms.Length; i++) {
			platforms [i].UpdatePlatform ();
		}
	}

	void ActiveRandomCoins ()
	{
		for (int i = 0; i < platforms.Length; i++) {
			for (int j = 0; j < platforms [i].coins.Length; j++) {
				platforms [i].coins [j].SetActive (false);
			}  

			platforms [i].serialMaterials = serialMaterials;

		}

		if (GlobalData.isInGamePlay) { 
			// One chance in five per enable: one slot index from 0 to 11 gets a coin on every
			// platform whose mesh in that slot is showing, so meshes and coins need at least 12
			// entries.
			int randomValue = Random.Range (0, 5);

			if (randomValue == 0) {
				int randomIndex = Random.Range (0, 12);

				for (int i = 0; i < platforms.Length; i++) {
					if (platforms [i].meshes [randomIndex].activeSelf) {
						platforms [i].coins [randomIndex].SetActive (true);
					}
				}
			}
		}
	}

	bool IsToDeactivatePlatformSet ()
	{
		
		// True once the camera is more than 15 units past the last platform along z.
		return (CameraService.Instance.camTransform.position - platforms [platforms.Length - 1].transform.position).z > 15f;
	}

	void Deactive ()
	{
		// The set stays in the pool list for reuse.
		GamePlay.current.platformManager.activePlatformObstacleSets.Remove (this);
		gameObject.SetActive (false);
	}
}
