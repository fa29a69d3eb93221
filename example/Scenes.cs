/*
 * Builds the game's project in code. Register first rewrites the 2D collision matrix, then creates
 * the shared data assets and the splash effect, registers the state and dialog prefabs under
 * resource paths, and registers the two scene builders. MainScene creates one object per manager
 * and service, routes the music and effect sources through groups of a single mixer, and gives
 * GameStateManager the same resource paths that Register used, each paired with a state name. The
 * static fields filled in Register are read by the prefab builders, so they are set before those
 * builders are handed to EngineHost.
 */
using System.Collections.Generic;
using NordeTix.Audio;
using NordeTix.IAP;
using NordeTix.Localization;
using NordeTix.Logic;
using NordeTix.Ui;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using static NordeTix.Example.Build;

namespace NordeTix.Example
{
    /// <summary>
    /// The Loading and Main scenes and the prefabs and assets they use, as the game's project
    /// holds them: blank art, a designer's numbers, and the animation events the scripts wait for.
    /// </summary>
    public static partial class Scenes
    {
        /// <summary>
        /// Layer numbers for the three collision pairs that Register switches back on: Toy with
        /// Shot, Toy with Bomb, and EnemyShot with Player. Every other pair of layers stays
        /// ignored.
        /// </summary>
        private const int ToyLayer = 8;
        private const int ShotLayer = 9;
        private const int EnemyShotLayer = 10;
        private const int PlayerLayer = 11;
        private const int BombLayer = 12;
        /// <summary>
        /// Product id given to the no-ads IAPButton on the home screen; it has to match the id
        /// under which the store lists the product.
        /// </summary>
        public const string NoAdsProductId = "com.nordetix.toysplash.remove_ads";

        /// <summary>
        /// Lane centres one unit apart and symmetric about x 0. MainState builds one lane per
        /// entry, so adding an entry adds a lane, and the 1-unit spacing matches the
        /// conveyorBeltWidth of 1 passed to LevelController.
        /// </summary>
        public static readonly float[] LaneX = { -1.5f, -0.5f, 0.5f, 1.5f };

        private static PlayerUpgradeData upgradeData;
        private static ToyCollectionImageData toyImages;
        private static VisualEffect splashVfx;

        /// <summary>Registers the project's settings, prefabs, assets and scenes with the engine.</summary>
        public static void Register()
        {
            // Pairs each layer with itself and every higher layer. The layer matrix is symmetric,
            // so this turns off all collisions among the 32 layers before the three pairs below
            // are turned back on.
            for (int a = 0; a < 32; a++)
            {
                for (int b = a; b < 32; b++)
                {
                    Physics2D.IgnoreLayerCollision(a, b);
                }
            }

            // These must come after the loop, which would otherwise leave them ignored.
            Physics2D.IgnoreLayerCollision(ToyLayer, ShotLayer, false);
            Physics2D.IgnoreLayerCollision(ToyLayer, BombLayer, false);
            Physics2D.IgnoreLayerCollision(EnemyShotLayer, PlayerLayer, false);

            // HomeState, MainState, GameOverDialog and MainScene read these fields, so they are
            // assigned before any builder is passed to EngineHost.
            upgradeData = UpgradeData();
            toyImages = ToyImages();
            levelData = Level();
            splashVfx = EngineHost.Prefab(SplashVfx);
            // These paths are the keys GameStateManager receives in MainScene; a path changed here
            // must change there too.
            EngineHost.RegisterResource("GameStates/HomeGameState", EngineHost.Prefab(HomeState));
            EngineHost.RegisterResource("GameStates/MainGameState", EngineHost.Prefab(MainState));
            EngineHost.RegisterResource("DialogStates/PrivacyPolicyDialogState", EngineHost.Prefab(PrivacyPolicyDialog));
            EngineHost.RegisterResource("DialogStates/OutOfLivesDialogState", EngineHost.Prefab(OutOfLivesDialog));
            EngineHost.RegisterResource("DialogStates/GameOverDialogState", EngineHost.Prefab(GameOverDialog));
            EngineHost.RegisterResource("LevelData", levelData);
            EngineHost.RegisterScene("Loading", LoadingScene);
            EngineHost.RegisterScene("Main", MainScene);
        }

        private static LevelData levelData;

        /// <summary>
        /// A camera and a canvas whose single spinner image is handed to the
        /// LoadingScreenController on the root.
        /// </summary>
        private static void LoadingScene()
        {
            GameObject screen = Go("LoadingScreen");
            Add<Camera>(Go("LoadingCamera", screen));
            Image spinner = Image(Panel("Canvas", screen), "Spinner");
            Add<LoadingScreenController>(screen, "spinningLoadingImage", spinner.gameObject);
        }

        private static void MainScene()
        {
            Add<GameDataManager>(Go("GameDataManager"));
            Add<GameLogicEventManager>(Go("GameLogicEventManager"));
            Add<GameUiEventManager>(Go("GameUiEventManager"));
            Add<CollisionMapManager>(Go("CollisionMapManager"));
            Add<AcAnimatorManager>(Go("AcAnimatorManager"));

            GameObject audio = Go("AudioManager");
            // A single mixer with two groups, so music and sound effects each pass through their
            // own group.
            AudioMixer mixer = new AudioMixer { name = "MainMixer" };
            AudioMixerGroup musicGroup = new AudioMixerGroup { name = "Music", audioMixer = mixer };
            AudioMixerGroup sfxGroup = new AudioMixerGroup { name = "Sfx", audioMixer = mixer };
            // Music gets one animated source and sound effects share a batch of eight. Each key
            // string in the audio collection equals the AudioObjectCollection field it fills.
            Add<AudioManager>(audio,
                "mainAudioMixer", mixer,
                "musicBatchController", Add<AudioSourceBatchController>(Go("Music", audio), "numberOfAudioSources", 1, "isAnimated", true, "outputAudioMixerGroup", musicGroup),
                "soundEffectBatchController", Add<AudioSourceBatchController>(Go("SoundEffects", audio), "numberOfAudioSources", 8, "outputAudioMixerGroup", sfxGroup),
                "audioObjectCollection", Asset<AudioObjectCollection>("AudioObjects",
                    "PaintballGunShoot", Sound("PaintballGunShoot", 0.2f),
                    "LifeLost", Sound("LifeLost", 0.5f),
                    "UpgradeCompleted", Sound("UpgradeCompleted", 0.6f),
                    "NewToyUnlocked", Sound("NewToyUnlocked", 1f),
                    "PowerupPickup", Sound("PowerupPickup", 0.4f),
                    "BombExplosion", Sound("BombExplosion", 0.8f),
                    "DynoSpit", Sound("DynoSpit", 0.3f)));

            // The same font is the default and the English entry's font, and English is the only
            // language listed.
            Font font = new Font { name = "GameFont" };
            Add<LocalizationManager>(Go("LocalizationManager"),
                "localizationLanguage", LocalizationLanguage.English,
                "defaultFont", font,
                "localizationDataList", new List<LocalizationData> { new LocalizationData { localizationLanguage = LocalizationLanguage.English, font = font } });

            // The upgrade and stats controllers sit on the PlayerManager's own object and are
            // handed to it directly. The upgrade controller shares upgradeData with the tutorial
            // shot preview.
            GameObject player = Go("PlayerManager");
            Add<PlayerManager>(player,
                "characterControllerPrefab", EngineHost.Prefab(Character),
                "playerUpgradeController", Add<PlayerUpgradeController>(player, "playerUpgradeData", upgradeData),
                "playerStatsController", Add<PlayerStatsController>(player));

            // Parallel arrays: the splash effect at index 0 is preloaded five times.
            Add<VisualEffectManager>(Go("VisualEffectManager"), "visualEffectsToPreload", new[] { splashVfx }, "visualEffectsToPreloadCount", new[] { 5 });
            Add<CoinRewardPoolUiController>(Go("CoinRewardPool"), "coinRewardPrefab", EngineHost.Prefab(CoinReward));
            Add<TapDaqManager>(Go("TapDaqManager"));
            Add<AdjustAnalyticsManager>(Go("AdjustAnalyticsManager"),
                "appToken", "app-token",
                "appInstall", "install",
                "appLaunch", "launch",
                "iapPricePoint", "price-point",
                "iapPurchase", "purchase",
                "tutorialComplete", "tutorial-complete");
            Add<FacebookManager>(Go("FacebookManager"));
            Add<IAPManager>(Go("IAPManager"));
            Add<AnalyticsManager>(Go("AnalyticsManager"));
            Add<GooglePlayController>(Go("GooglePlayController"));

            // Each GameStateData pairs a path registered in Register with a state name. Home and
            // MainGame are screen states; the other three are dialogs.
            Add<GameStateManager>(Go("GameStateManager"),
                "gameStateData", new[]
                {
                    new GameStateData("GameStates/HomeGameState", "Home"),
                    new GameStateData("GameStates/MainGameState", "MainGame"),
                },
                "dialogStateData", new[]
                {
                    new GameStateData("DialogStates/PrivacyPolicyDialogState", "PrivacyPolicy"),
                    new GameStateData("DialogStates/OutOfLivesDialogState", "OutOfLives"),
                    new GameStateData("DialogStates/GameOverDialogState", "GameOver"),
                });
        }
    }
}
