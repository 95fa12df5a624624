/*
 * Postfix on the ClanVM constructor with these three parameter types; the new instance stays in
 * FastLootInfo.ClanVM until a ClanState is popped.
 */
using System;
using HarmonyLib;
using TaleWorlds.CampaignSystem;
using TaleWorlds.CampaignSystem.ViewModelCollection.ClanManagement;

namespace FastLoot_Revived
{
    [HarmonyPatch(typeof(ClanVM))]
    [HarmonyPatch(new Type[] { typeof(Action), typeof(Action<MobileParty>), typeof(Action) })]
    [HarmonyPatch(MethodType.Constructor)]
    class GetClanVMPostfix
    {
        public static void Postfix(ClanVM __instance)
        {
            FastLootInfo.ClanVM = __instance;
        }
    }
}
