// Stands in for Mount & Blade II: Bannerlord (TaleWorlds.Core, Library, Localization, InputSystem, MountAndBlade): a plain stand-in, not the game.
using System;
using System.Collections.Generic;
using System.Linq;

namespace TaleWorlds.Core
{
    public class Game
    {
        public static Game Current { get; set; }
        public GameStateManager GameStateManager { get; } = new GameStateManager();
    }

    public abstract class GameState
    {
        public int Level { get; internal set; }
    }

    public class GameStateManager
    {
        private readonly List<GameState> _gameStates = new List<GameState>();

        public IEnumerable<GameState> GameStates => _gameStates; // bottom to top
        public GameState ActiveState => _gameStates.LastOrDefault();

        public void PushState(GameState gameState, int level = 0)
        {
            gameState.Level = level;
            _gameStates.Add(gameState);
        }

        public void PopState(int popLevel = 0) => _gameStates.RemoveAt(_gameStates.FindLastIndex(state => state.Level == popLevel));
    }

    public class InformationMessage
    {
        public InformationMessage(string information) => Information = information;
        public string Information { get; }
    }

    public static class InformationManager
    {
        public static void DisplayMessage(InformationMessage message) => Console.WriteLine(message.Information);

        public static void HideInquiry() { } // the stand-in shows no inquiries
    }

    public class Crafting { }

    public class WeaponComponentData { }

    public class ItemObject
    {
        public enum ItemUsageSetFlags { }
    }
}

namespace TaleWorlds.Library
{
    public class ViewModel
    {
        public void ExecuteCommand(string commandName, object[] parameters) => GetType().GetMethod(commandName).Invoke(this, parameters);
    }
}

namespace TaleWorlds.Localization
{
    public class TextObject
    {
        private readonly string _value;
        public TextObject(string value) => _value = value;
        public override string ToString() => _value;
    }
}

namespace TaleWorlds.InputSystem
{
    public enum InputKey { F = 33, LeftShift = 42, RightShift = 54, X1MouseButton = 227, X2MouseButton = 228 }

    public static class Input
    {
        private static readonly HashSet<InputKey> Down = new HashSet<InputKey>(), Pressed = new HashSet<InputKey>();

        /// <summary>
        /// Pressed holds a key only from its PressKey until the next EndFrame, and a key already
        /// down is not pressed again, so IsKeyPressed is true for one tick per press; the game's
        /// Input reads the real devices instead, while here state changes only through these calls.
        /// </summary>
        public static bool IsKeyPressed(InputKey key) => Pressed.Contains(key);
        public static bool IsKeyDown(InputKey key) => Down.Contains(key);

        // The game's part: a key goes down or up, and a frame ends.
        internal static void PressKey(InputKey key)
        {
            if (Down.Add(key)) Pressed.Add(key);
        }

        internal static void ReleaseKey(InputKey key) => Down.Remove(key);
        internal static void EndFrame() => Pressed.Clear();
    }
}

namespace TaleWorlds.MountAndBlade
{
    public abstract class MBSubModuleBase
    {
        protected internal virtual void OnSubModuleLoad() { }
        protected internal virtual void OnBeforeInitialModuleScreenSetAsRoot() { }
        protected internal virtual void OnApplicationTick(float dt) { }
    }

    public class MissionState : Core.GameState { }
}
