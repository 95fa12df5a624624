/*
 * Before any state is pushed, sets the flag that makes the next application tick skip input
 * handling.
 */
using HarmonyLib;
using TaleWorlds.Core;

namespace FastLoot_Revived
{
    [HarmonyPatch(typeof(GameStateManager), "PushState")]
    class GameStateManagerPushStatePrefix
    {
        public static void Prefix(GameStateManager __instance)
        {
            FastLootInfo.DelayInputOneTick = true;
        }
    }

}
