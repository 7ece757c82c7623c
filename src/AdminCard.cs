/*
 * Gives the card holder a slow upward drift while a key is held, at the cost of half their health.
 * Picking the card attaches an AdminFlyComponent to the player object, and removing the card
 * destroys that component, so flight lasts only as long as the card is held.
 */
using System;
using UnityEngine;
using UnboundLib;
using UnboundLib.Cards;

namespace Mod1
{
    public class AdminCard : CustomCard
    {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers, Block block)
        {
            // Read as a multiplier, which is why the stat list below shows it as -50%.
            statModifiers.health = 0.5f; 
            cardInfo.allowMultiple = false;
        }

        public override void OnAddCard(Player player, Gun gun, GunAmmo gunAmmo, CharacterData data, HealthHandler healthHandler, Gravity gravity, Block block, CharacterStatModifiers characterStats)
        {
            // The check keeps one component per player, so a second add cannot double the climb
            // rate.
            if (player.gameObject.GetComponent<AdminFlyComponent>() == null)
            {
                player.gameObject.AddComponent<AdminFlyComponent>();
            }
        }

        public override void OnRemoveCard(Player player, Gun gun, GunAmmo gunAmmo, CharacterData data, HealthHandler healthHandler, Gravity gravity, Block block, CharacterStatModifiers characterStats)
        {
            AdminFlyComponent comp = player.gameObject.GetComponent<AdminFlyComponent>();
            if (comp != null)
            {
                UnityEngine.Object.Destroy(comp);
            }
        }

        protected override string GetTitle() => "Admin Card";
        protected override string GetDescription() => "Hold ~ to fly slowly, but sacrifice half your durability.";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Rare;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.TechWhite; 
        protected override GameObject GetCardArt() => null;
        protected override CardInfoStat[] GetStats() => new CardInfoStat[] 
        {
            new CardInfoStat { positive = true, stat = "Tilde Flight", amount = "Enabled" },
            new CardInfoStat { positive = false, stat = "Max Health", amount = "-50%" }
        };
    }

    public class AdminFlyComponent : MonoBehaviour
    {
        /// <summary>
        /// World units per second; at 60 frames per second each frame lifts the player about 0.033
        /// units.
        /// </summary>
        private float flySpeed = 2f;
        private Player player;

        void Start()
        {
            // Cached once; Update assumes the component sits on the same object as a Player.
            player = GetComponent<Player>();
        }

        void Update()
        {
            // Rise slowly while the ~ key is held, only for the player this machine controls
            if (player.data.view.IsMine && Input.GetKey(KeyCode.BackQuote))
            {
                // Scaling by Time.deltaTime keeps the climb at flySpeed units per second whatever
                // the frame rate.
                transform.position += new Vector3(0f, flySpeed * Time.deltaTime, 0f);
            }
        }
    }
}
