// Colours and painting (J11, J12): the colour picker panel of ColorSelectionManager (picker, recent colours, close
// button), the plane's colour button, the layers the mouse rays of colour selection and painting look for, outer
// columns painted like outer walls, and the room's surfaces starting with material "1".
using System.Linq;
using ColorSelection;
using RoomCreation.Walls;
using RoomCustomization;
using UnityEngine;
using UnityEngine.UI;
using static Player.Builder;

namespace Player
{
    public static partial class Scenes
    {
        static partial void ConfigurePainting(GameObject systems, GameObject room, GameObject canvas)
        {
            var panel = Of<ColorPicker>(canvas).gameObject;
            panel.transform.SetParent(Of<ColorSelectionManager>(canvas).transform, false);
            Of<RecentButtonsUI>(canvas).transform.SetParent(panel.transform, false);
            Set(Of<ColorSelectionManager>(canvas), "colorPicker", panel, "closeButton", Add<Image>(panel, "closeButton").gameObject.AddComponent<Button>());
            panel.SetActive(false);
            // A click on the floor is not one on a wall and the other way round, so neither closes the picker the other opened.
            Set(Of<WallsColorSelection>(systems), "walls", LayerMask.GetMask("Walls"), "furniture", LayerMask.GetMask("Furniture", "Floor"),
                "wallSurfaceLayer", LayerMask.GetMask("WallSurface"));
            Set(Of<FloorColorSelection>(systems), "floor", LayerMask.GetMask("Floor"), "blockLayer", LayerMask.GetMask("Furniture", "Walls"));
            // Script order: the menu sees Escape while painting is on (and stays closed) before painting stops.
            foreach (var name in new[] { "WallsPainting", "FloorPainting" })
            {
                Object.DestroyImmediate(Node(systems, name));
                Node(systems, name).AddComponent(GameType(name));
            }
            Set(Of<WallsPainting>(systems), "wallsLayer", LayerMask.GetMask("Walls"), "wallSurfaceLayer", LayerMask.GetMask("WallSurface"));
            Set(Of<FloorPainting>(systems), "floorLayer", LayerMask.GetMask("Floor"));
            Set(Of<PlaneColor>(systems), "enableButton", Add<Image>(canvas, "planeColorButton").gameObject.AddComponent<Button>());
            var column = Resources.Load<GameObject>("Column");
            Object.DestroyImmediate(column.GetComponent<BaseWall>());
            column.AddComponent<OuterWall>();
            // The furniture's wall colliders stand where the walls are (hidden ones too): they keep out of the walls' rays.
            foreach (var name in new[] { "WallCollider", "ColumnCollider", "InnerWallCollider", "InnerColumnCollider" })
                Resources.Load<GameObject>(name).layer = LayerMask.NameToLayer("Ignore Raycast");
            var walls = Resources.LoadAll<WallMaterialsData>("WallMaterials");
            foreach (var w in walls) w.material.SetVector("_Tiling", Vector2.one);
            // The room's surfaces start with material "1" (BaseWall's and BaseFloor's id), the first material being the frame.
            foreach (var name in new[] { "WallNormal", "WallInner", "Column", "InnerColumn", "FloorTile" })
            {
                var r = Resources.Load<GameObject>(name).GetComponent<Renderer>();
                var one = name == "FloorTile" ? Resources.LoadAll<FloorMaterialsData>("FloorMaterials").First(f => f.materialID == "1").material
                    : walls.First(w => w.materialID == "1").material;
                r.sharedMaterials = r.sharedMaterials.Select((m, i) => i == 0 ? m : one).ToArray();
            }
        }
    }
}
