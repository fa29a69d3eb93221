/*
 * Makes toys escape off the bottom of the belts and checks the lives, feedback and out-of-lives
 * flow that follow. Escape places BasicToys round-robin over the four lanes just below the belts'
 * end, then runs 0.2 s so that each one counts as escaped. A match score of 11 brings the revive
 * offer and 10 goes straight to game over. A rewarded video revives only once per match, and a new
 * match allows it again.
 */
using NordeTix.Logic;
using UnityEngine;
using Xunit;

namespace NordeTix.Tests
{
    /// <summary>Escaped toys cost lives; a rewarded video revives once a match.</summary>
    public class LivesTests : GameTest
    {
        private static void Escape(LevelController level, int count)
        {
            for (int i = 0; i < count; i++)
            {
                // Each toy starts slightly lower than the last; the fifth, for example, goes on
                // lane 0 at −2.24.
                level.PutItemOnLane(i % 4, ConveyorBeltItemType.BasicToy, -2.2f - i * 0.01f);
            }

            EngineHost.Run(0.2f);
        }

        [Fact]
        public void EscapedToyCostsALifeWithHeartSoundPlankFlashAndAnalytics()
        {
            LevelController level = Play();
            Quiet(level);
            Escape(level, 1);

            // Five lives become four. The heart at index 4 animates for the lost life while index
            // 3 stays still, and the plank tint leaves white.
            Assert.Equal(4, Stats.GetLives());
            Assert.Contains("Analytics: life_lost {bucket=0}", Printed);
            LivesUiController hearts = Find<LivesUiController>();
            Assert.True(((Animation[])EngineHost.Get(hearts, "livesAnimation"))[4].isPlaying);
            Assert.False(((Animation[])EngineHost.Get(hearts, "livesAnimation"))[3].isPlaying);
            Renderer plank = ((Renderer[])EngineHost.Get(Find<LifeLostPlankAnimation>(), "plankRenderers"))[0];
            Assert.NotEqual(Color.white, plank.material.GetColor("_TintColor"));
            // The LifeLost sound is checked half a second later.
            EngineHost.Run(0.5f);
            AudioObjectPlaying("LifeLost");
        }

        private static void AudioObjectPlaying(string name)
        {
            Assert.Contains(Find<Audio.AudioManager>().GetComponentsInChildren<AudioSource>(), source => source.isPlaying && source.clip.name == name);
        }

        [Fact]
        public void OutOfLivesOpensTheReviveOfferAfterASecondWhenAllowedElseGameOver()
        {
            LevelController level = Play();
            Quiet(level);
            // Five escapes at score 11 reach zero lives, but the offer is not open yet. Two more
            // escapes keep lives at zero, and the offer appears one second later with gameplay
            // marked inactive.
            Stats.AddCurrentMatchScore(11);
            Escape(level, 5);
            Assert.Equal(0, Stats.GetLives());
            Assert.Null(Find<OutOfLivesDialogState>());

            Escape(level, 2);
            Assert.Equal(0, Stats.GetLives());
            EngineHost.Run(1f);
            Assert.NotNull(Find<OutOfLivesDialogState>());
            Assert.False(Stats.IsPlayerInActiveGameplay);

            Do("tap NoThanksButton");
            Assert.NotNull(Find<GameOverDialogState>());
        }

        [Fact]
        public void LowScoreGoesStraightToGameOver()
        {
            LevelController level = Play();
            Quiet(level);
            Stats.AddCurrentMatchScore(10);
            Escape(level, 5);
            EngineHost.Run(1f);

            Assert.Null(Find<OutOfLivesDialogState>());
            Assert.NotNull(Find<GameOverDialogState>());
        }

        [Fact]
        public void RewardedVideoRefillsTheLivesOnceAMatchAndPlayGoesOn()
        {
            LevelController level = Play();
            Quiet(level);
            Stats.AddCurrentMatchScore(11);
            Escape(level, 5);
            EngineHost.Run(1f);

            // Watching the video refills five lives, marks the revive as used, closes every
            // dialog, restores timeScale and lets match time run again.
            Do("tap WatchVideoButton");
            Assert.Equal(5, Stats.GetLives());
            Assert.True(Stats.WasSaveLivesAlreadyUsed);
            Assert.False(States.IsAnyDialogActive());
            Assert.Equal(1f, Time.timeScale);
            Assert.True(Stats.IsPlayerInActiveGameplay);
            Assert.Contains("Tapdaq: showing REWARD_AD", Printed);

            float matchTime = level.GetMatchDuration();
            EngineHost.Run(1f);
            Assert.True(level.GetMatchDuration() > matchTime);

            // A second loss in the same match goes to game over because the revive is already
            // spent.
            Escape(level, 5);
            EngineHost.Run(1f);
            Assert.NotNull(Find<GameOverDialogState>());

            // Continue then Play starts a new match. The level controller is fetched again after
            // one frame, and this match offers the revive once more.
            Do("tap ContinueButton");
            Do("tap PlayButton");
            EngineHost.Frame();
            level = States.GetCurrentLogicController<MainLogicController>().GetLevelController();
            Quiet(level);
            Stats.AddCurrentMatchScore(11);
            Escape(level, 5);
            EngineHost.Run(1f);
            Assert.NotNull(Find<OutOfLivesDialogState>());
        }
    }
}
