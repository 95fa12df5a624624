/*
 * Records each RecruitmentVM from its parameterless constructor for the map shortcut; the
 * Deactivate prefix clears it again.
 */
using System;
using HarmonyLib;
using TaleWorlds.CampaignSystem.ViewModelCollection.GameMenu;

namespace FastLoot_Revived
{
    [HarmonyPatch(typeof(RecruitmentVM))]
    [HarmonyPatch(new Type[] { })]
    [HarmonyPatch(MethodType.Constructor)]
    class GetRecruitmentVMPostfix
    {
        public static void Postfix(RecruitmentVM __instance)
        {
            FastLootInfo.RecruitmentVM = __instance;
        }
    }
}
