/*
 * Members of the main-menu entries in the Localization namespace.
 */
namespace Localization
{
    public enum MainMenuFields
    {
        Play,
        Load,
        Settings,
        Workshop,
        Exit
    }
}
