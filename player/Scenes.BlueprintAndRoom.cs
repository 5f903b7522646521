// Blueprint drawing (J4) and room building (J5): the blueprint canvas (tools, confirmation panel, grid and lines), the
// room's models as RoomCreationManager places them, the walls' window shader and a window and a door for the catalogue.
using BluePrint;
using Localization;
using RoomCreation;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Player.Builder;

namespace Player
{
    public static partial class Scenes
    {
        static partial void ConfigureBlueprintAndRoom(GameObject systems, GameObject room, GameObject canvas)
        {
            var ui = Of<BlueprintUI>(canvas);
            var panel = Node(ui.gameObject, "confirmationPanel");
            var yes = Add<Image>(panel, "yesButton").gameObject.AddComponent<Button>();
            var no = Add<Image>(panel, "noButton").gameObject.AddComponent<Button>();
            Set(Of<BluePrintConfirmationLocalization>(canvas), "yesText", Add<TextMeshProUGUI>(yes.gameObject, "Text"),
                "noText", Add<TextMeshProUGUI>(no.gameObject, "Text"), "sureText", Add<TextMeshProUGUI>(panel, "sureText"),
                "deleteAllText", Add<TextMeshProUGUI>(panel, "deleteAllText"), "deleteFurnitureText", Add<TextMeshProUGUI>(panel, "deleteFurnitureText"));
            Set(ui, "blueprintCanvas", ui.gameObject.AddComponent<Canvas>(), "confirmationPanel", panel, "yesConfirmationButton", yes,
                "noConfirmationButton", no, "deleteAllText", panel.transform.Find("deleteAllText").gameObject,
                "deleteAllFurnitureText", panel.transform.Find("deleteFurnitureText").gameObject, "darkColor", new Color(0.17f, 0.2f, 0.27f));
            Of<LineDrawer>(canvas).transform.SetParent(ui.transform, false);
            // Script order: LineDrawer sees the button released (and lets go of its point) before DrawingStateManager goes Idle.
            Object.DestroyImmediate(Of<DrawingStateManager>(systems).gameObject);
            Node(systems, "DrawingStateManager").AddComponent<DrawingStateManager>();
            Set(Of<WallHider>(systems), "innerWallsToggleButton", Add<Image>(canvas, "innerWallsToggleButton").gameObject.AddComponent<Button>());
            // The room's models stand on their base, walls run along their local z; walls, columns and their shadows come at
            // scale 100 (WallHider's ACTIVE_WALL_SCALE), colliders at 1.
            Vector3 wall = new Vector3(0.1f, 2, 1), column = new Vector3(0.1f, 2, 0.1f);
            foreach (var (name, size) in new[] { ("WallNormal", wall), ("WallInner", wall), ("Column", column), ("InnerColumn", column),
                         ("WallShadow", wall), ("ColumnShadow", column), ("WallCollider", wall), ("InnerWallCollider", wall),
                         ("ColumnCollider", column), ("InnerColumnCollider", column) })
            {
                var g = Resources.Load<GameObject>(name);
                var scale = name.EndsWith("Collider") ? 1 : 100;
                var box = new Bounds(Vector3.up * size.y / 2 / scale, size / scale);
                g.transform.localScale = Vector3.one * scale;
                if (g.TryGetComponent(out MeshFilter mesh)) mesh.sharedMesh.bounds = box;
                if (g.TryGetComponent(out BoxCollider collider)) (collider.center, collider.size) = (box.center, box.size);
            }
            // A wall's window shader takes the windows its trigger meets; windows and doors follow their wall.
            StandInEngine.BuildingAssets = true;
            foreach (var name in new[] { "WallNormal", "WallInner" })
            {
                var g = Resources.Load<GameObject>(name);
                var trigger = Node(g, "windows").AddComponent<BoxCollider>();
                trigger.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
                (trigger.center, trigger.size, trigger.isTrigger) = (g.GetComponent<BoxCollider>().center, g.GetComponent<BoxCollider>().size, true);
                Set(trigger.gameObject.AddComponent<WallWindowShaderController>(), "renderer", g.GetComponent<MeshRenderer>(), "boxCollider", trigger,
                    "windowsMask", LayerMask.GetMask("Window"));
            }
            StandInEngine.BuildingAssets = false;
            FurniturePrefab("Window", new Vector3(0.1f, 1, 1), "Furniture", g =>
            {
                var w = Add<BoxCollider>(g, "Window", "center", g.GetComponent<BoxCollider>().center, "size", g.GetComponent<BoxCollider>().size);
                w.gameObject.layer = LayerMask.NameToLayer("Window");
                w.gameObject.AddComponent<Rigidbody>().isKinematic = true;
                // Its own kinematic body keeps the walls' triggers meeting it once placing has removed the piece's.
                Set(w.gameObject.AddComponent<Window>(), "meshRenderer", g.GetComponent<MeshRenderer>());
            });
            FurniturePrefab("Door", new Vector3(0.1f, 1.9f, 0.9f), "Furniture", g => g.AddComponent<Door>());
        }
    }
}
