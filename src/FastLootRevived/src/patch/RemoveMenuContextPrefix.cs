/*
 * Before a MenuContext is destroyed, clears the stored reference so the map branch stops using it.
 */
using HarmonyLib;
using TaleWorlds.CampaignSystem;

namespace FastLoot_Revived
{
    [HarmonyPatch(typeof(MenuContext), "Destroy")]
    class RemoveMenuContextPrefix
    {
        public static void Prefix()
        {
            FastLootInfo.MenuContext = null;
        }
    }
}
