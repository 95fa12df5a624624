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
    private const string Id = "com.meltaro.FastLootRevived";
    private readonly StringWriter output = new();
    private MBSubModuleBase subModule;

    public FastLootSubModuleTests() => Load(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "settings.ini")));

    private string Said => output.ToString();
    private static GameState Active => Game.Current.GameStateManager.ActiveState;
    private static int PatchedMethods => Harmony.GetAllPatchedMethods().Count(method => Harmony.GetPatchInfo(method).Owners.Contains(Id));

    // The game, run from bin/Win64_Shipping_Client, with the module's settings.ini (if any) in ../../Modules/FastLootRevived.
    private void Load(string settings)
    {
        string game = Directory.CreateTempSubdirectory().FullName;
        Directory.CreateDirectory(game + "/bin/Win64_Shipping_Client");
        Directory.CreateDirectory(game + "/Modules/FastLootRevived");
        if (settings != null) File.WriteAllText(game + "/Modules/FastLootRevived/settings.ini", settings);
        Directory.SetCurrentDirectory(game + "/bin/Win64_Shipping_Client");
        new Harmony(Id).UnpatchAll(Id);
        foreach (var field in typeof(FastLootInfo).GetFields().Where(field => !field.FieldType.IsValueType)) field.SetValue(null, null);
        Console.SetOut(output);
        string type = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "SubModule.xml")).Descendants("SubModuleClassType").Single().Attribute("value").Value;
        subModule = (MBSubModuleBase)Activator.CreateInstance(typeof(FastLootInfo).Assembly.GetType(type));
        subModule.OnSubModuleLoad();
        Game.Current = new Game();
        Game.Current.GameStateManager.PushState(new MapState());
    }

    [Fact]
    public void LoadReadsSettingsPatchesAndSaysLoadedOnce()
    {
        Load("FastLootKey=34\nSkipWeaponNaming=true\nUseShiftModifierForTroopRecruitmentAfterBattle=false\n");
        Assert.Equal(((InputKey)34, true, false), (FastLootInfo.InputKey, FastLootInfo.SkipWeaponNaming, FastLootInfo.UseShiftModifierForTroopRecruitmentAfterBattle));
        Assert.Equal(16, PatchedMethods);
        subModule.OnBeforeInitialModuleScreenSetAsRoot();
        subModule.OnBeforeInitialModuleScreenSetAsRoot();
        Assert.Single(Said.Split('\n'), line => line.Trim() == "Mod loaded: FastLoot and FastRecruit Revived");
    }

    [Fact]
    public void LoadWithoutSettingsKeepsDefaultsLogsTheErrorAndStillPatches()
    {
        var log = new MemoryStream();
        FileLog.LogWriter = new StreamWriter(log) { AutoFlush = true };
        Load(null);
        Assert.Equal((InputKey.F, false, true), (FastLootInfo.InputKey, FastLootInfo.SkipWeaponNaming, FastLootInfo.UseShiftModifierForTroopRecruitmentAfterBattle));
        Assert.Contains("Error while initializing FastLoot and FastRecruit Revived!", System.Text.Encoding.UTF8.GetString(log.ToArray()));
        Assert.Equal(16, PatchedMethods);
    }
}
