/// <summary>The packs of one board size (value.x by value.y), in play order.</summary>
public class PackSizeInfo
{
    public CharVector2 value;
    public PackInfo[] packs;
}
