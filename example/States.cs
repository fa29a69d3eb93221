/*
 * Builds the prefabs for the home screen, the main game and the three dialogs. Each builder
 * creates a GameObject tree of panels, images, labels and animators, then adds the controller
 * scripts and hands them the objects they drive. Some controllers are fetched back with
 * GetComponent, so they must be added before the controller that references them. The home screen
 * wires two upgrade buttons, a toy shelf and a no-ads purchase button. The main game lays out the
 * camera, one lane of ten planks per LaneX entry, the lives row and a controls tutorial. Dialog
 * gives every dialog the same root, canvas and title, and each dialog builder then adds its own
 * widgets.
 */
using System.Collections.Generic;
using NordeTix.Localization;
using NordeTix.Ui;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using static NordeTix.Example.Build;

namespace NordeTix.Example
{
    /// <summary>
    /// The screen and dialog prefabs that GameStateManager loads by path.
    /// </summary>
    public static partial class Scenes
    {
        /// <summary>
        /// Lays a UiToggle over a plain UiButton on the same object, reusing the button's Image and
        /// giving it blank sprites for the on and off looks.
        /// </summary>
        private static UiToggle Toggle(GameObject parent, string name)
        {
            UiButton button = Button<UiButton>(parent, name);
            return Add<UiToggle>(button.gameObject, "button", button, "image", button.GetComponent<Image>(), "toggleOnSprite", Blank(), "toggleOffSprite", Blank());
        }

        /// <summary>
        /// Every bar gets three fill images. The two bars built in HomeState share one upgrade
        /// effect object.
        /// </summary>
        private static UpgradeBarController Bar(GameObject parent, string name, VisualEffect upgradeVfx)
        {
            GameObject bar = Panel(name, parent);
            return Add<UpgradeBarController>(bar, "fillImages", new[] { Image(bar, "Fill1"), Image(bar, "Fill2"), Image(bar, "Fill3") }, "upgradeVfx", upgradeVfx);
        }

        private static HomeGameState HomeState()
        {
            GameObject home = Go("HomeGameState");
            GameObject canvas = Panel("Canvas", home);

            GameObject upgrades = Panel("Upgrades", canvas);
            GameObject vfx = Go("UpgradeVfx");
            VisualEffect upgradeVfx = Add<VisualEffect>(vfx, "particleSystems", new[] { Particles(vfx) });
            UiButton speedButton = Button<UiButton>(upgrades, "SpeedUpgradeButton", LocalizationKey.Speed);
            UiButton burstButton = Button<UiButton>(upgrades, "BurstUpgradeButton", LocalizationKey.TripleShot);
            Add<UpgradesUiController>(upgrades,
                "buttonSpeedUpgrade", speedButton,
                "buttonBurstUpgrade", burstButton,
                "textSpeedPrice", Label(speedButton.gameObject, "SpeedPrice"),
                "textBurstPrice", Label(burstButton.gameObject, "BurstPrice"),
                "speedUpgradeBarController", Bar(upgrades, "SpeedBar", upgradeVfx),
                "trippleShotUpgradeBarController", Bar(upgrades, "BurstBar", upgradeVfx),
                "speedUpgradeButtonAnimator", Animator(speedButton.gameObject, Clip("UpgradeReady", 0.5f), Clip("UpgradeReadyDelayed", 1.5f)),
                "burstUpgradeButtonAnimator", Animator(burstButton.gameObject, Clip("UpgradeReady", 0.5f), Clip("UpgradeReadyDelayed", 1.5f)));

            GameObject shelf = Panel("ToyShelf", canvas);
            GameObject banner = Panel("Banner", shelf);
            Localized(banner, "NextToyLabel", LocalizationKey.NextToyAt);
            GameObject newToy = Go("NewToyVfx");
            // One entry per type in ShelfToys, each with three slot objects, one for each level
            // from 0 to 2; maxLevel 3 matches that slot count.
            Dictionary<ConveyorBeltItemType, ToyCollectionController.ToyCollectionItem> toys = new Dictionary<ConveyorBeltItemType, ToyCollectionController.ToyCollectionItem>();
            foreach (ConveyorBeltItemType type in ShelfToys)
            {
                ToyCollectionController.ToyCollectionItem item = new ToyCollectionController.ToyCollectionItem { startingLevel = 0, maxLevel = 3, toyCollectionGameObjects = new List<ToyCollectionController.ToyCollectionGameObject>() };
                for (int level = 0; level < 3; level++)
                {
                    // Slot names join "Shelf", the type's enum name and the level, so the names
                    // stay distinct unless ShelfToys repeats a type.
                    GameObject slot = Panel("Shelf" + type + level, shelf);
                    item.toyCollectionGameObjects.Add(new ToyCollectionController.ToyCollectionGameObject
                    {
                        animation = Animation(slot, Clip("NewToy", 1f)),
                        toyObject = Image(slot, "Toy").gameObject,
                        emptyObject = Image(slot, "Empty").gameObject,
                        vfxTransform = Panel("Vfx", slot).transform,
                    });
                }

                // Uses the indexer rather than Add, so a type repeated in ShelfToys replaces its
                // earlier entry instead of throwing.
                toys[type] = item;
            }

            Add<ToyCollectionController>(shelf,
                "imageData", toyImages,
                "banner", banner,
                "lockedImage1", Image(banner, "Locked1"),
                "lockedImage2", Image(banner, "Locked2"),
                "unlockText", Label(banner, "NextUnlockScore"),
                "newToyVfx", Add<LegacyAnimationVisualEffect>(newToy, "vfxAnimation", Animation(newToy, Clip("Sparkle", 1f))),
                "toyCollection", toys);

            // The IAPButton carries the no-ads product id. NoAdsIAPController sits on the same
            // object and holds the button, the IAPButton and the button's image.
            Button noAdsButton = Button<Button>(canvas, "NoAdsButton");
            IAPButton iapButton = Add<IAPButton>(noAdsButton.gameObject, "productId", NoAdsProductId);
            NoAdsIAPController noAds = Add<NoAdsIAPController>(noAdsButton.gameObject, "noAdsButton", noAdsButton, "iapButton", iapButton, "images", new[] { noAdsButton.GetComponent<Image>() });
            // The listeners name the controller's methods as strings, so renaming
            // OnPurchaseComplete or OnPurchaseFailed is not caught by the compiler.
            iapButton.onPurchaseComplete.AddPersistentListener(noAds, "OnPurchaseComplete");
            iapButton.onPurchaseFailed.AddPersistentListener(noAds, "OnPurchaseFailed");

            Localized(canvas, "BestLabel", LocalizationKey.Best);
            // GetComponent finds the two controllers only because they were added above; if those
            // adds moved below this call, the fields would be null.
            HomeUiController ui = Add<HomeUiController>(home,
                "playButton", Button<UiButton>(canvas, "PlayButton", LocalizationKey.Play),
                "coinsText", Label(canvas, "CoinsText"),
                "highScoreText", Label(canvas, "HighScoreText"),
                "musicToggle", Toggle(canvas, "MusicToggle"),
                "soundToggle", Toggle(canvas, "SoundToggle"),
                "upgradesUiController", upgrades.GetComponent<UpgradesUiController>(),
                "toyCollectionController", shelf.GetComponent<ToyCollectionController>());
            // The logic and UI controllers live on the same root as the HomeGameState that
            // receives them.
            return Add<HomeGameState>(home, "logicController", Add<HomeLogicController>(home), "uiController", ui);
        }

        private static MainGameState MainState()
        {
            GameObject main = Go("MainGameState");
            GameObject cameraObject = Go("MainCamera", main);
            // Placed 10 units back on z so that sprites at z 0 lie in front of the camera.
            cameraObject.transform.localPosition = new Vector3(0, 0, -10);
            Camera camera = Add<Camera>(cameraObject);
            // One orthographic size per aspect ratio named in each field. The Press call with
            // RefreshCurve comes only after all four sizes are given.
            CameraOrtoSizeAdjustment ortoSize = Add<CameraOrtoSizeAdjustment>(cameraObject,
                "cameraOrtoSizeAt_9_195", 5.6f, "cameraOrtoSizeAt_9_16", 5f, "cameraOrtoSizeAt_3_4", 4.4f, "cameraOrtoSizeAt_4_5", 4.4f);
            Press(ortoSize, "RefreshCurve");
            // Over normalized time, x keys go 0, 1, -1, 1, 0 and y has the opposite sign at each
            // inner key. The shake therefore swings diagonally and ends with no offset.
            CameraShakeController shake = Add<CameraShakeController>(cameraObject,
                "length", 0.3f,
                "intensity", 0.15f,
                "xAnimationCurve", new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.25f, 1), new Keyframe(0.5f, -1), new Keyframe(0.75f, 1), new Keyframe(1, 0)),
                "yAnimationCurve", new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.25f, -1), new Keyframe(0.5f, 1), new Keyframe(0.75f, -1), new Keyframe(1, 0)));

            GameObject level = Go("Level", main);
            SpriteRenderer belt = SpriteOn(Go("BeltBackground", level));
            // Linear from 0 to -1 over one unit, with Loop after it, so evaluating at 1.25 gives
            // -0.25. The V offset keeps falling and wrapping while uvX stays at 0.
            AnimationCurve beltScroll = AnimationCurve.Linear(0, 0, 1, -1);
            beltScroll.postWrapMode = WrapMode.Loop;
            Add<UvAnimation>(level, "uvRenderer", belt, "uvX", AnimationCurve.Constant(0, 1, 0), "uvY", beltScroll);
            // BeltItems must run first, because its out value feeds the enemy shot prefab builder
            // on the next line.
            ConveyorBeltItem[] items = BeltItems(out ShootingToyController shootingToy);
            // One shot prefab is shared by every lane, and each ConveyorBeltController builds its
            // own pool from it.
            EnemyProjectileController enemyShot = EngineHost.Prefab(() => EnemyShot(shootingToy));
            List<Renderer> plankRenderers = new List<Renderer>();
            ConveyorBeltController[] lanes = new ConveyorBeltController[LaneX.Length];
            for (int lane = 0; lane < LaneX.Length; lane++)
            {
                GameObject laneObject = Go("Lane" + lane, level, LaneX[lane]);
                // Ten planks per lane at y -2 through 7, one unit apart. This matches the
                // plankHeight of 1, so a plank moved above the top one keeps the spacing.
                Plank[] planks = new Plank[10];
                for (int i = 0; i < planks.Length; i++)
                {
                    GameObject plank = Go("Plank", laneObject, 0, -2f + i);
                    SpriteRenderer spriteRenderer = SpriteOn(plank);
                    // Collects every lane's plank renderers (forty with four lanes) for
                    // LifeLostPlankAnimation and CameraRenderTextureSizeSync.
                    plankRenderers.Add(spriteRenderer);
                    planks[i] = Add<Plank>(plank,
                        "spriteRenderer", spriteRenderer,
                        "shadowSpriteRenderer", SpriteOn(Go("Shadow", plank)),
                        "plankSpriteVariants", Blanks(2),
                        "plankShadowSpriteVariants", Blanks(2));
                }

                lanes[lane] = Add<ConveyorBeltController>(laneObject, "planks", planks, "plankHeight", 1f, "tankProjectilePrefab", enemyShot);
            }

            // laneEndPositionY -2.3 lies just below the lowest plank at -2.
            LevelController levelController = Add<LevelController>(level,
                "conveyorBeltControllers", lanes,
                "conveyorBeltItemPrefabs", items,
                "levelData", levelData,
                "gameCameraShakeController", shake,
                "laneEndPositionY", -2.3f,
                "conveyorBeltWidth", 1f);
            // The curve is 0 at both ends and 1 at its midpoint, so whatever it drives ends at its
            // starting value.
            LifeLostPlankAnimation lifeLost = Add<LifeLostPlankAnimation>(level,
                "plankRenderers", plankRenderers.ToArray(),
                "animationCurve", new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0)),
                "colorFrom", Color.white,
                "speed", 2f);

            GameObject splashCamera = Go("SplashCamera", main);
            // Each ToArray call makes a new array, so this component and LifeLostPlankAnimation
            // hold separate arrays of the same renderers.
            Add<CameraRenderTextureSizeSync>(splashCamera, "splashCamera", Add<Camera>(splashCamera), "plankRenderers", plankRenderers.ToArray());

            GameObject canvas = Panel("Canvas", main);
            GameObject lives = Panel("Lives", canvas);
            // Five hearts, each with its own HeartLost animation; the two arrays are index-matched
            // for LivesUiController.
            Image[] hearts = new Image[5];
            Animation[] heartAnimations = new Animation[5];
            for (int i = 0; i < hearts.Length; i++)
            {
                hearts[i] = Image(lives, "Heart" + i);
                heartAnimations[i] = Animation(hearts[i].gameObject, Clip("HeartLost", 0.3f));
            }

            GameObject tutorial = Panel("ControlsTutorial", canvas);
            GameObject shootOrigin = Panel("ShootOrigin", tutorial, 0, -3f);
            Localized(tutorial, "HoldToShootLabel", LocalizationKey.HoldToShoot);
            // The preview shares upgradeData with the player's upgrade controller and gets four
            // blank projectile sprites.
            Add<TutorialProjectileController>(tutorial,
                "shootOrigin", shootOrigin.transform,
                "activeBooletParent", Panel("Bullets", tutorial).transform,
                "originalProjectile", Image(shootOrigin, "DemoShot"),
                "playerUpgradeData", upgradeData,
                "projectileSprites", Blanks(4));

            // controlsTutorial is fetched with GetComponent, so the TutorialProjectileController
            // above must already be added.
            MainUiController ui = Add<MainUiController>(main,
                "levelDebugText", Label(canvas, "LevelDebugText"),
                "scoreText", Label(canvas, "ScoreText"),
                "coinsText", Label(canvas, "MatchCoinsText"),
                "livesUiController", Add<LivesUiController>(lives, "lives", hearts, "livesAnimation", heartAnimations, "animator", Animator(lives, Clip("HeartRefill", 0.5f))),
                "highScoreAnimator", Animator(Panel("HighScoreMoment", canvas), Clip("NewHighScore", 1f)),
                "controlsTutorial", tutorial.GetComponent<TutorialProjectileController>());
            // lifeLostPlankAnimations takes an array, but only the single animation built above is
            // listed.
            MainLogicController logic = Add<MainLogicController>(main,
                "logicCamera", camera,
                "levelController", levelController,
                "lifeLostPlankAnimations", new[] { lifeLost });
            Add<GoalController>(main);
            return Add<MainGameState>(main, "logicController", logic, "uiController", ui);
        }

        /// <summary>
        /// Every dialog gets a root with the given name, a Canvas child with a localized title, and
        /// pausesGameState set to true. The canvas comes back through out so each builder adds its
        /// own widgets to it.
        /// </summary>
        private static T Dialog<T>(string name, LocalizationKey title, out GameObject canvas) where T : Logic.DialogState
        {
            GameObject dialog = Go(name);
            canvas = Panel("Canvas", dialog);
            Localized(canvas, "Title", title);
            return Add<T>(dialog, "pausesGameState", true);
        }

        private static PrivacyPolicyDialogState PrivacyPolicyDialog()
        {
            PrivacyPolicyDialogState dialog = Dialog<PrivacyPolicyDialogState>("PrivacyPolicyDialogState", LocalizationKey.PrivacyPolicyTitle, out GameObject canvas);
            // Uppercasing is switched off for the privacy body text only; the title keeps the
            // LocalizationController's own setting.
            Set(Localized(canvas, "Text", LocalizationKey.PrivacyPolicyText).GetComponent<LocalizationController>(), "forceUppercase", false);
            return Set(dialog, "acceptButton", Button<UiButton>(canvas, "AcceptButton", LocalizationKey.Accept));
        }

        private static OutOfLivesDialogState OutOfLivesDialog()
        {
            OutOfLivesDialogState dialog = Dialog<OutOfLivesDialogState>("OutOfLivesDialogState", LocalizationKey.OutOfLivesTitle, out GameObject canvas);
            return Set(dialog,
                "watchVideoButton", Button<UiButton>(canvas, "WatchVideoButton", LocalizationKey.WatchVideoToRevive),
                "giveUpButton", Button<UiButton>(canvas, "NoThanksButton", LocalizationKey.NoThanks));
        }

        private static GameOverDialogState GameOverDialog()
        {
            GameOverDialogState dialog = Dialog<GameOverDialogState>("GameOverDialogState", LocalizationKey.GameOverTitle, out GameObject canvas);
            GameObject unlock = Panel("ToyUnlock", canvas);
            GameObject panel = Panel("NextToyPanel", unlock);
            Localized(panel, "NextToyLabel", LocalizationKey.NextToyAt);
            // Both clips carry the same two event names with the same numbers, so a repeat unlock
            // fires the sound trigger and the done call just as a first unlock does. The names
            // must match methods that the receiving scripts define.
            Animator animator = Animator(unlock,
                Clip("ToyUnlocked", 1.5f, 0.5f, "TriggerToyUnlockedSfx", 1.5f, "OnNewToyUnlockedAnimationDone"),
                Clip("ToyUnlockedAgain", 1.5f, 0.5f, "TriggerToyUnlockedSfx", 1.5f, "OnNewToyUnlockedAnimationDone"));
            // Unscaled time lets this animator advance even while Time.timeScale is 0.
            animator.updateMode = AnimatorUpdateMode.UnscaledTime;
            Localized(canvas, "ScoreLabel", LocalizationKey.Score);
            Localized(canvas, "CoinsLabel", LocalizationKey.Coins);
            // The unlock controller shares the toyImages asset with the home shelf; its locked,
            // unlocked and score widgets all sit inside NextToyPanel.
            return Set(dialog,
                "scoreText", Label(canvas, "FinalScoreText"),
                "coinsText", Label(canvas, "FinalCoinsText"),
                "doubleCoinsButton", Button<UiButton>(canvas, "DoubleCoinsButton", LocalizationKey.DoubleCoins),
                "continueButton", Button<UiButton>(canvas, "ContinueButton", LocalizationKey.Continue),
                "toyCollectionDialogController", Add<ToyCollectionDialogController>(unlock,
                    "animator", animator,
                    "lockedImage", Image(panel, "Locked1"),
                    "lockedImage2", Image(panel, "Locked2"),
                    "unlockedImage", Image(panel, "Unlocked"),
                    "scoreText", Label(panel, "UnlockScoreText"),
                    "toyCollectionImageData", toyImages,
                    "unlockToyPanel", panel));
        }
    }
}
