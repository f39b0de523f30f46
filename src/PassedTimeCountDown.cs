/*
 * Shows the remaining level time on its own UILabel every frame, as the level's TimeLimit minus
 * the time passed so far.
 */
using UnityEngine;

public class PassedTimeCountDown : MonoBehaviour {

    private UILabel myLabel;
    public float myTimer = 20.00f;

    void Start()
    {
        if (transform.GetComponent<UILabel>() != null)
        {
            myLabel = transform.GetComponent<UILabel>();
        }
        else { 
            Debug.LogWarning ("CountDown trebujet UILabel dlja raboti");
        }
    }

    void Update()
    {
		// TimeLimit is truncated to a whole number before the subtraction.
		myTimer = (int)The.gameLogic.TimeLimit - (float)The.gameLogic.passedTime;

        int hours = 0;
        int minutes = 0;
        int seconds = 0;
        // At zero or below, every part stays 0, so the label reads 0:00.
        if (myTimer > 0)
        {
            hours = Mathf.FloorToInt(myTimer / 3600F);
            minutes = Mathf.FloorToInt(myTimer / 60F - hours*60F);
            // Example: 3725 gives 1 hour, 2 minutes and 5 seconds, shown as 1:02:05; without hours
            // the format is m:ss.
            seconds = Mathf.FloorToInt(myTimer - minutes * 60 - hours * 3600F);
        }
        if (hours > 0)
        {
            myLabel.text = string.Format("{0:0}:{1:00}:{2:00}", hours, minutes, seconds);
        }
        else {
            myLabel.text = string.Format("{0:0}:{1:00}", minutes, seconds);
        }
    }
}
