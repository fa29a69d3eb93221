/*
 * Drives the ad, no-ads purchase, analytics and location services through the shared GameTest
 * harness. Each test launches or plays the game, steps it with Do commands and engine frames, then
 * checks game state and the lines the services print into Printed. Counting printed lines is how
 * repeats are caught, and the counts rely on Printed keeping earlier launches' lines within one
 * test. Tests that change static state, such as owned purchases or the location URL, put it back
 * in finally blocks so later tests start from the defaults.
 */
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using NordeTix.Logic;
using NordeTix.Utils;
using Tapdaq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

namespace NordeTix.Tests
{
    /// <summary>Ads, the no-ads purchase, analytics and the location query.</summary>
    public class ServicesTests : GameTest
    {
        /// <summary>
        /// Reads the private mainAudioMixer field of the AudioManager by name, then returns the
        /// exposed mixer parameter's current value.
        /// </summary>
        private static float Mixer(string parameter)
        {
            ((AudioMixer)EngineHost.Get(Find<Audio.AudioManager>(), "mainAudioMixer")).GetFloat(parameter, out float value);
            return value;
        }

        /// <summary>
        /// Splitting on the text gives one more piece than there are matches. For example, "a X b
        /// X" split on "X" gives three pieces, so the count is 2. A short text also matches inside
        /// any longer line that contains it.
        /// </summary>
        private int Count(string text)
        {
            return Printed.Split(text).Length - 1;
        }

        [Fact]
        public void AdMutesTheGameAndPausesAMatchWhileItShowsThenTheRewardComesOnce()
        {
            LevelController level = Play();
            Quiet(level);
            float volumeWhileShown = 1f;
            float timeScaleWhileShown = 1f;
            // Volume and time scale are sampled at the moment the ad reports it is shown, because
            // both are back to normal once DisplayRewardedVideo returns. The starting 1f values
            // make the asserts fail if this event never fires.
            TDCallbacks.AdDidDisplay += e =>
            {
                volumeWhileShown = Mixer("MasterVolume");
                timeScaleWhileShown = Time.timeScale;
            };
            int rewards = 0;

            // The display, close and reward callback have all run by the time this call returns,
            // which is why the asserts can follow it directly.
            JuicyManager<TapDaqManager>.Instance.DisplayRewardedVideo(valid => rewards++);
            // -80 dB is the mixer's floor, so the game is silent and paused while the ad shows,
            // then back at 0 dB and a time scale of 1.
            Assert.Equal(-80f, volumeWhileShown);
            Assert.Equal(0f, timeScaleWhileShown);
            Assert.Equal(0f, Mixer("MasterVolume"));
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(1, rewards);

            // The immediate second request pays nothing. Once IsRewardedVideoAvailable reports
            // true, the third request pays again, so a reward comes once per shown video, not once
            // per call.
            JuicyManager<TapDaqManager>.Instance.DisplayRewardedVideo(valid => rewards++);
            Assert.Equal(1, rewards);
            Assert.True(JuicyManager<TapDaqManager>.Instance.IsRewardedVideoAvailable());
            JuicyManager<TapDaqManager>.Instance.DisplayRewardedVideo(valid => rewards++);
            Assert.Equal(2, rewards);
        }

        [Fact]
        public void AdsStartOnceWithTheSavedConsentAndHearTheAppsPauseAndResume()
        {
            Launch();
            // The age-restricted flag is set on the first launch, and quitting saves it so the
            // second launch starts with it.
            Stats.IsUserAgeRestricted = true;
            Do("quit");
            Launch();
            // Going into a match and back home must not initialise ads again.
            States.SwitchGameState(GameStateId.MAIN_GAME);
            States.SwitchGameState(GameStateId.HOME);

            // "Tapdaq: initialised" also matches the longer consent line, so 2 means one
            // initialisation per launch. Only the second launch, which read the saved flag,
            // carries all three consent values as TRUE.
            Assert.Equal(2, Count("Tapdaq: initialised"));
            Assert.Equal(1, Count("Tapdaq: initialised (GDPR TRUE, CCPA TRUE, COPPA TRUE)"));
            Do("pause");
            Do("resume");
            Assert.Contains("Tapdaq: application paused", Printed);
            Assert.Contains("Tapdaq: application resumed", Printed);
            // Three activations are expected across the two launches and the pause-resume cycle.
            Assert.Equal(3, Count("Facebook: app activated"));
        }

        [Fact]
        public void NoAdsPurchaseFailsUnpaidAndOnceOwnedHidesTheButtonAndStopsAds()
        {
            // One frame runs before the button is used, here and after the relaunch, so its state
            // reflects what the store reports.
            Launch();
            EngineHost.Frame();
            Do("tap NoAdsButton");
            // With nothing owned the store declines the purchase. The price-point event is still
            // sent, ads stay on and the button stays usable for another try.
            Assert.Contains("Adjust: event price-point", Printed);
            Assert.Contains("failed, payment declined", Printed);
            Assert.False(JuicyManager<TapDaqManager>.Instance.IsNoAdsActive);
            Assert.True(Named<Button>("NoAdsButton").interactable);

            // The product now counts as owned. The finally block clears this so no other test
            // launches with no-ads already active.
            StoreStandIn.MarkPurchased(Example.Scenes.NoAdsProductId);
            try
            {
                Do("tap NoAdsButton");
                Assert.True(JuicyManager<TapDaqManager>.Instance.IsNoAdsActive);
                Assert.False(Named<Button>("NoAdsButton").interactable);
                // The image is disabled as well, so the button disappears rather than only greying
                // out.
                Assert.False(Named<Image>("NoAdsButton").enabled);
                Assert.Contains("Adjust: event purchase revenue 1.99 USD", Printed);
                Assert.Contains("Facebook: purchase 1.99 USD {sku=" + Example.Scenes.NoAdsProductId + "}", Printed);
                // Quitting and relaunching shows that ownership is restored at start without
                // another tap.
                Do("quit");

                Launch();
                EngineHost.Frame();
                Assert.True(JuicyManager<TapDaqManager>.Instance.IsNoAdsActive);
                Assert.False(Named<Button>("NoAdsButton").interactable);
            }
            finally
            {
                StoreStandIn.ClearPurchases();
            }
        }

        [Fact]
        public void InstallIsTrackedUntilConfirmedAndEventsReachAdjustFacebookAndAnalytics()
        {
            Launch();
            Assert.Contains("Adjust: started app-token", Printed);
            // Install is sent once. After the relaunch the launch count rises to 2 while install
            // stays at 1, so install isn't repeated once it has been tracked.
            Assert.Equal(1, Count("Adjust: event install"));
            Assert.Equal(1, Count("Adjust: event launch"));
            Assert.Contains("Facebook: app activated", Printed);
            // Thirty coins buy the first burst upgrade, and the analytics line confirms it with
            // level=1. play_count is 0 because no match was played.
            Stats.AddCoinsInstantly(30);
            States.SwitchGameState(GameStateId.HOME);
            Do("tap BurstUpgradeButton");
            Assert.Contains("Analytics: upgrade_burst {level=1, play_count=0}", Printed);
            Do("quit");

            Launch();
            Assert.Equal(1, Count("Adjust: event install"));
            Assert.Equal(2, Count("Adjust: event launch"));
        }

        [Fact]
        public void LocationQueryKeepsTheServicesAnswerAndLoadingGoesOnWithoutOne()
        {
            // The static URL is saved so the finally block can restore it for later tests.
            string defaultUrl = IPLocation.ServiceUrl;
            // Binding to port 0 lets the OS choose a free port. Stopping the probe releases that
            // port for the HttpListener.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            using HttpListener service = new HttpListener();
            service.Prefixes.Add("http://127.0.0.1:" + port + "/");
            service.Start();
            // Only one request gets an answer, because the callback replies once and doesn't call
            // BeginGetContext again.
            service.BeginGetContext(result =>
            {
                HttpListenerResponse response = service.EndGetContext(result).Response;
                // The body ends in a newline, yet Location is expected to be exactly "SI", so the
                // newline is dropped when the answer is read.
                byte[] body = Encoding.UTF8.GetBytes("SI\n");
                response.OutputStream.Write(body, 0, body.Length);
                response.Close();
            }, null);

            try
            {
                IPLocation.ServiceUrl = "http://127.0.0.1:" + port + "/";
                RunLoadingInRealTime();
                Assert.Equal("SI", IPLocation.Location);
                // A GameStateManager existing shows that loading finished after the query.
                Assert.NotNull(Find<GameStateManager>());

                // With the service stopped, the second loading run gets no answer. It still logs
                // location=SI a second time and reaches the home state, so the earlier answer is
                // kept and loading doesn't wait for the service.
                service.Stop();
                RunLoadingInRealTime();
                Assert.Equal(2, Count("IPLocation: QueryLocation() location=SI"));
                Assert.Equal("SI", IPLocation.Location);
                Assert.IsType<HomeGameState>(States.GetCurrentGameState());
            }
            finally
            {
                IPLocation.ServiceUrl = defaultUrl;
            }
        }

        /// <summary>Ten frames at a device's pace, so the answer has the time it would have.</summary>
        private void RunLoadingInRealTime()
        {
            // The program is restarted with Data, then eleven 100 ms sleeps, each followed by one
            // frame, give the HTTP request about 1.1 s of wall-clock time.
            Example.Program.Start(Data);
            for (int frame = 0; frame < 11; frame++)
            {
                Thread.Sleep(100);
                EngineHost.Frame();
            }
        }
    }
}
