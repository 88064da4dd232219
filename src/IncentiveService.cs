using UnityEngine;

/// <summary>
/// Rubies for free gifts, videos and Facebook, and characters unlocked with rubies.
/// </summary>
public class IncentiveService : MonoBehaviour 
{
	public enum OFFERS { FREE_GIFT, VIDEO_BONUS, FACEBOOK_INVITE, FACEBOOK_LIKE, FACEBOOK_SHARE }
	
	public static IncentiveService Instance;
	public GameObject fbOption;
	public OFFERS CURRENT_OFFER;
	
	/// <summary>
	/// Rubies for each offer, in the order of OFFERS.
	/// </summary>
	public int[] rewards = { 10, 20, 20, 10, 20 };
	
	void Awake()
	{
		if( Instance == null ) {
			Instance = this;
		}
	}
	
	public void DoCelebration()
	{
		int reward = rewards[(int)CURRENT_OFFER];
		IStore.Give( "vc", reward );
		SoundManager.Instance.PlaySound( SoundManager.Instance.celebrate );
		
		Notification.Notify.OpenPopUp( 
		Localize.Instance.GetTextValue( Localize.GetMemberName(() => Messages.success )), 
		string.Format( Localize.Instance.GetTextValue( Localize.GetMemberName(() => Messages.you_got_rubies )), reward ), 
		Notification.TYPE.SUCCESS );
	}
	
	/// <summary>
	/// A random character for CHARACTER_PRICE rubies, or an ERROR popup that says why not.
	/// </summary>
	public void UnlockCharacter()
	{
		string why = null;
		if( !PurchaseManager.Instance.IsCharactersAvailable() ) {
			why = Localize.GetMemberName(() => Messages.all_characters_unlocked );
		}
		else if( IStore.GetBalance( "vc" ) < IStore.CHARACTER_PRICE ) {
			why = Localize.GetMemberName(() => Messages.not_enough_ruby );
		}
		
		if( why != null ) {
			SoundManager.Instance.PlaySound( SoundManager.Instance.notEnoughRuby );
			Notification.Notify.OpenPopUp( Localize.Instance.GetTextValue( Localize.GetMemberName(() => Messages.error )), Localize.Instance.GetTextValue( why ), Notification.TYPE.ERROR );
			return;
		}
		
		GameObject character = PurchaseManager.Instance.UnlockRandomCharacter();
		SoundManager.Instance.PlaySound( SoundManager.Instance.celebrate );
		
		Notification.Notify.OpenPopUp( 
		Localize.Instance.GetTextValue( Localize.GetMemberName(() => Messages.success )), 
		string.Format( Localize.Instance.GetTextValue( Localize.GetMemberName(() => Messages.new_character )), character.name ), 
		Notification.TYPE.SUCCESS );
	}
}
