/*
 * Drives the game through startup, state switching, stacked dialogs and the privacy-policy gate,
 * using the launch helpers, the EngineHost frame clock and text commands sent through Do. Each
 * test gets its own data folder, so the privacy test launches three times on the same folder to
 * show that acceptance is kept between launches. Between launches, Do("quit") shuts the running
 * game down.
 */
using System.Linq;
using NordeTix.Logic;
using UnityEngine;
using Xunit;

namespace NordeTix.Tests
{
    /// <summary>Loading, screens, dialogs and the privacy policy.</summary>
    public class FlowTests : GameTest
    {
        [Fact]
        public void LoadingSpinsThenLoadsMainOnTheTenthFrame()
        {
            Example.Program.Start(Data);
            GameObject spinner = EngineHost.Roots.First(root => root.name == "LoadingScreen").transform.GetChild(1).GetChild(0).gameObject;

            // Frames one to nine only animate the spinner. No GameStateManager exists until the
            // tenth frame, and one frame after that Home becomes the current state.
            for (int frame = 1; frame < 10; frame++)
            {
                EngineHost.Frame();
            }

            Assert.NotEqual(Quaternion.identity.w, spinner.transform.rotation.w);
            Assert.Null(Find<GameStateManager>());
            EngineHost.Frame();
            Assert.NotNull(Find<GameStateManager>());
            EngineHost.Frame();
            Assert.IsType<HomeGameState>(States.GetCurrentGameState());
        }

        [Fact]
        public void SwitchingStatesReusesInstancesAndPausingStopsUpdates()
        {
            LevelController level = Play();
            GameState main = States.GetCurrentGameState();
            EngineHost.Run(1f);

            // While paused, Time.timeScale is 0 and the match duration does not move over a second
            // of engine time.
            States.SetCurrentGameStatePaused(true);
            float matchTime = level.GetMatchDuration();
            EngineHost.Run(1f);
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal(matchTime, level.GetMatchDuration());

            States.SetCurrentGameStatePaused(false);
            // The game is unpaused before switching. Switching to Home deactivates the main
            // state's object instead of destroying it, so switching back returns the same
            // instance.
            States.SwitchGameState(GameStateId.HOME);
            Assert.False(main.gameObject.activeSelf);
            States.SwitchGameState(GameStateId.MAIN_GAME);
            Assert.Same(main, States.GetCurrentGameState());
        }

        [Fact]
        public void DialogOverAnotherHidesItAndClosingReopensIt()
        {
            Launch(acceptPrivacyPolicy: false);
            DialogState privacy = Find<PrivacyPolicyDialogState>();
            Assert.Equal(0f, Time.timeScale);

            // The game-over dialog opened over the privacy dialog hides it. Closing the top dialog
            // reactivates the one below, and timeScale stays 0 while any dialog remains open.
            States.OpenDialog(GameStateId.DIALOG_GAME_OVER);
            Assert.False(privacy.gameObject.activeSelf);
            Assert.NotNull(Find<GameOverDialogState>());

            States.CloseCurrentDialog();
            Assert.True(privacy.gameObject.activeSelf);
            Assert.True(States.IsAnyDialogActive());
            Assert.Equal(0f, Time.timeScale);

            // Accepting closes the last dialog, which is the point where timeScale returns to 1.
            Do("tap AcceptButton");
            Assert.False(States.IsAnyDialogActive());
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void PrivacyPolicyOpensUntilAcceptedAndAcceptingIsSaved()
        {
            Launch(acceptPrivacyPolicy: false);
            // Do returns what the command printed. While the privacy dialog covers Home, Play is
            // not an active button.
            Assert.Contains("no active button PlayButton", Do("tap PlayButton"));
            Do("quit");

            Launch(acceptPrivacyPolicy: false);
            Assert.NotNull(Find<PrivacyPolicyDialogState>());
            Do("tap AcceptButton");
            Do("quit");

            // On the third launch the saved acceptance skips the dialog, and the tap prints only
            // its own echo.
            Launch(acceptPrivacyPolicy: false);
            Assert.Null(Find<PrivacyPolicyDialogState>());
            Assert.Equal("> tap PlayButton", Do("tap PlayButton"));
            Assert.IsType<MainGameState>(States.GetCurrentGameState());
        }
    }
}
