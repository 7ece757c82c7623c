/*
 * Defines a card made only of stat changes with no runtime behavior: more damage, health and ammo
 * and a shorter block cooldown, paid for with slow bullets, slower reloads, slower movement and a
 * lower jump.
 */
using UnityEngine;
using UnboundLib;
using UnboundLib.Cards;

namespace Mod1
{
    public class OmegaSuperAccidentCard : CustomCard
    {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers, Block block)
        {
            // High durability and slightly high power
            gun.damage = 4f;            
            gun.ammo = 10;              
            // Read as a multiplier the way AdminCard's 0.5 is, this triples max health.
            statModifiers.health = 3f;  

            // Block cooldown
            block.cooldown = 0.3f;      

            // Making you slow and making the bullets slow
            gun.projectileSpeed = 0.4f; //<-- Projectile Speed
            // Read as multipliers like the health value, 2.5 makes reloads take two and a half
            // times as long and 0.6 leaves 60% of movement speed.
            gun.reloadTime = 2.5f; 
            statModifiers.movementSpeed = 0.6f; 

            // Lower jump height
            statModifiers.jump = 0.7f;  
        }

        /// <summary>
        /// Empty because every effect comes from the stat values set above.
        /// </summary>
        public override void OnAddCard(Player player, Gun gun, GunAmmo gunAmmo, CharacterData data, HealthHandler health, Gravity gravity, Block block, CharacterStatModifiers characterStats) { }
        public override void OnRemoveCard(Player player, Gun gun, GunAmmo gunAmmo, CharacterData data, HealthHandler health, Gravity gravity, Block block, CharacterStatModifiers characterStats) { }

        protected override string GetTitle() => "OmegaSuperAccident";
        protected override string GetDescription() => "A chaotic mistake of pure power. You are a slow, heavy god.";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Rare; 
        protected override CardInfoStat[] GetStats() => new CardInfoStat[] { };
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.EvilPurple;
        protected override GameObject GetCardArt() => null;
    }
}
