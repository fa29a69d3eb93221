/*
 * Builds the play prefabs as object trees: paint splashes, coin rewards, projectile generators,
 * the character with two weapons and three power-up controllers, the belt items and the enemy
 * shot. Some parts are made once and wired into several components: the toy material is created on
 * first use, and BeltItems hands the shooting toy back through an out parameter so EnemyShot can
 * reference it. Item lays down what belt items share. Toy adds a body, rewards and skins on top,
 * and PowerUp adds power-up settings instead.
 */
using System.Collections.Generic;
using UnityEngine;
using static NordeTix.Example.Build;

namespace NordeTix.Example
{
    /// <summary>
    /// The play prefabs: effects, the character and its weapons, the toys and power-ups.
    /// </summary>
    public static partial class Scenes
    {
        /// <summary>
        /// Set on the first Toy call and reused after that, so every toy body renders with the same
        /// shared material.
        /// </summary>
        private static Material toyMaterial;

        private static VisualEffect SplashVfx()
        {
            GameObject splash = Go("PaintSplash");
            ParticleSystem particles = Particles(splash);
            // The velocity sync and the VisualEffect both hold the same single particle system.
            Add<ProjectileSplashVelocitySync>(splash, "ps", new[] { particles });
            return Add<VisualEffect>(splash, "particleSystems", new[] { particles });
        }

        private static CoinRewardUiController CoinReward()
        {
            GameObject coin = Go("CoinReward");
            return Add<CoinRewardUiController>(coin,
                "animation", Animation(coin, Clip("CoinFly", 0.6f, 0.6f, "OnAnimationCompleted")),
                "coinRenderer", SpriteOn(coin));
        }

        private static ProjectileGenerator Generator(string name, params Color[] colors)
        {
            // The projectile template sits on ShotLayer with a 0.15 trigger circle. Its one sprite
            // renderer is shared by the refraction controller and the projectile controller.
            GameObject projectile = Go(name + "Projectile", layer: ShotLayer);
            SpriteRenderer spriteRenderer = SpriteOn(projectile);
            Add<CircleCollider2D>(projectile, "isTrigger", true, "radius", 0.15f);
            Add<ProjectileRefractionController>(projectile, "projectileRenderer", spriteRenderer, "tiling", Vector2.one, "offsetSpeed", 0.5f);
            ProjectileController controller = Add<ProjectileController>(projectile,
                "spriteRenderer", spriteRenderer,
                "projectileCollisionController", Add<ProjectileCollisionController>(projectile),
                "splashVfx", splashVfx);
            // The generator lives on its own object, separate from the projectile template. Blanks
            // gives one sprite per colour, so the paint generator gets four and the rainbow
            // generator five.
            return Add<ProjectileGenerator>(Go(name + "Generator"),
                "poolSize", 20,
                "projectileControllerPrefab", controller,
                "projectileSplashColors", colors,
                "projectileSprites", Blanks(colors.Length));
        }

        private static JuicyCharacterController Character()
        {
            // The weapon, rainbow weapon and rainbow trail are root objects rather than children
            // of the character; only the muzzle flashes are parented, each under its own weapon.
            GameObject weapon = Go("PaintballWeapon");
            PaintballWeapon paintballWeapon = Add<PaintballWeapon>(weapon,
                "projectileGeneratorPrefab", Generator("Paint", Color.red, new Color(0.2f, 0.8f, 0.2f), new Color(0.2f, 0.4f, 1f), new Color(1f, 0.9f, 0.1f)),
                "muzzleFlashPS", Particles(Go("MuzzleFlash", weapon), 0.1f));
            GameObject rainbow = Go("RainbowWeapon");
            RainbowWeapon rainbowWeapon = Add<RainbowWeapon>(rainbow,
                "projectileGeneratorPrefab", Generator("Rainbow", Color.red, new Color(1f, 0.5f, 0f), new Color(1f, 0.9f, 0.1f), new Color(0.2f, 0.8f, 0.2f), new Color(0.2f, 0.4f, 1f)),
                "muzzleFlashPS", Particles(Go("MuzzleFlash", rainbow), 0.1f),
                "rainbowVFXPrefab", Particles(Go("RainbowTrail"), 1f, true));

            GameObject bomb = Go("RainbowBombBlast");
            // The Blast clip fires Destroy at 0.6, its very end.
            RainbowBombAnimationController blast = Add<RainbowBombAnimationController>(bomb,
                "bombAnimation", Animation(bomb, Clip("Blast", 0.6f, 0.6f, "Destroy")),
                "renderers", new Renderer[] { SpriteOn(bomb) });
            // The blast area is a child on BombLayer with a 1.6 trigger circle, and it points back
            // to the animation controller on its parent.
            GameObject blastArea = Go("BlastArea", bomb, layer: BombLayer);
            Add<CircleCollider2D>(blastArea, "isTrigger", true, "radius", 1.6f);
            Add<RainbowBombCollisionController>(blastArea, "rainbowBombAnimationController", blast);

            // The character sits on PlayerLayer, and unlike the toy and shot colliders its box
            // collider isn't a trigger.
            GameObject character = Go("Character", layer: PlayerLayer);
            SpriteOn(character);
            Add<BoxCollider2D>(character, "size", new Vector2(0.8f, 0.8f));
            // All three power-up controllers sit on the character itself. The bomb controller
            // holds the blast object as its prefab and gets the same splashVfx as the projectiles.
            List<PowerUpController> powerUps = new List<PowerUpController>
            {
                Add<RainbowBombPowerUpController>(character, "powerUpType", PowerUpType.RainbowBomb, "bombAnimationPrefab", blast, "rainbowSplashVFX", splashVfx),
                Add<RainbowWeaponPowerUpController>(character, "powerUpType", PowerUpType.RainbowWeapon),
                Add<SlowdownPowerUpController>(character, "powerUpType", PowerUpType.Slowdown, "speedMultiplier", 0.5f),
            };
            System.Type owner = typeof(JuicyCharacterController);
            // C# evaluates every argument before the call, so the power-up controller, weapon
            // position, weapon data and animator all exist before JuicyCharacterController is
            // added. weaponData is an array of the nested WeaponData type that pairs each
            // WeaponType with its weapon.
            return Add<JuicyCharacterController>(character,
                "characterPowerUpController", Add<CharacterPowerUpController>(character, "powerUpControllers", powerUps),
                "weaponPosition", Go("WeaponPosition", character, 0, 0.5f).transform,
                "weaponData", ListOf(owner, "WeaponData", true,
                    Nested(owner, "WeaponData", "weaponType", WeaponType.Paintball, "weaponPrefab", paintballWeapon),
                    Nested(owner, "WeaponData", "weaponType", WeaponType.Rainbow, "weaponPrefab", rainbowWeapon)),
                "characterPositionY", -3.6f,
                "animator", Animator(character, Clip("Shoot", 0.2f), Clip("DizzyStart", 0.3f), Clip("DizzyEnd", 0.3f)));
        }

        /// <summary>What every belt item has: its type, a trigger collider on the toy layer, an animator.</summary>
        private static T Item<T>(string name, ConveyorBeltItemType type, out Animator animator, params AnimationClip[] clips) where T : ConveyorBeltItem
        {
            // Every item starts on ToyLayer; BeltItems moves the dummy back to layer 0.
            GameObject item = Go(name, layer: ToyLayer);
            animator = Animator(item, clips);
            // The collider itself gets size 0.8, while itemCollider2DSize is set separately to
            // 0.9.
            return Add<T>(item,
                "itemCollider2D", Add<BoxCollider2D>(item, "isTrigger", true, "size", new Vector2(0.8f, 0.8f)),
                "itemCollider2DSize", new Vector2(0.9f, 0.9f),
                "conveyorBeltItemType", type);
        }

        /// <summary>A toy with its HP and rewards, three skins, and the clips whose end recycles it.</summary>
        private static T Toy<T>(string name, ConveyorBeltItemType type, float hp, int score, int coins, params AnimationClip[] clips) where T : ToyController
        {
            // Every toy gets these three clips first, and any extra clips come after them.
            // ToyColored and ToyFall fire Destroy at their end, 0.3; ToyHit has no event.
            List<AnimationClip> all = new List<AnimationClip> { Clip("ToyHit", 0.1f), Clip("ToyColored", 0.3f, 0.3f, "Destroy"), Clip("ToyFall", 0.3f, 0.3f, "Destroy") };
            all.AddRange(clips);
            T toy = Item<T>(name, type, out Animator animator, all.ToArray());
            // The sprite goes on a child named "Body", and BeltItems looks up the lane changer's
            // toyGo by that exact name.
            GameObject body = Go("Body", toy.gameObject);
            SpriteRenderer spriteRenderer = SpriteOn(body);
            // ??= creates the material on the first call and stores it in the field, so later toys
            // reuse it.
            spriteRenderer.sharedMaterial = toyMaterial ??= ToyMaterial();
            System.Type owner = typeof(ToyController);
            // Three colour textures plus one white variation item holding three sprites give the
            // toy its three skins.
            return Set(toy,
                "rendererBounds", Add<RendererBounds>(toy.gameObject, "renderers", new Renderer[] { spriteRenderer }),
                "animator", animator,
                "hp", hp,
                "scoreReward", score,
                "coinsReward", coins,
                "coinRewardSprite", Blank(),
                "toyVariations", Nested(owner, "ToyVariation",
                    "toyColorVariations", new List<Texture2D> { new Texture2D(64, 64), new Texture2D(64, 64), new Texture2D(64, 64) },
                    "toyWhiteVariations", ListOf(owner, "ToyVariationItem", false,
                        Nested(owner, "ToyVariationItem", "spriteRenderer", spriteRenderer, "sprites", new List<Sprite>(Blanks(3))))));
        }

        private static Material ToyMaterial()
        {
            // The material has no shader; _ColorTex is set to null and _Edge to 0.
            Material material = new Material((Shader)null) { name = "ToyColoring" };
            material.SetTexture("_ColorTex", null);
            material.SetFloat("_Edge", 0);
            return material;
        }

        private static PowerUpItem PowerUp(string name, ConveyorBeltItemType type, PowerUpType powerUpType, float duration)
        {
            // Power-ups have their own clip set. ToyHit and ToyFall both fire Destroy at 0.3,
            // while Default and Spawn carry no events. The sprite goes on the item root rather
            // than on a Body child.
            PowerUpItem powerUp = Item<PowerUpItem>(name, type, out Animator animator,
                Clip("Default", 0.1f), Clip("Spawn", 0.2f), Clip("ToyHit", 0.3f, 0.3f, "Destroy"), Clip("ToyFall", 0.3f, 0.3f, "Destroy"));
            SpriteOn(powerUp.gameObject);
            return Set(powerUp, "powerUpType", powerUpType, "animator", animator, "duration", duration);
        }

        private static ConveyorBeltItem[] BeltItems(out ShootingToyController shootingToy)
        {
            // The Toy arguments after the type are hp, score reward and coin reward, so the hiding
            // toy has 1 hp and gives 3 points and 2 coins.
            HidingToyController hiding = Toy<HidingToyController>("HidingToy", ConveyorBeltItemType.HidingToy, 1, 3, 2, Clip("Open", 0.2f), Clip("Close", 0.2f));
            Set(hiding, "revealAnimationCooldown", 1.2f, "hiddenToyRendererBox", SpriteOn(Go("Box", hiding.gameObject)), "revealedToyRendererBox", SpriteOn(Go("Open", hiding.gameObject)));

            LaneChangerToyController laneChanger = Toy<LaneChangerToyController>("LaneChangerToy", ConveyorBeltItemType.LaneChangerToy, 1, 3, 2);
            // toyGo is the Body child that Toy created, and the shadow sits 0.3 below the item's
            // origin.
            Set(laneChanger,
                "toyGo", laneChanger.transform.Find("Body").gameObject,
                "shadowSpriteRenderer", SpriteOn(Go("Shadow", laneChanger.gameObject, 0, -0.3f)),
                "laneSwitchCooldown", 1.5f,
                "laneSwitchAnimationLength", 0.4f,
                "jumpHeight", 0.4f,
                "laneSwitchMovementXac", AnimationCurve.Linear(0, 0, 1, 1),
                "laneSwitchMovementYac", AnimationCurve.Linear(0, 0, 1, 1),
                "jumpScaleXac", AnimationCurve.Constant(0, 1, 1),
                "jumpScaleYac", AnimationCurve.Constant(0, 1, 1),
                "shadowOffsetYac", AnimationCurve.Constant(0, 1, 0),
                "shadowScaleAc", AnimationCurve.Constant(0, 1, 1));

            shootingToy = Toy<ShootingToyController>("ShootingToy", ConveyorBeltItemType.ShootingToy, 2, 4, 3, Clip("Shoot", 0.3f, 0.15f, "SpawnProjectileFromAnimation"));
            // The Shoot clip above calls SpawnProjectileFromAnimation halfway through, at 0.15 of
            // 0.3. The Mouth spawn point sits 0.4 below the toy.
            Set(shootingToy,
                "boneSpawnPosition", Go("Mouth", shootingToy.gameObject, 0, -0.4f).transform,
                "shootingCooldown", 2.5f,
                "StartShootingOffset", 0.5f,
                "projectileSpeed", 1.5f,
                "freezeTime", 1f);

            // The spawner projectile is a separate root object with a looping trail and a sprite
            // child, and the splitter toy references it as its prefab.
            GameObject spawner = Go("SplitterSpawner");
            SplitterToyController splitter = Toy<SplitterToyController>("SplitterBigToy", ConveyorBeltItemType.SplitterBigToy, 2, 3, 2);
            Set(splitter, "spawnerProjectilePrefab", Add<SpawnerProjectile>(spawner,
                "trailsPS", Particles(spawner, 0.5f, true),
                "projectileRenderer", SpriteOn(Go("Toy", spawner)),
                "animationCurve", AnimationCurve.Linear(0, 0, 1, 1),
                "speed", 2f,
                "height", 1f));

            // The dummy is built with Item only, so it has no clips, no body and no rewards. Its
            // animator is discarded, and its layer goes back from ToyLayer to 0.
            DummyToyController dummy = Item<DummyToyController>("Dummy", ConveyorBeltItemType.Dummy, out _);
            dummy.gameObject.layer = 0;
            // Ten prefabs, each with a different item type, returned in this order.
            return new ConveyorBeltItem[]
            {
                dummy,
                Toy<ToyController>("BasicToy", ConveyorBeltItemType.BasicToy, 1, 1, 1),
                Toy<ToyController>("HeavyToy", ConveyorBeltItemType.HeavyToy, 3, 5, 3),
                hiding,
                laneChanger,
                shootingToy,
                splitter,
                Toy<ToyController>("SplitterSmallToy", ConveyorBeltItemType.SplitterSmallToy, 1, 2, 1),
                PowerUp("RainbowBomb", ConveyorBeltItemType.RainbowBomb, PowerUpType.RainbowBomb, 0.5f),
                PowerUp("RainbowWeapon", ConveyorBeltItemType.RainbowWeapon, PowerUpType.RainbowWeapon, 4f),
            };
        }

        private static EnemyProjectileController EnemyShot(ShootingToyController shootingToy)
        {
            // The enemy shot sits on EnemyShotLayer with a 0.2 trigger circle and keeps a
            // reference to the shooting toy prefab built in BeltItems.
            GameObject shot = Go("DynoSpit", layer: EnemyShotLayer);
            SpriteOn(shot);
            Add<CircleCollider2D>(shot, "isTrigger", true, "radius", 0.2f);
            return Add<EnemyProjectileController>(shot, "shootingToyController", shootingToy);
        }
    }
}
