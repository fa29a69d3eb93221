using System;
using System.Collections.Generic;

namespace NordeTix
{
    /// <summary>
    /// Everything the game keeps between launches. A new GameData is a first launch: music and
    /// sound on, controls tutorial shown, no toy owned.
    /// </summary>
    [Serializable]
    public class GameData
    {
        public int Coins;
        public int HighScore;
        public int LatestMatchScoreAccumulator;
        public int LatestMatchCoinAccumulator;
        public int PlayCount;
        public int PaintballWeaponSpeedUpgradeLevel;
        public int PaintballWeaponBurstUpgradeLevel;
        public long TimeOfLastClickOnMoreGames;
        public bool IsMusicEnabled = true;
        public bool IsSfxEnabled = true;
        public bool ShowControlsTutorial = true;
        public bool PrivacyPolicyAndTosAccepted;
        public bool AreInterestBasedAdsDisabled;
        public bool IsUserAgeRestricted;
        public bool IsTutorialLevelCompleted;
        public bool IsTutorialBurstShotCompleted;
        public bool HasLoggedInToGooglePlay;
        public bool IsUserFirstTimeInApp = true;
        public List<int> CompletedLevelTutorialIds = new List<int>();
        public List<ToyCollectionData> ToyCollection = new List<ToyCollectionData>();

        public ToyCollectionData GetToyCollectionData(ConveyorBeltItemType conveyorBeltItemType)
        {
            return ToyCollection.Find(data => data.conveyorBeltItemType == conveyorBeltItemType);
        }

        /// <summary>
        /// -1, no toy owned, also for a type that has no entry.
        /// </summary>
        public int GetToyCollectionLevel(ConveyorBeltItemType conveyorBeltItemType)
        {
            ToyCollectionData toyCollectionData = GetToyCollectionData(conveyorBeltItemType);
            return toyCollectionData == null ? -1 : toyCollectionData.level;
        }

        /// <summary>
        /// Stores the level and queues it until the shelf has shown it.
        /// </summary>
        public void UnlockNextToyCollection(ConveyorBeltItemType conveyorBeltItemType, int level)
        {
            ToyCollectionData toyCollectionData = GetToyCollectionData(conveyorBeltItemType);
            if (toyCollectionData == null)
            {
                toyCollectionData = new ToyCollectionData(conveyorBeltItemType, -1, level);
                ToyCollection.Add(toyCollectionData);
            }

            toyCollectionData.level = level;
            toyCollectionData.pendingLevels.Add(level);
        }

        public void ClearPendingLevels(ConveyorBeltItemType conveyorBeltItemType)
        {
            GetToyCollectionData(conveyorBeltItemType)?.pendingLevels.Clear();
        }

        /// <summary>
        /// Adds an entry, from the shelf's starting and max level, for each shelf type missing one.
        /// </summary>
        public void CheckAndInitToyCollectionData(Dictionary<ConveyorBeltItemType, ToyCollectionController.ToyCollectionItem> toyCollection)
        {
            foreach (var kvp in toyCollection)
            {
                if (GetToyCollectionData(kvp.Key) == null)
                {
                    ToyCollection.Add(new ToyCollectionData(kvp.Key, kvp.Value.startingLevel, kvp.Value.maxLevel));
                }
            }
        }

        public void CompleteLevelTutorial(int tutorialId)
        {
            if (!CompletedLevelTutorialIds.Contains(tutorialId))
            {
                CompletedLevelTutorialIds.Add(tutorialId);
            }
        }
    }
}
