// The game's part, and no more: loads the module as Bannerlord does, then a player loots after a battle with its key.
using System.Reflection;
using System.Xml.Linq;
using TaleWorlds.CampaignSystem;
using TaleWorlds.Core;
using TaleWorlds.InputSystem;
using TaleWorlds.MountAndBlade;

const string module = "../../Modules/FastLootRevived/";
// Takes the first SubModule element; Value then reads the value attribute of a named child such as
// DLLName, and throws NullReferenceException if the child or its attribute is missing.
var subModule = XDocument.Load(module + "SubModule.xml").Descendants("SubModule").First();
string Value(string name) => subModule.Element(name).Attribute("value").Value;
// The DLL is loaded from the program's own folder, not the module folder; the named class needs a
// public parameterless constructor and must derive from MBSubModuleBase, or this throws.
var loaded = (MBSubModuleBase)Activator.CreateInstance(
    Assembly.LoadFrom(Path.Combine(AppContext.BaseDirectory, Value("DLLName"))).GetType(Value("SubModuleClassType")));
loaded.OnSubModuleLoad();
loaded.OnBeforeInitialModuleScreenSetAsRoot();

// The key number is what follows the first '=' on settings.ini's first line: FastLootKey=33 gives
// InputKey.F. A missing file, a line without '=' or a non-number throws.
var key = (InputKey)int.Parse(File.ReadLines(module + "settings.ini").First().Split('=')[1]);
// All the given keys go down together for one tick after an empty tick; EndFrame after each tick
// ends the press's frame, and the keys are released only afterwards.
void Press(params InputKey[] keys)
{
    loaded.OnApplicationTick(0.016f); // the frame after a screen opens
    Input.EndFrame();
    foreach (var down in keys) Input.PressKey(down);
    loaded.OnApplicationTick(0.016f);
    Input.EndFrame();
    foreach (var down in keys) Input.ReleaseKey(down);
}

// MapState goes at the bottom so each screen pushed on top has a state to return to when popped.
Game.Current = new Game();
Game.Current.GameStateManager.PushState(new MapState());

var loot = InventoryManager.OpenScreen(InventoryMode.Loot, "Sturgian Axe", "Leather Boots", "Grain", "Salt");
Console.WriteLine($"Loot screen: {loot.LeftItemListVM.Count} stacks. Pressing {key}.");
// As the tests expect, the first press takes every stack and the second completes the screen.
Press(key);
Press(key);

var party = PartyScreenManager.OpenScreen(PartyScreenMode.Loot, new[] { 6, 3 }, new[] { 4, 1 });
Console.WriteLine($"Party screen: {party.OtherPartyTroops.Sum(troop => troop.Number)} troops, {party.OtherPartyPrisoners.Sum(troop => troop.Number)} prisoners. Pressing Shift+{key}, then {key} twice.");
// With the troops and prisoners here, the printed totals show what the three presses moved: 6+3=9
// troops and 4+1=5 prisoners.
Press(InputKey.LeftShift, key);
Press(key);
Press(key);
Console.WriteLine($"Taken: {loot.RightItemListVM.Count} stacks, {party.MainPartyTroops.Sum(troop => troop.Number)} troops, {party.MainPartyPrisoners.Sum(troop => troop.Number)} prisoners; back on the {Game.Current.GameStateManager.ActiveState.GetType().Name}.");
