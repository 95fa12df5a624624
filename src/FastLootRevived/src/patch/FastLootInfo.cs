/*
 * Static state shared across the mod: Harmony postfixes store each newly built view model here,
 * removal prefixes reset the fields to null, and the application tick reads them to act on the
 * key.
 */
using TaleWorlds.CampaignSystem;
using TaleWorlds.InputSystem;
using SandBox.ViewModelCollection.Tournament;
using TaleWorlds.CampaignSystem.ViewModelCollection;
using TaleWorlds.CampaignSystem.ViewModelCollection.GameMenu;
using TaleWorlds.CampaignSystem.ViewModelCollection.ClanManagement;
using TaleWorlds.CampaignSystem.ViewModelCollection.Quests;
using TaleWorlds.CampaignSystem.ViewModelCollection.Encyclopedia;
using SandBox.ViewModelCollection;

namespace FastLoot_Revived
{
    class FastLootInfo
    {
        /// <summary>
        /// Null means no screen of that kind is tracked, and the tick checks each field before
        /// using it.
        /// </summary>
        public static PartyVM PartyVM;
        public static SPInventoryVM InventoryVM;
        public static CraftingVM CraftingVM;
        public static RecruitmentVM RecruitmentVM;
        public static MenuContext MenuContext;
        public static KingdomManagementVM KingdomVM;
        public static ClanVM ClanVM;
        public static CharacterDeveloperVM CharacterVM;
        public static QuestsVM QuestsVM;
        public static TournamentVM TournamentVM;
        public static EncyclopediaNavigatorVM EncyclopediaNavigatorVM;
        public static SPScoreboardVM SPScoreboardVM;
        /// <summary>
        /// These defaults apply until the settings load overwrites them; any setting not read keeps
        /// its default.
        /// </summary>
        public static InputKey InputKey = InputKey.F;
        public static bool SkipWeaponNaming = false;
        public static bool UseShiftModifierForTroopRecruitmentAfterBattle = true;
        /// <summary>
        /// Set by the push and pop prefixes and cleared by the tick once it has skipped one tick.
        /// </summary>
        public static bool DelayInputOneTick = false;
    }
    
}
