// Stand-in for the Play Games plugin's Invitation and TurnBasedMatch, the types src's delegates name.
namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class Invitation
    {
    }

    public class TurnBasedMatch
    {
    }
}
