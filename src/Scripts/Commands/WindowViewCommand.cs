/*
 * Undoable window-view change: the view ID current at construction is kept as the undo target, and
 * Execute and Undo set one ID or the other.
 */
using RoomCustomization;

namespace GeneralSystems.Commands
{
    public class WindowViewCommand : ICommand
    {
        private readonly int _oldID;
        private readonly int _newID;

        public WindowViewCommand(int newID)
        {
            // Read at construction, so the command must be built before the view changes.
            _oldID = WindowViewCustomization.CurrentViewID;
            _newID = newID;
        }

        public void Execute()
        {
            WindowViewCustomization.SetView(_newID);
        }

        public void Undo()
        {
            WindowViewCustomization.SetView(_oldID);
        }

        public void DestroyCommand()
        {
        }
    }
}
