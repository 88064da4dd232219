using UnityEngine;
using System.Collections.Generic;

public class GameBehaviour : MonoBehaviour 
{
	/// <summary>
	/// A random index below max that is not yet in the list, which records it. When every index has
	/// been used, the list starts over.
	/// </summary>
	public static int UniqueRandomNumber( int max, List<int> used )
	{
		if( used.Count >= max ) {
			used.Clear();
		}
		
		int number;
		do {
			number = Random.Range( 0, max );
		} while( used.Contains( number ) );
		
		used.Add( number );
		return number;
	}
}
