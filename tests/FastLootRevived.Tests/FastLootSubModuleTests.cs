using System.Xml.Linq;
using FastLoot_Revived;
using HarmonyLib;
using SandBox.TournamentMissions.Missions;
using SandBox.View.Map;
using SandBox.ViewModelCollection;
using SandBox.ViewModelCollection.Tournament;
using TaleWorlds.CampaignSystem;
using TaleWorlds.CampaignSystem.GameState;
using TaleWorlds.CampaignSystem.SandBox.Source.TournamentGames;
using TaleWorlds.CampaignSystem.ViewModelCollection;
using TaleWorlds.CampaignSystem.ViewModelCollection.ClanManagement;
using TaleWorlds.CampaignSystem.ViewModelCollection.Encyclopedia;
using TaleWorlds.CampaignSystem.ViewModelCollection.Quests;
using TaleWorlds.Core;
using TaleWorlds.InputSystem;
using TaleWorlds.Localization;
using TaleWorlds.MountAndBlade;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FastLootRevived.Tests;

// Each test plays the game's part: it loads the module that SubModule.xml names, opens a screen and presses keys.
public class FastLootSubModuleTests
{
    /// <summary>
    /// Load unpatches by this id and PatchedMethods counts only patches whose owners include it, so
    /// it has to be the id the module patches with.
    /// </summary>
    private const string Id = "com.meltaro.FastLootRevived";
    /// <summary>
    /// xUnit makes a new instance per test, so Said holds only what was written to Console since
    /// this test's Load redirected it.
    /// </summary>
    private readonly StringWriter output = new();
    private MBSubModuleBase subModule;

    /// <summary>
    /// Uses the settings.ini copied next to the test binaries; ReadAllText throws if that file is
    /// missing, failing every test in the class.
    /// </summary>
    public FastLootSubModuleTests() => Load(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "settings.ini")));

    private string Said => output.ToString();
    private static GameState Active => Game.Current.GameStateManager.ActiveState;
    /// <summary>
    /// Harmony keeps patches process-wide, so without the unpatch in Load this count would also
    /// include patches left over from earlier tests.
    /// </summary>
    private static int PatchedMethods => Harmony.GetAllPatchedMethods().Count(method => Harmony.GetPatchInfo(method).Owners.Contains(Id));

    // The game, run from bin/Win64_Shipping_Client, with the module's settings.ini (if any) in ../../Modules/FastLootRevived.
    private void Load(string settings)
    {
        // The working directory becomes bin/Win64_Shipping_Client, so the relative path
        // ../../Modules/FastLootRevived/ (as Program.cs uses) reaches the folder that may hold
        // settings.ini.
        string game = Directory.CreateTempSubdirectory().FullName;
        Directory.CreateDirectory(game + "/bin/Win64_Shipping_Client");
        Directory.CreateDirectory(game + "/Modules/FastLootRevived");
        // A null settings argument leaves the file absent, which the missing-settings test relies
        // on.
        if (settings != null) File.WriteAllText(game + "/Modules/FastLootRevived/settings.ini", settings);
        Directory.SetCurrentDirectory(game + "/bin/Win64_Shipping_Client");
        // Removes the patches an earlier Load made, so each test starts with only the patches this
        // load applies.
        new Harmony(Id).UnpatchAll(Id);
        // GetFields returns public fields only, and SetValue with a null target works only because
        // these are static; nulling the reference-typed ones drops any view model or context kept
        // from an earlier test, while value-typed fields such as the key and flags are not touched
        // here.
        foreach (var field in typeof(FastLootInfo).GetFields().Where(field => !field.FieldType.IsValueType)) field.SetValue(null, null);
        // Redirected before the module loads, so anything it prints from then on lands in output.
        Console.SetOut(output);
        // The class name comes from SubModule.xml, but it is resolved in the assembly that defines
        // FastLootInfo rather than a DLL loaded by path as in Program.cs; Single throws unless
        // there is exactly one SubModuleClassType element.
        string type = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "SubModule.xml")).Descendants("SubModuleClassType").Single().Attribute("value").Value;
        subModule = (MBSubModuleBase)Activator.CreateInstance(typeof(FastLootInfo).Assembly.GetType(type));
        // Only OnSubModuleLoad runs here; OnBeforeInitialModuleScreenSetAsRoot is called just by
        // the test that checks the loaded message.
        subModule.OnSubModuleLoad();
        Game.Current = new Game();
        // MapState sits at the bottom, so after a screen's closing action pops its state,
        // ActiveState is expected to be MapState again.
        Game.Current.GameStateManager.PushState(new MapState());
    }

    /// <summary>
    /// One frame: the module's tick sees the current key state, then EndFrame clears the pressed
    /// set, so a press counts in a single tick only.
    /// </summary>
    private void Tick()
    {
        subModule.OnApplicationTick(0.016f);
        Input.EndFrame();
    }

    /// <summary>
    /// The empty first tick matters because a key pressed in the first tick after a screen opens is
    /// ignored, as KeyIsIgnoredInTheTickAScreenOpens checks; keys are released after the second
    /// tick, so none stays down into the next Press.
    /// </summary>
    private void Press(params InputKey[] keys)
    {
        Tick(); // the frame after a screen opens
        foreach (var key in keys) Input.PressKey(key);
        Tick();
        foreach (var key in keys) Input.ReleaseKey(key);
    }

    /// <summary>
    /// The state goes on the stack before the view model is built, the same order the stub managers
    /// use in OpenScreen.
    /// </summary>
    private static T Open<T>(GameState state, Func<T> screen)
    {
        Game.Current.GameStateManager.PushState(state);
        return screen();
    }

    /// <summary>
    /// Each main action uses one material, and IsMainActionEnabled is true only while Materials is
    /// above 0.
    /// </summary>
    private static CraftingVM OpenCrafting(int materials) => Open(new CraftingState(), () => new CraftingVM(new Crafting(), null, null) { Materials = materials });

    [Fact]
    public void LoadReadsSettingsPatchesAndSaysLoadedOnce()
    {
        // The cast keeps 34 as an InputKey even though no enum member has that value, so the
        // assertion compares the number read from the settings.
        Load("FastLootKey=34\nSkipWeaponNaming=true\nUseShiftModifierForTroopRecruitmentAfterBattle=false\n");
        Assert.Equal(((InputKey)34, true, false), (FastLootInfo.InputKey, FastLootInfo.SkipWeaponNaming, FastLootInfo.UseShiftModifierForTroopRecruitmentAfterBattle));
        Assert.Equal(16, PatchedMethods);
        subModule.OnBeforeInitialModuleScreenSetAsRoot();
        // Calling it twice checks that the loaded message appears on exactly one line, not once
        // per call.
        subModule.OnBeforeInitialModuleScreenSetAsRoot();
        Assert.Single(Said.Split('\n'), line => line.Trim() == "Mod loaded: FastLoot and FastRecruit Revived");
    }

    [Fact]
    public void LoadWithoutSettingsKeepsDefaultsLogsTheErrorAndStillPatches()
    {
        var log = new MemoryStream();
        // The module's error goes to Harmony's FileLog, so pointing its writer at this stream lets
        // the test read it back; AutoFlush makes each write visible at once.
        FileLog.LogWriter = new StreamWriter(log) { AutoFlush = true };
        Load(null);
        Assert.Equal((InputKey.F, false, true), (FastLootInfo.InputKey, FastLootInfo.SkipWeaponNaming, FastLootInfo.UseShiftModifierForTroopRecruitmentAfterBattle));
        Assert.Contains("Error while initializing FastLoot and FastRecruit Revived!", System.Text.Encoding.UTF8.GetString(log.ToArray()));
        Assert.Equal(16, PatchedMethods);
    }

    [Fact]
    public void KeyIsIgnoredInTheTickAScreenOpens()
    {
        var loot = InventoryManager.OpenScreen(InventoryMode.Loot, "Axe");
        // The key goes down before the first tick after OpenScreen, so the single stack left on
        // the other side shows that frame ignores it.
        Input.PressKey(InputKey.F);
        Tick();
        Input.ReleaseKey(InputKey.F);
        Assert.Single(loot.LeftItemListVM);
    }

    [Fact]
    public void LootKeyTakesEveryStackThenCompletes()
    {
        var loot = InventoryManager.OpenScreen(InventoryMode.Loot, "Axe", "Boots", "Grain");
        // The first press moves all 3 stacks in their order; the second completes the
        // transactions, popping InventoryState back to MapState and dropping the stored view
        // model.
        Press(InputKey.F);
        Assert.Contains("Grabbed 3 stacks of items!", Said);
        Assert.Equal(new[] { "Axe", "Boots", "Grain" }, loot.RightItemListVM);
        Press(InputKey.F);
        Assert.IsType<MapState>(Active);
        Assert.Null(FastLootInfo.InventoryVM);
    }

    [Fact]
    public void LootKeyDoesNothingOutsideLootMode()
    {
        // In Trade mode the same press leaves the stack and the state untouched, so only Loot mode
        // is acted on.
        var trade = InventoryManager.OpenScreen(InventoryMode.Trade, "Axe");
        Press(InputKey.F);
        Assert.Single(trade.LeftItemListVM);
        Assert.IsType<InventoryState>(Active);
    }

    [Fact]
    public void PartyKeyTakesPrisonersThenWithShiftTroopsThenFinishes()
    {
        // Troops 5 and 3, prisoners 4: with Shift required, the key alone takes the 4 prisoners
        // and leaves both troop stacks; Shift+key then recruits 5+3=8 in order, and a third press
        // pops PartyState.
        var party = PartyScreenManager.OpenScreen(PartyScreenMode.Loot, new[] { 5, 3 }, new[] { 4 });
        Press(InputKey.F);
        Assert.Contains("Took 4 prisoners!", Said);
        Assert.Equal(2, party.OtherPartyTroops.Count);
        Press(InputKey.LeftShift, InputKey.F);
        Assert.Contains("Recruited 8 troops!", Said);
        Assert.Equal(new[] { 5, 3 }, party.MainPartyTroops.Select(troop => troop.Number));
        Press(InputKey.F);
        Assert.IsType<MapState>(Active);
        Assert.Null(FastLootInfo.PartyVM);
    }

    [Fact]
    public void PartyKeyAloneTakesTroopsWhenShiftIsNotRequired()
    {
        // With the flag off, the key alone recruits the 2 troops and the prisoner stack stays
        // behind, so troops come before prisoners in that case.
        FastLootInfo.UseShiftModifierForTroopRecruitmentAfterBattle = false;
        var party = PartyScreenManager.OpenScreen(PartyScreenMode.Loot, new[] { 2 }, new[] { 4 });
        Press(InputKey.F);
        Assert.Contains("Recruited 2 troops!", Said);
        Assert.Single(party.OtherPartyPrisoners);
    }

    [Fact]
    public void CraftingKeyCraftsOnceAndStopsAtTheNamingStage()
    {
        // Three materials and two presses leave 2: the first press crafts once and stops at the
        // naming stage, and a press in that stage crafts nothing more.
        var crafting = OpenCrafting(3);
        Press(InputKey.F);
        Press(InputKey.F);
        Assert.Equal((2, true), (crafting.Materials, crafting.WeaponDesign.IsInFinalCraftingStage));
    }

    [Fact]
    public void CraftingWithShiftOrSkippedNamingFinalizesEachUpToFiveTimes()
    {
        // With Shift, the first press crafts and finalizes five (7-5=2 left); the second crafts
        // only the 2 left, since IsMainActionEnabled turns false at 0, for 7 in all. With
        // SkipWeaponNaming set, the plain key crafts one and finalizes it: 3 becomes 2, 8 are
        // crafted and the naming stage ends closed.
        var crafting = OpenCrafting(7);
        Press(InputKey.LeftShift, InputKey.F);
        Assert.Equal((2, 5), (crafting.Materials, crafting.WeaponDesign.CraftedWeapons));
        Press(InputKey.LeftShift, InputKey.F);
        Assert.Equal((0, 7), (crafting.Materials, crafting.WeaponDesign.CraftedWeapons));
        FastLootInfo.SkipWeaponNaming = true;
        crafting.Materials = 3;
        Press(InputKey.F);
        Assert.Equal((2, 8, false), (crafting.Materials, crafting.WeaponDesign.CraftedWeapons, crafting.WeaponDesign.IsInFinalCraftingStage));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void CraftingKeyRunsTheMainActionWhenSmeltingOrRefining(bool smelting)
    {
        // Outside crafting mode ExecuteMainAction sets no naming stage, so one press runs the main
        // action once: 2 materials become 1.
        var crafting = OpenCrafting(2);
        (crafting.IsInCraftingMode, crafting.IsInSmeltingMode, crafting.IsInRefinementMode) = (false, smelting, !smelting);
        Press(InputKey.F);
        Assert.Equal(1, crafting.Materials);
    }

    [Fact]
    public void TournamentKeyBetsJoinsSkipsTheRoundThenLeaves()
    {
        var other = new CharacterObject();
        // Two rounds of one match each. The four presses bet MaximumBetValue (150), join the
        // player into round 0's first match, skip round 0 so CurrentRoundIndex becomes 1, and
        // finally leave, popping MissionState.
        var behavior = new TournamentBehavior(new TournamentRound(new TournamentMatch(other, other)), new TournamentRound(new TournamentMatch(other, other)));
        Open(new MissionState(), () => new TournamentVM(null, behavior) { IsBetButtonEnabled = true, MaximumBetValue = 150, CanPlayerJoin = true });
        Press(InputKey.F);
        Assert.Contains("Bet 150 denars!", Said);
        Press(InputKey.F);
        Assert.Contains(behavior.Rounds[0].Matches[0].Participants, participant => participant.Character == CharacterObject.PlayerCharacter);
        Press(InputKey.F);
        Assert.Contains("Skipped round!", Said);
        Assert.Equal(1, behavior.CurrentRoundIndex);
        Press(InputKey.F);
        Assert.IsType<MapState>(Active);
        Assert.Equal(150, behavior.BettedDenars);
    }

    [Fact]
    public void TournamentKeyDoesNothingWhileAMatchIsPlayed()
    {
        var tournament = Open(new MissionState(), () => new TournamentVM(null, new TournamentBehavior()) { IsCurrentMatchActive = true, IsBetButtonEnabled = true });
        Press(InputKey.F);
        Assert.True(tournament.IsBetButtonEnabled);
    }

    [Fact]
    public void ScoreboardKeyQuitsOnlyOnceTheBattleIsOver()
    {
        // ShowScoreboard is set but IsOver is not, so the first press must leave MissionState
        // active; once IsOver is set, the press quits and drops the stored scoreboard.
        var scoreboard = Open(new MissionState(), () => new SPScoreboardVM(new BattleSimulation()) { ShowScoreboard = true });
        Press(InputKey.F);
        Assert.IsType<MissionState>(Active);
        scoreboard.IsOver = true;
        Press(InputKey.F);
        Assert.IsType<MapState>(Active);
        Assert.Null(FastLootInfo.SPScoreboardVM);
    }

    [Fact]
    public void VillageMenuKeyOpensRecruitmentRecruitsAllThenFinishes()
    {
        // No state is pushed for a menu. A menu titled Village makes three presses open
        // recruitment, recruit all 4 volunteers and finish; the Castle test below gets no
        // recruitment. Destroy afterwards must clear the stored MenuContext.
        var menu = new MenuContext { GameMenu = new GameMenu(new TextObject("Village")), Volunteers = 4 };
        Press(InputKey.F);
        Press(InputKey.F);
        Assert.Equal((0, 4), (menu.Recruitment.Volunteers, menu.Recruitment.Recruited));
        Press(InputKey.F);
        Assert.Null(FastLootInfo.RecruitmentVM);
        menu.Destroy();
        Assert.Null(FastLootInfo.MenuContext);
    }

    [Fact]
    public void MenuKeyDoesNothingInOtherMenus()
    {
        var menu = new MenuContext { GameMenu = new GameMenu(new TextObject("Castle")), Volunteers = 4 };
        Press(InputKey.F);
        Assert.Null(menu.Recruitment);
    }

    [Fact]
    public void EncyclopediaMouseButtonsGoBackAndForwardWhenEnabled()
    {
        // Constructing MapScreen sets MapScreen.Instance, whose encyclopedia view carries the open
        // flag set here.
        new MapScreen().EncyclopediaScreenManager.IsEncyclopediaOpen = true;
        // At index 1 of two pages, the first X1 goes back to 0, and the second leaves it at 0 (not
        // -1) because IsBackEnabled is false there; X2 likewise stops at 1 because
        // IsForwardEnabled is false at History.Count - 1.
        var navigator = new EncyclopediaNavigatorVM(null, null) { HistoryIndex = 1 };
        navigator.History.AddRange(new[] { "Heroes", "Derthert" });
        Press(InputKey.X1MouseButton);
        Press(InputKey.X1MouseButton);
        Assert.Equal(0, navigator.HistoryIndex);
        Press(InputKey.X2MouseButton);
        Press(InputKey.X2MouseButton);
        Assert.Equal(1, navigator.HistoryIndex);
    }

    [Fact]
    public void PoppingEachStateDropsItsViewModel()
    {
        object[] Held() => new object[] { FastLootInfo.CharacterVM, FastLootInfo.QuestsVM, FastLootInfo.ClanVM, FastLootInfo.KingdomVM, FastLootInfo.CraftingVM };
        Open(new CharacterDeveloperState(), () => new CharacterDeveloperVM(null));
        Open(new QuestsState(), () => new QuestsVM(null));
        Open(new ClanState(), () => new ClanVM(null, null, null));
        Open(new KingdomState(), () => new KingdomManagementVM(null, null, null, default));
        OpenCrafting(1);
        Assert.All(Held(), Assert.NotNull);
        // All five states were pushed at level 0, so each PopState removes the topmost one,
        // leaving MapState.
        for (int i = 0; i < 5; i++) Game.Current.GameStateManager.PopState();
        Assert.All(Held(), Assert.Null);
    }
}
