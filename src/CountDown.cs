/*
 * Counts myTimer down by UpdateRealTimeDelta each frame and writes the remaining time into the
 * UILabel on the same object, calling action once when it reaches zero. SetTimer chooses one of
 * three modes: a visible countdown, an invisible wait that keeps the label at 0:00, or stopped.
 * Awake starts the visible countdown from the inspector value, but only when a label is present
 * and the value is positive.
 */
using UnityEngine;

public class CountDown : IgnoreTimeScale
{
    private UILabel myLabel;
    /// <summary>
    /// Seconds remaining. Awake uses the inspector value, and SetTimer replaces it.
    /// </summary>
    public float myTimer = 20f;
    private bool timerEnabled;
    private bool invisibleTimerEnabled;
    private bool hideSeconds;

    public System.Action action;

    private void Awake()
    {
        if (GetComponent<UILabel>() != null)
        {
            myLabel = transform.GetComponent<UILabel>();
        }
        else
        {
            Debug.LogWarning("CountDown trebujet UILabel dlja raboti");
        }
        if (myLabel != null && myTimer > 0)
        {
            timerEnabled = true;
            invisibleTimerEnabled = false;
        }
    }

    private void Update()
    {
        if (timerEnabled)
        {
            float realTimeDelta = UpdateRealTimeDelta();
            myTimer -= realTimeDelta;
            int hours = 0;
            int minutes = 0;
            int seconds = 0;
            if (myTimer > 0)
            {
                // Example: 3725.4 s gives hours 1, minutes floor(62.09 - 60) = 2 and seconds
                // floor(3725.4 - 120 - 3600) = 5, shown as 1:02:05.
                hours = Mathf.FloorToInt(myTimer / 3600f);
                minutes = Mathf.FloorToInt((myTimer / 60f) - (hours*60));
                seconds = Mathf.FloorToInt(myTimer - (minutes*60) - (hours*3600));
            }
            else
            {
                // The fields stay 0, so the label ends on 0:00. The flag is cleared before action
                // runs, so action fires only once.
                timerEnabled = false;
                if (action != null)
                {
                    action();
                }
            }
            // Under an hour the hour field is dropped, so 125 s shows as 2:05. hideSeconds only
            // changes the format used when at least one hour remains.
            if (hours > 0)
            {
                if (hideSeconds)
                {
                    myLabel.text = string.Format("{0:0}:{1:00}", hours, minutes);
                }
                else
                {
                    myLabel.text = string.Format("{0:0}:{1:00}:{2:00}", hours, minutes, seconds);
                }
            }
            else
            {
                myLabel.text = string.Format("{0:0}:{1:00}", minutes, seconds);
            }
        }
        else if (invisibleTimerEnabled)
        {
            // Invisible mode counts down the same way but never shows the remaining time.
            float realTimeDelta = UpdateRealTimeDelta();
            myTimer -= realTimeDelta;
            if (myTimer <= 0)
            {
                invisibleTimerEnabled = false;
                if (action != null)
                {
                    action();
                }
            }
            myLabel.text = string.Format("{0:0}:{1:00}", 0, 0);
        }
    }

    /// <summary>
    /// A positive timer takes precedence. Otherwise a positive invisibleTimeout starts the hidden
    /// wait. Otherwise both modes stop with myTimer at 0, and action is not called.
    /// </summary>
    public void SetTimer(float timer, int invisibleTimeout = 0, bool hideSeconds = false)
    {
        this.hideSeconds = hideSeconds;
        myTimer = timer;
        if (timer > 0)
        {
            timerEnabled = true;
            invisibleTimerEnabled = false;
        }
        else if (invisibleTimeout > 0)
        {
            myTimer = invisibleTimeout;
            timerEnabled = false;
            invisibleTimerEnabled = true;
        }
        else
        {
            myTimer = 0;
            timerEnabled = false;
            invisibleTimerEnabled = false;
        }
    }
}
