/*
 * Plays matches to their end and checks rewards, ads, upgrades, toy unlocks and saving. EndMatch
 * starts a match, sets score and coins, lets five toys escape and waits 1.5 s for the out-of-lives
 * offer, then declines it to reach the game-over dialog. Every caller passes a score above 10, so
 * the offer appears first. Tests then tap through the screens with Do in the order they appear,
 * and the save test relaunches on the same data folder.
 */
using System.Linq;
using NordeTix.Logic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace NordeTix.Tests
{
    /// <summary>Match end, upgrades, the toy collection and saving.</summary>
    public class ProgressTests : GameTest
    {
        private static string TextOf(string name)
        {
            return Named<Text>(name).text;
        }

        private void EndMatch(int score, int coins)
        {
            LevelController level = Play();
            Quiet(level);
            Stats.AddCurrentMatchScore(score);
            Stats.AddCurrentMatchCoins(coins);
            for (int i = 0; i < 5; i++)
            {
                level.PutItemOnLane(i % 4, ConveyorBeltItemType.BasicToy, -2.2f - i * 0.01f);
            }

            EngineHost.Run(1.5f);
            Do("tap NoThanksButton");
        }

        [Fact]
        public void ContinueAppliesTheDoubledRewardAndGoesHome()
        {
            // The game-over screen shows +30, and doubling turns it into +60. The second Continue
            // reaches Home, where the doubled coins and the high score are credited and the match
            // totals are zeroed.
            EndMatch(120, 30);
            Assert.Equal("+30", TextOf("FinalCoinsText"));
            Do("tap DoubleCoinsButton");
            Assert.Equal("+60", TextOf("FinalCoinsText"));
            Do("tap ContinueButton");
            Do("tap ContinueButton");

            Assert.IsType<HomeGameState>(States.GetCurrentGameState());
            Assert.Equal(60, Stats.GetCoins());
            Assert.Equal(120, Stats.GetHighScore());
            Assert.Equal(0, Stats.GetCurrentMatchCoins());
            Assert.Equal(0, Stats.GetCurentMatchScore());
            Assert.Equal("60", TextOf("CoinsText"));
            Assert.Contains("Social: score 120 reported", Printed);
            Assert.True(Stats.IsTutorialLevelCompleted());
            Assert.Contains("Adjust: event tutorial-complete", Printed);
            Assert.Contains("Facebook: event tutorial_completed", Printed);
        }

        [Fact]
        public void InterstitialShowsOnlyAfterPlayOutsideTheFirstSessionAndCooldown()
        {
            // At launch no interstitial is available. After Play was pressed and two plays
            // counted, one is still blocked until 90 s have passed. No-ads blocks it again, and
            // showing one makes it unavailable.
            Launch();
            TapDaqManager ads = JuicyManager<TapDaqManager>.Instance;
            Assert.False(ads.IsVideoInterstitialAvailable());
            Stats.UserPressedPlayThisSession = true;
            Stats.IncrementPlayCount();
            Assert.False(ads.IsVideoInterstitialAvailable());
            Stats.IncrementPlayCount();
            Assert.False(ads.IsVideoInterstitialAvailable());

            EngineHost.Run(90f);
            Assert.True(ads.IsVideoInterstitialAvailable());
            ads.IsNoAdsActive = true;
            Assert.False(ads.IsVideoInterstitialAvailable());
            ads.IsNoAdsActive = false;

            ads.DisplayVideoInterstitial();
            Assert.Contains("Tapdaq: showing INTERSTITIAL video-interstitial", Printed);
            Assert.False(ads.IsVideoInterstitialAvailable());
        }

        [Fact]
        public void MatchCutShortIsRestoredAtTheNextHome()
        {
            // Quitting mid-match with 7 points and 4 coins credits both on the next launch and
            // clears the match coins.
            Play();
            Stats.AddCurrentMatchScore(7);
            Stats.AddCurrentMatchCoins(4);
            Do("quit");

            Launch();
            Assert.Equal(4, Stats.GetCoins());
            Assert.Equal(7, Stats.GetHighScore());
            Assert.Equal(0, Stats.GetCurrentMatchCoins());
        }

        [Fact]
        public void UpgradesCostCoinsShowTheNextPriceFillTheBarsAndArmTheNextMatch()
        {
            Launch();
            // With 0 coins no upgrade button is interactive. Switching to Home refreshes the
            // buttons after coins are added.
            Assert.DoesNotContain(Find<UpgradesUiController>().GetComponentsInChildren<Ui.UiButton>(), button => button.interactable);
            Stats.AddCoinsInstantly(100);
            States.SwitchGameState(GameStateId.HOME);
            Assert.Equal("20", TextOf("SpeedPrice"));

            // The first speed level costs 20 (100 → 80) and the next is priced 60. One of three
            // bars fills, and an effect and the UpgradeCompleted sound play.
            Do("tap SpeedUpgradeButton");
            Assert.Equal(80, Stats.GetCoins());
            Assert.Equal(1, Stats.PaintballWeaponSpeedUpgradeLevel);
            Assert.Equal("60", TextOf("SpeedPrice"));
            Assert.Contains("Analytics: upgrade_speed {level=1, play_count=0}", Printed);
            UpgradeBarController bar = Named<UpgradeBarController>("SpeedBar");
            Assert.Equal(new[] { true, false, false }, ((Image[])EngineHost.Get(bar, "fillImages")).Select(image => image.enabled));
            Assert.True(Find<VisualEffect>().IsAlive());
            EngineHost.Run(0.2f);
            Assert.Contains(Find<Audio.AudioManager>().GetComponentsInChildren<AudioSource>(), source => source.isPlaying && source.clip.name == "UpgradeCompleted");

            // The burst upgrade takes 30 (80 → 50), which leaves too little for the 60 speed
            // price, so the speed level stays at 1.
            Do("tap BurstUpgradeButton");
            Do("tap SpeedUpgradeButton");
            Assert.Equal(1, Stats.PaintballWeaponSpeedUpgradeLevel);
            Assert.Equal(50, Stats.GetCoins());

            // Two more speed purchases reach the top level, so the price reads MAX and the button
            // is inactive. The next match's weapon then reads the bought levels.
            Stats.AddCoinsInstantly(5000);
            States.SwitchGameState(GameStateId.HOME);
            Do("tap SpeedUpgradeButton");
            Do("tap SpeedUpgradeButton");
            Assert.Equal("MAX", TextOf("SpeedPrice"));
            Assert.Contains("no active button", Do("tap SpeedUpgradeButton"));

            Do("tap PlayButton");
            Assert.Equal(0.16f, (float)EngineHost.Get(Find<PaintballWeapon>(), "projectileInterval"));
            Assert.Equal(6, (int)EngineHost.Get(Find<PaintballWeapon>(), "projectileBurstFrequency"));
        }

        [Fact]
        public void NewHighScoreUnlocksToysPlaysTheChainAndTheShelfShowsThemOnce()
        {
            // A score of 45 unlocks level 1 of BasicToy and HeavyToy but not HidingToy. The first
            // Continue shows the unlock chain while the main state stays current.
            EndMatch(45, 0);
            Do("tap ContinueButton");
            Assert.IsType<MainGameState>(States.GetCurrentGameState());
            Assert.Equal(1, Stats.GetToyCollectionLevel(ConveyorBeltItemType.BasicToy));
            Assert.Equal(1, Stats.GetToyCollectionLevel(ConveyorBeltItemType.HeavyToy));
            Assert.Equal(0, Stats.GetToyCollectionLevel(ConveyorBeltItemType.HidingToy));
            Assert.Equal("20", TextOf("UnlockScoreText"));

            // The chain plays NewToyUnlocked, and its score text then steps from 20 to 40.
            EngineHost.Run(0.6f);
            Assert.Contains(Find<Audio.AudioManager>().GetComponentsInChildren<AudioSource>(), source => source.isPlaying && source.clip.name == "NewToyUnlocked");
            EngineHost.Run(1f);
            Assert.Equal("40", TextOf("UnlockScoreText"));

            // The shelf shows only the first BasicToy, animates the newly unlocked HeavyToy, has
            // nothing pending and shows 60 as the next unlock score.
            Do("tap ContinueButton");
            ToyCollectionController shelf = Find<ToyCollectionController>();
            Assert.True(shelf.transform.Find("ShelfBasicToy1").Find("Toy").gameObject.activeSelf);
            Assert.False(shelf.transform.Find("ShelfBasicToy2").Find("Toy").gameObject.activeSelf);
            Assert.True(shelf.transform.Find("ShelfHeavyToy1").GetComponent<Animation>().isPlaying);
            Assert.False(shelf.HasPendingToys());
            Assert.Equal("60", TextOf("NextUnlockScore"));

            // After another Home visit the HeavyToy animation no longer plays, so each unlock is
            // shown only once.
            States.SwitchGameState(GameStateId.HOME);
            EngineHost.Run(1.1f);
            States.SwitchGameState(GameStateId.HOME);
            Assert.False(shelf.transform.Find("ShelfHeavyToy1").GetComponent<Animation>().isPlaying);
        }

        [Fact]
        public void GameDataSurvivesAQuitAndANewLaunch()
        {
            // 25 coins less the 20 for a speed upgrade leave 5. Every value set here, along with
            // the high score, toy level and play count, must survive the relaunch. The privacy
            // policy is also still accepted, even though this Launch does not accept it.
            EndMatch(45, 25);
            Do("tap ContinueButton");
            Do("tap ContinueButton");
            Do("tap SpeedUpgradeButton");
            Do("tap MusicToggle");
            Stats.AreInterestBasedAdsDisabled = true;
            Stats.ShowControlsTutorial = false;
            Stats.CompleteLevelTutorial(0);
            Do("quit");

            Launch(acceptPrivacyPolicy: false);
            Assert.True(Stats.PrivacyPolicyAndTosAccepted);
            Assert.Equal(5, Stats.GetCoins());
            Assert.Equal(45, Stats.GetHighScore());
            Assert.Equal(1, Stats.PaintballWeaponSpeedUpgradeLevel);
            Assert.Equal(1, Stats.GetToyCollectionLevel(ConveyorBeltItemType.HeavyToy));
            Assert.False(Stats.IsMusicEnabled);
            Assert.True(Stats.IsSfxEnabled);
            Assert.False(Stats.ShowControlsTutorial);
            Assert.Equal(new[] { 0 }, Stats.CompletedLevelTutorialIds);
            Assert.Equal(1, Stats.GetPlayCount());
            Assert.Contains("Tapdaq: initialised (GDPR TRUE, CCPA FALSE, COPPA FALSE)", Printed);
        }
    }
}
