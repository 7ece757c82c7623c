/*
 * Turns every block by the card holder into a costly area stun. Picking the card attaches
 * DancepartyBehavior, which subscribes to the player's Block.BlockAction event. On each block it
 * halves the holder's current health and attaches a DancingStunEffect to every living player
 * within 15 units. That effect zeroes the target's movement speed, counts down one second, and
 * restores the saved speed when destroyed; removing the card destroys the behavior, which
 * unsubscribes.
 */
using System;
using UnityEngine;
using UnboundLib;
using UnboundLib.Cards;

namespace Mod1
{
    public class DancepartyCard : CustomCard
    {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers, Block block)
        {
        }

        public override void OnAddCard(Player player, Gun gun, GunAmmo gunAmmo, CharacterData data, HealthHandler health, Gravity gravity, Block block, CharacterStatModifiers characterStats)
        {
            // Attach our custom behavior component directly to the player to listen for blocks
            player.gameObject.AddComponent<DancepartyBehavior>();
        }

        public override void OnRemoveCard(Player player, Gun gun, GunAmmo gunAmmo, CharacterData data, HealthHandler health, Gravity gravity, Block block, CharacterStatModifiers characterStats)
        {
            DancepartyBehavior comp = player.gameObject.GetComponent<DancepartyBehavior>();
            // Destroying the behavior runs its OnDestroy, which detaches the block handler.
            if (comp != null) UnityEngine.Object.Destroy(comp);
        }

        protected override string GetTitle() => "Danceparty";
        protected override string GetDescription() => "Blocking forces nearby players to dance for 1 second, but costs 50% of your current health!";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Rare;
        protected override CardInfoStat[] GetStats() => null;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.MagicPink;
        protected override GameObject GetCardArt() => null;
    }

    public class DancepartyBehavior : MonoBehaviour
    {
        private Player player;
        private Block blockComponent;

        /// <summary>
        /// Awake runs inside AddComponent, so the handler is hooked up before OnAddCard returns;
        /// with no Block on the object nothing is subscribed.
        /// </summary>
        void Awake()
        {
            player = GetComponent<Player>();
            blockComponent = GetComponent<Block>();

            if (blockComponent != null)
            {
                blockComponent.BlockAction += OnPlayerBlock;
            }
        }

        private void OnPlayerBlock(BlockTrigger.BlockTriggerType triggerType)
        {
            // Halving repeatedly never reaches zero on its own: 100 becomes 50, then 25, then
            // 12.5. The stun below still runs when this check fails.
            if (player != null && player.data != null && !player.data.dead)
            {
                // Pay the Cost: Halve current health
                player.data.health *= 0.5f;
            }

            // Trigger the Stun on nearby enemies (15 unit radius)
            float radius = 15f;

            foreach (Player target in PlayerManager.instance.players)
            {
                if (target == player || target.data.dead) continue;

                float dist = Vector2.Distance(player.transform.position, target.transform.position);
                // Distance is measured in 2D between transform positions, so a target exactly 15
                // units away is still stunned.
                if (dist <= radius)
                {
                    // A target that is already frozen keeps its running freeze
                    if (target.gameObject.GetComponent<DancingStunEffect>() != null) continue;

                    // Apply the freeze to the target
                    target.gameObject.AddComponent<DancingStunEffect>().Initialize(1.0f);
                }
            }
        }

        /// <summary>
        /// The Block outlives this component, so without unsubscribing it would keep calling
        /// OnPlayerBlock on a destroyed object.
        /// </summary>
        void OnDestroy()
        {
            if (blockComponent != null) blockComponent.BlockAction -= OnPlayerBlock;
        }
    }

    /// <summary>
    /// Freezes the target's movement for a short time, then restores it.
    /// </summary>
    public class DancingStunEffect : MonoBehaviour
    {
        private Player targetPlayer;
        private float duration;
        private float timer = 0f;
        private float originalSpeed = 0f;

        /// <summary>
        /// Must be called right after AddComponent; it saves the current speed before zeroing it,
        /// which is why a second effect on an already frozen target would save 0 and leave it
        /// frozen.
        /// </summary>
        public void Initialize(float freezeTime)
        {
            this.duration = freezeTime;
            targetPlayer = GetComponent<Player>();

            if (targetPlayer != null && targetPlayer.data != null && targetPlayer.data.stats != null)
            {
                originalSpeed = targetPlayer.data.stats.movementSpeed;
                targetPlayer.data.stats.movementSpeed = 0f; // Freeze movement
            }
        }

        void Update()
        {
            timer += Time.deltaTime;

            // With freezeTime 1.0 this fires once the summed frame times reach one second, about
            // 60 frames at 60 fps.
            if (timer >= duration)
            {
                UnityEngine.Object.Destroy(this);
            }
        }

        void OnDestroy()
        {
            // Restoring here rather than in Update means the speed also comes back if the effect
            // is destroyed early.
            if (targetPlayer != null && targetPlayer.data != null && targetPlayer.data.stats != null)
            {
                targetPlayer.data.stats.movementSpeed = originalSpeed;
            }
        }
    }
}
