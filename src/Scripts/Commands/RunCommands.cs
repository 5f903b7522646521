/*
 * Polls the keyboard each frame and maps Control or Command with Shift+Z, or with Y, to redo, and
 * Control or Command with Z alone to undo, through CommandInvoker.
 */
using UnityEngine;

namespace GeneralSystems.Commands
{ 
    public class RunCommands : MonoBehaviour
    {
        public void Update()
        {
            // Redo tests come first because Ctrl+Shift+Z also satisfies the plain Ctrl+Z undo
            // test; with the order reversed that chord would undo.
            if (Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.Z))
            {
                CommandInvoker.RedoCommand();
            }
            else if (Input.GetKey(KeyCode.LeftCommand) && Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.Z))
            {
                CommandInvoker.RedoCommand();
            }
            else if (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.Y))
            {
                CommandInvoker.RedoCommand();
            }
            else if (Input.GetKey(KeyCode.LeftCommand) && Input.GetKeyDown(KeyCode.Y))
            {
                CommandInvoker.RedoCommand();
            }
            else if (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.Z))
            {
                CommandInvoker.UndoCommand();
            }
            else if (Input.GetKey(KeyCode.LeftCommand) && Input.GetKeyDown(KeyCode.Z))
            {
                CommandInvoker.UndoCommand();
            }
        }
    }
}
