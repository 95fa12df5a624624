using HarmonyLib;
using TaleWorlds.Core;

namespace FastLoot_Revived
{
    [HarmonyPatch(typeof(GameStateManager), "PushState")]
    class GameStateManagerPushStatePostfix
    {
        public static void Prefix(GameStateManager __instance)
        {
            FastLootInfo.DelayInputOneTick = true;
        }
    }

}
