/*
 * Lets the user resize a placed furniture piece with three sliders and then keep or undo the
 * change. EnableScaleTool records the current scale and the child pieces, opens a ScaleCommand
 * with that old scale, hands the object to PlacingObjects as the hovering object and fills the
 * sliders. Slider changes go through PreviewScale to ApplyScale, the one writer of the scale and
 * the child offsets. Apply, Cancel or Escape return the object through PlaceTarget, and
 * FinishScaling records the command only when the scale changed, then closes the panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Furniture;
using GeneralSystems;
using GeneralSystems.Commands;
using ItemSize;
using Placing;
using UnityEngine;
using UnityEngine.UI;

namespace Scaling
{
    public class ScaleToolManager : MonoBehaviour
    {
        public static ScaleToolManager instance;

        public static event Action OnScaleSelectionClosed;

        /// <summary>
        /// A slider value is the absolute scale divided by this: a localScale x of -150 shows as
        /// 1.5, and PreviewScale turns 1.5 back into -150 using the sign of the old scale.
        /// </summary>
        private const float BASE_OBJECT_SCALE = 100f;

        [SerializeField] private GameObject scalePanel;
        [SerializeField] private Slider sliderX;
        [SerializeField] private Slider sliderY;
        [SerializeField] private Slider sliderZ;
        [SerializeField] private Button applyButton;
        [SerializeField] private Button cancelButton;
        [SerializeField] private ItemRealWorldSizeConverter sizeConverter;

        /// <summary>
        /// True from EnableScaleTool until PlaceTarget or FinishScaling; while it is false,
        /// PreviewScale, ApplyScaling, CancelScaling and the Escape check do nothing.
        /// </summary>
        [HideInInspector] public bool objectScaling;

        private Transform _target;
        private FurniturePiece _piece;
        private ScaleCommand _scaleCommand;
        private Vector3 _oldScale;
        private List<FurniturePiece> _childPieces = new();
        /// <summary>
        /// Set while EnableScaleTool writes the three sliders, because assigning slider.value fires
        /// onValueChanged; without this guard PreviewScale would apply a scale built from the new x
        /// and the previous piece's y and z.
        /// </summary>
        private bool _settingSliders;

        private void Awake()
        {
            instance = this;

            sliderX.onValueChanged.AddListener(PreviewScale);
            sliderY.onValueChanged.AddListener(PreviewScale);
            sliderZ.onValueChanged.AddListener(PreviewScale);
            applyButton.onClick.AddListener(ApplyScaling);
            cancelButton.onClick.AddListener(CancelScaling);

            PlacingObjects.OnHoveringObjectRemoved += FinishScaling;
            PlacingObjects.OnNewObjectSet += FinishOnOtherObjectSet;

            scalePanel.SetActive(false);
        }

        private void LateUpdate()
        {
            if (objectScaling && Input.GetKeyDown(KeyCode.Escape))
                CancelScaling();
        }

        public void EnableScaleTool(GameObject obj)
        {
            _target = obj.transform;
            _piece = obj.GetComponent<FurniturePiece>();
            _oldScale = _target.localScale;
            _childPieces = _piece.childObjects.Where(child => child != null)
                .Select(child => child.GetComponent<FurniturePiece>()).Where(piece => piece != null).ToList();
            _scaleCommand = new ScaleCommand(_target, _oldScale, _childPieces);

            PlacingObjects.instance.SetHoveringObject(obj, _piece.type);
            objectScaling = true;

            _settingSliders = true;
            // A locked axis still shows its value but cannot be dragged.
            SetSlider(sliderX, _oldScale.x, Storage.GetItemLockScaleX(_piece.type));
            SetSlider(sliderY, _oldScale.y, Storage.GetItemLockScaleY(_piece.type));
            SetSlider(sliderZ, _oldScale.z, Storage.GetItemLockScaleZ(_piece.type));
            _settingSliders = false;

            scalePanel.SetActive(true);
            sizeConverter.ShowSize(obj);
        }

        private static void SetSlider(Slider slider, float scale, bool locked)
        {
            slider.value = Mathf.Abs(scale) / BASE_OBJECT_SCALE;
            slider.interactable = !locked;
        }

        public void ApplyScale(Transform obj, Vector3 scale, List<FurniturePiece> childPieces)
        {
            string type = obj.GetComponent<FurniturePiece>().type;
            Vector3 current = obj.localScale;

            // Locks are checked here as well because ApplyScale also restores the old scale; a
            // locked axis keeps its current value whatever is passed.
            obj.localScale = new Vector3(
                Storage.GetItemLockScaleX(type) ? current.x : scale.x,
                Storage.GetItemLockScaleY(type) ? current.y : scale.y,
                Storage.GetItemLockScaleZ(type) ? current.z : scale.z);

            // With localScale (200, 100, -100) the factor is (2, 1, -1), so a parentOffset of
            // (0.5, 0.3, 0.2) becomes (1, 0.3, 0.2): x and z use the absolute factor so mirroring
            // does not swing the child to the other side, while y keeps its sign.
            Vector3 factor = obj.localScale / BASE_OBJECT_SCALE;

            foreach (FurniturePiece child in childPieces.Where(child => child != null && child.constraint != null))
            {
                Vector3 offset = child.parentOffset;
                child.constraint.SetTranslationOffset(0,
                    new Vector3(offset.x * Mathf.Abs(factor.x), offset.y * factor.y, offset.z * Mathf.Abs(factor.z)));
            }
        }

        private void PreviewScale(float value)
        {
            if (!objectScaling || _settingSliders)
                return;

            Vector3 scale = new Vector3(
                Mathf.Sign(_oldScale.x) * sliderX.value,
                Mathf.Sign(_oldScale.y) * sliderY.value,
                Mathf.Sign(_oldScale.z) * sliderZ.value) * BASE_OBJECT_SCALE;

            ApplyScale(_target, scale, _childPieces);
            sizeConverter.ShowSize(_target.gameObject);
        }

        private void ApplyScaling()
        {
            // While the CollisionChecker reports a collision, apply does nothing and the panel
            // stays open.
            if (!objectScaling || (_target.TryGetComponent(out CollisionChecker checker) && checker.isColliding))
                return;

            PlaceTarget();
        }

        private void CancelScaling()
        {
            if (!objectScaling)
                return;

            // The old scale is written back before placing, so a later FinishScaling finds the
            // scale unchanged and records no command.
            ApplyScale(_target, _oldScale, _childPieces);
            PlaceTarget();
        }

        private void PlaceTarget()
        {
            objectScaling = false;
            PlacingObjects.instance.PlaceObjectFromCommand(_target.gameObject, _target.localPosition, _target.localEulerAngles);
        }

        /// <summary>
        /// Runs when PlacingObjects sets a new object during a session: the target loses its
        /// hovering setup, its children are shown again, and it keeps its current scale.
        /// </summary>
        private void FinishOnOtherObjectSet()
        {
            if (!objectScaling)
                return;

            Destroy(_target.GetComponent<Rigidbody>());
            Destroy(_target.GetComponent<CollisionChecker>());

            Collider targetCollider = _target.GetComponent<Collider>();
            targetCollider.isTrigger = false;

            if (targetCollider is MeshCollider meshCollider)
                meshCollider.convex = false;

            _piece.isHovering = false;
            _piece.SetChildrenActive(true);

            FinishScaling();
        }

        private void FinishScaling()
        {
            if (_scaleCommand == null)
                return;

            if (_target != null && !_target.gameObject.activeSelf)
            {
                ApplyScale(_target, _oldScale, _childPieces);
            }
            else if (_target != null && _target.localScale != _oldScale)
            {
                _scaleCommand.NewScale = _target.localScale;
                CommandInvoker.ExecuteCommand(_scaleCommand);
            }

            objectScaling = false;
            _scaleCommand = null;
            scalePanel.SetActive(false);
            OnScaleSelectionClosed?.Invoke();
        }

        private void OnDestroy()
        {
            PlacingObjects.OnHoveringObjectRemoved -= FinishScaling;
            PlacingObjects.OnNewObjectSet -= FinishOnOtherObjectSet;
        }
    }
}
