using UnityEngine;
using System;
using StandIns;

namespace AdInventory
{
	public enum FullScreenAdType { NONE, INTERSTITIAL, REWARDED }
}

public enum VideoType { REVIVAL_OFFER, INCENTIVE_BONUS }

/// <summary>
/// The game's side of the ad network: interstitials, and rewarded videos that give their reward
/// when watched to the end.
/// </summary>
public class AdService 
{
	public static AdService Instance = new AdService();
	private static bool isAdRemoved;
	
	public void Init()
	{
		AdNetwork.Init();
		CheckToRemoveAd();
	}
	
	public static void CheckToRemoveAd()
	{
		isAdRemoved = IStore.IsPurchased( ".removead" );
	}
	
	public static bool IsVideoAvailable()
	{
		return AdNetwork.IsVideoReady();
	}
	
	public static void ShowInterstitialAd()
	{
		if( !isAdRemoved ) {
			AdNetwork.ShowInterstitial();
		}
	}
	
	public static void ShowVideoAd( VideoType TYPE )
	{
		AdNetwork.ShowRewardedVideo( 
		(bool isWatched) => {
			if( !isWatched ) {
				Notification.Notify.OpenPopUp( 
				Localize.Instance.GetTextValue( Localize.GetMemberName(() => Messages.error )), 
				Localize.Instance.GetTextValue( Localize.GetMemberName(() => Messages.video_failed )), 
				TYPE == VideoType.REVIVAL_OFFER ? Notification.TYPE.ERROR_REVIVAL : Notification.TYPE.ERROR );
			}
			else if( TYPE == VideoType.REVIVAL_OFFER ) {
				GameManager.Instance.DoRevive();
			}
			else {
				IncentiveService.Instance.CURRENT_OFFER = IncentiveService.OFFERS.VIDEO_BONUS;
				IncentiveService.Instance.DoCelebration();
			}
		});
	}
	
	/// <summary>
	/// Opens the REVIVAL popup when asked and tells the callback whether it did.
	/// </summary>
	public static void CheckToShowForRevival( bool isToShow, Action<bool> isShown )
	{
		if( isToShow ) {
			Notification.Notify.OpenPopUp( 
			Localize.Instance.GetTextValue( Localize.GetMemberName(() => Messages.revival )), 
			Localize.Instance.GetTextValue( Localize.GetMemberName(() => Messages.revival_offer )), 
			Notification.TYPE.REVIVAL );
		}
		isShown( isToShow );
	}
}
