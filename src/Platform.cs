using UnityEngine;

/// <summary>
/// One ring of a platform set: 12 meshes and 12 coins.
/// </summary>
public class Platform : MonoBehaviour 
{
	public GameObject[] coins;
	public GameObject[] meshes;
	public int[] serialMaterials;
	
	/// <summary>
	/// Paints the meshes with mat1/mat2 by the manager's style. SERIAL_LINE paints the meshes that
	/// serialMaterials names, so they line up along the tunnel.
	/// </summary>
	public void ChangeMaterial()
	{
		PlatformManager manager = PlatformManager.instance;
		int ring = transform.GetSiblingIndex();
		
		for( int i = 0; i < meshes.Length; i++ ) {
			bool isFirst;
			switch( manager.CURRENT_STYLE ) {
				case PlatformManager.PLATFORM_STYLE.SERIAL:
					isFirst = i % 2 == 0;
					break;
				case PlatformManager.PLATFORM_STYLE.PARALLEL:
					isFirst = ring % 2 == 0;
					break;
				case PlatformManager.PLATFORM_STYLE.SQUARE:
					isFirst = ( i / 2 + ring ) % 2 == 0;
					break;
				default:
					isFirst = serialMaterials == null || System.Array.IndexOf( serialMaterials, i ) < 0;
					break;
			}
			meshes[i].GetComponent<MeshRenderer>().material = isFirst ? manager.mat1 : manager.mat2;
		}
	}
	
	/// <summary>
	/// Colliders are on only while the player is within the manager's range of this ring.
	/// </summary>
	public void UpdatePlatform()
	{
		PlatformManager manager = PlatformManager.instance;
		bool isNear = Player.Instance.IsPlayerNear( transform.position, manager.minRangeToActiveColliders, manager.maxRangeToActiveColliders );
		
		for( int i = 0; i < meshes.Length; i++ ) {
			meshes[i].GetComponent<Collider>().enabled = isNear;
		}
	}
}
