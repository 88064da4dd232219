/*
 * Spins the object about its local forward axis at a random whole number from 200 to 299 degrees
 * per second, picked once at Start.
 */
using UnityEngine;

public class CoinMesh : MonoBehaviour {

	private Transform t;
	private float speed = 200f;
	
	void Start()
	{
		t = transform;
		speed = Random.Range( 200, 300 );
	}
	
	void Update () 
	{
		t.Rotate( speed * Vector3.forward * Time.deltaTime, Space.Self );
	}
}
