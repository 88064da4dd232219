using UnityEngine;
using StandIns;

/// <summary>
/// The ruby balance ("vc"), characters bought with rubies, and ".removead", a real-money product
/// that goes to billing. Balance and owned items are kept in PlayerPrefs.
/// </summary>
public class IStore 
{
	public const int CHARACTER_PRICE = 100;
	private const string REMOVE_AD = ".removead";
	private const string KEY_OWNED = "owned_";
	
	public static int GetBalance( string id )
	{
		return PlayerPrefs.GetInt( id );
	}
	
	public static void Give( string id, int amount )
	{
		PlayerPrefs.SetInt( id, GetBalance( id ) + amount );
		PurchaseManager.Instance.UpdateBalance();
		
		if( CoinEffects.Instance != null ) {
			CoinEffects.Instance.StartEffect();
		}
	}
	
	/// <summary>
	/// A character costs CHARACTER_PRICE rubies and is refused with fewer.
	/// </summary>
	public static bool Buy( string id )
	{
		if( id == REMOVE_AD ) {
			bool isPaid = false;
			Billing.Purchase( id, 
			(bool paid, string message) => {
				isPaid = paid;
				if( paid ) {
					PlayerPrefs.SetInt( KEY_OWNED + id, 1 );
					AdScheme.CheckToRemoveAd();
				}
				else {
					Notification.Notify.OpenPopUp( Localize.Instance.GetTextValue( Localize.GetMemberName(() => Messages.error )), message, Notification.TYPE.ERROR );
				}
			});
			return isPaid;
		}
		
		if( GetBalance( "vc" ) < CHARACTER_PRICE ) {
			return false;
		}
		PlayerPrefs.SetInt( "vc", GetBalance( "vc" ) - CHARACTER_PRICE );
		PlayerPrefs.SetInt( KEY_OWNED + id, 1 );
		PurchaseManager.Instance.UpdateBalance();
		return true;
	}
	
	/// <summary>
	/// The first character is owned from the first start.
	/// </summary>
	public static bool IsPurchased( string id )
	{
		return PlayerPrefs.GetInt( KEY_OWNED + id ) == 1 || id == PurchaseManager.Instance.itemPrefabs[0].name;
	}
	
	public static void Restore()
	{
		Billing.Restore( 
		(string[] products) => {
			foreach( string id in products ) {
				PlayerPrefs.SetInt( KEY_OWNED + id, 1 );
			}
			AdScheme.CheckToRemoveAd();
		});
	}
}
