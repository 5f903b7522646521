/*
 * Holds the current game state as static shared data; UpdateGameState stores a new state and
 * notifies OnGameStateChanged listeners, unless StateChangeBlocked is set, which silently drops
 * the request.
 */
using System;
using UnityEngine;

namespace GeneralSystems
{
    public class GameManager : MonoBehaviour
    {
        public static GameState CurrentState;

        public static bool StateChangeBlocked;

        public static event Action<GameState> OnGameStateChanged;

        public static void UpdateGameState(GameState newState)
        {
            if (StateChangeBlocked) return;
            
            CurrentState = newState;

            OnGameStateChanged?.Invoke(CurrentState);
        }
    }
}
