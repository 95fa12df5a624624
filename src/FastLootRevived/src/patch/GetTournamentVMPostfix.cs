/*
 * Captures each TournamentVM built with an Action and a TournamentBehavior; the mission branch
 * uses it to bet, join, skip or leave, and it is cleared when a MissionState is popped.
 */
using System;
using HarmonyLib;
using SandBox.ViewModelCollection.Tournament;
using SandBox.TournamentMissions.Missions;

namespace FastLoot_Revived
{
    [HarmonyPatch(typeof(TournamentVM))]
    [HarmonyPatch(new Type[] { typeof(Action), typeof(TournamentBehavior) })]
    [HarmonyPatch(MethodType.Constructor)]
    class GetTournamentVMPostfix
    {
        public static void Postfix(TournamentVM __instance)
        {
            FastLootInfo.TournamentVM = __instance;
        }
    }
    
}
