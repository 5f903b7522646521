namespace GeneralSystems.Commands
{
    /// <summary>
    /// Undoable action. The implementations here destroy in DestroyCommand what Undo left inactive.
    /// </summary>
    public interface ICommand
    {
        void Execute();
        void Undo();
        void DestroyCommand();
    }
}
