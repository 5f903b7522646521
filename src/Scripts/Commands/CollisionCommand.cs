/*
 * Flips the collision flag on one furniture piece, so running the same toggle for both Execute and
 * Undo puts the flag back to where it was.
 */
using Furniture;

namespace GeneralSystems.Commands
{
    public class CollisionCommand : ICommand
    {
        private FurniturePiece _furniturePiece;

        public CollisionCommand(FurniturePiece furniturePiece)
        {
            _furniturePiece = furniturePiece;
        }

        public void Execute()
        {
            // Undo calls the same toggle, so Execute and Undo must alternate to keep the flag in
            // step with the history.
            ToggleCollision();
        }

        public void Undo()
        {
            ToggleCollision();
        }

        public void DestroyCommand() { }

        private void ToggleCollision()
        {
            _furniturePiece.collisionActive = !_furniturePiece.collisionActive;
        }
    }
}
