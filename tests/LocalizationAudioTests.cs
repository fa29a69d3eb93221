/*
 * Checks that screens take their text and sprites from the language file and that sound runs
 * through the audio pools and mixer. Mixer reads an exposed parameter from the AudioManager's
 * private mixer. Sound builds an AudioObject in code with two mono clips and one-second linear
 * fades, so tests control clip length and fade timing exactly. Language tests create their objects
 * inactive, set fields, then activate them so the controllers apply text or sprites on activation.
 */
using System.Globalization;
using System.Linq;
using NordeTix.Audio;
using NordeTix.Localization;
using NordeTix.Logic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Xunit;

namespace NordeTix.Tests
{
    /// <summary>The language file on the screens, and sound through the pools and mixer.</summary>
    public class LocalizationAudioTests : GameTest
    {
        private static AudioManager Audio => JuicyManager<AudioManager>.Instance;

        private static float Mixer(string parameter)
        {
            ((AudioMixer)EngineHost.Get(Audio, "mainAudioMixer")).GetFloat(parameter, out float value);
            return value;
        }

        private static AudioObject Sound(string name, float length, bool music = false)
        {
            AudioObject sound = ScriptableObject.CreateInstance<AudioObject>();
            // At 1000 samples per second, length × 1000 samples last length seconds; 2f gives 2000
            // samples, or 2 s. The A and B suffixes let the music test tell which clip was picked.
            EngineHost.Set(sound, "audioClips", new[] { AudioClip.Create(name + "A", (int)(length * 1000), 1, 1000, false), AudioClip.Create(name + "B", (int)(length * 1000), 1, 1000, false) });
            sound.isMusic = music;
            sound.fadeInDuration = 1f;
            sound.fadeOutDuration = 1f;
            sound.fadeInAC = AnimationCurve.Linear(0, 0, 1, 1);
            sound.fadeOutAC = AnimationCurve.Linear(0, 1, 1, 0);
            return sound;
        }

        [Fact]
        public void ScreensShowTheLanguageFilesLines()
        {
            // The policy is left unaccepted so that the privacy dialog's localized lines are on
            // screen.
            Launch(acceptPrivacyPolicy: false);

            Assert.Equal("PRIVACY POLICY", Named<Text>("Title").text);
            Assert.Equal("We use your data to show ads and to improve the game.\nPlease accept our privacy policy and terms of service to play.", Named<Text>("Text").text);
            Assert.Equal("ACCEPT", Named<Button>("AcceptButton").GetComponentInChildren<Text>().text);
            Assert.Equal("GameFont", Named<Text>("BestLabel").font.name);
        }

        [Fact]
        public void InjectParametersMissingKeysAndLanguageChangesApply()
        {
            Launch();
            // The label starts inactive so the key and inject text are set before the controller
            // first writes. The localized Best, in upper case, replaces {INJECT}, and {0} stays
            // until parameters arrive.
            GameObject label = new GameObject("Label", typeof(Text));
            label.SetActive(false);
            LocalizationController controller = label.AddComponent<LocalizationController>();
            EngineHost.Set(controller, "localizationKey", LocalizationKey.Best);
            controller.InjectText = "{INJECT}: {0}";
            label.SetActive(true);
            Assert.Equal("BEST: {0}", label.GetComponent<Text>().text);

            controller.SetParameters(45);
            Assert.Equal("BEST: 45", label.GetComponent<Text>().text);
            // Parameters set earlier survive a key change, and turning off uppercase gives "Play"
            // as written.
            controller.SetForceUppercase(false);
            controller.SetLocalizationKey(LocalizationKey.Play);
            Assert.Equal("Play: 45", label.GetComponent<Text>().text);

            // An unknown key such as 999 returns "NO DATA".
            Assert.Equal("NO DATA", JuicyManager<LocalizationManager>.Instance.GetText((LocalizationKey)999));

            // The label is cleared first, so "Play: 45" afterwards shows that setting the language
            // rewrites live labels. The culture is restored in finally so later tests keep their
            // own.
            label.GetComponent<Text>().text = string.Empty;
            CultureInfo culture = CultureInfo.CurrentUICulture;
            try
            {
                CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
                JuicyManager<LocalizationManager>.Instance.TrySetSystemLanguage(LocalizationLanguage.English);
            }
            finally
            {
                CultureInfo.CurrentUICulture = culture;
            }

            Assert.Equal(LocalizationLanguage.English, JuicyManager<LocalizationManager>.Instance.GetCurrentLanguage());
            Assert.Equal("Play: 45", label.GetComponent<Text>().text);
        }

        [Fact]
        public void ImageTakesTheLanguagesSpriteAndKeepsItsAnchors()
        {
            Launch();
            GameObject picture = new GameObject("Picture", typeof(RectTransform));
            // Created inactive so the item list is in place before activation. The image then
            // takes the English 32×16 sprite, its size delta becomes 32×16 and both anchors stay
            // as set.
            picture.SetActive(false);
            Image image = picture.AddComponent<Image>();
            image.rectTransform.anchorMin = new Vector2(0.2f, 0.3f);
            image.rectTransform.anchorMax = new Vector2(0.8f, 0.9f);
            Sprite english = Sprite.Create(new Texture2D(32, 16), new Rect(0, 0, 32, 16), Vector2.zero);
            EngineHost.Set(picture.AddComponent<LocalizationImageController>(), "localizationImageItems", new[] { new LocalizationImageItem { localizationLanguage = LocalizationLanguage.English, sprite = english } });
            picture.SetActive(true);

            Assert.Same(english, image.sprite);
            Assert.Equal(new Vector2(32, 16), image.rectTransform.sizeDelta);
            Assert.Equal(new Vector2(0.2f, 0.3f), image.rectTransform.anchorMin);
            Assert.Equal(new Vector2(0.8f, 0.9f), image.rectTransform.anchorMax);
        }

        [Fact]
        public void SoundToggleSavesTheSettingAndSetsTheMixerAndASavedOffHolds()
        {
            Launch();
            // SfxVolume is 0 dB when sound is on and −80 dB when off. The off setting is saved, so
            // the next launch keeps −80 and shows the toggle's off sprite.
            Assert.Equal(0f, Mixer("SfxVolume"));
            Do("tap SoundToggle");
            Assert.False(Stats.IsSfxEnabled);
            Assert.Equal(-80f, Mixer("SfxVolume"));
            Assert.Equal(0f, Mixer("MusicVolume"));
            Do("quit");

            Launch();
            Assert.Equal(-80f, Mixer("SfxVolume"));
            UiToggleOff("SoundToggle");
            Do("tap MusicToggle");
            Assert.Equal(-80f, Mixer("MusicVolume"));
            // A master volume of 0.5 maps to −40 dB, halfway between −80 and 0, and the getter
            // returns 0.5.
            Audio.MasterVolume = 0.5f;
            Assert.Equal(-40f, Mixer("MasterVolume"));
            Assert.Equal(0.5f, Audio.MasterVolume);
        }

        private static void UiToggleOff(string name)
        {
            Ui.UiToggle toggle = Named<Ui.UiToggle>(name);
            Assert.False(toggle.IsOn);
            Assert.Same(EngineHost.Get(toggle, "toggleOffSprite"), toggle.GetComponent<Image>().sprite);
        }

        [Fact]
        public void EffectsPlayThroughAPoolThatDropsRequestsWhenBusy()
        {
            Launch();
            AudioSource[] pool = Named<AudioSourceBatchController>("SoundEffects").GetComponentsInChildren<AudioSource>();
            AudioObject effect = Sound("Effect", 1f);

            // One request more than the pool has sources: every source plays at volume 0.5 and
            // pitch 1, and the extra request is dropped. Once the one-second clips have run out,
            // nothing is playing.
            for (int i = 0; i < pool.Length + 1; i++)
            {
                effect.Play(0.5f, 0f);
            }

            Assert.All(pool, source => Assert.True(source.isPlaying && source.volume == 0.5f && source.pitch == 1f));
            EngineHost.Run(1.1f);
            Assert.All(pool, source => Assert.False(source.isPlaying));

            // With timeScale 0, a 0.5 s delay holds the sound back at first, yet it starts within
            // 0.6 s of engine time. That shows the delay runs on unscaled time; the source is then
            // about 0.1 s into its clip, with its pitch drawn from the range.
            Time.timeScale = 0f;
            EngineHost.Set(effect, "pitchRange", new Vector2(0.8f, 1.2f));
            effect.Play(1f, 0.5f);
            Assert.DoesNotContain(pool, source => source.isPlaying);
            EngineHost.Run(0.6f);
            AudioSource playing = pool.Single(source => source.isPlaying);
            Assert.InRange(playing.pitch, 0.8f, 1.2f);
            Assert.InRange(playing.time, 0.05f, 0.15f);
        }

        [Fact]
        public void MusicFadesInPicksANewClipEachLoopAndResumesAfterAFadeOut()
        {
            Launch();
            AudioSource slot = Named<AudioSourceBatchController>("Music").GetComponentInChildren<AudioSource>();
            AudioObject music = Sound("Music", 2f, true);
            music.continueFromPreviousTime = true;
            // The linear one-second fade-in puts the volume between 0.3 and 0.6 at half a second
            // and at full volume after 1.1 s.
            music.Play();
            EngineHost.Run(0.5f);
            Assert.InRange(slot.volume, 0.3f, 0.6f);
            EngineHost.Run(0.6f);
            Assert.Equal(1f, slot.volume);

            // Seed 1 keeps the picks repeatable. Sampling the clip name after each of eight 2 s
            // loops finds both clips, so a new clip is chosen per loop.
            Random.InitState(1);
            string[] clips = Enumerable.Range(0, 8).Select(loop =>
            {
                EngineHost.Run(2f);
                return slot.clip.name;
            }).Distinct().ToArray();
            Assert.Equal(2, clips.Length);

            // Starting other music fades this one out over 1 s and saves its position wrapped to
            // the 2 s clip. A stop at 1.5 s, for example, stores (1.5 + 1) % 2 = 0.5.
            EngineHost.Run(0.7f);
            float stoppedAt = slot.time;
            Sound("Other", 2f, true).Play();
            EngineHost.Run(1.1f);
            Assert.Equal((stoppedAt + 1f) % 2f, music.timeOffset, 1);
            Assert.StartsWith("Other", slot.clip.name);
        }
    }
}
