// Stand-in for the UnboundLib card library: CustomCard and its BuildCard, and the list of built cards.
using System.Collections.Generic;
using UnboundLib.Utils;
using UnityEngine;

namespace UnboundLib.Cards
{
    public abstract class CustomCard : MonoBehaviour
    {
        public virtual void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers, Block block) { }
        public virtual void OnAddCard(Player player, Gun gun, GunAmmo gunAmmo, CharacterData data, HealthHandler health, Gravity gravity, Block block, CharacterStatModifiers characterStats) { }
        public virtual void OnRemoveCard(Player player, Gun gun, GunAmmo gunAmmo, CharacterData data, HealthHandler health, Gravity gravity, Block block, CharacterStatModifiers characterStats) { }

        protected abstract string GetTitle();
        protected abstract string GetDescription();
        protected abstract CardInfo.Rarity GetRarity();
        protected abstract CardInfoStat[] GetStats();
        protected abstract CardThemeColor.CardThemeColorType GetTheme();
        protected abstract GameObject GetCardArt();

        public static void BuildCard<T>() where T : CustomCard, new()
        {
            GameObject cardObject = new GameObject(typeof(T).Name);
            CardInfo cardInfo = cardObject.AddComponent<CardInfo>();
            Gun gun = cardObject.AddComponent<Gun>();
            ApplyCardStats cardStats = cardObject.AddComponent<ApplyCardStats>();
            CharacterStatModifiers statModifiers = cardObject.AddComponent<CharacterStatModifiers>();
            Block block = cardObject.AddComponent<Block>();
            T card = cardObject.AddComponent<T>();
            card.SetupCard(cardInfo, gun, cardStats, statModifiers, block);
            cardInfo.cardName = card.GetTitle();
            cardInfo.cardDescription = card.GetDescription();
            cardInfo.rarity = card.GetRarity();
            cardInfo.colorTheme = card.GetTheme();
            cardInfo.cardStats = card.GetStats();
            cardInfo.cardArt = card.GetCardArt();
            CardManager.cards.Add(card);
        }
    }
}

namespace UnboundLib.Utils
{
    public static class CardManager
    {
        public static readonly List<Cards.CustomCard> cards = new List<Cards.CustomCard>();
    }
}
