using UnityEngine;

/// <summary>
/// Keeps one saved count per PlayerStat in player prefs.
/// </summary>
public class StatTrackerController : MonoBehaviour
{
    public static StatTrackerController Instance;

    private void Awake()
    {
        Instance = this;
    }

    public int GetStat(PlayerStat stat)
    {
        return PlayerPrefs.GetInt("Stat" + stat, 0);
    }

    public void AddToJumpStat()
    {
        PlayerPrefs.SetInt("Stat" + PlayerStat.Jumps, GetStat(PlayerStat.Jumps) + 1);
    }
}
