// The main menu's panels (closed at start; the rooms panel is the save slots' own object) and the autosave
// messages, which the localization writes into the same two texts that AutoSaveUI fades in and out.
using Localization;
using TMPro;
using UI;
using UI.MainMenu;
using UnityEngine;
using static Player.Builder;

namespace Player
{
    public static partial class Scenes
    {
        static partial void ConfigureMenuAndSaves(GameObject systems, GameObject room, GameObject canvas)
        {
            var menu = Of<MainMenuUI>(canvas);
            var rooms = Of<RoomsSelectionManager>(canvas).transform;
            Set(menu, "roomSelectionPanel", rooms);
            foreach (var panel in new[] { Node(menu.gameObject, "settingsPanel").transform, rooms, Node(menu.gameObject, "creditsPanel").transform,
                         Of<Steam.Workshop.WorkshopUI>(canvas).transform })
                panel.localScale = Vector3.zero;
            var autoSave = Of<AutoSaveUI>(canvas).gameObject;
            var texts = new object[] { "beforeAutoSaveText", null, "autoSaveText", null };
            for (var i = 0; i < 4; i += 2)
                texts[i + 1] = Add<TextMeshProUGUI>(autoSave, (string)texts[i], "color", new Color(1, 1, 1, 0));
            Set(autoSave.GetComponent<AutoSaveUI>(), texts);
            Set(Of<InformationalMessagesLocalization>(canvas), texts);
        }
    }
}
