/*
 * Base behaviour for toys on a conveyor belt: it holds hit points, applies hits, plays the hit,
 * colored and fall animator triggers, raises the destroyed and escaped events, and plays a coin
 * reward on a kill. Damage also drives a coloring shader. colorProgress, the share of hit points
 * lost, is turned each frame into a Y between the bottom and top of the renderer bounds and
 * written to every white variation material. For each renderer, a skin picks the sprite and color
 * texture whose index equals the level.
 */
using System;
using System.Collections.Generic;
using NordeTix.Logic;
using NordeTix.Utils;
using UnityEngine;

namespace NordeTix
{
    public class ToyController : ConveyorBeltItem
    {
        /// <summary>
        /// One renderer with its sprites, one sprite per skin level.
        /// </summary>
        [Serializable]
        private class ToyVariationItem
        {
            [SerializeField]
            public SpriteRenderer spriteRenderer;

            [SerializeField]
            public List<Sprite> sprites;
        }

        /// <summary>
        /// toyColorVariations uses the same level indexing as the sprite lists.
        /// </summary>
        [Serializable]
        private class ToyVariation
        {
            [SerializeField]
            public List<Texture2D> toyColorVariations;

            [SerializeField]
            public List<ToyVariationItem> toyWhiteVariations;
        }

        protected static int progressID = Shader.PropertyToID("_Progress");
        private static int edgeID = Shader.PropertyToID("_Edge");

        [Header("ToyController")]
        [SerializeField]
        private RendererBounds rendererBounds;
        
        [SerializeField]
        protected Animator animator;

        [SerializeField]
        protected float hp;

        [SerializeField]
        protected int scoreReward;

        [SerializeField]
        protected int coinsReward;

        [SerializeField]
        protected Sprite coinRewardSprite;

        [Header("Toy Variations")]
        [SerializeField]
        private ToyVariation toyVariations;

        protected float currentHp;

        private float colorProgress = 0.0f;
        
        /// <summary>
        /// Stays -1 until SetSkinVariation finds a sprite at the requested level.
        /// </summary>
        private int currentSkinLevelIndex = -1;

        public float Hp => hp;

        public float CurrentHp => currentHp;

        public int ScoreReward => scoreReward;

        public int CoinsReward => coinsReward;

        public int CurrentSkinLevelIndex => currentSkinLevelIndex;

        public override void SetSkinVariation(int level)
        {
            base.SetSkinVariation(level);
            
            for (int i = 0; i < toyVariations.toyWhiteVariations.Count; i++)
            {
                ToyVariationItem item = toyVariations.toyWhiteVariations[i];
                // Only the index equal to level matches, so an item with too few sprites keeps its
                // current sprite; a material with _ColorTex needs a color texture at that index.
                for (int j = 0; j < item.sprites.Count; j++)
                {
                    if (level == j)
                    {
                        item.spriteRenderer.sprite = item.sprites[j];
                        if (item.spriteRenderer.material.HasProperty("_ColorTex"))
                        {
                            item.spriteRenderer.material.SetTexture("_ColorTex", toyVariations.toyColorVariations[j]);
                        }
                        currentSkinLevelIndex = j;
                    }
                }
            }
        }

        public void RefreshRendererBounds()
        {
            rendererBounds.Refresh();
        }

        public override void OnSpawn()
        {
            base.OnSpawn();
            currentHp = hp;
            colorProgress = 0.0f;
            rendererBounds.Refresh();
        }

        public override void OnHit(float damage, DamageSourceType damageSourceType)
        {
            if (!isAlive)
            {
                return;
            }

            // Toys above Y 6.5 take no damage.
            if (transform.position.y > 6.5f)
            {
                return;
            }

            currentHp -= damage;

            if (currentHp <= 0)
            {
                animator.SetTrigger("ToyColored");
                TriggerGoldCoin();
                // The toy is marked dead before OnDestroyed runs, so overrides already see it as
                // dead.
                SetIsAlive(false);
                OnDestroyed(damageSourceType);
            }
            else
            {
                animator.SetTrigger("ToyHit");
            }
            // Hit points are rounded up first: hp 10 reduced to 6.5 gives 1 - 7/10 = 0.3, and a
            // current value of -1 gives 1.1, which the Lerp in SetShaderColoringEdge clamps to the
            // top.
            colorProgress = 1f - Mathf.Ceil(currentHp) / hp;
        }

        protected override void OnEscape()
        {
            animator.SetTrigger("ToyFall");
            if (JuicyManager<GameLogicEventManager>.Instance.OnToyEscaped != null)
            {
                JuicyManager<GameLogicEventManager>.Instance.OnToyEscaped(this);
                // The life-lost analytics call sits inside the listener check, so it is logged
                // only when OnToyEscaped has a listener.
                MonoSingleton<AnalyticsManager>.Instance.LogLifeLost(JuicyManager<GameStateManager>.Instance.GetCurrentLogicController<MainLogicController>().GetLevelController().LevelData.GetCurrentBucketId().ToString());
            }
        }

        protected override void OnDestroyed(DamageSourceType damageSourceType)
        {
            if (JuicyManager<GameLogicEventManager>.Instance.OnToyDestroyed != null)
            {
                JuicyManager<GameLogicEventManager>.Instance.OnToyDestroyed(this);
            }
        }

        protected void SetToyRenderersVisible(bool visible)
        {
            for (int i = 0; i < toyVariations.toyWhiteVariations.Count; i++)
            {
                toyVariations.toyWhiteVariations[i].spriteRenderer.enabled = visible;
            }
        }

        void Update()
        {
            SetShaderColoringEdge();
        }

        private void SetShaderColoringEdge()
        {
            // The span is the bounds' transform Y plus or minus the extents: a Y of 2, extents of
            // 0.5 and a progress of 0.3 put the edge at 1.8.
            float bot = rendererBounds.transform.position.y - rendererBounds.Bounds.extents.y;
            float top = rendererBounds.transform.position.y + rendererBounds.Bounds.extents.y;

            float val = Mathf.Lerp(bot, top, colorProgress);

            for (int i = 0; i < toyVariations.toyWhiteVariations.Count; i++)
            {
                toyVariations.toyWhiteVariations[i].spriteRenderer.material.SetFloat(edgeID, val);
            }
        }

        private void TriggerGoldCoin()
        {
            // The coin animation starts 0.4 units above the toy.
            MonoSingleton<CoinRewardPoolUiController>.Instance.PlayCoinRewardAnimation(transform.position + Vector3.up * 0.4f, coinRewardSprite);
        }
    }
}
