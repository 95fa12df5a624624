/*
 * Captures each newly built EncyclopediaNavigatorVM into FastLootInfo, where the tick uses it for
 * back and forward navigation with the mouse side buttons while the encyclopedia is open.
 */
using System;
using HarmonyLib;
using TaleWorlds.CampaignSystem.ViewModelCollection.Encyclopedia;

namespace FastLoot_Revived
{
    [HarmonyPatch(typeof(EncyclopediaNavigatorVM))]
    [HarmonyPatch(new Type[] { typeof(Func<string, object, bool, EncyclopediaPageVM>), typeof(Action) })]
    [HarmonyPatch(MethodType.Constructor)]
    class GetEncyclopediaNavigatorVMPostfix
    {
        public static void Postfix(EncyclopediaNavigatorVM __instance)
        {
            FastLootInfo.EncyclopediaNavigatorVM = __instance;
        }
    }
}
