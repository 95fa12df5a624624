/*
 * After a CharacterDeveloperVM is constructed with a single Action, stores the new instance in
 * FastLootInfo.CharacterVM; the pop prefix clears it again.
 */
using System;
using HarmonyLib;
using TaleWorlds.CampaignSystem.ViewModelCollection;

namespace FastLoot_Revived
{
    [HarmonyPatch(typeof(CharacterDeveloperVM))]
    [HarmonyPatch(new Type[] { typeof(Action) })]
    [HarmonyPatch(MethodType.Constructor)]
    class GetCharacterVMPostfix
    {
        public static void Postfix(CharacterDeveloperVM __instance)
        {
            FastLootInfo.CharacterVM = __instance;
        }
    }
    
}
