/// <summary>One pack of levels, all on a board of one size.</summary>
public class PackInfo
{
    public string title;
    public CharVector2 size;
    public int levelCount;
    public int score;
}
