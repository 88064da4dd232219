/*
 * Waits in place until the camera is 60 to 65 units behind it, then flies forward along its own
 * axis at speed. Its trails follow the platform manager's curve offset.
 */
using UnityEngine;

public class RocketObstacle : MonoBehaviour
{

	private bool isNear;
	public float speed = 200f;
	public MeshRenderer meshRenderer;
	public TrailRenderer[] trailRenderers;

	void Start ()
	{
		// The mesh gets a higher render queue than its trails, so it is drawn after them.
		meshRenderer.material.renderQueue = 6000;

		for (int i = 0; i < trailRenderers.Length; i++) {
			trailRenderers [i].sharedMaterial.renderQueue = 5999;
		}

	}

	void OnEnable ()
	{
		// Pooled rockets return to rest at their start position each time they are enabled.
		isNear = false;
		transform.localPosition = new Vector3 (0f, -1.754f, 0f);
	}

	void Update ()
	{
		for (int i = 0; i < trailRenderers.Length; i++) {
			trailRenderers [i].sharedMaterial.SetVector ("_QOffset", GamePlay.current.platformManager.currentDirection);
		}
	}

	void FixedUpdate ()
	{
		if (GamePlay.current.player.IsPlayerNear (transform.position, 60f, 65f) && !isNear) {
			isNear = true;
		}

		if (isNear) {
			transform.Translate (Vector3.forward * speed * Time.deltaTime, Space.Self);
		}
	}
}
