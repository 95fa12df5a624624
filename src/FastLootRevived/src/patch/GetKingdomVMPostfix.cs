/*
 * Stores each KingdomManagementVM built with two Actions, an Army callback and a kingdom category
 * in FastLootInfo.KingdomVM; the pop prefix clears it for a KingdomState.
 */
using System;
using HarmonyLib;
using TaleWorlds.CampaignSystem;
using TaleWorlds.CampaignSystem.ViewModelCollection;

namespace FastLoot_Revived
{
    [HarmonyPatch(typeof(KingdomManagementVM))]
    [HarmonyPatch(new Type[] { typeof(Action), typeof(Action), typeof(Action<Army>), typeof(KingdomState.KingdomCategories) })]
    [HarmonyPatch(MethodType.Constructor)]
    class GetKingdomVMPostfix
    {
        public static void Postfix(KingdomManagementVM __instance)
        {
            FastLootInfo.KingdomVM = __instance;
        }
    }
}
