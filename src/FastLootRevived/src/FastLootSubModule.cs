/*
 * Turns one configurable key into a shortcut for whichever game screen is active. Each application
 * tick reads the active game state and, when the key is pressed, drives the view model that the
 * Harmony patches stored in FastLootInfo. Loading reads three settings into FastLootInfo and then
 * applies every Harmony patch in the assembly; those patches are what fill and clear the view
 * model fields. The push and pop patches set a one-tick delay flag, and the tick consumes it
 * before any input is read. Each screen's branch acts only when its view model field is non-null.
 */
using HarmonyLib;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TaleWorlds.CampaignSystem;
using TaleWorlds.Core;
using TaleWorlds.InputSystem;
using TaleWorlds.MountAndBlade;

namespace FastLoot_Revived
{
    /// <summary>
    /// Entry point the game loads as a submodule; its overrides are called by the game rather than
    /// by the other code here.
    /// </summary>
    internal class FastLootSubModule : MBSubModuleBase
    {
        /// <summary>
        /// Keeps the load message to a single showing, even if the initial screen is set as root
        /// more than once.
        /// </summary>
        private bool isLoaded = false;

        /// <summary>
        /// Settings are read before patching, so FastLootInfo holds the configured key by the first
        /// tick. If reading fails, the error is logged, and any value not yet assigned keeps its
        /// default from FastLootInfo.
        /// </summary>
        protected override void OnSubModuleLoad()
        {
            try
            {
                // load settings...
                using (StreamReader iniFile = File.OpenText(@"../../Modules/FastLootRevived/settings.ini"))
                {
                    // The file is read line by line in a fixed order: key code, then the
                    // weapon-naming flag, then the shift-modifier flag, each written after its
                    // name and an equals sign. Replace strips the name, the remainder is trimmed
                    // and parsed, and the integer is cast straight to InputKey with no range
                    // check.
                    FastLootInfo.InputKey = (InputKey)int.Parse(iniFile.ReadLine().Replace("FastLootKey=", "").Trim());
                    // For example, "SkipWeaponNaming= true" becomes "true" after Replace and Trim
                    // and parses to true. A value such as "yes" throws FormatException, which the
                    // catch below turns into a log line; this flag and the next then keep their
                    // defaults.
                    FastLootInfo.SkipWeaponNaming = bool.Parse(iniFile.ReadLine().Replace("SkipWeaponNaming=", "").Trim());
                    // If the file is too short, ReadLine returns null, and Replace then throws a
                    // NullReferenceException that the same catch handles.
                    FastLootInfo.UseShiftModifierForTroopRecruitmentAfterBattle = bool.Parse(iniFile.ReadLine().Replace("UseShiftModifierForTroopRecruitmentAfterBattle=", "").Trim());
                }
            }
            catch (Exception exception)
            {
                // FileLog writes to Harmony's log file, so the error is not shown in game, and
                // loading still goes on to patching.
                FileLog.Log("Error while initializing FastLoot and FastRecruit Revived! Error: " + exception.Message);
            }

            var harmony = new Harmony("com.meltaro.FastLootRevived");
            // PatchAll applies every HarmonyPatch-annotated class in this assembly, so from here
            // on the constructor postfixes and state prefixes start filling and clearing
            // FastLootInfo.
            harmony.PatchAll();

            base.OnSubModuleLoad();
        }

        protected override void OnBeforeInitialModuleScreenSetAsRoot()
        {
            base.OnBeforeInitialModuleScreenSetAsRoot();

            // Guard against repeat calls so the message below is displayed only once.
            if (isLoaded) return;

            Message("Mod loaded: FastLoot and FastRecruit Revived");

            isLoaded = true;
        }

        /// <summary>
        /// Runs every frame and performs at most one shortcut per tick, chosen by the active game
        /// state. The encyclopedia check comes first and returns early, so while the encyclopedia
        /// is open the fast-loot key is ignored for the screen beneath it.
        /// </summary>
        protected override void OnApplicationTick(float dt)
        {
            // Skip if games isnt loaded in
            if (Game.Current == null || Game.Current.GameStateManager == null) return;

            // Delay input handling by one tick after a game state change
            if (FastLootInfo.DelayInputOneTick)
            {
                // Clearing the flag before returning skips exactly one tick. Without the skip, a
                // key press read in the same tick as a push or pop would be applied to the newly
                // active state.
                FastLootInfo.DelayInputOneTick = false;
                return;
            }

            // Encyclopedia
            if (FastLootInfo.EncyclopediaNavigatorVM != null && SandBox.View.Map.MapScreen.Instance?.EncyclopediaScreenManager?.IsEncyclopediaOpen == true)
            {
                // The mouse side buttons map to back and forward, each sent only when the
                // navigator reports that direction as enabled.
                if (FastLootInfo.EncyclopediaNavigatorVM.IsBackEnabled && Input.IsKeyPressed(InputKey.X1MouseButton))
                {
                    FastLootInfo.EncyclopediaNavigatorVM.ExecuteCommand("ExecuteBack", new object[0]);
                }

                if (FastLootInfo.EncyclopediaNavigatorVM.IsForwardEnabled && Input.IsKeyPressed(InputKey.X2MouseButton))
                {
                    FastLootInfo.EncyclopediaNavigatorVM.ExecuteCommand("ExecuteForward", new object[0]);
                }
                // base is still called on this early exit, just as it is at the end of the method.
                base.OnApplicationTick(dt);
                return;
            }

            // Type patterns on the active state choose the branch; the pattern variables go
            // unused, and the data comes from the FastLootInfo fields instead.
            switch (Game.Current.GameStateManager.ActiveState)
            {
                case TaleWorlds.CampaignSystem.InventoryState invState:
                    if (FastLootInfo.InventoryVM != null)
                    {
                        if (Input.IsKeyPressed(FastLootInfo.InputKey))
                        {
                            // Only loot-mode inventories react, so other inventory modes ignore
                            // the key.
                            if (InventoryManager.Instance != null && InventoryManager.Instance.CurrentMode == InventoryMode.Loot)
                            {
                                // The first press takes everything on the left side; once that
                                // list is empty, the next press completes the transaction. Count
                                // is the number of stacks, not items, and it is read before the
                                // transfer empties the list.
                                if (FastLootInfo.InventoryVM.LeftItemListVM.Count > 0)
                                {
                                    Message($"Grabbed {FastLootInfo.InventoryVM.LeftItemListVM.Count} stacks of items!");
                                    FastLootInfo.InventoryVM.ExecuteBuyAllItems();
                                }
                                else
                                {
                                    FastLootInfo.InventoryVM.ExecuteCommand("ExecuteCompleteTranstactions", new object[0]);
                                }
                            }
                        }
                    }
                    break;
                case TaleWorlds.CampaignSystem.PartyState partyState:
                    if (FastLootInfo.PartyVM != null)
                    {
                        if (Input.IsKeyPressed(FastLootInfo.InputKey))
                        {
                            // Only the loot party screen reacts. Each press does one step in this
                            // order: recruit the other side's troops, then take its prisoners,
                            // then close the screen.
                            if (PartyScreenManager.Instance != null && PartyScreenManager.Instance.CurrentMode == PartyScreenMode.Loot)
                            {
                                // With the shift setting on (its default), troops are recruited
                                // only while Shift is held. Without Shift this branch is passed
                                // over, so prisoners are taken, and the following press closes the
                                // screen even if troops remain.
                                if (FastLootInfo.PartyVM.OtherPartyTroops.Count > 0 && (!FastLootInfo.UseShiftModifierForTroopRecruitmentAfterBattle || (FastLootInfo.UseShiftModifierForTroopRecruitmentAfterBattle && (Input.IsKeyDown(InputKey.LeftShift) || Input.IsKeyDown(InputKey.RightShift)))))
                                {
                                    if (FastLootInfo.PartyVM.OtherPartyTroops.Count > 0)
                                    {
                                        // Each entry is a troop type, so the Number values are
                                        // summed; for entries of 5 and 3 the message reads
                                        // "Recruited 8 troops!".
                                        int amount = 0;
                                        foreach (var troop in FastLootInfo.PartyVM.OtherPartyTroops)
                                            amount += troop.Number;

                                        Message($"Recruited {amount} troops!");
                                        FastLootInfo.PartyVM.ExecuteCommand("ExecuteTransferAllOtherTroops", new object[0]);
                                    }
                                }
                                else if (FastLootInfo.PartyVM.OtherPartyPrisoners.Count > 0)
                                {
                                    // Same summing as for troops, over the prisoner entries.
                                    int amount = 0;
                                    foreach (var troop in FastLootInfo.PartyVM.OtherPartyPrisoners)
                                        amount += troop.Number;

                                    Message($"Took {amount} prisoners!");
                                    FastLootInfo.PartyVM.ExecuteCommand("ExecuteTransferAllOtherPrisoners", new object[0]);
                                }
                                else
                                {
                                    // With nothing left to move, the press closes the screen,
                                    // hiding any open inquiry first.
                                    InformationManager.HideInquiry();
                                    FastLootInfo.PartyVM.ExecuteCommand("ExecuteDone", new object[0]);
                                }
                            }
                        }
                    }
                    break;
                case TaleWorlds.CampaignSystem.GameState.CraftingState craftingState:
                    if (FastLootInfo.CraftingVM != null)
                    {
                        if (Input.IsKeyPressed(FastLootInfo.InputKey))
                        {
                            // Get loop count and whether bulk crafting is allowed
                            int loopCount = 1;
                            // Shift turns one press into up to five main actions and forces
                            // finalization, so bulk crafting never stops at the naming step.
                            bool allowBulkCrafting = false;
                            if (Input.IsKeyDown(InputKey.LeftShift) || Input.IsKeyDown(InputKey.RightShift))
                            {
                                loopCount = 5;
                                allowBulkCrafting = true;
                            }

                            // Perform the action loopCount times
                            while (FastLootInfo.CraftingVM.IsMainActionEnabled && loopCount > 0)
                            {
                                if (FastLootInfo.CraftingVM.IsInCraftingMode)
                                {
                                    // Crafting goes ahead only when a design exists and is not
                                    // already in its final stage; ExecuteMainAction moves it
                                    // there, and finalizing at once skips weapon naming. Without
                                    // finalization the design stays in the final stage, so further
                                    // presses do nothing until the player finishes it.
                                    if (FastLootInfo.CraftingVM.WeaponDesign != null && !FastLootInfo.CraftingVM.WeaponDesign.IsInFinalCraftingStage)
                                    {
                                        FastLootInfo.CraftingVM.ExecuteCommand("ExecuteMainAction", new object[0]);
                                        if (FastLootInfo.SkipWeaponNaming || allowBulkCrafting)
                                        {
                                            FastLootInfo.CraftingVM.WeaponDesign.ExecuteCommand("ExecuteFinalizeCrafting", new object[0]);
                                        }
                                    }
                                }
                                else if (FastLootInfo.CraftingVM.IsInSmeltingMode)
                                {
                                    // Smelting and refinement need no follow-up, so each iteration
                                    // only repeats the main action.
                                    FastLootInfo.CraftingVM.ExecuteCommand("ExecuteMainAction", new object[0]);
                                }
                                else if (FastLootInfo.CraftingVM.IsInRefinementMode)
                                {
                                    FastLootInfo.CraftingVM.ExecuteCommand("ExecuteMainAction", new object[0]);
                                }
                                loopCount--;
                            }
                        }
                    }
                    break;
                case TaleWorlds.MountAndBlade.MissionState missionState:
                    // A tracked TournamentVM takes precedence; the scoreboard shortcut is checked
                    // only when no tournament view model is held.
                    if (FastLootInfo.TournamentVM != null)
                    {
                        if (Input.IsKeyPressed(FastLootInfo.InputKey))
                        {
                            if (!FastLootInfo.TournamentVM.IsCurrentMatchActive) // Only allow interaction when the current match is not being played out
                            {
                                // Each press takes the first step that applies: bet the maximum,
                                // join, then skip a round or leave. So the first press bets, and a
                                // later press joins once betting is no longer enabled.
                                if (FastLootInfo.TournamentVM.IsBetButtonEnabled)
                                {
                                    int amount = FastLootInfo.TournamentVM.MaximumBetValue;
                                    // The wager is set to MaximumBetValue before ExecuteBet, so
                                    // the bet is placed at that amount.
                                    FastLootInfo.TournamentVM.WageredDenars = amount;
                                    Message($"Bet {amount} denars!");
                                    FastLootInfo.TournamentVM.ExecuteCommand("ExecuteBet", new object[0]);
                                }
                                else if (FastLootInfo.TournamentVM.CanPlayerJoin)
                                {
                                    FastLootInfo.TournamentVM.ExecuteCommand("ExecuteJoinTournament", new object[0]);
                                }
                                else
                                {
                                    // Skip the round while the player is in a remaining match, otherwise leave
                                    if (FastLootInfo.TournamentVM.Tournament != null)
                                    {

                                        List<TaleWorlds.CampaignSystem.SandBox.Source.TournamentGames.TournamentMatch> matches = new List<TaleWorlds.CampaignSystem.SandBox.Source.TournamentGames.TournamentMatch>();
                                        // Collects unfinished matches from the current round
                                        // through the last; with CurrentRoundIndex 2 and four
                                        // rounds, rounds 2 and 3 are scanned.
                                        for (int i = FastLootInfo.TournamentVM.Tournament.CurrentRoundIndex; i < FastLootInfo.TournamentVM.Tournament.Rounds.Length; ++i) matches.AddRange(FastLootInfo.TournamentVM.Tournament.Rounds[i].Matches.Where(x => x.State != TaleWorlds.CampaignSystem.SandBox.Source.TournamentGames.TournamentMatch.MatchState.Finished));

                                        // If the player character takes part in any of those
                                        // matches, the round is skipped; otherwise the player has
                                        // no match left, and the press leaves the tournament.
                                        if (matches.Any(x => x.Participants.Any(y => y.Character == TaleWorlds.CampaignSystem.CharacterObject.PlayerCharacter)))
                                        {
                                            FastLootInfo.TournamentVM.ExecuteCommand("ExecuteSkipRound", new object[0]);
                                            Message("Skipped round!");
                                        }
                                        else
                                        {
                                            // Not participating in this tournament, so no rounds to skip
                                            FastLootInfo.TournamentVM.ExecuteCommand("ExecuteLeave", new object[0]);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else if (FastLootInfo.SPScoreboardVM != null)
                    {
                        // Shortcut for leaving the scoreboard once the battle is over
                        if (Input.IsKeyPressed(FastLootInfo.InputKey))
                        {
                            // Quit fires only when the scoreboard is shown and the battle is over,
                            // so the key cannot end a battle that is still in progress.
                            if (FastLootInfo.SPScoreboardVM.ShowScoreboard && FastLootInfo.SPScoreboardVM.IsOver)
                            {
                                FastLootInfo.SPScoreboardVM.ExecuteQuitAction();
                            }
                        }
                    }
                    break;
                case TaleWorlds.CampaignSystem.MapState mapState:
                    // An open recruitment view model is served first; when there is none, the key
                    // opens recruitment from a settlement menu.
                    if (FastLootInfo.RecruitmentVM != null)
                    {
                        if (Input.IsKeyPressed(FastLootInfo.InputKey))
                        {
                            // The first press recruits everything available; once that is no
                            // longer possible, the next press hides any inquiry and closes the
                            // screen.
                            if (FastLootInfo.RecruitmentVM.CanRecruitAll)
                            {
                                FastLootInfo.RecruitmentVM.ExecuteCommand("ExecuteRecruitAll", new object[0]);
                            }
                            else
                            {
                                InformationManager.HideInquiry();
                                FastLootInfo.RecruitmentVM.ExecuteCommand("ExecuteDone", new object[0]);
                            }
                        }
                    }
                    else if (FastLootInfo.MenuContext != null)
                    {
                        if (Input.IsKeyPressed(FastLootInfo.InputKey))
                        {
                            // Volunteer recruitment opens only from menus whose title text exactly
                            // equals one of these two strings; in any other menu the key does
                            // nothing.
                            if (FastLootInfo.MenuContext.GameMenu != null && FastLootInfo.MenuContext.GameMenu.MenuTitle != null &&
                                (FastLootInfo.MenuContext.GameMenu.MenuTitle.ToString() == "Village" || FastLootInfo.MenuContext.GameMenu.MenuTitle.ToString() == "Town Center"))
                            {
                                FastLootInfo.MenuContext.OpenRecruitVolunteers();
                            }
                        }
                    }
                    break;
                default:
                    break;
            }

            base.OnApplicationTick(dt);
        }

        /// <summary>
        /// Shows a line in the in-game message log, giving feedback for each shortcut.
        /// </summary>
        private void Message(string s)
        {
            InformationManager.DisplayMessage(new InformationMessage(s));
        }
    }

}
