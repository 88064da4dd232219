using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Inactive copies of prefabs, kept in the caller's list and handed out again.
/// </summary>
public class ObjectPool 
{
	public static ObjectPool Get = new ObjectPool();
	
	public static void PreloadObjects( int count, GameObject prefab, Transform parent, List<GameObject> list )
	{
		for( int i = 0; i < count; i++ ) {
			Create( prefab, parent, list );
		}
	}
	
	/// <summary>
	/// An inactive copy of the prefab from the list, or a new one added to it, still inactive.
	/// </summary>
	public GameObject Object( GameObject prefab, Transform parent, List<GameObject> list )
	{
		for( int i = 0; i < list.Count; i++ ) {
			if( !list[i].activeSelf && list[i].name == prefab.name + "(Clone)" ) {
				return list[i];
			}
		}
		return Create( prefab, parent, list );
	}
	
	static GameObject Create( GameObject prefab, Transform parent, List<GameObject> list )
	{
		GameObject copy = UnityEngine.Object.Instantiate( prefab );
		copy.transform.parent = parent;
		copy.SetActive( false );
		list.Add( copy );
		return copy;
	}
}
