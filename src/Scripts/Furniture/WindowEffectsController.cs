/*
 * Drives a window's god-ray particles and rain and snow effects from the current weather.
 * FixedUpdate shows them only when the window is not hidden, its furniture piece is not being
 * hovered and the wall given to SetHoveringWall is an outer wall; rain and snow also stay off on
 * the mirror-only layer. Preset weather takes its ray color from Storage, while Custom weather
 * reads color and precipitation from the scene's WeatherCustomization every tick.
 */
using RoomCreation;
using RoomCreation.Walls;
using Weather;
using UnityEngine;

namespace Furniture
{
    public class WindowEffectsController : MonoBehaviour
    {
        [SerializeField] private ParticleSystem ps;
        [SerializeField] private GameObject rainEffect;
        [SerializeField] private GameObject snowEffect;
        /// <summary>
        /// Handle to the particle system's main module; setting startColor through it changes the
        /// system itself.
        /// </summary>
        private ParticleSystem.MainModule _psMain;
        private WeatherCustomization _weatherCustomization;
        private FurniturePiece _furniturePiece;
        private RoomCreation.Window _window;
        private BaseWall _hoveringWall;
        
        private const string MIRROR_ONLY_LAYER_NAME = "MirrorOnly";
        private int _mirrorsOnlyLayer;

        private void Awake()
        {
            // Subscribed in Awake and removed in OnDestroy, so weather changes still reach this
            // window while it is disabled.
            WeatherController.OnWeatherChanged += ChangeGodRaysColor;
            _psMain = ps.main;
            _weatherCustomization = FindObjectOfType<WeatherCustomization>();
            _window = GetComponent<RoomCreation.Window>();
            _furniturePiece = GetComponentInParent<FurniturePiece>();
            _mirrorsOnlyLayer = LayerMask.NameToLayer(MIRROR_ONLY_LAYER_NAME);
        }
        
        private void OnEnable()
        {
            // Custom weather is skipped here because FixedUpdate sets its ray color every tick.
            if (WeatherController.CurrentWeather != WeatherType.Custom)
                _psMain.startColor = GeneralSystems.Storage.GetGodRaysColor(WeatherController.CurrentWeather);
            
            rainEffect.SetActive(WeatherController.CurrentWeather == WeatherType.Rain);
            snowEffect.SetActive(WeatherController.CurrentWeather == WeatherType.Snow);
        }

        public void SetHoveringWall(BaseWall baseWall)
        {
            _hoveringWall = baseWall;
        }

        private void FixedUpdate()
        {
            // Until a wall is set, the rays and precipitation stay off.
            bool isMainWall = !_window.isHidden && !_furniturePiece.isHovering && _hoveringWall != null && _hoveringWall.wallType == WallType.Outer;
            ps.gameObject.SetActive(isMainWall);
            if (WeatherController.CurrentWeather == WeatherType.Custom)
            {
                _psMain.startColor = _weatherCustomization.GetGodRaysColor;
                rainEffect.SetActive(gameObject.layer != _mirrorsOnlyLayer &&
                                     _weatherCustomization.IsRainy &&
                                     isMainWall);
                snowEffect.SetActive(gameObject.layer != _mirrorsOnlyLayer &&
                                     _weatherCustomization.IsSnowy &&
                                     isMainWall);
            }
            else
            {
                rainEffect.SetActive(gameObject.layer != _mirrorsOnlyLayer &&
                                     WeatherController.CurrentWeather == WeatherType.Rain &&
                                     isMainWall);
                snowEffect.SetActive(gameObject.layer != _mirrorsOnlyLayer &&
                                     WeatherController.CurrentWeather == WeatherType.Snow &&
                                     isMainWall);
            }
        }

        private void ChangeGodRaysColor(WeatherType weatherType)
        {
            // Custom is left to FixedUpdate; after a preset change, the next FixedUpdate reapplies
            // the layer and wall conditions to rain and snow.
            if (weatherType == WeatherType.Custom) return;

            _psMain.startColor = GeneralSystems.Storage.GetGodRaysColor(weatherType);

            rainEffect.SetActive(weatherType == WeatherType.Rain);
            snowEffect.SetActive(weatherType == WeatherType.Snow);
        }

        private void OnDestroy()
        {
            WeatherController.OnWeatherChanged -= ChangeGodRaysColor;
        }
    }
}
