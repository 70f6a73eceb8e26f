/// <summary>One leaderboard entry as the game's server answers it.</summary>
public class FBFriend
{
    public string name;
    public int level;
}
