/*
 * Stores each SPScoreboardVM built from a BattleSimulation so the mission branch can quit a
 * finished battle; it is cleared when a MissionState is popped.
 */
using System;
using HarmonyLib;
using TaleWorlds.CampaignSystem;
using SandBox.ViewModelCollection;

namespace FastLoot_Revived
{
    [HarmonyPatch(typeof(SPScoreboardVM))]
    [HarmonyPatch(new Type[] { typeof(BattleSimulation) })]
    [HarmonyPatch(MethodType.Constructor)]
    class GetSPScoreboardVMPostfix
    {
        public static void Postfix(SPScoreboardVM __instance)
        {
            FastLootInfo.SPScoreboardVM = __instance;
        }
    }
    
}
