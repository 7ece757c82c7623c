/*
 * Tests the mod's cards through the example's Round. xUnit builds a new CardTests for each test,
 * so the field's Round clears the static engine, loads the plug-in and spawns three players at x =
 * 0, 10 and 20 before every test. Each test drives the round with the same text commands as
 * standard input and checks card values, player state and live components between commands. P and
 * Card read the static player and card lists, so they see what the last Round built.
 */
using System.Linq;
using Example;
using Mod1;
using UnboundLib.Utils;
using UnityEngine;
using Xunit;

// The engine's state is static: one test at a time, each from a clean round
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class CardTests
    {
        private Round round = new Round();

        private static Player P(int n) => PlayerManager.instance.players[n - 1];

        /// <summary>
        /// Single throws unless exactly one built card has that class name; the component of type T
        /// is then read from that card's object.
        /// </summary>
        private static T Card<T>(string className) => CardManager.cards.Single(c => c.GetType().Name == className).GetComponent<T>();

        [Fact]
        public void LoadBuildsTheSixCards()
        {
            // The names must come in this order, which is the order in which the plug-in builds
            // the cards.
            Assert.Equal(new[] { "OmegaSuperAccident", "Danceparty", "Flip", "Admin Card", "Watching", "G̶L̶I̶T̶C̶H̶E̶D̶" }, CardManager.cards.Select(c => c.GetComponent<CardInfo>().cardName));
            Assert.Equal("Tilde Flight", Card<CardInfo>("AdminCard").cardStats[0].stat);
        }

        [Fact]
        public void OmegaSuperAccidentSetsItsValuesAndNothingElse()
        {
            Gun gun = Card<Gun>("OmegaSuperAccidentCard");
            CharacterStatModifiers stats = Card<CharacterStatModifiers>("OmegaSuperAccidentCard");
            Assert.Equal(new[] { 4f, 10f, 0.4f, 2.5f }, new[] { gun.damage, gun.ammo, gun.projectileSpeed, gun.reloadTime });
            Assert.Equal(new[] { 3f, 0.6f, 0.7f, 0.3f }, new[] { stats.health, stats.movementSpeed, stats.jump, Card<Block>("OmegaSuperAccidentCard").cooldown });
            // Components are counted before the card is used and again after it is removed. Equal
            // counts mean that anything the pick, the block and the one-second wait added is gone
            // again.
            int parts = UnityEngine.Object.FindObjectsOfType<Component>().Length;
            round.Run("pick 1 OmegaSuperAccidentCard");
            round.Run("block 1");
            round.Run("wait 1");
            round.Run("remove 1 OmegaSuperAccidentCard");
            Assert.Equal(parts, UnityEngine.Object.FindObjectsOfType<Component>().Length);
            Assert.Equal(new[] { 100f, 1f }, new[] { P(1).data.health, P(1).data.stats.movementSpeed });
        }

        [Fact]
        public void DancepartyBlockHalvesHealthAndFreezesNearbyForOneSecond()
        {
            round.Run("pick 1 DancepartyCard");
            round.Run("block 1");
            Assert.Equal(50f, P(1).data.health);
            // Player 2, 10 units away, is frozen at speed 0. Player 3, 20 units away, is not, as
            // the next test checks.
            Assert.Equal(0f, P(2).data.stats.movementSpeed);
            round.Run("wait 1.1");
            Assert.Equal(1f, P(2).data.stats.movementSpeed);
            round.Run("remove 1 DancepartyCard");
            round.Run("block 1");
            Assert.Equal(50f, P(1).data.health);
            Assert.Equal(1f, P(2).data.stats.movementSpeed);
        }

        [Fact]
        public void DancepartySparesFarPlayersAndKeepsARunningFreeze()
        {
            round.Run("pick 1 DancepartyCard");
            round.Run("block 1");
            round.Run("wait 0.5");
            // A second block 0.5 s into the freeze does not extend it. At 1.1 s after the first
            // block player 2 moves again, and it still does 0.6 s later.
            round.Run("block 1");
            Assert.Equal(1f, P(3).data.stats.movementSpeed);
            round.Run("wait 0.6");
            Assert.Equal(1f, P(2).data.stats.movementSpeed);
            round.Run("wait 0.6");
            Assert.Equal(1f, P(2).data.stats.movementSpeed);
        }

        [Fact]
        public void FlipJumpHealsAndTurnsTheHolder()
        {
            round.Run("pick 1 FlipCard");
            P(1).data.health = 30f;
            round.Run("jump 1");
            Assert.Equal(100f, P(1).data.health);
            // One jump brings health back to 100 and turns the holder 180 degrees about z.
            Assert.Equal(180f, P(1).transform.eulerAngles.z);
            round.Run("remove 1 FlipCard");
            P(1).data.health = 30f;
            round.Run("jump 1");
            Assert.Equal(30f, P(1).data.health);
            Assert.Equal(180f, P(1).transform.eulerAngles.z);
        }

        [Fact]
        public void FlipDoesNothingForADeadHolder()
        {
            round.Run("pick 1 FlipCard");
            P(1).data.health = 0f;
            P(1).data.dead = true;
            round.Run("jump 1");
            Assert.Equal(0f, P(1).data.health);
            Assert.Equal(0f, P(1).transform.eulerAngles.z);
        }

        [Fact]
        public void WatchingAddsHomingAndStopsTheHolderEveryFourSeconds()
        {
            Assert.Single(Card<Gun>("Watching").objectsToSpawn);
            Assert.Equal(new[] { 1.5f, 0.5f }, new[] { Card<Gun>("Watching").projectileSpeed, Card<CharacterStatModifiers>("Watching").movementSpeed });
            round.Run("pick 1 Watching");
            round.Run("move 1 3 0");
            // Times are counted from the pick. At 3.9 s the velocity is still 3 and by 4.1 s it is
            // 0. A move at 4.1 s is undone again by 4.2 s, and a move at 4.4 s holds through 7.9
            // s.
            round.Run("wait 3.9");
            Assert.Equal(3f, P(1).GetComponent<Rigidbody2D>().velocity.x);
            round.Run("wait 0.2");
            Assert.Equal(0f, P(1).GetComponent<Rigidbody2D>().velocity.x);
            round.Run("move 1 3 0");
            round.Run("wait 0.1");
            Assert.Equal(0f, P(1).GetComponent<Rigidbody2D>().velocity.x);
            round.Run("wait 0.2");
            round.Run("move 1 3 0");
            round.Run("wait 3.5");
            Assert.Equal(3f, P(1).GetComponent<Rigidbody2D>().velocity.x);
            round.Run("remove 1 Watching");
            round.Run("move 1 3 0");
            round.Run("wait 5");
            Assert.Equal(3f, P(1).GetComponent<Rigidbody2D>().velocity.x);
        }

        [Fact]
        public void WatchingAddsNothingWithoutTheHomingResource()
        {
            // A Round without the homing resource replaces the one made for this test, so Watching
            // is rebuilt with no spawn entry.
            round = new Round(false);
            Assert.Empty(Card<Gun>("Watching").objectsToSpawn);
        }

        [Fact]
        public void GlitchedBlockChasesAndKillsTheHolder()
        {
            round.Run("pick 3 GlitchedCard");
            round.Run("wait 0.02");
            SpriteRenderer block = UnityEngine.Object.FindObjectsOfType<SpriteRenderer>().Single();
            Assert.Equal(16, block.sprite.texture.width);
            Assert.Equal(Color.black, block.sprite.texture.GetPixel(15, 15));
            Assert.Equal(2f, block.transform.localScale.x);
            // The block starts 8 units from player 3 on both axes, which gives √(8² + 8²) = √128 ≈
            // 11.31. One frame at 4.5 units per second brings it 0.09 closer; the check is to
            // three decimals.
            Assert.Equal((float)System.Math.Sqrt(128) - 4.5f * Round.FrameLength, Vector3.Distance(block.transform.position, P(3).transform.position), 3);
            // The block stays on the diagonal through player 3 at (20, 0), where y = x − 20.
            Assert.Equal(block.transform.position.x - 20f, block.transform.position.y, 3);
            round.Run("wait 3");
            // At 4.5 units per second the 11.31 units take about 2.5 s, so within 3 s the holder
            // is dead and the block is gone.
            Assert.True(P(3).data.dead);
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<SpriteRenderer>());
            round.Run("pick 2 GlitchedCard");
            round.Run("wait 0.02");
            round.Run("remove 2 GlitchedCard");
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<SpriteRenderer>());
        }

        [Fact]
        public void GlitchedBlockIsGoneAfterFifteenSecondsOutOfReach()
        {
            round.Run("pick 3 GlitchedCard");
            // Player 3 moves away at 5 units per second, faster than the block's 4.5, so it is
            // never reached. Only the 15-second limit ends the block: it is present at 14.9 s and
            // gone at 15.1 s.
            round.Run("move 3 -5 0");
            round.Run("wait 14.9");
            Assert.Single(UnityEngine.Object.FindObjectsOfType<SpriteRenderer>());
            round.Run("wait 0.2");
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<SpriteRenderer>());
            Assert.False(P(3).data.dead);
        }

        [Fact]
        public void AdminHoldingTildeRaisesTheHolderSlowly()
        {
            round.Run("pick 1 AdminCard");
            round.Run("pick 2 AdminCard");
            round.Run("hold ~");
            round.Run("wait 1");
            float height = P(1).transform.position.y;
            // Player 2 holds the card too, but only player 1 is marked as this machine's in Round.
            // In one second player 1 rises to between 0.5 and 5 units, while player 2 stays at 0.
            Assert.InRange(height, 0.5f, 5f);
            Assert.Equal(0f, P(2).transform.position.y);
            round.Run("release ~");
            round.Run("wait 1");
            Assert.Equal(height, P(1).transform.position.y);
            round.Run("remove 1 AdminCard");
            round.Run("hold ~");
            round.Run("wait 1");
            Assert.Equal(height, P(1).transform.position.y);
        }

        [Fact]
        public void AdminPickedTwiceFliesWithOneComponent()
        {
            round.Run("pick 1 AdminCard");
            round.Run("pick 1 AdminCard");
            Assert.Single(UnityEngine.Object.FindObjectsOfType<AdminFlyComponent>());
        }
    }
}
