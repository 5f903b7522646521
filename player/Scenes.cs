// The scenes as the game's Unity project has them: the boot scene (loading canvas, SceneLoad) and
// MainScene (systems, room, cameras, UI), with the prefabs they instantiate. Blank placeholder art.
using System;
using System.Collections.Generic;
using System.Linq;
using BluePrint;
using GeneralSystems;
using RoomCreation;
using RoomCreation.Walls;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Player.Builder;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>
        /// This is the spacing between neighbouring blueprint grid points, in both directions.
        /// </summary>
        public const float PointsDistance = 168f;

        /// <summary>
        /// Registers the MainScene builder under its scene name, then makes the event system and
        /// the loading canvas with SceneLoad, and activates both together.
        /// </summary>
        public static void Boot()
        {
            StandInEngine.UseMainThreadContext();
            SceneManager.Register("MainScene", MainScene);
            var events = Root("EventSystem");
            events.AddComponent<EventSystem>();
            var loading = Root("LoadingCanvas", true);
            Add<SceneLoad>(loading, "SceneLoad", "loadingCanvas", loading.GetComponent<Canvas>());
            Activate(events, loading);
        }

        // The scene's objects, one a game component, by class name.
        private const string SystemTypes =
            "Storage GameManager ObjectPlacer AudioManager SaveManager LinesSaveLoad FurnitureSaveLoad WallsSaveLoad " +
            "FloorSaveLoad PlaneSaveLoad SettingsSaveLoad WeatherSaveLoad WindowsSaveLoad LanguageSaveLoad SaveSlotsSaveLoad " +
            "CommandInvoker RunCommands WeatherController RoomCreationManager RoomEdgesCalculation WallHider ColumnsPlacing " +
            "WindowViewCreation WallsCollidersCreation FurnitureHider WallsShadowCreation LightPlacing RoomRotation " +
            "PlacingObjects ObjectSelecting GlobalPlacingRules WallsPainting FloorPainting WindowViewCustomization " +
            "WallsColorSelection FloorColorSelection PlaneColor ParticleManager LanguageManager SteamManager SteamWorkshop " +
            "WorkshopDownloader ModelLoader FurnitureSoGenerator MaterialConverter WorkshopWallpaperSoGenerator " +
            "WorkshopFloorSoGenerator CustomWallpaperSoGenerator CustomFloorSoGenerator DrawingStateManager ScreenshotTaker " +
            "CameraModeController";

        /// <summary>
        /// Names are split on single spaces, so a double space yields an empty name that GameType
        /// can't match. Each name also becomes its node's name, which the part files address by
        /// path, such as "GeneralSettings/…" or "TipsManager/…".
        /// </summary>
        private const string UiTypes =
            "MainMenuUI RoomsSelectionManager ControlsSettings GeneralSettings VideoSettings SettingsTabController " +
            "ThemeSwitchButton BlueprintUI BlueprintMessageLogger LineDrawer FurnitureHolder WallpapersHolder FloorsHolder " +
            "WindowViewsHolder ItemsSelection LeftUIMenu SelectingMenu ScaleToolManager ItemRealWorldSizeConverter " +
            "ColorSelectionManager ColorPicker RecentButtonsUI CustomWallpaperUpload CustomFloorUpload WeatherCustomization " +
            "AutoSaveUI ItemRemovalUI GlobalPlacingRulesUI NewGameText DreamGardenPromoUI SteamOverlayButton DLCHoverImage " +
            "MaterialsUploadUI UploadMessagesManager WorkshopUI WorkshopWallsHolder WorkshopFloorsHolder LoadingWorkshopItemsUI " +
            "TipsManager ScreenshotManager FloorTabOpenEventsInvoker FloorTipNew MainMenuLocalization NewsLocalization " +
            "RecommendationLocalization RoomsLoadingLocalization SettingsLocalization CustomUploadLocalization " +
            "CustomWeatherLocalization InformationalMessagesLocalization TwitterLocalization TipsLocalization " +
            "BlueprintLocalization BluePrintConfirmationLocalization WorkshopLocalization";

        /// <summary>
        /// Looks in the assembly holding Storage for a MonoBehaviour with exactly this simple name.
        /// Single throws if none or several match, for example same-named classes in two
        /// namespaces.
        /// </summary>
        private static Type GameType(string name) =>
            typeof(Storage).Assembly.GetTypes().Single(t => t.Name == name && typeof(MonoBehaviour).IsAssignableFrom(t));

        private static void AddAll(GameObject root, string names)
        {
            // Each name gets a node of that name under root, carrying the component of the same
            // name.
            foreach (var name in names.Split(' ')) Node(root, name).AddComponent(GameType(name));
        }

        private static void MainScene()
        {
            // Prefabs runs first because LinePrefab, FloorPrefab and CeilingPrefab are read below
            // and in Configure.
            Prefabs();
            var systems = Root("Systems");
            var room = Root("Room");
            var canvas = Root("Canvas", true);
            // SharedObjects and Cameras fill Shared before any component is wired, and Configure
            // reads from it, for example furnitureParent.
            SharedObjects(room);
            var cameras = Root("Cameras");
            Cameras(cameras);
            AddAll(systems, SystemTypes);
            AddAll(canvas, UiTypes);
            var blueprint = Node(canvas, "LineDrawer");
            var grid = Node(blueprint, "Grid");
            var points = new Dictionary<(int, int), BlueprintPoint>();
            // Builds a 14 by 8 grid of points named Point_i_j. Point (0,0) lands at (-1096.5, 588)
            // and (13,7) at (1087.5, -588), so the grid is centred on the origin.
            for (var i = 0; i < 14; i++)
                for (var j = 0; j < 8; j++)
                {
                    var p = Add<BlueprintPoint>(grid, $"Point_{i}_{j}");
                    ((RectTransform)p.transform).anchoredPosition = GridPoint(i, j);
                    Add<Image>(p.gameObject, "");
                    // The dictionary lets the room loop's (i, j) pairs be turned back into points.
                    points[(i, j)] = p;
                }
            // startRoom uses RoomLoop(5, 2, 4, 3), whose farthest point, (9, 5), lies inside the
            // grid. A loop that left 0–13 by 0–7 would throw on the dictionary lookup.
            Set(blueprint.GetComponent<LineDrawer>(), "linePrefabNormal", LinePrefab, "linesParent", Node(blueprint, "Lines").transform,
                "startRoom", RoomLoop(5, 2, 4, 3).Select(c => points[c]).ToList());
            // Activation comes last, after Configure has wired every field.
            Configure(systems, room, canvas);
            Activate(systems, room, cameras, canvas);
        }

        // 14x8 points: LineDrawer's outside search walks the squares between them, centred from (-1180.5, 672).
        public static Vector2 GridPoint(int i, int j) => new Vector2(-1096.5f + i * PointsDistance, 588f - j * PointsDistance);

        /// The grid points around a w x h rectangle from (i, j), in drawing order, back to the first.
        public static List<(int, int)> RoomLoop(int i, int j, int w, int h)
        {
            // For (5, 2, 4, 3) the loop runs along the top (5,2)…(8,2), the right (9,2)…(9,4), the
            // bottom (9,5)…(6,5), then the left from (5,5) down to (5,2). That gives 2w + 2h + 1 =
            // 15 entries, with the first repeated at the end.
            var loop = new List<(int, int)>();
            for (var x = 0; x < w; x++) loop.Add((i + x, j));
            for (var y = 0; y < h; y++) loop.Add((i + w, j + y));
            for (var x = w; x > 0; x--) loop.Add((i + x, j + h));
            for (var y = h; y >= 0; y--) loop.Add((i, j + y));
            return loop;
        }

        private static void SharedObjects(GameObject room)
        {
            // Other steps read these objects by key. furnitureParent becomes the default parent
            // for placing and selecting.
            Shared["defaultParent"] = Node(room, "Pivot");
            Shared["furnitureParent"] = Node(room, "Pivot/Furniture");
            // The ground plane is a flat 40 by 40 box on the Ground layer.
            Shared["plane"] = Mesh(Node(room, "Plane"), "Ground", new Vector3(40, 0.01f, 40));
            foreach (var light in new[] { "sunLight", "roomLight", "ambienceLight" }) Shared[light] = Add<Light>(room, light).gameObject;
            Shared["volume"] = Add<UnityEngine.Rendering.Volume>(room, "Volume").gameObject;
        }

        private static void Cameras(GameObject root)
        {
            // Each mode gets a camera tagged MainCamera, a virtual camera with a transposer body,
            // and a controller object. The controller's CameraController<mode> component holds
            // that virtual camera, which in turn follows the controller.
            foreach (var (mode, ortho) in new[] { ("Orthographic", true), ("Perspective", false) })
            {
                var camera = Add<Camera>(root, "Camera" + mode, "orthographic", ortho);
                camera.gameObject.tag = "MainCamera";
                var vcam = Add<Cinemachine.CinemachineVirtualCamera>(root, "VirtualCamera" + mode);
                Add<Cinemachine.CinemachineTransposer>(vcam.gameObject, "Body");
                var target = Node(root, "CameraController" + mode);
                // The controller type is found by name, so a MonoBehaviour named CameraController
                // plus the mode must exist.
                Set(target.AddComponent(GameType("CameraController" + mode)), "virtualCamera", vcam);
                vcam.Follow = target.transform;
                Shared["camera" + mode] = camera.gameObject;
                Shared["virtualCamera" + mode] = vcam.gameObject;
            }
            // A third camera, orthographic, is made for the blueprint and starts inactive.
            Shared["blueprintCamera"] = Add<Camera>(root, "BlueprintCamera", "orthographic", true).gameObject;
            Shared["blueprintCamera"].SetActive(false);
        }

        /// <summary>
        /// Searches inactive children too and returns the first match, or null when there is none.
        /// </summary>
        private static T Of<T>(GameObject root) => root.GetComponentInChildren<T>(true);

        /// <summary>
        /// Wires fields shared across parts, then runs the part steps in a fixed order. Later steps
        /// depend on objects made here, for example the save slots and the tips' Text nodes used by
        /// the settings step.
        /// </summary>
        private static void Configure(GameObject systems, GameObject room, GameObject canvas)
        {
            Set(Of<Saving.SaveLoadSystems.PlaneSaveLoad>(systems), "defaultPlaneColor", new Color(0.45f, 0.6f, 0.4f));
            var tips = Of<UI.Tips.TipsManager>(canvas).gameObject;
            // ContentSizeFitter goes on each tip's Text child. Its parent, the tip node itself, is
            // what TipsManager receives.
            Set(tips.GetComponent<UI.Tips.TipsManager>(), "allTips", new[] { "cameraTip", "placingTip", "paintTip", "interactionTip" }
                .Select(tip => Add<ContentSizeFitter>(tips, tip + "/Text").transform.parent.gameObject));
            foreach (var c in new Component[] { Of<Placing.PlacingObjects>(systems), Of<Placing.ObjectSelecting>(systems) })
                Set(c, "defaultParent", Shared["furnitureParent"].transform);
            Set(Of<RoomCreationManager>(systems), "quadFloor", FloorPrefab, "ceilingTilePrefab", CeilingPrefab);
            Set(Of<ColumnsPlacing>(systems), "column", Prefab("Column", g => Mesh(g, "Walls", new Vector3(0.1f, 2, 0.1f), 2).AddComponent<BaseWall>()),
                "innerColumn", Prefab("InnerColumn", g => Mesh(g, "Walls", new Vector3(0.1f, 2, 0.1f), 2).AddComponent<InnerColumn>()));
            Set(Of<WallsCollidersCreation>(systems), "wallCollider", Collider("WallCollider", new Vector3(1, 2, 0.1f)),
                "columnCollider", Collider("ColumnCollider", new Vector3(0.1f, 2, 0.1f)),
                "innerWallCollider", Collider("InnerWallCollider", new Vector3(1, 2, 0.1f)),
                "innerColumnCollider", Collider("InnerColumnCollider", new Vector3(0.1f, 2, 0.1f)));
            Set(Of<WallsShadowCreation>(systems), "shadowPrefab", Prefab("WallShadow", g => { }), "shadowColumnPrefab", Prefab("ColumnShadow", g => { }));
            // Autosave times are in minutes, with "Off" at 0. The measurement options are every
            // value of MeasurementUnits.
            Set(Of<UI.MainMenu.Settings.GeneralSettings>(canvas),
                "autosaveOptions", new[] { Option("Off", 0), Option("1 min", 1), Option("5 min", 5), Option("10 min", 10), Option("30 min", 30) },
                "measurementOptions", Enum.GetValues(typeof(UI.MeasurementUnits)));
            // A negative limit is shown as "Unlimited"; every other value shows its number.
            Set(Of<UI.MainMenu.Settings.VideoSettings>(canvas), "fpsLimits", new[] { 30, 60, 120, 144, -1 }.Select(f =>
                new UI.MainMenu.Settings.FPSLimitOption { displayText = f < 0 ? "Unlimited" : f.ToString(), fpsLimit = f }));
            Set(Of<UI.MainMenu.MainMenuUI>(canvas), "dlcAppIDs", new[] { new Steamworks.AppId_t(2223690), new Steamworks.AppId_t(2474820) });
            var rooms = Of<UI.MainMenu.RoomsSelectionManager>(canvas);
            // Makes four slots, Slot1 to Slot4, each with a "button" child. The save buttons
            // follow the slots' order.
            var slots = Enumerable.Range(1, 4).Select(i => Add<UI.MainMenu.SaveSlot>(rooms.gameObject, "Slot" + i)).ToList();
            Set(rooms, "saveSlots", slots, "saveButtons", slots.Select(slot => Add<Image>(slot.gameObject, "button").gameObject.AddComponent<Button>()));
            // Adds 31 view nodes, View0 to View30, under the furniture holder.
            Set(Of<UI.FurnitureHolder>(canvas), "furnitureViews", Enumerable.Range(0, 31).Select(i => Node(Of<UI.FurnitureHolder>(canvas).gameObject, "View" + i)),
                "menuItemFurniture", Tile<UI.MenuItemFurniture>());
            // Tile caches one prefab per type, so WallpapersHolder and WorkshopWallsHolder share
            // one MenuItemWall prefab, and the two floor holders share one MenuItemFloor prefab.
            Set(Of<UI.ItemHolders.WallpapersHolder>(canvas), "menuItemWall", Tile<UI.MenuItemWall>(),
                "menuItemCustomWallAdd", Tile<UI.MenuItems.Wallpapers.MenuItemCustomWallpaperUpload>(), "menuItemCustomWall", Tile<UI.MenuItems.Wallpapers.MenuItemCustomWallpaper>());
            Set(Of<UI.ItemHolders.FloorsHolder>(canvas), "menuItemFloor", Tile<UI.MenuItemFloor>(),
                "menuItemCustomFloorAdd", Tile<UI.MenuItems.Floors.MenuItemCustomFloorUpload>(), "menuItemCustomFloor", Tile<UI.MenuItems.Floors.MenuItemCustomFloor>());
            Set(Of<UI.WindowViewsHolder>(canvas), "menuItemWindowView", Tile<UI.MenuItemWindowView>());
            Set(Of<Steam.Workshop.WorkshopWallsHolder>(canvas), "menuItemWall", Tile<UI.MenuItemWall>());
            Set(Of<Steam.Workshop.WorkshopFloorsHolder>(canvas), "menuItemFloor", Tile<UI.MenuItemFloor>());
            Set(Of<ColorSelection.RecentButtonsUI>(canvas), "recentButtonPrefab", Tile<ColorSelection.RecentColorButton>());
            ConfigureMenuAndSaves(systems, room, canvas);
            ConfigureBlueprintAndRoom(systems, room, canvas);
            ConfigureCameraAndRotation(systems, room, canvas);
            ConfigurePlacing(systems, room, canvas);
            ConfigureSelecting(systems, room, canvas);
            ConfigurePainting(systems, room, canvas);
            ConfigureCustomImagesAndViews(systems, room, canvas);
            ConfigureWeatherScreenshotsSwitchables(systems, room, canvas);
            ConfigureSettingsAndUi(systems, room, canvas);
            ConfigureWorkshop(systems, room, canvas);
        }

        // Each part of the game sets up its own objects in its own file (Scenes.<Part>.cs), before wiring.
        static partial void ConfigureMenuAndSaves(GameObject systems, GameObject room, GameObject canvas);
        static partial void ConfigureBlueprintAndRoom(GameObject systems, GameObject room, GameObject canvas);
        static partial void ConfigureCameraAndRotation(GameObject systems, GameObject room, GameObject canvas);
        static partial void ConfigurePlacing(GameObject systems, GameObject room, GameObject canvas);
        static partial void ConfigureSelecting(GameObject systems, GameObject room, GameObject canvas);
        static partial void ConfigurePainting(GameObject systems, GameObject room, GameObject canvas);
        static partial void ConfigureCustomImagesAndViews(GameObject systems, GameObject room, GameObject canvas);
        static partial void ConfigureWeatherScreenshotsSwitchables(GameObject systems, GameObject room, GameObject canvas);
        static partial void ConfigureSettingsAndUi(GameObject systems, GameObject room, GameObject canvas);
        static partial void ConfigureWorkshop(GameObject systems, GameObject room, GameObject canvas);

        private static UI.MainMenu.Settings.AutoSaveOption Option(string text, float minutes) =>
            new UI.MainMenu.Settings.AutoSaveOption { displayText = text, time = minutes };

        /// <summary>
        /// Cache for Tile, keyed by component type.
        /// </summary>
        private static readonly Dictionary<Type, GameObject> Tiles = new Dictionary<Type, GameObject>();

        /// <summary>
        /// The first call for a type builds a prefab named after it, with an Image and the
        /// component; later calls return the cached prefab.
        /// </summary>
        private static GameObject Tile<T>() where T : Component =>
            Tiles.TryGetValue(typeof(T), out var tile) ? tile
                : Tiles[typeof(T)] = Prefab(typeof(T).Name, g => { g.AddComponent<Image>(); g.AddComponent<T>(); }, true);

        /// <summary>
        /// Box colliders on the Walls layer, with one prefab per kind.
        /// </summary>
        private static GameObject Collider(string name, Vector3 size) =>
            Prefab(name, g => { g.layer = LayerMask.NameToLayer("Walls"); g.AddComponent<BoxCollider>().size = size; });

        /// <summary>
        /// Set by Prefabs; these are null until MainScene calls it.
        /// </summary>
        private static GameObject LinePrefab, FloorPrefab, CeilingPrefab;

        private static void Prefabs()
        {
            LinePrefab = Prefab("Line", g =>
            {
                g.AddComponent<Image>();
                Set(g.AddComponent<Line>(), "rectTransform", g.transform);
            }, true);
            // Outer walls carry two materials and inner walls three.
            Prefab("WallNormal", g => Wall<OuterWall>(g, WallType.Outer, 2));
            Prefab("WallInner", g => Wall<InnerWall>(g, WallType.Inner, 3));
            FloorPrefab = Prefab("FloorTile", g => Mesh(g, "Floor", new Vector3(1, 0.02f, 1), 2).AddComponent<RoomCreation.Floor.DefaultFloor>());
            CeilingPrefab = Prefab("CeilingTile", g => Mesh(g, "Ceiling", new Vector3(1, 0.02f, 1)));
        }

        private static void Wall<T>(GameObject g, WallType type, int materials) where T : BaseWall
        {
            Mesh(g, "Walls", new Vector3(1, 2, 0.1f), materials);
            // The wall type is written on the component after it is added.
            g.AddComponent<T>().wallType = type;
        }

        /// <summary>
        /// Sets the layer by name and gives the object a mesh whose bounds have the given size. It
        /// also adds a renderer with materials named after the object plus an index (two materials
        /// on "Column" give Column0 and Column1), and a box collider of the same size.
        /// </summary>
        private static GameObject Mesh(GameObject g, string layer, Vector3 size, int materials = 1)
        {
            g.layer = LayerMask.NameToLayer(layer);
            g.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = g.name, bounds = new Bounds(Vector3.zero, size) };
            g.AddComponent<MeshRenderer>().sharedMaterials =
                Enumerable.Range(0, materials).Select(i => new Material((Shader)null) { name = g.name + i }).ToArray();
            g.AddComponent<BoxCollider>().size = size;
            return g;
        }
    }
}
