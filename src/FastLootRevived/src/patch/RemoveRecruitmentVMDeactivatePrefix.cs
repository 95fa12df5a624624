/*
 * Before RecruitmentVM.Deactivate runs, clears the stored reference, so later presses on the map
 * fall through to the menu shortcut.
 */
using HarmonyLib;
using TaleWorlds.CampaignSystem.ViewModelCollection.GameMenu;

namespace FastLoot_Revived
{
    [HarmonyPatch(typeof(RecruitmentVM))]
    [HarmonyPatch("Deactivate")]
    class RemoveRecruitmentVMDeactivatePrefix
    {
        public static void Prefix()
        {
            FastLootInfo.RecruitmentVM = null;
        }
    }
}
