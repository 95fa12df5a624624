// Stands in for Mount & Blade II: Bannerlord (the SandBox module's assemblies): a plain stand-in, not the game.
using System;
using SandBox.TournamentMissions.Missions;
using TaleWorlds.CampaignSystem;
using TaleWorlds.CampaignSystem.SandBox.Source.TournamentGames;
using TaleWorlds.Core;
using TaleWorlds.Library;

namespace SandBox.TournamentMissions.Missions
{
    public class TournamentBehavior
    {
        public TournamentBehavior(params TournamentRound[] rounds) => Rounds = rounds;
        public TournamentRound[] Rounds { get; }
        public int CurrentRoundIndex { get; set; }
        public int BettedDenars { get; set; }
    }
}

namespace SandBox.ViewModelCollection.Tournament
{
    public class TournamentVM : ViewModel
    {
        public TournamentVM(Action disableUi, TournamentBehavior tournamentBehavior) => Tournament = tournamentBehavior;

        public TournamentBehavior Tournament { get; }
        public bool IsCurrentMatchActive { get; set; }
        public bool IsBetButtonEnabled { get; set; }
        public int MaximumBetValue { get; set; }
        public int WageredDenars { get; set; }
        public bool CanPlayerJoin { get; set; }

        public void ExecuteBet()
        {
            Tournament.BettedDenars += WageredDenars;
            IsBetButtonEnabled = false;
        }

        public void ExecuteJoinTournament()
        {
            Tournament.Rounds[Tournament.CurrentRoundIndex].Matches[0].Participants.Add(new TournamentParticipant { Character = CharacterObject.PlayerCharacter });
            CanPlayerJoin = false;
        }

        public void ExecuteSkipRound()
        {
            foreach (var match in Tournament.Rounds[Tournament.CurrentRoundIndex++].Matches) match.State = TournamentMatch.MatchState.Finished;
        }

        public void ExecuteLeave() => Game.Current.GameStateManager.PopState();
    }
}

namespace SandBox.ViewModelCollection
{
    public class SPScoreboardVM : ViewModel
    {
        public SPScoreboardVM(BattleSimulation simulation) { }

        public bool ShowScoreboard { get; set; }
        public bool IsOver { get; set; }

        public void ExecuteQuitAction() => Game.Current.GameStateManager.PopState();
    }
}

namespace SandBox.View.Map
{
    public class MapScreen
    {
        public MapScreen() => Instance = this;
        public static MapScreen Instance { get; private set; }
        public MapEncyclopediaView EncyclopediaScreenManager { get; } = new MapEncyclopediaView();
    }

    public class MapEncyclopediaView
    {
        public bool IsEncyclopediaOpen { get; set; }
    }
}
