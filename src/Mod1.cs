/*
 * Registers the pack's six cards with the game through a BepInEx plugin. The hard dependencies
 * make the loader skip this plugin unless both listed libraries are present, and Start builds each
 * card with CustomCard.BuildCard.
 */
using BepInEx;
using UnityEngine;
using UnboundLib;
using UnboundLib.Cards;
using UnboundLib.Utils;

namespace Mod1
{
    [BepInDependency("com.willis.rounds.unboundlib", BepInDependency.DependencyFlags.HardDependency)]
    [BepInDependency("pykess.rounds.plugins.moddingutils", BepInDependency.DependencyFlags.HardDependency)]
    [BepInPlugin("com.jdoe.rounds.mychaoticcards", "Jdoe's Chaotic Cards Pack", "1.0.0")]
    public class Mod1Plugin : BaseUnityPlugin
    {
        void Start()
        {
            CustomCard.BuildCard<OmegaSuperAccidentCard>();
            CustomCard.BuildCard<DancepartyCard>();
            CustomCard.BuildCard<FlipCard>();
            CustomCard.BuildCard<AdminCard>();
            CustomCard.BuildCard<Watching>();
            CustomCard.BuildCard<GlitchedCard>();
        }
    }
}
