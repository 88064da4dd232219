/*
 * Public handlers for UI buttons, each passing a click on to a shared singleton. Scene changes go
 * through Navigation, store actions through IStore, sharing and boards through SocialService, and
 * rewards through IncentiveService. The social handlers hide the fbOption panel and close the
 * pop-up. Invite and share set CURRENT_OFFER and call DoCelebration only when their callback
 * reports success, so the celebration reads the offer that was just earned.
 */
using UnityEngine;

public class Buttons : MonoBehaviour 
{
	public void Achievement() 
	{
		SocialService.ShowAchievement();
	}
	
	public void Back() 
	{
		Navigation.Instance.Back();
	}
	
	public void CancelTutorial() 
	{
		// Clears the in-play flag before the gameplay scene reloads, so GamePlay.Update does not
		// advance score or difficulty until play starts again.
		GlobalData.isInGamePlay = false;
		Navigation.Instance.LoadLevel( Navigation.LEVEL.GAMEPLAY );
	}
	
	public void FreeGift() 
	{
		IncentiveService.Instance.DoCelebration();
	}
	
	public void Facebook()
	{
		SoundManager.Instance.PlaySound( SoundManager.Instance.button );
		// Flips the panel's state, so a second click hides what the first one showed.
		IncentiveService.Instance.fbOption.SetActive( !IncentiveService.Instance.fbOption.activeSelf );
	}
	
	public void Help()
	{
		GameManager.Instance.DoTutorial();
	}
	
	public void IncentiveWheel() 
	{
		Navigation.Instance.LoadLevel( Navigation.LEVEL.INCENTIVE_WHEEL );
	}
	   
	public void Invite()
	{
		IncentiveService.Instance.fbOption.SetActive( false );
		
		SocialService.InviteOnFacebook( 
		(bool success) => {
			
			if( success ) {
				IncentiveService.Instance.CURRENT_OFFER = IncentiveService.OFFERS.FACEBOOK_INVITE;
				IncentiveService.Instance.DoCelebration();
			}
		}); 
		
		// Runs as soon as the invite call returns, whether or not the callback has run yet; the
		// reward comes only from the callback.
		Notification.Notify.ClosePopUp();
	}
	
	public void Language()
	{
		Navigation.Instance.LoadLevel( Navigation.LEVEL.LANGUAGE );
	}
	
	public void Leaderboard() 
	{
		SocialService.ShowLeaderBoard();
	}
	
	public void Like() 
	{
		IncentiveService.Instance.fbOption.SetActive( false );
		// Unlike invite and share, the like reward is set and celebrated before the page opens,
		// with no success check.
		IncentiveService.Instance.CURRENT_OFFER = IncentiveService.OFFERS.FACEBOOK_LIKE;
		IncentiveService.Instance.DoCelebration();
		Application.OpenURL( CONSTANT.FB_PAGE_LINK );
		Notification.Notify.ClosePopUp();
	}
	
	public void MoreGames() 
	{
		Navigation.Instance.LoadLevel( Navigation.LEVEL.MORE );
	}
	
	public void PurchasePage() 
	{
		Navigation.Instance.LoadLevel( Navigation.LEVEL.PURCHASE );
	}
	
	public void Play() 
	{
		GameManager.Instance.DoPlay( 0 );
	}
	
	public void PlaySound()
	{
		// The null check lets this handler run when IncentiveService.Instance is unset; the other
		// handlers that use it have no such check.
		if( IncentiveService.Instance != null ) {
			IncentiveService.Instance.fbOption.SetActive( false );
		}
		
		SoundManager.Instance.PlaySound( SoundManager.Instance.button );
	}
	
	public void Rate() 
	{
		RateApp.Rate();
	}
	
	public void RemoveAd() 
	{
		// GameManager.DoGameOver checks this same product id before it shows a full-screen ad.
		IStore.Buy( ".removead" );
	}
	
	public void RestorePurchase() 
	{
		IStore.Restore();
	}
	
	public void Share() {
		SocialService.Instance.Share( 
			Localize.Instance.GetTextValue( Localize.GetMemberName(() => Messages.shared_title )), 
			Localize.Instance.GetTextValue( Localize.GetMemberName(() => Messages.download_this_amazing_game ))
		);
	}
	
	public void ShareOnFacebook()
	{
		IncentiveService.Instance.fbOption.SetActive( false );
		
		SocialService.ShareOnFacebook( 
		(bool success) => {
			
			if( success ) {
				IncentiveService.Instance.CURRENT_OFFER = IncentiveService.OFFERS.FACEBOOK_SHARE;
				IncentiveService.Instance.DoCelebration();
			}
		}); 
		
		Notification.Notify.ClosePopUp();
	}
	
	public void Stat()
	{
		Navigation.Instance.LoadLevel( Navigation.LEVEL.STAT );
	}
	
	public void ToggleSound()
	{
		SoundManager.Instance.ToggleSound(
			(bool isSound) => {
                // The callback receives the new sound state. The click sound plays only when sound
                // is on, and the sound icon in ContextMenu is set to match that state.
                if( isSound ) {
					SoundManager.Instance.PlaySound( SoundManager.Instance.button );
					ContextMenu.Instance.UISound.sprite = SoundManager.Instance.soundOnSprite;
				}
				else {
					ContextMenu.Instance.UISound.sprite = SoundManager.Instance.soundOffSprite;
				}
			}
		);
	}
	
	public void UnloackCharacter()
	{
		IncentiveService.Instance.UnlockCharacter();
	}

	public void WatchAd() 
	{
		AdScheme.Instance.ShowVideoAd( VideoType.INCENTIVE_BONUS );
	}
}
