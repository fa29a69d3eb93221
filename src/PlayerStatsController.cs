/*
 * Holds the player's stats. Persistent values live in the GameData object from GameDataManager:
 * coins, high score, match accumulators, settings, tutorial flags, upgrade levels and toy
 * collections. Lives, the high-score flag and session flags are plain fields of this instance.
 * Lives, score, coins and high score changes raise the matching GameUiEventManager event when it
 * has subscribers. Start subscribes to OnGameStart, which refills lives, and to
 * OnMatchRewardApplied, which moves the match coins into Coins, zeroes the match accumulators and
 * records a new high score. RestoreCoinsAndScoreIfNeeded runs the same step on demand with
 * whatever accumulators GameData holds.
 */
namespace NordeTix {
	using System.Collections.Generic;

	using NordeTix.Audio;
	using NordeTix.Logic;

	using UnityEngine;

	public class PlayerStatsController : MonoBehaviour {
		private const int MAX_LIVES = 5;

		private int currentMatchLives;
		private bool reachedHighScore;
		private bool isEasyModeEnabled;

		//was Play button pressed since the app was last opened
		private bool userPressedPlayThisSession;
		private bool isPlayerInActiveGameplay;
		private bool wasSaveLivesAlreadyUsed;
		private bool isGameActiveAndLost;

		private GameData GameData {
			get {
				return JuicyManager<GameDataManager>.Instance.GameData;
			}
		}

		#region functions

		public int GetLives () {
			return currentMatchLives;
		}

		public int GetCoins () {
			return GameData.Coins;
		}

		/// <summary>
		/// The balance is not checked. With 10 coins, spending 15 stores -5, so callers compare
		/// GetCoins first.
		/// </summary>
		public void SpendCoins (int amount) {
			SetCoins(GameData.Coins - amount);
		}

		public bool IsEasyModeEnabled () {
			return isEasyModeEnabled;
		}

		public bool IsTutorialLevelCompleted () {
			return GameData.IsTutorialLevelCompleted;
		}

		public void SetTutoriaLevelCompleted () {
			// The guard makes OnTutorialLevelCompleted fire only on the first completion.
			if (!GameData.IsTutorialLevelCompleted) {
				GameData.IsTutorialLevelCompleted = true;
				JuicyManager<GameLogicEventManager>.Instance.OnTutorialLevelCompleted();
			}
		}

		public bool IsTutorialBurstShotCompleted () {
			return GameData.IsTutorialBurstShotCompleted;
		}

		public void SetTutorialBurstShotCompleted () {
			GameData.IsTutorialBurstShotCompleted = true;
		}

		public int GetPlayCount () {
			return GameData.PlayCount;
		}

		public bool IsFirstSession () {
			// True only while PlayCount is exactly 1, so it depends on when IncrementPlayCount has
			// been called.
			return GameData.PlayCount == 1;
		}

		public void IncrementPlayCount () {
			GameData.PlayCount += 1;
		}

		#endregion

		#region public properties

		public bool IsGameActiveAndLost {
			get {
				return isGameActiveAndLost;
			}
			set {
				isGameActiveAndLost = value;
			}
		}

		public bool UserPressedPlayThisSession {
			get {
				return userPressedPlayThisSession;
			}
			set {
				userPressedPlayThisSession = value;
			}
		}

		public bool ShowControlsTutorial {
			get {
				return GameData.ShowControlsTutorial;
			}
			set {
				GameData.ShowControlsTutorial = value;
			}
		}

		public bool WasSaveLivesAlreadyUsed {
			get {
				return wasSaveLivesAlreadyUsed;
			}
			set {
				wasSaveLivesAlreadyUsed = value;
			}
		}

		public bool IsPlayerInActiveGameplay {
			get {
				return isPlayerInActiveGameplay;
			}
			set {
				isPlayerInActiveGameplay = value;
			}
		}

		public bool PrivacyPolicyAndTosAccepted {
			get {
				return GameData.PrivacyPolicyAndTosAccepted;
			}
			set {
				GameData.PrivacyPolicyAndTosAccepted = value;
			}
		}

		public bool IsMusicEnabled {
			get {
				return GameData.IsMusicEnabled;
			}
			set {
				GameData.IsMusicEnabled = value;
				// Music is either full volume (1) or muted (0), with no level in between.
				if (value) {
					JuicyManager<AudioManager>.Instance.MusicVolume = 1;
				} else {
					JuicyManager<AudioManager>.Instance.MusicVolume = 0;
				}
			}
		}

		public bool IsSfxEnabled {
			get {
				return GameData.IsSfxEnabled;
			}
			set {
				GameData.IsSfxEnabled = value;
				if (value) {
					// Effects follow the same rule: 1 when enabled, 0 when disabled.
					JuicyManager<AudioManager>.Instance.EffectVolume = 1;
				} else {
					JuicyManager<AudioManager>.Instance.EffectVolume = 0;
				}
			}
		}

		public bool AreInterestBasedAdsDisabled {
			get {
				return GameData.AreInterestBasedAdsDisabled;
			}
			set {
				GameData.AreInterestBasedAdsDisabled = value;
			}
		}

		public bool IsUserAgeRestricted {
			get {
				return GameData.IsUserAgeRestricted;
			}
			set {
				GameData.IsUserAgeRestricted = value;
			}
		}

		public int PaintballWeaponSpeedUpgradeLevel {
			get {
				return GameData.PaintballWeaponSpeedUpgradeLevel;
			}
			set {
				GameData.PaintballWeaponSpeedUpgradeLevel = value;
			}
		}

		public int PaintballWeaponBurstUpgradeLevel {
			get {
				return GameData.PaintballWeaponBurstUpgradeLevel;
			}
			set {
				GameData.PaintballWeaponBurstUpgradeLevel = value;
			}
		}

		public long TimeOfLastClickOnMoreGames
		{
			 get {
				 return GameData.TimeOfLastClickOnMoreGames;
			 }
			 set {
				 GameData.TimeOfLastClickOnMoreGames = value;
			 }
		}

		public bool ReachedHighScore {
			get {
				return reachedHighScore;
			}
		}

		#endregion

		#region private functions

		private void Start () {
			userPressedPlayThisSession = false;

			JuicyManager<GameLogicEventManager>.Instance.OnMatchRewardApplied += OnMatchRewardApplied;
			JuicyManager<GameLogicEventManager>.Instance.OnGameStart += OnGameStart;
		}

		private void OnGameStart () {
			ResetLives();
		}

		public void RestoreCoinsAndScoreIfNeeded () {
			OnMatchRewardApplied();
		}

		/// <summary>
		/// The high score check runs first, because it reads the score accumulator before it is
		/// zeroed. With Coins 100, match coins 30 and match score 250, Coins becomes 130 and both
		/// accumulators become 0. reachedHighScore is cleared here, so a true value set a few lines
		/// earlier does not outlive this handler.
		/// </summary>
		private void OnMatchRewardApplied () {
			SetHighScoreIfNeeded();

			AddCoinsInstantly(GameData.LatestMatchCoinAccumulator);
			AddCurrentMatchCoins(-GameData.LatestMatchCoinAccumulator);

			AddCurrentMatchScore(-GameData.LatestMatchScoreAccumulator);

			reachedHighScore = false;

			ResetLives();
		}

		private int SetLives (int amount, bool refill = false) {
			// The life-lost sound plays only when the new value is lower. No clamp is applied:
			// values below 0 or above MAX_LIVES are stored as given.
			if (amount < currentMatchLives) {
				JuicyManager<AudioManager>.Instance.AudioObjects.LifeLost.Play(0.4F);
			}

			currentMatchLives = amount;
			if (JuicyManager<GameUiEventManager>.Instance.OnLivesChanged != null) {
				JuicyManager<GameUiEventManager>.Instance.OnLivesChanged(amount, refill);
			}
			return currentMatchLives;
		}

		private void ResetLives () {
			// Refills straight to MAX_LIVES, with no sound and refill passed as false.
			currentMatchLives = MAX_LIVES;
			if (JuicyManager<GameUiEventManager>.Instance.OnLivesChanged != null) {
				JuicyManager<GameUiEventManager>.Instance.OnLivesChanged(currentMatchLives, false);
			}
		}

		private void SetScore (int amount) {
			GameData.LatestMatchScoreAccumulator = amount;
			if (JuicyManager<GameUiEventManager>.Instance.OnScoreChanged != null) {
				JuicyManager<GameUiEventManager>.Instance.OnScoreChanged(amount);
			}
		}

		public void SetHighScoreIfNeeded () {
			// The comparison is strict, so a tie with the stored high score changes nothing. A new
			// record is written to GameData and reported to GooglePlayController.
			if (GameData.LatestMatchScoreAccumulator > GameData.HighScore) {
				GameData.HighScore = GameData.LatestMatchScoreAccumulator;
				reachedHighScore = true;
				SetHighScore(GameData.LatestMatchScoreAccumulator);
				MonoSingleton<GooglePlayController>.Instance.ReportHighScore(GameData.HighScore);
			}
		}

		public int GetCurentMatchScore () {
			return GameData.LatestMatchScoreAccumulator;
		}

		public int GetHighScore () {
			return GameData.HighScore;
		}

		private void SetHighScore (int highScore) {
			// A high score of 100 or more marks the tutorial level complete through
			// PlayerManager's PlayerStatsController.
			if (highScore >= 100
					&& !JuicyManager<PlayerManager>.Instance.PlayerStatsController.IsTutorialLevelCompleted()) {
				JuicyManager<PlayerManager>.Instance.PlayerStatsController.SetTutoriaLevelCompleted();
			}
			if (JuicyManager<GameUiEventManager>.Instance.OnHighScoreChanged != null) {
				JuicyManager<GameUiEventManager>.Instance.OnHighScoreChanged(highScore);
			}
			GameData.HighScore = highScore;
		}

		private int SetCoins (int amount) {
			GameData.Coins = amount;
			if (JuicyManager<GameUiEventManager>.Instance.OnCoinsChanged != null) {
				JuicyManager<GameUiEventManager>.Instance.OnCoinsChanged(GameData.Coins);
			}
			return amount;
		}

		public int AddLives (int amount, bool refill = false) {
			return SetLives(currentMatchLives + amount, refill);
		}

		public void AddCurrentMatchScore (int amount) {
			// SetScore replaces the accumulator, so the amount given here is added on top of the
			// current match score.
			SetScore(GameData.LatestMatchScoreAccumulator + amount);
		}

		public void AddCurrentMatchCoins (int amount) {
			// A negative amount subtracts. The event carries the new total, not the change.
			GameData.LatestMatchCoinAccumulator += amount;
			if (JuicyManager<GameUiEventManager>.Instance.OnCurrentMatchCoinsChanged != null) {
				JuicyManager<GameUiEventManager>.Instance.OnCurrentMatchCoinsChanged(GameData.LatestMatchCoinAccumulator);
			}
		}

		public int GetCurrentMatchCoins () {
			return GameData.LatestMatchCoinAccumulator;
		}

		public void AddCoinsInstantly (int amount) {
			SetCoins(GameData.Coins + amount);
		}

		public void DoubleCurrentMatchCoins() {
			// Adds the accumulator to itself, so 40 match coins become 80.
			AddCurrentMatchCoins(GameData.LatestMatchCoinAccumulator);
		}

		#endregion

		#region toys

		public void UnlockNextToyCollection (ConveyorBeltItemType conveyorBeltItemType, int level) {
			GameData.UnlockNextToyCollection(conveyorBeltItemType, level);
		}

		public void ClearPendingLevels (ConveyorBeltItemType conveyorBeltItemType) {
			GameData.ClearPendingLevels(conveyorBeltItemType);
		}

		public ToyCollectionData GetToyCollectionData (ConveyorBeltItemType conveyorBeltItemType) {
			return GameData.GetToyCollectionData(conveyorBeltItemType);
		}

		public int GetToyCollectionLevel (ConveyorBeltItemType conveyorBeltItemType) {
			return GameData.GetToyCollectionLevel(conveyorBeltItemType);
		}

		public void CheckAndInitToyCollectionData (Dictionary<ConveyorBeltItemType, ToyCollectionController.ToyCollectionItem> toyCollection) {
			GameData.CheckAndInitToyCollectionData(toyCollection);
		}

		#endregion

		#region level tutorial

		public void CompleteLevelTutorial (int tutorialId) {
			GameData.CompleteLevelTutorial(tutorialId);
		}

		public List<int> CompletedLevelTutorialIds {
			get {
				return GameData.CompletedLevelTutorialIds;
			}
		}

		#endregion

		#region google play

		public bool HasLoggedInToGooglePlay {
			get {
				return GameData.HasLoggedInToGooglePlay;
			}
			set {
				GameData.HasLoggedInToGooglePlay = value;
			}
		}

		#endregion
	}
}
