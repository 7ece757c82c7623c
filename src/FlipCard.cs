/*
 * Trades reload speed and movement for a higher jump, and turns each jump into a full heal that
 * also flips the player upside down. Picking the card attaches FlipBehavior, which checks the jump
 * input every frame; removing the card destroys it.
 */
using System;
using UnityEngine;
using UnboundLib;
using UnboundLib.Cards;

namespace Mod1
{
    public class FlipCard : CustomCard
    {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers, Block block)
        {
            // High reloading time penalty
            gun.reloadTime = 3.0f; 
            
            // Slightly reduced movement speed due to the constant rotation
            statModifiers.movementSpeed = 0.75f;
            
            // Huge boost to the standard jump height to fit the acrobatic gimmick
            statModifiers.jump = 2.5f;
        }

        public override void OnAddCard(Player player, Gun gun, GunAmmo gunAmmo, CharacterData data, HealthHandler health, Gravity gravity, Block block, CharacterStatModifiers characterStats)
        {
            // No existence check is made, so each add attaches another FlipBehavior, and every
            // attached copy reacts to the same jump.
            player.gameObject.AddComponent<FlipBehavior>();
        }

        public override void OnRemoveCard(Player player, Gun gun, GunAmmo gunAmmo, CharacterData data, HealthHandler health, Gravity gravity, Block block, CharacterStatModifiers characterStats)
        {
            FlipBehavior comp = player.gameObject.GetComponent<FlipBehavior>();
            if (comp != null) UnityEngine.Object.Destroy(comp);
        }

        protected override string GetTitle() => "Flip";
        protected override string GetDescription() => "Activates a wild backflip jump that heals you completely, but forces you to rotate and wastes your reloading time!";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Uncommon;
        protected override CardInfoStat[] GetStats() => null;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.DestructiveRed;
        protected override GameObject GetCardArt() => null;
    }

    public class FlipBehavior : MonoBehaviour
    {
        private Player player;

        /// <summary>
        /// Cached in Awake, which runs during AddComponent, so the reference is set before the
        /// first Update.
        /// </summary>
        void Awake()
        {
            player = GetComponent<Player>();
        }

        /// <summary>
        /// On each frame the jump flag is true, health is set to MaxHealth and the player turns a
        /// further 180 degrees around z, so two such frames bring the player upright again.
        /// </summary>
        void Update()
        {
            // Skips healing and flipping while the player is dead or lacks data.
            if (player == null || player.data == null || player.data.dead) return;

            // Check if the Jump button was pressed
            if (player.data.input.jumpWasPressed)
            {
                // Heal to full health
                player.data.health = player.data.MaxHealth;

                // Rotate the player 180 degrees
                player.transform.Rotate(0f, 0f, 180f);
            }
        }
    }
}
