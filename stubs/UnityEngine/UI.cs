// Stand-in for Unity's UI: UnityEvents (UnityEngine.Events), Canvas/CanvasGroup and uGUI (UnityEngine.UI):
// graphics and images keep their values, selectables raise their events on clicks and value changes.
using System;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class UnityEvent
    {
        private UnityAction _calls;
        /// <summary>
        /// Only listeners added in code are called here; Unity's UnityEvent also calls the
        /// persistent listeners set up in the inspector.
        /// </summary>
        public void AddListener(UnityAction call) => _calls += call;
        public void RemoveAllListeners() => _calls = null;
        public void Invoke() => _calls?.Invoke();
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        private UnityAction<T0> _calls;
        public void AddListener(UnityAction<T0> call) => _calls += call;
        public void Invoke(T0 arg0) => _calls?.Invoke(arg0);
    }
}

namespace UnityEngine
{
    public sealed class Canvas : Behaviour { }

    public sealed class CanvasGroup : Behaviour
    {
        private float _alpha = 1;
        public float alpha { get => _alpha; set => _alpha = Mathf.Clamp01(value); }
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public virtual Material material { get; set; }
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Image : Graphic
    {
        private float _fill = 1;
        public Sprite sprite { get; set; }
        public float fillAmount { get => _fill; set => _fill = Mathf.Clamp01(value); }
    }

    public class Selectable : UIBehaviour
    {
        private Graphic _target;
        public bool interactable { get; set; } = true;
        // Unity assigns the object's own graphic when the component is added in the editor.
        public Graphic targetGraphic { get => _target != null ? _target : _target = GetComponent<Graphic>(); set => _target = value; }
        public Image image { get => targetGraphic as Image; set => targetGraphic = value; }

        // interactable, and not inside a CanvasGroup that turns interaction off
        public bool IsInteractable() =>
            interactable && GetComponentsInParent<CanvasGroup>().All(g => !g.enabled || g.interactable);

        protected bool Clickable(PointerEventData e) =>
            e.button == PointerEventData.InputButton.Left && isActiveAndEnabled && IsInteractable();
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        public virtual void OnPointerClick(PointerEventData eventData) { if (Clickable(eventData)) onClick.Invoke(); }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        private bool _isOn;
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        public bool isOn
        {
            get => _isOn;
            set
            {
                if (_isOn == value) return;
                _isOn = value;
                onValueChanged.Invoke(value);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData) { if (Clickable(eventData)) isOn = !isOn; }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        private float _min, _max = 1, _value;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public float minValue { get => _min; set { _min = value; Set(_value); } }
        public float maxValue { get => _max; set { _max = value; Set(_value); } }
        public float value { get => _value; set => Set(value); }
        public void SetValueWithoutNotify(float v) => _value = Mathf.Clamp(v, _min, _max);

        private void Set(float v)
        {
            v = Mathf.Clamp(v, _min, _max);
            if (v == _value) return;
            _value = v;
            onValueChanged.Invoke(v);
        }
    }

    public class Scrollbar : Selectable
    {
        private float _value;
        /// <summary>
        /// Setting value only clamps it to 0–1 here; Unity's Scrollbar also raises onValueChanged,
        /// an event this stub lacks.
        /// </summary>
        public float value { get => _value; set => _value = Mathf.Clamp01(value); }
    }

    /// <summary>
    /// Both layout components are empty here; in Unity, GridLayoutGroup arranges its children in a
    /// grid and ContentSizeFitter resizes its RectTransform to fit its content.
    /// </summary>
    public class GridLayoutGroup : UIBehaviour { }

    public class ContentSizeFitter : UIBehaviour { }
}
