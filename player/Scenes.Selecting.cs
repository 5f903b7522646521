// Selecting and editing furniture (J9): the selection menu around the selected piece (move, delete, scale, mirror,
// collision, the colour group, switch, image, pet animations and mute), the scale panel with its sliders and size text.
using System.Linq;
using Placing;
using Scaling;
using TMPro;
using UI.MenuSelecting;
using UnityEngine;
using UnityEngine.UI;
using static Player.Builder;

namespace Player
{
    public static partial class Scenes
    {
        static partial void ConfigureSelecting(GameObject systems, GameObject room, GameObject canvas)
        {
            var menu = Of<SelectingMenu>(canvas);
            var m = menu.gameObject;
            // B adds an Image child of the given name and puts a Button on it.
            Button B(GameObject parent, string name) => Add<Image>(parent, name).gameObject.AddComponent<Button>();
            var colors = Node(m, "colorTransform");
            // Five colour buttons sit 14 units apart along x, at 14, 28, 42, 56 and 70.
            var colorButtons = Enumerable.Range(0, 5).Select(i =>
            {
                var b = B(colors, "ColorButton" + i);
                ((RectTransform)b.transform).anchoredPosition = new Vector2(14 * (i + 1), 0);
                return b.gameObject.AddComponent<ColorButton>();
            }).ToList();
            // Nine buttons keyed by short name, each object named with "Button" appended: "move"
            // becomes moveButton.
            var buttons = "move delete scale mirror collision switch imageUpload anims mute".Split(' ').ToDictionary(n => n, n => B(m, n + "Button"));
            // The menu gets every button's transform, under the short name plus "Transform".
            foreach (var (n, b) in buttons) Set(menu, n + "Transform", b.transform);
            // Only these five go to the menu as buttons; move, delete, scale, mirror and collision
            // go to ObjectSelecting below, so collision is referenced by both.
            foreach (var n in "collision switch imageUpload anims mute".Split(' ')) Set(menu, n + "Button", buttons[n]);
            Set(menu, "colorTransform", colors.transform, "colorButtons", colorButtons, "paletteButton", B(colors, "paletteButton"), "petsAnimButtons",
                Enumerable.Range(0, 5).Select(i => B(m, "PetsAnimButton" + i).gameObject.AddComponent<PetsDLC.PetsAnimButton>()));
            // Script order: the menu sees Escape while a piece is selected (and stays closed) before the selection drops.
            Object.DestroyImmediate(Node(systems, "ObjectSelecting"));
            // The new ObjectSelecting picks from the Furniture, Decal and Pet layers.
            var selecting = Set(Node(systems, "ObjectSelecting").AddComponent<ObjectSelecting>(), "selectedObjectMenu", menu,
                "furnitureLayer", LayerMask.GetMask("Furniture", "Decal", "Pet"), "selectedMaterial", new Material((Shader)null) { name = "selectedMaterial" });
            foreach (var n in "move delete scale mirror collision".Split(' ')) Set(selecting, n + "Button", buttons[n]);
            var tool = Of<ScaleToolManager>(canvas);
            var panel = Node(tool.gameObject, "scalePanel");
            // Each scale slider spans 0.25 to 3; no starting value is set here.
            Slider S(string name) => Add<Slider>(panel, name, "minValue", 0.25f, "maxValue", 3f);
            Set(tool, "scalePanel", panel, "sliderX", S("sliderX"), "sliderY", S("sliderY"), "sliderZ", S("sliderZ"),
                "applyButton", B(panel, "applyButton"), "cancelButton", B(panel, "cancelButton"));
            Set(Of<ItemSize.ItemRealWorldSizeConverter>(canvas), "sizeText", Add<TextMeshProUGUI>(panel, "sizeText"));
        }
    }
}
