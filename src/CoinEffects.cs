/*
 * Flies a coin from initialCoinPosition to targetCoinPosition over moveDuration, using a pool of
 * four preloaded coins. Each coin is put back at the start and disabled when its move ends, so it
 * can be reused.
 */
using UnityEngine;
using System.Collections.Generic;

public class CoinEffects : MonoBehaviour 
{
	public static CoinEffects Instance;
	public GameObject coinPrefab;
	
	private List<GameObject> coinLists = new List<GameObject>();
	public float moveDuration;
	
	public Vector3 targetCoinPosition;
	public Vector3 initialCoinPosition;
	
	void Awake()
	{
		if( Instance == null )
		{
			Instance = this;
		}
	}
	
	void Start()
	{
		ObjectPool.PreloadObjects( 4, coinPrefab, transform, coinLists );
	}
	
	public void StartEffect()
	{
		GameObject g = ObjectPool.Get.Object( coinPrefab, transform, coinLists );	
		g.transform.localPosition = initialCoinPosition;
		g.transform.localScale = PV.V_1_1_1;
		
		if( g != null ) {
			g.SetActive( true );
			TransformService.Move( g.transform, targetCoinPosition, moveDuration, 
			(bool isDone) => {
                g.transform.localPosition = initialCoinPosition;
				g.SetActive( false );
			});
		}
	}
	
}
