/*
 * Speeds up bullets, halves movement and borrows the game's homing projectile effect, while making
 * the holder freeze in place briefly every few seconds. SetupCard copies the first spawned object
 * from the built-in Homing card into this card's gun. OnAddCard attaches BlinkEffect, whose Update
 * starts a coroutine every four seconds that zeroes the player's Rigidbody2D velocity for 0.3
 * seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnboundLib;
using UnboundLib.Cards;

namespace Mod1
{
    public class Watching : CustomCard
    {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers, Block block)
        {
            // Since copies are allowed and OnAddCard attaches a BlinkEffect each time, two copies
            // run two independent blink timers, and each removal destroys one of them.
            cardInfo.allowMultiple = true; 
            gun.projectileSpeed = 1.5f;    
            statModifiers.movementSpeed = 0.5f; 

            // If the prefab cannot be found or has nothing to spawn, the card keeps only its speed
            // changes.
            GameObject homingCardPrefab = Resources.Load<GameObject>("0 cards/Homing");
            if (homingCardPrefab != null)
            {
                Gun homingGun = homingCardPrefab.GetComponent<Gun>();
                if (homingGun != null && homingGun.objectsToSpawn.Length > 0)
                {
                    // Arrays have fixed length, so the list round trip is what lets the homing
                    // entry be appended after any existing ones.
                    List<ObjectsToSpawn> spawnsList = gun.objectsToSpawn.ToList();
                    spawnsList.Add(homingGun.objectsToSpawn[0]);
                    gun.objectsToSpawn = spawnsList.ToArray();
                }
            }
        }

        public override void OnAddCard(Player player, Gun gun, GunAmmo gunAmmo, CharacterData data, HealthHandler health, Gravity gravity, Block block, CharacterStatModifiers statModifiers)
        {
            player.gameObject.AddComponent<BlinkEffect>();
        }

        public override void OnRemoveCard(Player player, Gun gun, GunAmmo gunAmmo, CharacterData data, HealthHandler health, Gravity gravity, Block block, CharacterStatModifiers statModifiers)
        {
            BlinkEffect fx = player.gameObject.GetComponent<BlinkEffect>();
            if (fx != null)
            {
                UnityEngine.Object.Destroy(fx);
            }
        }

        protected override CardInfoStat[] GetStats() => null;
        protected override string GetTitle() => "Watching";
        protected override string GetDescription() => "Your bullets see all and fly fast, but your hyper-focus forces you to blink... constantly.";
        protected override CardInfo.Rarity GetRarity() => CardInfo.Rarity.Rare;
        protected override CardThemeColor.CardThemeColorType GetTheme() => CardThemeColor.CardThemeColorType.EvilPurple;
        protected override GameObject GetCardArt() => null;
    }

    public class BlinkEffect : MonoBehaviour
    {
        private float blinkTimer = 0f;
        private float timeBetweenBlinks = 4f; 
        private Player player;

        void Start()
        {
            player = GetComponent<Player>();
        }

        void Update()
        {
            if (player == null) return;

            blinkTimer += Time.deltaTime;

            if (blinkTimer >= timeBetweenBlinks)
            {
                // Resetting before starting the coroutine makes blinks fire every four seconds;
                // the timer keeps running during a blink, so the 0.3 seconds count toward the next
                // wait.
                blinkTimer = 0f;
                StartCoroutine(TriggerBlink());
            }
        }

        private IEnumerator TriggerBlink()
        {
            if (player != null)
            {
                Rigidbody2D rb = player.GetComponent<Rigidbody2D>();
                if (rb != null)
                {
                    // Hold the player still for the whole blink
                    for (float blink = 0f; blink < 0.3f; blink += Time.deltaTime)
                    {
                        // Setting velocity every frame rather than once holds the player still
                        // even if input or gravity push during the 0.3 seconds, about 18 frames at
                        // 60 fps.
                        rb.velocity = Vector2.zero;
                        yield return null;
                    }
                }
            }
        }
    }
}
