// Furniture placing (J8) and the global placing rules (J21): the catalogue's furniture prefabs, the placing masks,
// the placeable surfaces on the walls and the catalogue tile's badges.
using System;
using Furniture;
using UnityEngine;
using static Player.Builder;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>
        /// Models come at scale 100: sizes in metres are divided by it for the local mesh and
        /// collider, and localScale multiplies them back.
        /// </summary>
        public const float FurnitureScale = 100;

        /// A blank furniture piece as the game's models come: scale 100, pivot at the bottom centre, box collider.
        public static GameObject FurniturePrefab(string name, Vector3 size, string layer, Action<GameObject> extra = null) =>
            Prefab(name, g =>
            {
                // A chair of 0.5 x 0.9 x 0.5 m gets local 0.005 x 0.009 x 0.005, which the scale
                // of 100 turns back into 0.5 m wide in the world.
                var local = size / FurnitureScale;
                g.layer = LayerMask.NameToLayer(layer);
                g.transform.localScale = Vector3.one * FurnitureScale;
                // The bounds are centred at half height, so the pivot sits at the bottom centre.
                g.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = name, bounds = new Bounds(Vector3.up * local.y / 2, local) };
                // Two materials, named after the piece with "0" and "1" appended.
                g.AddComponent<MeshRenderer>().sharedMaterials = new[] { new Material((Shader)null) { name = name + "0" }, new Material((Shader)null) { name = name + "1" } };
                var box = g.AddComponent<BoxCollider>();
                box.center = Vector3.up * local.y / 2;
                box.size = local;
                g.AddComponent<FurniturePiece>();
                // extra runs after the collider and FurniturePiece exist, so a callback can read
                // the BoxCollider, as the window's does.
                extra?.Invoke(g);
            });

        /// A surface other furniture stands on, on top of a piece of the given size.
        public static GameObject AdditionalSurface(GameObject piece, Vector3 size)
        {
            var s = Node(piece, "Surface");
            // The layer name is spelled "AditionalSurface" here and in the placing masks below,
            // and the two must match.
            s.layer = LayerMask.NameToLayer("AditionalSurface");
            var box = s.AddComponent<BoxCollider>();
            // For the 0.75 m table the slab is centred at 0.76 m and is 0.02 m thick, so it spans
            // 0.75 to 0.77 m and its bottom lies flush with the tabletop.
            box.center = Vector3.up * (size.y + 0.01f) / FurnitureScale;
            box.size = new Vector3(size.x, 0.02f, size.z) / FurnitureScale;
            return s;
        }

        static partial void ConfigurePlacing(GameObject systems, GameObject room, GameObject canvas)
        {
            FurniturePrefab("Chair", new Vector3(0.5f, 0.9f, 0.5f), "Furniture");
            var table = new Vector3(1.2f, 0.75f, 0.7f);
            FurniturePrefab("Table", table, "Furniture", g => AdditionalSurface(g, table));
            FurniturePrefab("TableLamp", new Vector3(0.2f, 0.4f, 0.2f), "Furniture");
            FurniturePrefab("Picture", new Vector3(0.03f, 0.4f, 0.6f), "Furniture");
            FurniturePrefab("RacingSeat", new Vector3(0.6f, 1f, 1.2f), "Furniture");
            foreach (var name in new[] { "WallNormal", "WallInner" })
            {
                var wall = Resources.Load<GameObject>(name).GetComponent<BoxCollider>();
                var surface = Node(wall.gameObject, "WallSurface");
                surface.layer = LayerMask.NameToLayer("WallSurface");
                var box = surface.AddComponent<BoxCollider>();
                box.center = wall.center;
                // The wall's thin axis is stretched by 1.5, so a thickness t becomes 1.5t and the
                // surface stands t/4 out of each face while keeping length and height.
                box.size = Vector3.Scale(wall.size, wall.size.x < wall.size.z ? new Vector3(1.5f, 1, 1) : new Vector3(1, 1, 1.5f));
            }
            int Mask(params string[] names) => LayerMask.GetMask(names);
            // noFurnitureMask and freePlacementMask get the same four layers.
            Set(Of<Placing.PlacingObjects>(systems), "additionalSurface", Mask("AditionalSurface"), "wallSurface", Mask("WallSurface"),
                "wallsColliders", Mask("Walls"), "floorMask", Mask("Floor"),
                "noFurnitureMask", Mask("Floor", "WallSurface", "AditionalSurface", "Ground"),
                "freePlacementMask", Mask("Floor", "WallSurface", "AditionalSurface", "Ground"));
            var tile = Tile<UI.MenuItemFurniture>().transform;
            // The tile template's new, updated and lock badges start hidden.
            foreach (var badge in new[] { "newIcon", "updatedIcon", "lockIcon" }) tile.Find(badge).gameObject.SetActive(false);
            // The child named "rectTransform" is destroyed, and the tile's own transform takes its
            // place in the field.
            UnityEngine.Object.DestroyImmediate(tile.Find("rectTransform").gameObject);
            Set(tile.GetComponent<UI.MenuItemFurniture>(), "rectTransform", tile);
        }
    }
}
