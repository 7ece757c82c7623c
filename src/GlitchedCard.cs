/*
 * Spawns a black square that chases the card holder and kills them on contact. Picking the card
 * attaches GlitchedStalkerEffect, whose Start builds the square from a generated texture 8 units
 * up and right of the player. Update moves it toward the player, deals lethal damage within one
 * unit, and removes both the square and the effect after contact or after 15 seconds. Removing the
 * card destroys the effect, and its OnDestroy takes the square with it.
 */
using System;
using UnityEngine;
using UnboundLib;
using UnboundLib.Cards;

namespace Mod1
{
    public class GlitchedCard : CustomCard
    {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers, Block block)
        {
            // Keeps the card from being held more than once.
            cardInfo.allowMultiple = false;
        }

        public override void OnAddCard(Player player, Gun gun, GunAmmo gunAmmo, CharacterData data, HealthHandler health, Gravity gravity, Block block, CharacterStatModifiers statModifiers)
        {
            player.gameObject.AddComponent<GlitchedStalkerEffect>();
        }

        public override void OnRemoveCard(Player player, Gun gun, GunAmmo gunAmmo, CharacterData data, HealthHandler health, Gravity gravity, Block block, CharacterStatModifiers statModifiers)
        {
            GlitchedStalkerEffect fx = player.gameObject.GetComponent<GlitchedStalkerEffect>();
            if (fx != null)
            {
                UnityEngine.Object.Destroy(fx);
            }
        }

        protected override CardInfoStat[] GetStats() => null;
        protected override string GetTitle() => "G̶L̶I̶T̶C̶H̶E̶D̶";
        protected override string GetDescription() => "IT'S WATCHING. DO NOT LET IT TOUCH YOU.";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Rare;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.EvilPurple;
        protected override GameObject GetCardArt() => null;
    }

    public class GlitchedStalkerEffect : MonoBehaviour
    {
        private Player player;
        private GameObject stalkerBlock;
        /// <summary>
        /// Units per second; from the starting offset of about 11.3 units the square closes to one
        /// unit in roughly 2.3 seconds if the player stands still.
        /// </summary>
        private float stalkerSpeed = 4.5f;
        private float roundTimer = 0f;
        /// <summary>
        /// Seconds of chasing before the stalker is removed without touching the player.
        /// </summary>
        private float cardDuration = 15f; 

        void Start()
        {
            player = GetComponent<Player>();

            stalkerBlock = new GameObject("GlitchedStalkerBlock");
            SpriteRenderer sr = stalkerBlock.AddComponent<SpriteRenderer>();
            
            // A 16 by 16 texture painted solid black; Apply uploads the SetPixel changes, without
            // which the sprite would not show them.
            Texture2D texture = new Texture2D(16, 16);
            for (int x = 0; x < 16; x++)
            {
                for (int y = 0; y < 16; y++)
                {
                    texture.SetPixel(x, y, Color.black);
                }
            }
            texture.Apply();
            
            // A pivot of (0.5, 0.5) centers the sprite, so the distance check measures from the
            // square's middle.
            sr.sprite = Sprite.Create(texture, new Rect(0, 0, 16, 16), new Vector2(0.5f, 0.5f));
            stalkerBlock.transform.position = transform.position + new Vector3(8f, 8f, 0f); 
            stalkerBlock.transform.localScale = new Vector3(2f, 2f, 1f);
        }

        void Update()
        {
            if (player == null || stalkerBlock == null) return;

            // MoveTowards never overshoots, so the square stops on the player rather than passing
            // through.
            stalkerBlock.transform.position = Vector3.MoveTowards(
                stalkerBlock.transform.position, 
                transform.position, 
                stalkerSpeed * Time.deltaTime
            );

            float dist = Vector3.Distance(stalkerBlock.transform.position, transform.position);
            if (dist < 1.0f) 
            {
                HealthHandler playerHealth = player.GetComponent<HealthHandler>();
                if (playerHealth != null)
                {
                    // Passes a 9999-strength upward damage vector at the player's position as raw
                    // damage, far above ordinary health values.
                    playerHealth.TakeDamage(
                        Vector2.up * 9999f, 
                        transform.position, 
                        Color.black, 
                        null, 
                        null, 
                        true, 
                        true, 
                        HealthHandler.DamageSource.Raw
                    );
                }
                
                // Removing the effect after contact means each component strikes at most once.
                SelfDestruct();
            }

            roundTimer += Time.deltaTime;
            if (roundTimer >= cardDuration)
            {
                SelfDestruct();
            }
        }

        /// <summary>
        /// Destroys the square explicitly; OnDestroy repeats the check so the square also goes away
        /// when the card is removed instead.
        /// </summary>
        private void SelfDestruct()
        {
            if (stalkerBlock != null)
            {
                UnityEngine.Object.Destroy(stalkerBlock);
            }
            UnityEngine.Object.Destroy(this);
        }

        void OnDestroy()
        {
            if (stalkerBlock != null) UnityEngine.Object.Destroy(stalkerBlock);
        }
    }
}
