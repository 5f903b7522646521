/*
 * Contract for objects with an on/off state that can be toggled or set directly.
 */
namespace GeneralSystems.Switchable
{
    public interface ISwitchable
    {
        bool ActiveState { get; set; }
        bool DisableOnSelect { get; set; }
        void SwitchActiveState();
        void TurnOn();
        void TurnOff();
    }
}
