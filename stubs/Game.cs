// Stand-in for ROUNDS's own types (the game's assembly): the player and its parts, cards and damage.
// A player is spawned by PlayerManager.SpawnPlayer, as the game does at a round's start.
using System;
using System.Collections.Generic;
using Photon.Pun;
using UnityEngine;

public class Player : MonoBehaviour
{
    public CharacterData data;
}

public class GeneralInput
{
    public bool jumpWasPressed;
}

public class CharacterData : MonoBehaviour
{
    public float health = 100f;
    public float MaxHealth = 100f;
    public bool dead;
    public CharacterStatModifiers stats;
    public GeneralInput input = new GeneralInput();
    public PhotonView view;
}

public class CharacterStatModifiers : MonoBehaviour
{
    public float health = 1f;
    public float movementSpeed = 1f;
    public float jump = 1f;
}

public class ObjectsToSpawn
{
}

public class Gun : MonoBehaviour
{
    public float damage = 1f;
    public int ammo;
    public float projectileSpeed = 1f;
    public float reloadTime = 1f;
    public ObjectsToSpawn[] objectsToSpawn = new ObjectsToSpawn[0];
}

public class GunAmmo : MonoBehaviour
{
}

public class Gravity : MonoBehaviour
{
}

public class ApplyCardStats : MonoBehaviour
{
}

public class BlockTrigger
{
    public enum BlockTriggerType
    {
    }
}

public class Block : MonoBehaviour
{
    public float cooldown;
    public Action<BlockTrigger.BlockTriggerType> BlockAction;

    /// <summary>
    /// This stub's TryBlock invokes BlockAction at once on every call, with the enum's default
    /// value. In the game, a block is refused while the block's cooldown runs.
    /// </summary>
    public void TryBlock() => BlockAction?.Invoke(default(BlockTrigger.BlockTriggerType));
}

public class HealthHandler : MonoBehaviour
{
    public enum DamageSource
    {
        Raw
    }

    public void TakeDamage(Vector2 damage, Vector2 position, Color dmgColor, GameObject damagingWeapon, Player damagingPlayer, bool lethal, bool ignoreBlock, DamageSource source)
    {
        CharacterData data = GetComponent<CharacterData>();
        data.health = Math.Max(0f, data.health - damage.magnitude);
        data.dead = data.health <= 0f;
    }
}

public class CardInfoStat
{
    public bool positive;
    public string stat;
    public string amount;
}

public class CardThemeColor
{
    public enum CardThemeColorType
    {
        DestructiveRed,
        EvilPurple,
        MagicPink,
        TechWhite
    }
}

public class CardInfo : MonoBehaviour
{
    public enum Rarity
    {
        Uncommon,
        Rare
    }

    public string cardName;
    public string cardDescription;
    public Rarity rarity;
    public CardThemeColor.CardThemeColorType colorTheme;
    public CardInfoStat[] cardStats;
    public GameObject cardArt;
    public bool allowMultiple = true;
}

public class PlayerManager
{
    public static readonly PlayerManager instance = new PlayerManager();
    public readonly List<Player> players = new List<Player>();

    public Player SpawnPlayer(Vector2 position)
    {
        GameObject playerObject = new GameObject("Player");
        playerObject.transform.position = position;
        Player player = playerObject.AddComponent<Player>();
        player.data = playerObject.AddComponent<CharacterData>();
        player.data.stats = playerObject.AddComponent<CharacterStatModifiers>();
        player.data.view = playerObject.AddComponent<PhotonView>();
        playerObject.AddComponent<Gun>();
        playerObject.AddComponent<GunAmmo>();
        playerObject.AddComponent<HealthHandler>();
        playerObject.AddComponent<Gravity>();
        playerObject.AddComponent<Block>();
        playerObject.AddComponent<Rigidbody2D>();
        players.Add(player);
        return player;
    }
}
