/*
 * Holds an integer x,y pair with an optional Child link, a joined-digit string form, and static
 * helpers that overwrite a pair's coordinates in place.
 */
using UnityEngine;
using System.Xml.Serialization;

public class CharVector2
{
    public int x;
    public int y;
    public CharVector2 Child;

    public CharVector2 (int x, int y)
    {
        this.x = x;
        this.y = y;
        Child = null;
    }

	public string ToPos()
	{
		// Digits are joined with no separator, so (3, 7) yields "37".
		return x.ToString() + y.ToString ();
	}
    public static void Set(CharVector2 aVec2, int x, int y)
    {
        aVec2.x = x;
        aVec2.y = y;
    }

    /// <summary>
    /// Copies only b's coordinates into a; a's Child is left unchanged.
    /// </summary>
    public static void Set(CharVector2 a, CharVector2 b)
    {
        a.x = b.x;
        a.y = b.y;
    }
}
