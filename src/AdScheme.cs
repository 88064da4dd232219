/*
 * Decides after each finished game whether to show an interstitial, offer a rewarded revival, or
 * show nothing, using static counters of active play time and games since the last ad.
 * ShowFullScreenAdIfAppropriate counts the game, asks DetermineAdTypeToShow for a type, then
 * resets the counters unless the strong-score path kept them.
 */
using UnityEngine;
using AdInventory;

public class AdScheme : MonoBehaviour
{
	private static int LAST_AD_GAME_COUNTER;
	private static float LAST_AD_TIME_COUNTER;
	/// <summary>
	/// Set by ShowVideoAd for a revival offer; the next RevivalIfNotInRevivalAlready call clears it
	/// and returns NONE.
	/// </summary>
	private static bool IN_REVIVAL;

	public static AdScheme Instance;
	private FullScreenAdType LAST_AD_TYPE = FullScreenAdType.NONE;

	private static int CONST_REVIVAL_MIN_SCORE = 10;
	private static float CONST_REVIVAL_MIN_DISTANCE = 0.6f;
	private static int CONST_FIRST_AD_WAIT = 70;
	private static int CONST_MIN_TIME_WAIT = 30;
	private static int CONST_MAX_TIME_WAIT = 60;
	private static int CONST_MIN_GAME_WAIT = 3;

	private bool isToResetCounter = true;

	public void Init ()
	{
		ResetCounter ();

		AdService.Instance.Init ();
	}

	void Awake ()
	{
		if (Instance == null) {
			Instance = this;
			Init ();
		}
	}

	void Update ()
	{

		if (GlobalData.isInGamePlay && !GlobalData.isInPause && !GlobalData.isInTutorial) {
			LAST_AD_TIME_COUNTER += Time.deltaTime;
		}
	}

	public static void CheckToRemoveAd ()
	{
		AdService.CheckToRemoveAd ();
	}

	public bool IsVideoAvailable ()
	{
		return AdService.IsVideoAvailable ();
	}

	public void PrintDebug ()
	{
		Debug.Log (" ");
		Debug.Log ("Game " + LAST_AD_GAME_COUNTER);
		Debug.Log ("Time " + LAST_AD_TIME_COUNTER);
	}

	public void ShowFullScreenAdIfAppropriate ()
	{
		LAST_AD_GAME_COUNTER++;

		int score = ScoreManager.score;

		FullScreenAdType TYPE = DetermineAdTypeToShow (score);
		if (TYPE.Equals (FullScreenAdType.NONE)) {
			return;
		}

		ResetCounter (); 

		if (TYPE.Equals (FullScreenAdType.INTERSTITIAL)) {
			AdService.ShowInterstitialAd ();
		} else {
			// A rewarded choice shows nothing here; it only raises the game manager's
			// revival-offer flag.
			GameManager.isToShowRevivalOffer = true;
		}

		LAST_AD_TYPE = TYPE;
	}

	public FullScreenAdType DetermineAdTypeToShow (int score)
	{
		isToResetCounter = true;

		// No ad of any kind appears until the first 70 seconds of counted play have passed, after
		// which the key is stored.
		if (!PlayerPrefs.HasKey (CONSTANT.KEY_FIRST_AD_SERVED)) {
			if (LAST_AD_TIME_COUNTER < CONST_FIRST_AD_WAIT) {
				return FullScreenAdType.NONE;
			} else {
				PlayerPrefs.SetInt (CONSTANT.KEY_FIRST_AD_SERVED, 1);
			}
		}

		// Strong scores skip the time and game waits, and clearing the flag keeps the counters
		// running.
		if (IsToShowRevivalExpert (score) && IsVideoAvailable ()) {
			isToResetCounter = false;
			return RevivalIfNotInRevivalAlready ();
		}

		if (!IsAdTime ()) {
			return FullScreenAdType.NONE;
		}

		if (!IsVideoAvailable ()) {
			return FullScreenAdType.INTERSTITIAL;
		}

		if (LAST_AD_TYPE.Equals (FullScreenAdType.NONE) || LAST_AD_TYPE.Equals (FullScreenAdType.INTERSTITIAL)) {
			if (score > 0) {
				return RevivalIfNotInRevivalAlready ();
			}
		}

		return FullScreenAdType.INTERSTITIAL;
	}

	public FullScreenAdType RevivalIfNotInRevivalAlready ()
	{
		if (IN_REVIVAL) {
			IN_REVIVAL = false;
			return FullScreenAdType.NONE;
		}
		return FullScreenAdType.REWARDED;
	}

	public bool IsAdTime ()
	{
		// Example: 45 s and 3 games qualifies, 45 s and 2 games does not, and over 60 s qualifies
		// whatever the game count.
		return (LAST_AD_TIME_COUNTER > CONST_MIN_TIME_WAIT && LAST_AD_GAME_COUNTER >= CONST_MIN_GAME_WAIT) || LAST_AD_TIME_COUNTER > CONST_MAX_TIME_WAIT;
	}

	public void ResetCounter ()
	{
		if (isToResetCounter) {
			LAST_AD_TIME_COUNTER = 0;
			LAST_AD_GAME_COUNTER = 0;
		}
	}

	public bool IsToShowRevivalExpert (int score)
	{
		// Example: with a stored high score of 50 the threshold is 30, so 31 qualifies; with no
		// stored high score, any score above 10 does.
		return score > CONST_REVIVAL_MIN_SCORE && score > PlayerPrefs.GetInt (CONSTANT.KEY_HS) * CONST_REVIVAL_MIN_DISTANCE;
	}

	public void ShowVideoAd (VideoType TYPE)
	{
		// Resets only if the last decision left isToResetCounter true.
		ResetCounter ();
		if (TYPE.Equals (VideoType.REVIVAL_OFFER)) {
			IN_REVIVAL = true;
		}
		AdService.ShowVideoAd (TYPE);
	}
}
