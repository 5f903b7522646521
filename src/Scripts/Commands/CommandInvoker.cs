/*
 * Keeps a bounded undo and redo history of commands in static lists, shared by every caller of the
 * static methods. A new command clears the redo list, runs, and joins the undo list. Undo moves
 * the newest entry to the redo list, and redo re-executes it back onto the undo list. Saving,
 * loading, some blueprint actions and some room generation discard the whole history through
 * DestroyCommands. While an object is being placed, undo and redo are blocked until it is placed
 * or removed.
 */
using System.Collections.Generic;
using BluePrint;
using Placing;
using RoomCreation;
using Saving;
using UnityEngine;

namespace GeneralSystems.Commands
{
    public class CommandInvoker : MonoBehaviour
    {
        /// <summary>
        /// Once the undo list grows past this count, the oldest command is destroyed and dropped.
        /// </summary>
        private const int COMMANDS_STACK_SIZE = 20;
        
        private static readonly List<ICommand> UndoList = new List<ICommand>();
        private static readonly List<ICommand> RedoList = new List<ICommand>();

        /// <summary>
        /// Only UndoCommand and RedoCommand check this flag; ExecuteCommand still runs while
        /// placement is in progress.
        /// </summary>
        private static bool _executionBlocked = false;
        
        private void Awake()
        {
            SaveManager.OnSave += DestroyCommands;
            SaveManager.OnGameLoaded += DestroyCommands;
            RoomCreationManager.OnRoomGenerated += DestroyCommands;
            BlueprintUI.OnDeleteAllPressed += DestroyCommands;
            BlueprintUI.OnDeleteFurniturePressed += DestroyCommands;
            PlacingObjects.OnNewObjectSet += BlockExecution;
            PlacingObjects.OnObjectPlaced += UnBlockExecution;
            PlacingObjects.OnHoveringObjectRemoved += UnBlockExecution;
        }

        private void BlockExecution()
        {
            _executionBlocked = true;
        }

        private void UnBlockExecution()
        {
            _executionBlocked = false;
        }

        /// <summary>
        /// newCommand is false only for redo, which must keep the rest of the redo list intact.
        /// </summary>
        public static void ExecuteCommand(ICommand command, bool newCommand = true)
        {
            if (newCommand)
            {
                // Redo entries are destroyed before clearing so each can release what it holds,
                // such as hidden deleted objects.
                foreach (ICommand redoCommand in RedoList)
                {
                    redoCommand.DestroyCommand();
                }

                RedoList.Clear();
            }

            command.Execute();
            UndoList.Add(command);
            // Example: with 20 commands stored, a 21st makes the count 21, so entry 0 is destroyed
            // and removed, leaving 20.
            if (UndoList.Count > COMMANDS_STACK_SIZE)
            {
                UndoList[0].DestroyCommand();
                UndoList.RemoveAt(0);
            }
        }

        public static void UndoCommand()
        {
            if (_executionBlocked)
            {
                return;
            }
            
            if (UndoList.Count > 0)
            {
                // The newest command is at the end of the list; undone commands are not destroyed,
                // only moved, so they can be redone.
                ICommand command = UndoList[^1];
                command.Undo();
                RedoList.Add(command);
                UndoList.Remove(command);
            }
        }

        public static void RedoCommand()
        {
            if (_executionBlocked)
            {
                return;
            }
            
            if (RedoList.Count > 0)
            {
                ICommand command = RedoList[^1];
                // Re-executing appends the command to the undo list again; it is removed from the
                // redo list only afterwards.
                ExecuteCommand(command, false);
                RedoList.Remove(command);
            }
        }

        private void DestroyCommands()
        {
            foreach (ICommand command in RedoList)
            {
                command.DestroyCommand();
            }

            RedoList.Clear();

            foreach (ICommand command in UndoList)
            {
                command.DestroyCommand();
            }

            UndoList.Clear();
        }

        /// <summary>
        /// This overload fits an event that passes two Vector2 bounds and a flag; the history is
        /// kept when sameSize is true and cleared otherwise.
        /// </summary>
        private void DestroyCommands(Vector2 min, Vector2 max, bool sameSize)
        {
            if (!sameSize)
            {
                DestroyCommands();
            }
        }

        private void OnDestroy()
        {
            SaveManager.OnSave -= DestroyCommands;
            SaveManager.OnGameLoaded -= DestroyCommands;
            RoomCreationManager.OnRoomGenerated -= DestroyCommands;
            BlueprintUI.OnDeleteAllPressed -= DestroyCommands;
            BlueprintUI.OnDeleteFurniturePressed -= DestroyCommands;
            PlacingObjects.OnNewObjectSet -= BlockExecution;
            PlacingObjects.OnObjectPlaced -= UnBlockExecution;
            PlacingObjects.OnHoveringObjectRemoved -= UnBlockExecution;
        }
    }
}
