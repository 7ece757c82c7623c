// The host's part: loads Mod1Plugin as BepInEx does, then plays a round as ROUNDS does,
// from commands on standard input (see the README).
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using BepInEx;
using Mod1;
using UnboundLib.Cards;
using UnboundLib.Utils;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// A round's state sits in static lists, so creating a Round discards what the previous one
    /// left: objects, resources, held keys, built cards and players.
    /// </summary>
    public class Round
    {
        /// <summary>
        /// Each host frame lasts 0.02 s, so a one-second wait runs 50 frames.
        /// </summary>
        public const float FrameLength = 0.02f;

        public Round(bool withHoming = true)
        {
            // The engine's state is static: a round starts from a clean one
            Engine.Clear();
            CardManager.cards.Clear();
            PlayerManager.instance.players.Clear();

            // Without homing nothing is registered under that path, so Resources.Load on it gives
            // null.
            if (withHoming)
            {
                GameObject homing = new GameObject("Homing");
                homing.AddComponent<Gun>().objectsToSpawn = new[] { new ObjectsToSpawn() };
                Engine.Register("0 cards/Homing", homing);
            }

            // The name and version come from the plug-in class's BepInPlugin attribute, read by
            // reflection. Without that attribute, plugin is null and the next line throws.
            BepInPlugin plugin = typeof(Mod1Plugin).GetCustomAttribute<BepInPlugin>();
            Console.WriteLine($"Loading {plugin.Name} {plugin.Version}");
            // AddComponent calls the plug-in's Awake at once, and the next frame calls its Start,
            // so cards built in either method are listed before printing.
            new GameObject("BepInEx_Manager").AddComponent<Mod1Plugin>();
            Engine.RunFrame(FrameLength);
            foreach (CustomCard card in CardManager.cards)
            {
                Print(card);
            }

            // Player 1 is this machine's; the others are remote
            PlayerManager.instance.SpawnPlayer(new Vector2(0f, 0f)).data.view.IsMine = true;
            PlayerManager.instance.SpawnPlayer(new Vector2(10f, 0f));
            PlayerManager.instance.SpawnPlayer(new Vector2(20f, 0f));
        }

        public static void Main()
        {
            // Invariant culture makes every printed float use a dot as the decimal sign on any
            // machine.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            Round round = new Round();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                Console.WriteLine("> " + line);
                round.Run(line);
            }
        }

        public void Run(string line)
        {
            // Runs of spaces are skipped. An empty line gives no words, so no case matches and the
            // line is reported as unknown.
            string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            int n = 0;
            // The second word is a 1-based player number: with three players, "jump 2" picks
            // players[1]. A word that is not a number, or is 0 or 4, gives null, which every
            // player command rejects.
            Player player = words.Length > 1 && int.TryParse(words[1], out n) && n >= 1 && n <= PlayerManager.instance.players.Count ? PlayerManager.instance.players[n - 1] : null;
            float x = 0f, y = 0f;
            switch (words.FirstOrDefault())
            {
                case "pick":
                case "remove":
                    // This finds the first built card whose class name equals the third word; any
                    // other word count gives null.
                    CustomCard card = CardManager.cards.FirstOrDefault(c => words.Length == 3 && c.GetType().Name == words[2]);
                    if (player == null || card == null) break;
                    // As the game and ModdingUtils do: the card's hook with the player's parts
                    Action<Player, Gun, GunAmmo, CharacterData, HealthHandler, Gravity, Block, CharacterStatModifiers> hook = words[0] == "pick" ? card.OnAddCard : card.OnRemoveCard;
                    hook(player, player.GetComponent<Gun>(), player.GetComponent<GunAmmo>(), player.data, player.GetComponent<HealthHandler>(), player.GetComponent<Gravity>(), player.GetComponent<Block>(), player.data.stats);
                    return;
                // The jump flag is up for exactly one frame, so an Update that reads it sees one
                // press.
                case "jump" when player != null:
                    player.data.input.jumpWasPressed = true;
                    Engine.RunFrame(FrameLength);
                    player.data.input.jumpWasPressed = false;
                    return;
                case "block" when player != null:
                    // No frame runs here: BlockAction acts at once, and anything it starts over
                    // time moves on only during later waits.
                    player.GetComponent<Block>().TryBlock();
                    return;
                // The velocity stays until something changes it. Each frame moves the player by
                // velocity times 0.02, e.g. 3 × 0.02 = 0.06 units.
                case "move" when player != null && words.Length == 4 && Number(words[2], out x) && Number(words[3], out y):
                    player.GetComponent<Rigidbody2D>().velocity = new Vector2(x, y);
                    return;
                case "wait" when words.Length == 2 && Number(words[1], out x):
                    Wait(x);
                    return;
                case "hold" when words.Length == 2 && Key(words[1]) != null:
                case "release" when words.Length == 2 && Key(words[1]) != null:
                    Engine.SetKey(Key(words[1]).Value, words[0] == "hold");
                    return;
            }
            Console.WriteLine("unknown command, player, card or key: " + line);
        }

        private static bool Number(string word, out float value) => float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value);

        /// <summary>
        /// Only "~" names a key; any other word gives null, so hold and release reject it.
        /// </summary>
        private static KeyCode? Key(string word) => word == "~" ? KeyCode.BackQuote : null;

        private static void Wait(float seconds)
        {
            // The frame count is seconds / 0.02, rounded. "wait 1.1" runs 55 frames, while "wait
            // 0.01" gives 0.5, which rounds to even 0, so no frame runs.
            for (int frame = 0; frame < Math.Round(seconds / FrameLength); frame++)
            {
                Engine.RunFrame(FrameLength);
            }
            foreach (Player player in PlayerManager.instance.players)
            {
                CharacterData data = player.data;
                Console.WriteLine($"player {PlayerManager.instance.players.IndexOf(player) + 1}: position {player.transform.position}, rotation {player.transform.eulerAngles.z}, health {data.health}/{data.MaxHealth}, dead {data.dead}, movement speed {data.stats.movementSpeed}, velocity {player.GetComponent<Rigidbody2D>().velocity}");
            }
            foreach (SpriteRenderer sprite in UnityEngine.Object.FindObjectsOfType<SpriteRenderer>())
            {
                Console.WriteLine($"{sprite.gameObject.name}: position {sprite.transform.position}, scale {sprite.transform.localScale}");
            }
        }

        private static void Print(CustomCard card)
        {
            // BuildCard gives every card object a CardInfo, Gun, CharacterStatModifiers and Block,
            // so these lookups find one on any built card.
            CardInfo info = card.GetComponent<CardInfo>();
            Gun gun = card.GetComponent<Gun>();
            CharacterStatModifiers stats = card.GetComponent<CharacterStatModifiers>();
            Console.WriteLine($"{card.GetType().Name}: {info.cardName} ({info.rarity}, {info.colorTheme}), allowMultiple {info.allowMultiple}");
            Console.WriteLine("  " + info.cardDescription);
            // A card with null stats prints no stat lines instead of failing.
            foreach (CardInfoStat stat in info.cardStats ?? new CardInfoStat[0])
            {
                Console.WriteLine($"  {(stat.positive ? "+" : "-")} {stat.stat}: {stat.amount}");
            }
            Console.WriteLine($"  gun damage {gun.damage}, ammo {gun.ammo}, projectile speed {gun.projectileSpeed}, reload time {gun.reloadTime}, objectsToSpawn {gun.objectsToSpawn.Length}; health {stats.health}, movement speed {stats.movementSpeed}, jump {stats.jump}; block cooldown {card.GetComponent<Block>().cooldown}");
        }
    }
}
