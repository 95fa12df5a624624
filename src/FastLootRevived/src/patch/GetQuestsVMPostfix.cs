/*
 * Stores each QuestsVM built with a single Action in FastLootInfo.QuestsVM; the pop prefix clears
 * it when a QuestsState is popped.
 */
using System;
using HarmonyLib;
using TaleWorlds.CampaignSystem.ViewModelCollection.Quests;

namespace FastLoot_Revived
{
    [HarmonyPatch(typeof(QuestsVM))]
    [HarmonyPatch(new Type[] { typeof(Action) })]
    [HarmonyPatch(MethodType.Constructor)]
    class GetQuestsVMPostfix
    {
        public static void Postfix(QuestsVM __instance)
        {
            FastLootInfo.QuestsVM = __instance;
        }
    }
}
