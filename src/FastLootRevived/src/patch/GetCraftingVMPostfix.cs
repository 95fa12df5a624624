/*
 * After a CraftingVM is constructed, saves it in FastLootInfo so the tick can drive crafting,
 * smelting and refinement; it is cleared when the crafting state is popped.
 */
using HarmonyLib;
using System;
using TaleWorlds.CampaignSystem.ViewModelCollection;

namespace FastLoot_Revived
{
    [HarmonyPatch(typeof(CraftingVM))]
    [HarmonyPatch(new Type[] { typeof(TaleWorlds.Core.Crafting), typeof(Action), typeof(Action) })]
    [HarmonyPatch(MethodType.Constructor)]
    internal class GetCraftingVMPostfix
    {
        public static void Postfix(CraftingVM __instance)
        {
            FastLootInfo.CraftingVM = __instance;
        }
    }
}
