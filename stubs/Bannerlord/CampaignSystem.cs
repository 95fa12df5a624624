// Stands in for Mount & Blade II: Bannerlord (TaleWorlds.CampaignSystem): a plain stand-in, not the game.
using System.Collections.Generic;
using TaleWorlds.CampaignSystem.ViewModelCollection;
using TaleWorlds.CampaignSystem.ViewModelCollection.GameMenu;
using TaleWorlds.Core;
using TaleWorlds.Localization;

namespace TaleWorlds.CampaignSystem
{
    public class MapState : Core.GameState { }
    public class InventoryState : Core.GameState { }
    public class PartyState : Core.GameState { }
    public class CharacterDeveloperState : Core.GameState { }
    public class QuestsState : Core.GameState { }
    public class ClanState : Core.GameState { }

    public class KingdomState : Core.GameState
    {
        public enum KingdomCategories { }
    }

    public enum InventoryMode { Default, Trade, Loot }

    public class InventoryManager
    {
        public static InventoryManager Instance { get; } = new InventoryManager();
        public InventoryMode CurrentMode { get; private set; }

        // Opens the inventory screen with these stacks on the other side.
        public static SPInventoryVM OpenScreen(InventoryMode mode, params string[] stacks)
        {
            Instance.CurrentMode = mode;
            Game.Current.GameStateManager.PushState(new InventoryState());
            var inventory = new SPInventoryVM(new InventoryLogic(), false, null, "");
            inventory.LeftItemListVM.AddRange(stacks);
            return inventory;
        }
    }

    public enum PartyScreenMode { Normal, Loot }

    public class PartyScreenManager
    {
        public static PartyScreenManager Instance { get; } = new PartyScreenManager();
        public PartyScreenMode CurrentMode { get; private set; }

        // Opens the party screen with these numbers of troops and prisoners on the other side.
        public static PartyVM OpenScreen(PartyScreenMode mode, int[] troops, int[] prisoners)
        {
            Instance.CurrentMode = mode;
            Game.Current.GameStateManager.PushState(new PartyState());
            var party = new PartyVM(Game.Current, new PartyScreenLogic(), "");
            foreach (int number in troops) party.OtherPartyTroops.Add(new PartyCharacterVM { Number = number });
            foreach (int number in prisoners) party.OtherPartyPrisoners.Add(new PartyCharacterVM { Number = number });
            return party;
        }
    }

    public class GameMenu
    {
        public GameMenu(TextObject menuTitle) => MenuTitle = menuTitle;
        public TextObject MenuTitle { get; }
    }

    public class MenuContext
    {
        public GameMenu GameMenu { get; set; }
        public int Volunteers { get; set; } // the settlement's
        public RecruitmentVM Recruitment { get; private set; }

        public void OpenRecruitVolunteers() => Recruitment = new RecruitmentVM { Volunteers = Volunteers };

        public void Destroy() => GameMenu = null;
    }

    public class CharacterObject
    {
        public static CharacterObject PlayerCharacter { get; } = new CharacterObject();
    }

    public class InventoryLogic { }
    public class PartyScreenLogic { }
    public class MobileParty { }
    public class Army { }
    public class BattleSimulation { }
}

namespace TaleWorlds.CampaignSystem.GameState
{
    public class CraftingState : Core.GameState { }
}

namespace TaleWorlds.CampaignSystem.SandBox.Source.TournamentGames
{
    public class TournamentRound
    {
        public TournamentRound(params TournamentMatch[] matches) => Matches = matches;
        public TournamentMatch[] Matches { get; }
    }

    public class TournamentMatch
    {
        public enum MatchState { Ready, Finished }

        public TournamentMatch(params CharacterObject[] characters)
        {
            foreach (var character in characters) Participants.Add(new TournamentParticipant { Character = character });
        }

        public MatchState State { get; set; }
        public List<TournamentParticipant> Participants { get; } = new List<TournamentParticipant>();
    }

    public class TournamentParticipant
    {
        public CharacterObject Character { get; set; }
    }
}
