/*
 * Postfix on the SPInventoryVM constructor overload with these four parameter types; the new
 * instance goes into FastLootInfo.InventoryVM, where the loot shortcut reads it, and is reset when
 * an InventoryState is popped.
 */
using HarmonyLib;
using System;
using TaleWorlds.CampaignSystem.ViewModelCollection;

namespace FastLoot_Revived
{
    [HarmonyPatch(typeof(SPInventoryVM))]
    [HarmonyPatch(new Type[] { typeof(TaleWorlds.CampaignSystem.InventoryLogic), typeof(bool), typeof(Func<TaleWorlds.Core.WeaponComponentData, TaleWorlds.Core.ItemObject.ItemUsageSetFlags>), typeof(string) })]
    [HarmonyPatch(MethodType.Constructor)]
    internal class GetInventoryVMPostfix
    {
        public static void Postfix(SPInventoryVM __instance)
        {
            FastLootInfo.InventoryVM = __instance;
        }
    }
}
