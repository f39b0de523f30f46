/*
 * Shows the current score, lights the stars through the level and sizes a progress bar whose full
 * length stands for the third-star score. Nothing refreshes on its own; Sync must be called to
 * update it.
 */
using UnityEngine;

public class ScorePanel : MonoBehaviour
{
    public UILabel score;

    public UISprite star1;

    public UISprite star2;

    public UISprite star3;

    public UISprite progressBar;

    public UISprite progressBarFilled;

    public int MaxWidth = 450;

    public void Sync()
    {
        int currentScore = (int)The.gameLogic.score;
        int targetScore = The.Level.TargetScore;

        float star2Score = targetScore * LevelConfig.SecondStarKoef;
        float star3Score = targetScore * LevelConfig.ThirdStarKoef;

        score.text = currentScore.ToString();

        The.Level.SetStarsActive(currentScore, star1, star2, star3);

        if (progressBar != null)
        {
            // All fractions are taken against the third-star score, so the third marker always
            // sits at MaxWidth. For example, with a third-star score of 3000 and 1500 points, the
            // fraction is 0.5 and the bar is 225 wide at MaxWidth 450. Scores past 3000 are capped
            // at MaxWidth.
            float scoreFraction = currentScore/star3Score;
            float star1Fraction = targetScore/star3Score;
            float star2Fraction = star2Score/star3Score;
            float star3Fraction = star3Score/star3Score;
            progressBar.width = (int)Mathf.Min(MaxWidth, MaxWidth*scoreFraction);
            star1.transform.localPosition = new Vector3(MaxWidth*star1Fraction, star1.transform.localPosition.y, star1.transform.localPosition.z);
            star2.transform.localPosition = new Vector3(MaxWidth*star2Fraction, star1.transform.localPosition.y, star1.transform.localPosition.z);
            star3.transform.localPosition = new Vector3(MaxWidth*star3Fraction, star1.transform.localPosition.y, star1.transform.localPosition.z);
        }

        if (progressBarFilled != null)
        {
            float scoreFraction = currentScore / star3Score;
            // Mathf.Lerp clamps its factor, so the fill stays between 0 and 1.
            progressBarFilled.fillAmount = Mathf.Lerp(0f, 1f, scoreFraction);

        }
    }
}
