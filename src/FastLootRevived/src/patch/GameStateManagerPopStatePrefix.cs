/*
 * Runs before the game pops a state: it finds the state being removed and clears the FastLootInfo
 * view model fields tied to it, so the tick stops driving a screen that has closed. The one-tick
 * input delay is requested for every pop, whatever the state type. A MissionState clears both the
 * tournament and the scoreboard fields.
 */
using System.Collections.Generic;
using System.Linq;
using HarmonyLib;
using TaleWorlds.Core;

namespace FastLoot_Revived
{
    [HarmonyPatch(typeof(GameStateManager), "PopState")]
    internal class GameStateManagerPopStatePrefix
    {
        public static void Prefix(int popLevel)
        {
            // Check all states and kill corresponding MVMs to be in line with the game
            List<GameState> states = TaleWorlds.Core.Game.Current.GameStateManager.GameStates.ToList();
            // Takes the last state whose Level equals popLevel; with levels 0, 1, 2 and popLevel
            // 2, the index is 2. The list is read before the pop, so that state is still in it.
            int indexOfLastPoppedState = states.FindLastIndex(state => state.Level == popLevel);
            GameState lastPoppedState = states[indexOfLastPoppedState];

            FastLootInfo.DelayInputOneTick = true;

            if(lastPoppedState is TaleWorlds.CampaignSystem.CharacterDeveloperState)
            {
                FastLootInfo.CharacterVM = null;
            }
            else if (lastPoppedState is TaleWorlds.CampaignSystem.InventoryState)
            {
                FastLootInfo.InventoryVM = null;
            }
            else if (lastPoppedState is TaleWorlds.CampaignSystem.PartyState)
            {
                FastLootInfo.PartyVM = null;
            }
            else if(lastPoppedState is TaleWorlds.CampaignSystem.QuestsState)
            {
                FastLootInfo.QuestsVM = null;
            }
            else if (lastPoppedState is TaleWorlds.CampaignSystem.ClanState)
            {
                FastLootInfo.ClanVM = null;
            }
            else if (lastPoppedState is TaleWorlds.CampaignSystem.KingdomState)
            {
                FastLootInfo.KingdomVM = null;
            }
            else if (lastPoppedState is TaleWorlds.CampaignSystem.GameState.CraftingState)
            {
                FastLootInfo.CraftingVM = null;
            }
            else if (lastPoppedState is TaleWorlds.MountAndBlade.MissionState)
            {
                FastLootInfo.TournamentVM = null;
                FastLootInfo.SPScoreboardVM = null;
            }
        }
    }
}
