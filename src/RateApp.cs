/*
 * Decides when to ask for a store rating. CheckForReviewApp shows the RATE popup once total plays
 * reach 20. The reviewKey flag, set by ShowReview or Rate, stops it from appearing again.
 */
using UnityEngine;

public class RateApp : MonoBehaviour {

    public static bool isNeedToShow;

    public const string REVIEW_KEY = "reviewKey";

    public static void CheckForReviewApp()
    {
        if (PlayerPrefs.GetInt(REVIEW_KEY) == 0)
        {
            // Stat supplies the count as text; int.Parse throws if it is not a number.
            int totalGamePlays = int.Parse(Stat.GetTotalGamePlayed());
            if (totalGamePlays >= 20)
            {
                isNeedToShow = true;
                ShowReview();
            }
        }
    }

    public static void ShowReview()
    {
        PlayerPrefs.SetInt(REVIEW_KEY, 1);
        Notification.Notify.OpenPopUp(Localize.Instance.GetTextValue(Localize.GetMemberName<string>(() => Messages.rate)), Localize.Instance.GetTextValue(Localize.GetMemberName<string>(() => Messages.if_you_like_this_game)), Notification.TYPE.RATE);
    }

    public static void Rate()
    {
        PlayerPrefs.SetInt(REVIEW_KEY, 1);
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.ralvetro.tunnel");
    }
}
