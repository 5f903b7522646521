// The Workshop: the main menu's workshop panel (WorkshopUI with a tab per upload panel: furniture, wallpaper, floor),
// the upload messages, the loading text and the Workshop downloaders' surfaces.
using System.Linq;
using Steam.Workshop;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Player.Builder;

namespace Player
{
    public static partial class Scenes
    {
        static partial void ConfigureWorkshop(GameObject systems, GameObject room, GameObject canvas)
        {
            // The panel starts at zero scale rather than inactive, and MainMenuUI receives its
            // transform as workshopPanel.
            var ui = Of<WorkshopUI>(canvas).gameObject;
            Set(Of<UI.MainMenu.MainMenuUI>(canvas), "workshopPanel", ui.transform);
            ui.transform.localScale = Vector3.zero;
            // The upload UI made by AddAll is renamed and moved under the workshop panel to become
            // the wallpaper tab. The floor tab gets a second upload UI below.
            var wallpaper = Of<MaterialsUploadUI>(canvas).gameObject;
            wallpaper.name = "Wallpaper";
            wallpaper.transform.SetParent(ui.transform, false);
            var panels = new[] { Node(ui, "Furniture"), wallpaper, Node(ui, "Floor") };
            panels[2].AddComponent<MaterialsUploadUI>();
            // The loop covers only indexes 1 and 2, the two material panels. Each gets its tag and
            // tiling sliders from 0.1 to 10, starting at 1.
            for (var i = 1; i < 3; i++)
                Set(panels[i].GetComponent<MaterialsUploadUI>(), "tags", new[] { i == 1 ? "wallpaper" : "floor" }, "red", Color.red,
                    "textureImages", new[] { Add<Image>(panels[i], "preview") },
                    "xSlider", Add<Slider>(panels[i], "xSlider", "minValue", 0.1f, "maxValue", 10f, "value", 1f),
                    "ySlider", Add<Slider>(panels[i], "ySlider", "minValue", 0.1f, "maxValue", 10f, "value", 1f));
            Set(ui.GetComponent<WorkshopUI>(), "inactiveColor", Color.gray, "allButtons",
                panels.Select(p => Add<TabButton>(ui, p.name + "Tab", "view", p)));
            var loc = Of<Localization.WorkshopLocalization>(canvas);
            // The first seven fields sit on one panel each. The next five repeat on all three
            // panels with suffixes 1 to 3, for example ("uploadText2", 1). TrimEnd strips the
            // digit, so that label is the "uploadText" node on the Wallpaper panel.
            foreach (var (field, panel) in new[] { ("filePath", 0), ("placeOnTableShelf", 0), ("placeOnWall", 0), ("placeOnFloor", 0),
                         ("isCarpet", 0), ("tilingWall", 1), ("tilingFloor", 2) }.Select(f => (f.Item1 + "Text", f.Item2))
                         .Concat(new[] { "workshopTitle", "imageUpload", "itemDescription", "enter", "upload" }
                             .SelectMany(f => Enumerable.Range(0, 3).Select(i => (f + "Text" + (i + 1), i)))))
                Set(loc, field, Add<TextMeshProUGUI>(panels[panel], field.TrimEnd('1', '2', '3')));
            var messages = Of<UploadMessagesManager>(canvas).gameObject;
            // Both message groups start at alpha 0.
            foreach (var group in new[] { "errorCanvasGroup", "notificationCanvasGroup" })
                Set(messages.GetComponent<UploadMessagesManager>(), group, Add<CanvasGroup>(messages, group, "alpha", 0f));
            Add<Localization.WorkshopMessagesLocalization>(canvas, "WorkshopMessagesLocalization", "errorMessageText",
                Add<TextMeshProUGUI>(messages, "errorCanvasGroup/Text"));
            // The loading text starts disabled.
            var loading = Of<UI.LoadingWorkshopItemsUI>(canvas).gameObject.AddComponent<TextMeshProUGUI>();
            loading.enabled = false;
            Set(loading.GetComponent<UI.LoadingWorkshopItemsUI>(), "textField", loading);
            // Each surface gets its own layer mask, and the collide mask joins Furniture and
            // Walls.
            Set(Of<FurnitureSoGenerator>(systems), "floorSurface", LayerMask.GetMask("Floor"), "wallSurface", LayerMask.GetMask("WallSurface"),
                "tableShelfSurface", LayerMask.GetMask("AditionalSurface"), "collideSurface", LayerMask.GetMask("Furniture", "Walls"));
        }
    }
}
