/*
 * Hands out inspector-defined missions by index or at random; the random pick reports its index
 * through the out parameter so the caller can save it.
 */
using UnityEngine;

namespace DraraLix.Core
{
    public class DailyMissionContainer : MonoBehaviour
    {
        [SerializeField]
        private DailyMission[] dailyMissions;

        public DailyMission GetMission(int index)
        {
            return dailyMissions[index];
        }

        public DailyMission GetRandomMission(out int rndIndex)
        {
            rndIndex = Random.Range(0, dailyMissions.Length);
            return dailyMissions[rndIndex];
        }
    }

}
