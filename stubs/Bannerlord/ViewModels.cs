// Stands in for Mount & Blade II: Bannerlord (TaleWorlds.CampaignSystem.ViewModelCollection): a plain stand-in, not the game.
using System;
using System.Collections.Generic;
using TaleWorlds.Core;
using TaleWorlds.Library;

namespace TaleWorlds.CampaignSystem.ViewModelCollection
{
    public class SPInventoryVM : ViewModel
    {
        /// <summary>
        /// The constructor ignores all its arguments and the lists start empty, whereas the game's
        /// SPInventoryVM builds its item lists from the InventoryLogic it is given.
        /// </summary>
        public SPInventoryVM(InventoryLogic newInventory, bool isInCivilianModeByDefault, Func<WeaponComponentData, ItemObject.ItemUsageSetFlags> getItemUsageSetFlags, string fiveStackShortcutkeyText) { }

        public List<string> LeftItemListVM { get; } = new List<string>();
        public List<string> RightItemListVM { get; } = new List<string>();

        public void ExecuteBuyAllItems()
        {
            RightItemListVM.AddRange(LeftItemListVM);
            LeftItemListVM.Clear();
        }

        public void ExecuteCompleteTranstactions() => Game.Current.GameStateManager.PopState();
    }

    public class PartyCharacterVM
    {
        public int Number { get; set; }
    }

    public class PartyVM : ViewModel
    {
        public PartyVM(Game game, PartyScreenLogic partyScreenLogic, string fiveStackShortcutkeyText) { }

        public List<PartyCharacterVM> OtherPartyTroops { get; } = new List<PartyCharacterVM>();
        public List<PartyCharacterVM> OtherPartyPrisoners { get; } = new List<PartyCharacterVM>();
        public List<PartyCharacterVM> MainPartyTroops { get; } = new List<PartyCharacterVM>();
        public List<PartyCharacterVM> MainPartyPrisoners { get; } = new List<PartyCharacterVM>();

        public void ExecuteTransferAllOtherTroops() => Transfer(OtherPartyTroops, MainPartyTroops);
        public void ExecuteTransferAllOtherPrisoners() => Transfer(OtherPartyPrisoners, MainPartyPrisoners);
        public void ExecuteDone() => Game.Current.GameStateManager.PopState();

        private static void Transfer(List<PartyCharacterVM> from, List<PartyCharacterVM> to)
        {
            to.AddRange(from);
            from.Clear();
        }
    }

    public class CraftingVM : ViewModel
    {
        public CraftingVM(Crafting crafting, Action onClose, Action resetCamera) { }

        public int Materials { get; set; } // what a main action uses up
        public bool IsMainActionEnabled => Materials > 0;
        public bool IsInCraftingMode { get; set; } = true;
        public bool IsInSmeltingMode { get; set; }
        public bool IsInRefinementMode { get; set; }
        public WeaponDesignVM WeaponDesign { get; } = new WeaponDesignVM();

        public void ExecuteMainAction()
        {
            Materials--;
            WeaponDesign.IsInFinalCraftingStage = IsInCraftingMode; // the naming stage
        }
    }

    public class WeaponDesignVM : ViewModel
    {
        public bool IsInFinalCraftingStage { get; set; }
        public int CraftedWeapons { get; private set; }

        public void ExecuteFinalizeCrafting()
        {
            IsInFinalCraftingStage = false;
            CraftedWeapons++;
        }
    }

    public class CharacterDeveloperVM : ViewModel
    {
        public CharacterDeveloperVM(Action closeCharacterDeveloper) { }
    }

    public class KingdomManagementVM : ViewModel
    {
        public KingdomManagementVM(Action onClose, Action onShowClanScreen, Action<Army> openArmyManagement, KingdomState.KingdomCategories initialCategory) { }
    }
}

namespace TaleWorlds.CampaignSystem.ViewModelCollection.GameMenu
{
    public class RecruitmentVM : ViewModel
    {
        public int Volunteers { get; set; }
        public int Recruited { get; private set; }
        public bool CanRecruitAll => Volunteers > 0;

        public void ExecuteRecruitAll()
        {
            Recruited += Volunteers;
            Volunteers = 0;
        }

        public void ExecuteDone() => Deactivate();
        public void Deactivate() { }
    }
}

namespace TaleWorlds.CampaignSystem.ViewModelCollection.ClanManagement
{
    public class ClanVM : ViewModel
    {
        public ClanVM(Action onClose, Action<MobileParty> openPartyAsManage, Action openBannerEditor) { }
    }
}

namespace TaleWorlds.CampaignSystem.ViewModelCollection.Quests
{
    public class QuestsVM : ViewModel
    {
        public QuestsVM(Action closeQuestsScreen) { }
    }
}

namespace TaleWorlds.CampaignSystem.ViewModelCollection.Encyclopedia
{
    public class EncyclopediaPageVM : ViewModel { }

    public class EncyclopediaNavigatorVM : ViewModel
    {
        public EncyclopediaNavigatorVM(Func<string, object, bool, EncyclopediaPageVM> goToLink, Action closeEncyclopedia) { }

        public List<string> History { get; } = new List<string>(); // the pages seen
        public int HistoryIndex { get; set; }
        public bool IsBackEnabled => HistoryIndex > 0;
        public bool IsForwardEnabled => HistoryIndex < History.Count - 1;

        public void ExecuteBack() => HistoryIndex--;
        public void ExecuteForward() => HistoryIndex++;
    }
}
