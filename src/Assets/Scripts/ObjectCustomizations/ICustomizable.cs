/*
 * Contract for objects that expose a single Customize action.
 */
namespace ObjectsCustomization
{
    public interface ICustomizable
    {
        void Customize();
    }
}
