/*
 * Shows one context tip at a time in response to gameplay events: painting shows the paint tip,
 * placing a new object the placing tip, selecting an object the interaction tip, and leaving those
 * modes or entering the Placing state the camera tip. Each shown tip scales in, has its layout
 * refreshed, and scales out after 20 seconds. A static TipsAllowed flag blocks new tips and, when
 * turned off, hides every tip through OnTipsOffed.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using GeneralSystems;
using Placing;
using RoomCustomization;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Tips
{
    public class TipsManager : MonoBehaviour
    {
        /// <summary>
        /// Raised each time TipsAllowed is set to false, including when it already was false.
        /// </summary>
        public static event System.Action OnTipsOffed;


        [SerializeField] private List<GameObject> allTips = new List<GameObject>();
        [SerializeField] private GameObject cameraTip;
        [SerializeField] private GameObject placingTip;
        [SerializeField] private GameObject paintTip;
        [SerializeField] private GameObject interactionTip;

        private GameObject _currentTip;

        private const float TIP_DURATION = 20f;
        private const float OPENED_SCALE = 1f;
        private const float TWEEN_TIME = 0.5f;
        
        /// <summary>
        /// Static, so the choice outlives any single TipsManager instance.
        /// </summary>
        private static bool _tipsAllowed = true;
        public static bool TipsAllowed
        {
            get { return _tipsAllowed; }
            set
            {
                _tipsAllowed = value;
                if (_tipsAllowed == false)
                    OnTipsOffed?.Invoke();
            }
        }

        private void Awake()
        {
            WallsPainting.OnWallCustomizationPressed += ShowPaintTip;
            WallsPainting.OnWallCustomizationOffed += ShowCameraTip;
            FloorPainting.OnFloorCustomizationPressed += ShowPaintTip;
            FloorPainting.OnFloorCustomizationOffed += ShowCameraTip;
            PlacingObjects.OnNewObjectSet += ShowPlacingTip;
            PlacingObjects.OnHoveringObjectRemoved += ShowCameraTip;
            ObjectSelecting.OnObjectSelected += ShowInteractionTip;
            GameManager.OnGameStateChanged += ShowTipOnStateChanged;
            OnTipsOffed += HideAllTips;
        }

        /// <summary>
        /// Schedules the camera tip to close after TIP_DURATION without activating it, so it closes
        /// whatever the scene shows at start.
        /// </summary>
        private void Start()
        {
            _currentTip = cameraTip;
            StartCoroutine(RemoveCurrentTip());
        }

        private void ShowPaintTip()
        {
            ShowTip(paintTip);
        }

        private void ShowCameraTip()
        {
            ShowTip(cameraTip);
        }

        private void ShowPlacingTip()
        {
            ShowTip(placingTip);
        }

        private void ShowInteractionTip()
        {
            ShowTip(interactionTip);
        }

        /// <summary>
        /// Does nothing while tips are off. Otherwise any tip can replace the current one at any
        /// time.
        /// </summary>
        private void ShowTip(GameObject tip)
        {
            if (TipsAllowed == false)
                return;
            
            // Only tips listed in allTips are hidden here.
            HideAllTips();
            // Cancels the previous tip's pending close and layout refresh, so an older 20-second
            // timer cannot close the new tip early.
            StopAllCoroutines();
            _currentTip = tip;
            // Stops a closing tween still running on this tip, so its completion callback cannot
            // deactivate the tip after it reopens.
            _currentTip.transform.DOKill();
            _currentTip.SetActive(true);
            
            _currentTip.transform.localScale = Vector3.zero;
            _currentTip.transform.DOScale(OPENED_SCALE, TWEEN_TIME);
            StartCoroutine(RefreshTipLayout());
            StartCoroutine(RemoveCurrentTip());
        }

        /// <summary>
        /// Turns the first ContentSizeFitter on the tip or its children off for two frames and back
        /// on; re-enabling marks its layout dirty, so the tip resizes to its content. Every tip
        /// needs such a fitter.
        /// </summary>
        private IEnumerator RefreshTipLayout()
        {
            _currentTip.gameObject.GetComponentInChildren<ContentSizeFitter>().enabled = false;
            yield return null;
            yield return null;
            _currentTip.gameObject.GetComponentInChildren<ContentSizeFitter>().enabled = true;
        }

        /// <summary>
        /// After 20 seconds, shrinks the tip from full scale to zero over 0.5 s and deactivates it
        /// when the shrink ends.
        /// </summary>
        private IEnumerator RemoveCurrentTip()
        {
            yield return new WaitForSeconds(TIP_DURATION);
            _currentTip.transform.DOKill();
            _currentTip.transform.localScale = Vector3.one * OPENED_SCALE;
            // Captures the closing tip so the callback deactivates this tip even if _currentTip
            // has changed by then.
            var closingTip = _currentTip;
            _currentTip.transform.DOScale(Vector3.zero, TWEEN_TIME).OnComplete(() => { closingTip.SetActive(false); });
        }

        /// <summary>
        /// Only entering GameState.Placing shows a tip; every other state is ignored.
        /// </summary>
        private void ShowTipOnStateChanged(GameState state)
        {
            if (state == GameState.Placing)
                ShowTip(cameraTip);
        }

        private void HideAllTips()
        {
            foreach (var tip in allTips)
            {
                tip.SetActive(false);
            }
        }

        private void OnDestroy()
        {
            WallsPainting.OnWallCustomizationPressed -= ShowPaintTip;
            WallsPainting.OnWallCustomizationOffed -= ShowCameraTip;
            FloorPainting.OnFloorCustomizationPressed -= ShowPaintTip;
            FloorPainting.OnFloorCustomizationOffed -= ShowCameraTip;
            PlacingObjects.OnNewObjectSet -= ShowPlacingTip;
            PlacingObjects.OnHoveringObjectRemoved -= ShowCameraTip;
            ObjectSelecting.OnObjectSelected -= ShowInteractionTip;
            GameManager.OnGameStateChanged -= ShowTipOnStateChanged;
            OnTipsOffed -= HideAllTips;
        }
    }
}
