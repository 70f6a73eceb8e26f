using UnityEngine;
using UnityEngine.UI;

/// <summary>A leaderboard row (view Views/LBRow): rank, name and level.</summary>
public class U_LBPrefab : MonoBehaviour
{
    [SerializeField] Text m_Rank;
    [SerializeField] Text m_Name;
    [SerializeField] Text m_Level;

    public static void Update(U_LBPrefab row, FBFriend friend, int rank)
    {
        row.m_Rank.text = rank.ToString();
        row.m_Name.text = friend.name;
        row.m_Level.text = friend.level.ToString();
    }
}
