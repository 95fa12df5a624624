/*
 * After a PartyVM is built from a game, party screen logic and a string, stores it for the loot
 * party shortcut; it is reset when a PartyState is popped.
 */
using HarmonyLib;
using System;
using TaleWorlds.CampaignSystem.ViewModelCollection;

namespace FastLoot_Revived
{
    [HarmonyPatch(typeof(PartyVM))]
    [HarmonyPatch(new Type[] { typeof(TaleWorlds.Core.Game), typeof(TaleWorlds.CampaignSystem.PartyScreenLogic), typeof(string) })]
    [HarmonyPatch(MethodType.Constructor)]
    class GetPartyVMPostfix
    {
        public static void Postfix(PartyVM __instance)
        {
            FastLootInfo.PartyVM = __instance;
        }
    }
}
