/// <summary>
/// Target item showing score as "score/target". Its color switches on currentCount.
/// </summary>
public class ScoresPanel : TargetItem
{
    public UILabel score;

    public override void SetNewCount()
    {
        // Points still missing, so 0 or less means done as in TargetItem. The score is cast to
        // int, which drops any fraction.
        newCount = The.Level.TargetScore - (int)The.gameLogic.score;
    }

    public override void SyncLabels()
    {
        if (score != null)
        {
            score.text = string.Concat(The.gameLogic.score, "/", The.Level.TargetScore);

            if (currentCount <= 0)
            {
                score.color = colorZero;
            }
            else
            {
                score.color = colorMany;
            }
        }

        if (count != null)
        {
            count.text = string.Concat(The.gameLogic.score, "/", The.Level.TargetScore);

            if (currentCount <= 0)
            {
                count.color = colorZero;
            }
            else
            {
                count.color = colorMany;
            }
        }
    }
}
