/*
 * Inspector-edited description of one daily mission: display text, localization keys, the
 * PlayerStat it tracks, the stat value that completes it and the reward paid out.
 * DailyMissionController reads it through the getters to check progress and to grant the reward.
 * The container stores these in an array that is picked from by index.
 */
using UnityEngine;

namespace DraraLix.Core
{
    [System.Serializable]
    public class DailyMission
    {
        [SerializeField]
        private string missionName;
        [SerializeField]
        [TextArea(1, 8)]
        private string missionDescription;
        [SerializeField]
        private string localizedNameKey;
        [SerializeField]
        private string localizedDescriptionKey;
        [SerializeField]
        private PlayerStat trackingStat;
        [SerializeField]
        private bool sessionBased;
        /// <summary>
        /// Target compared against the tracked stat; the controller caps reported progress at this
        /// value, so a stat of 12 against a target of 10 shows 10.
        /// </summary>
        [SerializeField]
        private int completionAmount;
        [SerializeField]
        private int rewardAmount;
        [SerializeField]
        private int progressionPopupThreshold;
        [SerializeField]
        private bool available = true;

        public string MissionName { get { return missionName; } }
        public string MissionDescription { get { return missionDescription; } }
        public int RewardAmount { get { return rewardAmount; } }
        public PlayerStat TrackingStat { get { return trackingStat; } }
        public int CompletionAmount { get { return completionAmount; } }
        public bool Available { get { return available; } }
        public bool SessionBased { get { return sessionBased; } }
        public string LocalizedNameKey { get { return localizedNameKey; } }
        public string LocalizedDescriptionKey { get { return localizedDescriptionKey; } }
        public int ProgressionPopupThreshold { get { return progressionPopupThreshold; } }
    }

}
