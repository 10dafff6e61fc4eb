using DraraLix.Core;
using UnityEngine;

/// <summary>
/// Keeps one saved count per PlayerStat in player prefs, counted from the current daily mission.
/// </summary>
public class StatTrackerController : MonoBehaviour
{
    public static StatTrackerController Instance;

    private void Awake()
    {
        Instance = this;
        EventContainer.Instance.OnNewDailyMission += OnNewDailyMission;
    }

    private void OnNewDailyMission(DailyMission mission)
    {
        PlayerPrefs.SetInt("Stat" + PlayerStat.Jumps, 0);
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
