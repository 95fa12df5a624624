/*
 * Records each MenuContext made by its parameterless constructor; the map branch uses it to open
 * recruitment, and the Destroy prefix resets it.
 */
using HarmonyLib;
using System;
using TaleWorlds.CampaignSystem;

namespace FastLoot_Revived
{
    [HarmonyPatch(typeof(MenuContext))]
    [HarmonyPatch(new Type[] { })]
    [HarmonyPatch(MethodType.Constructor)]
    class GetMenuContextPostfix
    {
        public static void Postfix(MenuContext __instance)
        {
            FastLootInfo.MenuContext = __instance;
        }
    }

}
