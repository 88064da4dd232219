/*
 * Countdown bar for the revival popup: while the object is enabled the fill drains from 1 in five
 * seconds, and the popup is closed once it drops below 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class Revival : MonoBehaviour {

    public Image full;

    bool isOpened;

    float fillAmount = 1f;

    private void OnEnable()
    {
        isOpened = true;
    }

    void Update()
    {
        if(isOpened)
        {
            // Dividing by 5 gives a 5-second countdown in scaled time; for example, 2.5 s leaves
            // 0.5.
            fillAmount -= Time.deltaTime / 5f;
        }

        full.fillAmount = fillAmount;

        if(fillAmount < 0 && isOpened)
        {
            isOpened = false;

            Notification.Notify.ClosePopUp();
        }
    }

    private void OnDisable()
    {
        isOpened = false;
        full.fillAmount = 1;
        fillAmount = 1;
    }
}
