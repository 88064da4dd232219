/*
 * Singleton popup and progress-bar controller sharing one canvas. OpenPopUp fills title,
 * description, buttons and icon by TYPE, stores the type in CURRENT_ACTION and animates the popup
 * in; Submit later acts on that stored type. ClosingPopUp animates out, hides the canvas and only
 * then runs the caller's callback, so follow-up work such as a scene load, the store page or a
 * video ad starts after the popup is gone. isClicked blocks repeated Submit presses until a close
 * callback clears it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;

public class Notification : MonoBehaviour
{
    /// <summary>
    /// PAUSE is the only type shown without the zoom-in animation.
    /// </summary>
    public enum TYPE { ERROR = 0, SUCCESS = 1, RATE = 2, REVIVAL = 3, ERROR_REVIVAL = 4, PAUSE = 5};

    /// <summary>
    /// Set by the first instance to wake; later instances leave it unchanged.
    /// </summary>
    public static Notification Notify;

    public GameObject canvas;

    public TYPE CURRENT_ACTION;

    public Image NotificationPanel;

    public Text UIPopUpTitle;
    public Text UIPopUpDescription;

    public GameObject UIParentPopUp;

    public GameObject UIRateImage;
    public GameObject UIRevivalImage;
    public GameObject UISuccessImage;
    public GameObject UIErrorImage;
    public GameObject UIPAUSEImage;

    /// <summary>
    /// Buttons 0 and 1 form the two-choice pair and button 2 is the single confirm button;
    /// buttonTexts uses the same indices.
    /// </summary>
    public GameObject[] buttons;
    public Text[] buttonTexts;

    public GameObject UIParentProgressBar;
    public GameObject UIProgressBarLoading;
    public Image UIProgressBarPanel;

    /// <summary>
    /// Cleared only inside close callbacks, so presses during the close animation are ignored.
    /// </summary>
    private bool isClicked;

    /// <summary>
    /// Read by ClosingPopUp to decide whether the overshoot zoom runs.
    /// </summary>
    public bool isOpened;

    void Awake ()
    {
        if(Notify == null)
        {
            Notify = this;
        }
    }

    /// <summary>
    /// The callback receives true once the loader icon has grown and shrunk back.
    /// </summary>
    public void ShowProgressBar(Action<bool> isShowing)
    {
        StartCoroutine(ShowingProgressBar((isShown) =>
        {
            isShowing(isShown);
        }));
    }

    public void HideProgressBar()
    {
        StartCoroutine(HidingProgressBar());
    }

    /// <summary>
    /// REVIVAL and RATE show buttons 0 and 1; every other type shows button 2 alone. ERROR and
    /// ERROR_REVIVAL look identical and differ only in what Submit and ClosePopUp do afterwards.
    /// </summary>
    public void OpenPopUp(string title, string description, TYPE T)
    {
        isOpened = true;
        canvas.SetActive(true);

        Actions.FadeTo(this, NotificationPanel, 0.9f, 0.2f);

        UIPopUpTitle.text = title;
        UIPopUpDescription.text = description;

        switch (T)
        {
            case TYPE.SUCCESS:

                buttons[0].SetActive(false);
                buttons[1].SetActive(false);
                buttons[2].SetActive(true);

                buttonTexts[2].text = Localize.Instance.GetTextValue(Localize.GetMemberName<string>(() => Messages.ok));

                CURRENT_ACTION = T;

                UISuccessImage.SetActive(true);
                UIRevivalImage.SetActive(false);
                UIErrorImage.SetActive(false);
                UIPAUSEImage.SetActive(false);
                UIRateImage.SetActive(false);

                StartCoroutine(ShowingPopUp());

                break;
            case TYPE.ERROR:

                buttons[0].SetActive(false);
                buttons[1].SetActive(false);
                buttons[2].SetActive(true);

                buttonTexts[2].text = Localize.Instance.GetTextValue(Localize.GetMemberName<string>(() => Messages.ok));

                CURRENT_ACTION = T;

                UISuccessImage.SetActive(false);
                UIRevivalImage.SetActive(false);
                UIErrorImage.SetActive(true);
                UIRateImage.SetActive(false);
                UIPAUSEImage.SetActive(false);

                StartCoroutine(ShowingPopUp());

                break;
            case TYPE.ERROR_REVIVAL:

                buttons[0].SetActive(false);
                buttons[1].SetActive(false);
                buttons[2].SetActive(true);

                buttonTexts[2].text = Localize.Instance.GetTextValue(Localize.GetMemberName<string>(() => Messages.ok));

                CURRENT_ACTION = T;

                UISuccessImage.SetActive(false);
                UIRevivalImage.SetActive(false);
                UIErrorImage.SetActive(true);
                UIRateImage.SetActive(false);
                UIPAUSEImage.SetActive(false);

                StartCoroutine(ShowingPopUp());

                break;
            case TYPE.REVIVAL:

                buttons[0].SetActive(true);
                buttons[1].SetActive(true);
                buttons[2].SetActive(false);

                buttonTexts[0].text = Localize.Instance.GetTextValue(Localize.GetMemberName<string>(() => Messages.resume));
                buttonTexts[1].text = Localize.Instance.GetTextValue(Localize.GetMemberName<string>(() => Messages.no));

                CURRENT_ACTION = T;

                UISuccessImage.SetActive(false);
                UIRevivalImage.SetActive(true);
                UIErrorImage.SetActive(false);
                UIRateImage.SetActive(false);
                UIPAUSEImage.SetActive(false);

                StartCoroutine(ShowingPopUp());

                break;
            case TYPE.RATE:

                buttons[0].SetActive(true);
                buttons[1].SetActive(true);
                buttons[2].SetActive(false);

                buttonTexts[0].text = Localize.Instance.GetTextValue(Localize.GetMemberName<string>(() => Messages.yes));
                buttonTexts[1].text = Localize.Instance.GetTextValue(Localize.GetMemberName<string>(() => Messages.no));

                CURRENT_ACTION = T;

                UISuccessImage.SetActive(false);
                UIRevivalImage.SetActive(false);
                UIErrorImage.SetActive(false);
                UIRateImage.SetActive(true);
                UIPAUSEImage.SetActive(false);

                StartCoroutine(ShowingPopUp());

                break;
            case TYPE.PAUSE:

                buttons[0].SetActive(false);
                buttons[1].SetActive(false);
                buttons[2].SetActive(true);

                buttonTexts[2].text = Localize.Instance.GetTextValue(Localize.GetMemberName<string>(() => Messages.yes));

                CURRENT_ACTION = T;

                UISuccessImage.SetActive(false);
                UIRevivalImage.SetActive(false);
                UIErrorImage.SetActive(false);
                UIRateImage.SetActive(false);
                UIPAUSEImage.SetActive(true);

                // The icon is put at full scale here because PAUSE skips the zoom that would
                // otherwise scale the popup up.
                UIPAUSEImage.transform.localScale = PV.V_1_1_1;

                ShowPopUpAtOnce();

                break;
        }
    }

    /// <summary>
    /// If the game is frozen (timeScale 0) it is resumed first. After closing, a REVIVAL or
    /// ERROR_REVIVAL popup leads to Stat.SetScore.
    /// </summary>
    public void ClosePopUp()
    {
        if (Time.timeScale == 0)
        {
            GameManager.Instance.DoResume();
        }

        StartCoroutine(ClosingPopUp((isClosed) =>
        {
            GlobalData.isInPause = false;
            isClicked = false;

            if (CURRENT_ACTION == TYPE.REVIVAL || CURRENT_ACTION == TYPE.ERROR_REVIVAL)
            {
                Stat.SetScore();
            }
        }));
    }

    /// <summary>
    /// Leaves pause state and score alone; only the caller's callback runs after the canvas is
    /// hidden.
    /// </summary>
    public void ClosePopUp(Action<bool> done)
    {
        StartCoroutine(ClosingPopUp((isClosed) =>
        {
            done(isClosed);
        }));
    }

    /// <summary>
    /// ERROR_REVIVAL reloads the gameplay scene, RATE opens the store page and stops further rate
    /// prompts, and REVIVAL starts the revival video ad. Each of these runs after the popup has
    /// closed.
    /// </summary>
    public void Submit()
    {
        if(!isClicked)
        {
            isClicked = true;

            switch (CURRENT_ACTION)
            {
                case TYPE.SUCCESS:

                    ClosePopUp((isClosed) => 
                    {
                        isClicked = false;
                    });

                    break;
                case TYPE.ERROR:

                    ClosePopUp((isClosed) =>
                    {
                        isClicked = false;
                    });

                    break;
                case TYPE.ERROR_REVIVAL:

                    ClosePopUp((isClosed) =>
                    {
                        isClicked = false;

                        Navigation.Instance.LoadLevel(Navigation.LEVEL.GAMEPLAY);
                    });

                    break;
                case TYPE.RATE:

                    ClosePopUp((isClosed) =>
                    {
                        Application.OpenURL("https://play.google.com/store/apps/details?id=com.ralvetro.tunnel");

                        isClicked = false;

                        RateApp.isNeedToShow = false;
                    });

                    break;
                case TYPE.REVIVAL:

                    ClosePopUp((isClosed) =>
                    {
                        AdScheme.Instance.ShowVideoAd(VideoType.REVIVAL_OFFER);

                        isClicked = false;
                    });

                    break;
                case TYPE.PAUSE:

                    // Unlike the other actions, PAUSE resumes the game at once, before the close
                    // animation starts.
                    GameManager.Instance.DoResume();

                    ClosePopUp((isClosed) =>
                    {
                        GlobalData.isInPause = false;

                        isClicked = false;

                    });

                    break;
            }
        }
    }

    /// <summary>
    /// No zoom: the panel alpha is set through Colors.Alpha instead of faded, and the popup parent
    /// jumps to full scale.
    /// </summary>
    void ShowPopUpAtOnce()
    {
        canvas.SetActive(true);

        NotificationPanel.color = Colors.Alpha(NotificationPanel.color, 220);

        UIParentPopUp.transform.localScale = PV.V_1_1_1;
    }

    /// <summary>
    /// Fades in the backdrop, then pulses the loader icon up and back to normal scale before
    /// reporting true.
    /// </summary>
    IEnumerator ShowingProgressBar(Action<bool> isShown)
    {
        canvas.SetActive(true);

        Actions.FadeTo(this, NotificationPanel, 0.9f, 0.2f);

        UIParentProgressBar.SetActive(true);

        Actions.ZoomTo(this, UIProgressBarLoading, PV.V_1P3_1P3_1P3, 0.2f);

        yield return PV.P2;

        Actions.ZoomTo(this, UIProgressBarLoading, PV.V_1_1_1, 0.2f);

        yield return PV.P2;

        isShown(true);
    }

    /// <summary>
    /// Pulses the icon up, shrinks it to zero while fading the bar panel out, then hides the bar's
    /// parent. The canvas itself stays active.
    /// </summary>
    IEnumerator HidingProgressBar()
    {
        Actions.ZoomTo(this, UIProgressBarLoading, PV.V_1P3_1P3_1P3, 0.2f);

        yield return PV.P2;

        Actions.ZoomTo(this, UIProgressBarLoading, Vector3.zero, 0.2f);

        Actions.FadeTo(this, UIProgressBarPanel, -0.1f, 0.2f);

        yield return PV.P2;

        UIParentProgressBar.SetActive(false);
    }

    /// <summary>
    /// Overshoot, then settle: scales up past full size, waits, then returns to unit scale.
    /// </summary>
    IEnumerator ShowingPopUp()
    {
        Actions.ZoomTo(this, UIParentPopUp, PV.V_1P3_1P3_1P3, 0.2f);

        yield return PV.P2;

        Actions.ZoomTo(this, UIParentPopUp, PV.V_1_1_1, 0.2f);
    }

    /// <summary>
    /// Clears RateApp.isNeedToShow on every close. The shrink to zero and the backdrop fade run
    /// even when no popup is marked open. isOpened is cleared and the canvas hidden before isClosed
    /// fires.
    /// </summary>
    IEnumerator ClosingPopUp(Action<bool> isClosed)
    {
        RateApp.isNeedToShow = false;

        if(isOpened)
        {
            Actions.ZoomTo(this, UIParentPopUp, PV.V_1P3_1P3_1P3, 0.2f);
        }

        yield return PV.P2;

        Actions.ZoomTo(this, UIParentPopUp, Vector3.zero, 0.2f);

        Actions.FadeTo(this, NotificationPanel, -0.1f, 0.2f);

        yield return PV.P2;

        isOpened = false;

        canvas.SetActive(false);

        isClosed(true);

        yield return null;
    }
}
