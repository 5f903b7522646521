// Weather (J14): the custom weather panel and the window effects; screenshots (J20): the
// screenshot mode button, the take button shown in that mode and the saved message; switchable and decorative
// furniture (J22): catalogue pieces carrying their scripts, the furniture hider's mask.
using System.Linq;
using Audio;
using GeneralSystems.Switchable;
using Screenshot;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;
using UnityEngine.VFX;
using Utils;
using Weather;
using static Player.Builder;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>
        /// Uses the settings step's UiButton and UiToggle helpers, and ends by building the
        /// catalogue pieces with the same red material it gives to PlacingObjects.
        /// </summary>
        static partial void ConfigureWeatherScreenshotsSwitchables(GameObject systems, GameObject room, GameObject canvas)
        {
            // Added after the custom panel: the panel hides itself (Start) before the weather first loads.
            Object.DestroyImmediate(Node(systems, "WeatherController"));
            // DestroyImmediate removes the old node at once rather than at the end of the frame,
            // so this Node call makes a fresh WeatherController object.
            Node(systems, "WeatherController").AddComponent<WeatherController>();
            var custom = Of<WeatherCustomization>(canvas).gameObject;
            var panel = Node(custom, "weatherComponent");
            // Each intensity is an input field and a slider under "<name>/", and the slider's
            // maximum equals the input's. For example, inputRoomIntensity allows up to 20 and
            // starts at 6.
            WeatherIntensityInput Intensity(string name, float max, float start)
            {
                var field = Add<Image>(panel, name + "/inputField").gameObject.AddComponent<TMP_InputField>();
                var slider = Add<Slider>(panel, name + "/slider", "maxValue", max);
                return Add<WeatherIntensityInput>(panel, name, "maxValue", max, "baseValue", start, "inputField", field, "slider", slider);
            }
            // Both temperature sliders share the 1500 to 20000 range; the sun starts at 6500 and
            // the room at 4000.
            Slider Temperature(string name, float start) => Add<Slider>(panel, name, "minValue", 1500f, "maxValue", 20000f, "value", start);
            Set(custom.GetComponent<WeatherCustomization>(), "weatherComponent", panel,
                "inputSunIntensity", Intensity("inputSunIntensity", 5, 1), "sunTemperatureSlider", Temperature("sunTemperatureSlider", 6500),
                "inputRoomIntensity", Intensity("inputRoomIntensity", 20, 6), "roomTemperatureSlider", Temperature("roomTemperatureSlider", 4000),
                "inputGodRays", Intensity("inputGodRays", 1, 0.5f), "rain", UiToggle(panel, "rain", false), "snow", UiToggle(panel, "snow", false),
                "baseGodRaysColor", new Material((Shader)null) { name = "GodRays", color = new Color(1, 0.95f, 0.8f, 0.5f) },
                "baseSunColor", new Material((Shader)null) { name = "Sun", color = new Color(1, 0.96f, 0.88f) },
                "baseRoomColor", new Material((Shader)null) { name = "Room", color = new Color(1, 0.85f, 0.7f) });
            // Each of the five button nodes is named after the WeatherCustomization field it
            // fills.
            foreach (var b in new[] { "buttonGodRaysColor", "buttonSunLightColor", "buttonRoomLightColor", "postProcessingButton", "closeButton" })
                Set(custom.GetComponent<WeatherCustomization>(), b, UiButton(panel, b));
            // The flag is on only while the loaded Window resource gets its effects controller,
            // and it is turned off before the screenshot UI is built.
            StandInEngine.BuildingAssets = true;
            // The controller goes on the resource's own child named Window, not on a copy placed
            // in the scene.
            var window = Resources.Load<GameObject>("Window").transform.Find("Window").gameObject;
            Set(window.AddComponent<Furniture.WindowEffectsController>(), "ps", Add<ParticleSystem>(window, "GodRays"),
                "rainEffect", Node(window, "Rain"), "snowEffect", Node(window, "Snow"));
            StandInEngine.BuildingAssets = false;

            var shots = Node(canvas, "ScreenshotPanel");
            // The panel is enabled when the game enters the Screenshotting state. The trigger sits
            // on the ScreenshotManager node made by AddAll.
            Set(Add<EnableObjectOnGameStateChanged>(canvas, "ScreenshotManager", "stateToEnable", GeneralSystems.GameState.Screenshotting), "objectToEnable", shots);
            Set(Of<ScreenshotManager>(canvas), "screenshotStateButton", UiButton(canvas, "ScreenshotManager/screenshotStateButton"));
            // The label starts as transparent white, the same colour as labelFadeColor, so it is
            // invisible until shown.
            Set(Of<ScreenshotTaker>(systems), "screenshotCanvas", canvas.GetComponent<Canvas>(), "takeScreenshot", UiButton(shots, "takeScreenshot"),
                "label", Add<TextMeshProUGUI>(canvas, "ScreenshotLabel", "text", "Screenshot saved", "color", new Color(1, 1, 1, 0)),
                "labelFadeColor", new Color(1, 1, 1, 0));
            // The panel is deactivated only after everything under it is wired, and it stays
            // hidden until the state change enables it.
            shots.SetActive(false);

            // One half-transparent red material is shared by PlacingObjects and the decal's
            // can't-place block.
            var red = new Material((Shader)null) { name = "redMaterial", color = new Color(1, 0, 0, 0.5f) };
            Set(Of<Placing.PlacingObjects>(systems), "redMaterial", red);
            // The mask uses the same two names the pieces below are built with, "Furniture" and
            // "Pet". The decal's "Decal" is not among them.
            Set(Of<RoomCreation.FurnitureHider>(systems), "furnitureLayerMask", LayerMask.GetMask("Furniture", "Pet"));
            SwitchablePieces(red);
        }

        /// <summary>
        /// Lights start off unless on is true; the Lantern and the fireplace glow are the ones
        /// built lit.
        /// </summary>
        private static Light Lamp(GameObject g, string path = "Light", bool on = false)
        {
            var light = Add<Light>(g, path);
            light.gameObject.SetActive(on);
            return light;
        }

        /// <summary>
        /// Replaces the renderer's materials with one new material per name, in order, so indexes
        /// follow the names. For example, ("Needles", "LightsRed", "LightsGold") makes 1 and 2 the
        /// two light materials used by ChristmasTreeSwitch.
        /// </summary>
        private static void Materials(GameObject g, params string[] names) =>
            g.GetComponent<Renderer>().sharedMaterials = names.Select(n => new Material((Shader)null) { name = n }).ToArray();

        /// <summary>
        /// The minimum and maximum volume are the same, so the clip always plays at that one
        /// volume.
        /// </summary>
        private static AudioClipData Clip(string name, float volume)
        {
            var data = ScriptableObject.CreateInstance<AudioClipData>();
            (data.clip, data.minVolume, data.maxVolume) = (new AudioClip { name = name }, volume, volume);
            return data;
        }

        /// <summary>
        /// Every source loops, and playOnAwake follows the flag.
        /// </summary>
        private static AudioSource Source(GameObject g, string path, string clip, bool play) =>
            Add<AudioSource>(g, path, "clip", new AudioClip { name = clip }, "loop", true, "playOnAwake", play);

        // The catalogue pieces with switchable and decorative scripts (JSON under Resources/Objects).
        private static void SwitchablePieces(Material red)
        {
            // This size is shared by TubeLamp and Lantern.
            var small = new Vector3(0.3f, 0.5f, 0.3f);
            FurniturePrefab("TorchereLamp", new Vector3(0.4f, 1.8f, 0.4f), "Furniture", g => { Lamp(g); g.AddComponent<LightSwitch>(); });
            FurniturePrefab("TubeLamp", small, "Furniture", g => { Lamp(g); Set(g.AddComponent<EmissionLightOld>(), "index", 1); });
            FurniturePrefab("Lantern", small, "Furniture", g =>
            {
                Lamp(g, on: true);
                // This needs a second material on the renderer. Index 1 is also the emission
                // material index given below.
                g.GetComponent<Renderer>().sharedMaterials[1].SetColor("_EmissionColor", new Color(1, 0.7f, 0.4f));
                Set(g.AddComponent<GeneralSystems.EmissionLight>(), "emissionMaterialIndex", 1);
            });
            FurniturePrefab("NeonSign", new Vector3(0.05f, 0.5f, 0.8f), "Furniture", g =>
            {
                Lamp(g);
                Set(g.AddComponent<EmissionLightWithSwitchAlwaysOn>(), "index", 1, "activeByDefault", true);
            });
            // The two lamps and the two indexes are parallel arrays, one index per light.
            FurniturePrefab("StringLights", new Vector3(0.05f, 0.3f, 1.5f), "Furniture", g => Set(g.AddComponent<EmissionLightWithSwitchAlwaysOnList>(),
                "lightSources", new[] { Lamp(g, "Light0"), Lamp(g, "Light1") }, "indexes", new[] { 1, 1 }, "disableOnSelect", true));
            FurniturePrefab("Candle", new Vector3(0.1f, 0.2f, 0.1f), "Furniture", g =>
            {
                // The light carries an intensity tween, while CandleLightSwitch is also given the
                // flame renderer with its Fire material.
                Lamp(g).gameObject.AddComponent<VFX.PointLightIntensityTween>();
                Set(g.AddComponent<CandleLightSwitch>(), "index", 1, "candleFireRenderer", Add<MeshRenderer>(g, "Flame", "sharedMaterials", new[] { new Material((Shader)null) { name = "Fire" } }));
            });
            // The switch is given material index 1, the ScreenOn material and the ScreenLight
            // lamp, which starts off.
            FurniturePrefab("Television", new Vector3(1.2f, 0.7f, 0.1f), "Furniture", g => Set(g.AddComponent<MaterialSwitch>(),
                "index", 1, "newMaterial", new Material((Shader)null) { name = "ScreenOn" }, "additionalLight", Lamp(g, "ScreenLight")));
            FurniturePrefab("ChristmasTree", new Vector3(1, 2, 1), "Furniture", g =>
            {
                Materials(g, "Needles", "LightsRed", "LightsGold");
                Set(g.AddComponent<ChristmasTreeSwitch>(), "lightMaterialsIndexes", new[] { 1, 2 });
            });
            FurniturePrefab("Mirror", new Vector3(0.03f, 1, 0.6f), "Furniture", g =>
            {
                Add<Camera>(g, "MirrorCamera");
                Set(g.AddComponent<MirrorSwitch>(), "index", 1, "mirrorMaterial", new Material((Shader)null) { name = "MirrorView" });
            });
            FurniturePrefab("Car", new Vector3(1, 0.8f, 2), "Furniture", g =>
            {
                Materials(g, "Body", "Headlights", "Mirrors");
                // Headlights (index 1) is the light material and Beams is the light object. The
                // engine source plays on awake but at volume 0.
                Set(g.AddComponent<CarSwitch>(), "lightIndexes", new[] { 1 }, "lightObjects", new[] { Lamp(g, "Beams").gameObject },
                    "engineSource", Set(Source(g, "Engine", "CarEngineWorkClip", true), "volume", 0f), "engineStartType", AudioClipType.CarEngineStart,
                    "engineWorkSound", Clip("CarEngineWorkClip", 0.4f), "carRenderer", g.GetComponent<Renderer>(),
                    "vfx", new[] { Add<VisualEffect>(g, "Exhaust") });
                // Index 2 is Mirrors in the material list above.
                Set(g.AddComponent<Other.MaterialMimicColor>(), "mimicMaterialIndex", 2);
            });
            FurniturePrefab("Shower", new Vector3(0.9f, 2.1f, 0.9f), "Furniture", g =>
            {
                var water = Node(g, "Water");
                Set(water.AddComponent<Other.ShowerSound>(), "clipData", Clip("ShowerClip", 0.6f), "audioSource", Source(water, "", "ShowerClip", false));
                Set(g.AddComponent<ChildrenObjectsSwitch>(), "childrenObjects", new[] { water });
                var head = Node(g, "Head");
                // The head's local height is 2 divided by FurnitureScale. The head serves as the
                // origin for the shower effect's Floor raycast.
                head.transform.localPosition = Vector3.up * 2 / FurnitureScale;
                Set(g.AddComponent<Other.ShowerEffect>(), "showerEffect", water.AddComponent<VisualEffect>(), "steamEffect", Node(water, "Steam"),
                    "collisionMask", LayerMask.GetMask("Floor"), "raycastOrigin", head.transform);
                // Water starts inactive, so the sound, the effect and the steam under it only run
                // once the ChildrenObjectsSwitch turns it on.
                water.SetActive(false);
            });
            FurniturePrefab("Fireplace", new Vector3(1.2f, 1.1f, 0.5f), "Furniture", g =>
            {
                var fire = Node(g, "Fire");
                fire.AddComponent<Other.Fireplace>();
                fire.AddComponent<ParticleSystem>();
                // The glow is built active, but its Fire parent is deactivated below, so it only
                // shines when the switch turns the fire on.
                Lamp(fire, "Glow", true).gameObject.AddComponent<VFX.PointLightIntensityTween>();
                Set(g.AddComponent<ChildrenObjectsSwitch>(), "childrenObjects", new[] { fire });
                fire.SetActive(false);
            });
            FurniturePrefab("Decal", new Vector3(0.25f, 0.025f, 0.25f), "Decal", g =>
            {
                // The projector's size is set separately from the piece's own size. DecalsScaling
                // and DecalRotator both act on this projector, and the rotator checks against the
                // WallSurface layer.
                var projector = Add<DecalProjector>(g, "Projector", "size", new Vector3(0.5f, 0.5f, 0.1f));
                Set(projector.gameObject.AddComponent<Other.Decals.DecalsScaling>(), "decalProjector", projector);
                Set(g.AddComponent<Other.Decals.DecalRotator>(), "decal", projector.transform, "boxCollider", g.GetComponent<BoxCollider>(),
                    "layerMask", LayerMask.GetMask("WallSurface"));
                // The RedBlock renderer and the shared red material are given to DecalCantPlace
                // along with the piece's renderer.
                Set(g.AddComponent<Other.Decals.DecalCantPlace>(), "parentRenderer", g.GetComponent<Renderer>(),
                    "redBlockRenderer", Add<MeshRenderer>(g, "RedBlock"), "redMaterial", red);
            });
            FurniturePrefab("Cat", new Vector3(0.25f, 0.3f, 0.5f), "Pet", g =>
            {
                var ball = Node(g, "Ball");
                // The ball starts hidden and is handed to the controller as its play object.
                ball.SetActive(false);
                // Clip names are "Cat" plus each state, for example "CatSleep", in the order Idle,
                // Sit, Sleep, Walk, Play.
                Set(g.AddComponent<PetsDLC.PetsAnimationController>(), "animator", g.AddComponent<Animator>(), "playObject", ball,
                    "animationClips", new[] { "Idle", "Sit", "Sleep", "Walk", "Play" }.Select(n => new AnimationClip { name = "Cat" + n }));
                Set(g.AddComponent<PetsDLC.PetsSound>(), "audioClipType", AudioClipType.CatMeow);
            });
        }
    }
}
